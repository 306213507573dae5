/*
 * Shows the newly gained runes from a refine in a scrollable NGUI grid. CreateRefineResultItemList
 * reads one comma-separated count per rune type, matched to the rune table by position. It keeps
 * only the entries whose count rose, sorted by grade with the highest first. OpenWindow fills
 * reusable slots from that list and shows the panel, so InitGUI must have run first to find the UI
 * objects. A short timer set after filling makes Update refresh the scroll view once, back at the
 * top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RuneResultWindow : MonoBehaviour
{
	private GameObject m_MainPanelObj;
	[HideInInspector]
	public bool m_isVisible;		

	private UIPanel m_UIScrollViewPanel;
	private UIScrollView m_UIScrollView;
	private UIGrid m_Grid;
	private GameObject m_SlotPrefab;

	private bool m_InitGUI = false;

	int m_iGetRubyCnt = 0;

	private List<RuneSlot2> m_SlotList = new List<RuneSlot2>();
	private List<RuneTable> m_RefineResultList = new List<RuneTable>();

	public void InitGUI()
	{
		if (m_InitGUI) // 이미 셋팅 했으면
			return;
		m_InitGUI = true;

		m_MainPanelObj = NGUI_IDManager.FindInID<Transform>((int) NGUI_ID.ID_RuneResultWindow_MainPanel).gameObject;
		m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>((int) NGUI_ID.ID_RuneResultWindow_UIScollView);
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>((int)NGUI_ID.ID_RuneResultWindow_UIScollView);
		m_Grid = NGUI_IDManager.FindInID<UIGrid>((int) NGUI_ID.ID_RuneResultWindow_Grid);
		m_SlotPrefab = NGUI_IDManager.FindInID<Transform>((int) NGUI_ID.ID_RuneResultWindow_SlotPrefab).gameObject;
		m_SlotPrefab.SetActive(false);

		NGUI_IDManager.SetButtonEvent((int) NGUI_ID.ID_RuneResultWindow_CloseButton, gameObject, "CloseWindow");
	}	

	public void CreateRefineResultItemList(string _strRefiningResultString)
	{
		m_RefineResultList.Clear();

		// An empty string leaves the result list empty, so the window then shows no slots.
		if (_strRefiningResultString == string.Empty)
			return;

		string[] tempArr = _strRefiningResultString.Split(',');
						
		// 타입별 소유개수 재설정
		for (int i = 0; i < Main.m_GameTableManager.m_RNT.Length; i++)
		{
			RuneTable table = Main.m_GameTableManager.m_RNT[i];
			// Values past the table's end are ignored, and table entries past the last value keep
			// their old m_NewCnt. Example: "5,2" with current counts 3 and 2 gives gains of 2 and
			// 0, so only the first entry is listed.
			if (i >= tempArr.Length)
				break;
			
			// The gain is written onto the shared table entry itself, and a field that is not a
			// number makes int.Parse throw.
			table.m_NewCnt = int.Parse(tempArr[i]) - (int)table.m_CurCnt;

			// 새로 생긴 아이템이 1개 이상이면 등록
			if (table.m_NewCnt>0)
			{
				m_RefineResultList.Add(table);
			}
		}

		// 등급 높은 것이 위로 올라오게
		m_RefineResultList.Sort(ListSort);
	}

	/// <summary>
	/// Returning 1 when p1 has the lower grade puts higher grades first; equal grades give 0, and
	/// List.Sort does not keep their earlier order.
	/// </summary>
	public int ListSort(RuneTable p1, RuneTable p2)
	{
		if (p1.RuneGrade < p2.RuneGrade)
			return 1;
		if (p1.RuneGrade > p2.RuneGrade)
			return -1;

		return 0;
	}

	public void OpenWindow()
	{
		UpdateResultList();

		m_MainPanelObj.SetActive(true);
		m_isVisible = true;
	}

	public void CloseWindow()
	{
		m_MainPanelObj.SetActive(false);
		m_isVisible = false;
	}

	/// <summary>
	/// Slots are hidden and marked free rather than destroyed, so GetEmptySlot can reuse them.
	/// </summary>
	void ClearList()
	{
		for (int i = 0; i < m_SlotList.Count; i++)
		{
			if (m_SlotList[i].m_isUse)
			{
				m_SlotList[i].m_isUse = false;
				m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}

	private RuneSlot2 GetEmptySlot()
	{
		for (int i = 0; i < m_SlotList.Count; i++)
		{
			if (m_SlotList[i].m_isUse == false)
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive(true);
				return m_SlotList[i];
			}
		}

		// Only when every pooled slot is in use is a new one cloned from the hidden prefab under
		// the grid, and any UIPanel on the clone is removed.
		GameObject newslotObj = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);

		UIPanel panel = newslotObj.GetComponent<UIPanel>();
		if (panel)
			GameObject.Destroy(panel);

		var newslot = newslotObj.GetComponent<RuneSlot2>();

		if (newslot != null)
		{
			newslot.m_isUse = true;
			newslot.gameObject.SetActive(true);

			m_SlotList.Add(newslot);
		}

		// This is null if the clone has no RuneSlot2, and the caller skips null.
		return newslot;
	}
	
	public void UpdateResultList()
	{
		ClearList();

		// 리스트에 아이템 넣기
		for (int i = 0; i < m_RefineResultList.Count; i++)
		{
			var ItemData = m_RefineResultList[i];

			if (ItemData == null)
                continue;

			var slot = GetEmptySlot();

			if (slot != null)
			{
				slot.gameObject.SetActive(true);
				slot.SetData(ItemData);
			}
		}
		m_Grid.repositionNow = true;
		// The grid repositions later, so the scroll view refresh in Update waits 0.1 seconds.
		m_UpdateInvenLefeTime = 0.1f;
	}

	/// <summary>
	/// The huge start value keeps Update idle until UpdateResultList arms the timer.
	/// </summary>
	float m_UpdateInvenLefeTime = 1e+09f;
	void Update()
	{
		m_UpdateInvenLefeTime -= Time.deltaTime;

		if (m_UpdateInvenLefeTime < 0)
		{
			m_UpdateInvenLefeTime = 1e+09f;

			// Changing the alpha and then restoring it marks the panel as changed so it redraws.
			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1.0f;

			// Setting 0.01 before 0 makes the value actually change, so the scroll view moves to
			// the top.
			if (m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.01f;

			if (m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0;

			m_UIScrollView.UpdateScrollbars(true);
			m_UIScrollView.UpdatePosition();

			if (m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0;
		}
	}
}
