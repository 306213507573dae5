/*
 * Shows what a refine produced: a ruby slot when rubies were gained, then one slot per material
 * with a positive count. InitGUI must run before OpenWindow, which stores the ruby count, parses
 * the result string, rebuilds the slot list and shows the panel. Slots are pooled and hidden
 * rather than destroyed. Update refreshes the scroll view once, shortly after each rebuild.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class RefiningResultWindow : MonoBehaviour 
{
	GameObject m_MainPanelObj;
	[HideInInspector] public bool m_isVisible = false;
	
	UIPanel m_UIScrollViewPanel = null;
	UIScrollView m_UIScrollView = null;
	UIGrid m_Grid = null;

	GameObject m_SlotPrefab = null;

	bool m_InitGUI = false;
	
	List<MaterialInvenSlot> m_SlotList = new List<MaterialInvenSlot>();
	List<MaterialItemTable> m_RefineResultList = new List<MaterialItemTable>();
	/// <summary>
	/// Countdown in seconds; the huge value keeps Update idle until UpdateResultList sets it to
	/// 0.1.
	/// </summary>
	float m_UpdateInvenLefeTime = 1000000000f;

	/// <summary>
	/// Rubies gained by the refine; zero means no ruby slot is shown.
	/// </summary>
	int m_iGetRubyCnt = 0;
	
	public void InitGUI()
	{
		if(m_InitGUI == true)
			return;
		
		m_InitGUI = true;
		
		m_MainPanelObj = NGUI_IDManager.FindInID<Transform>(8700).gameObject;
		m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(8705);
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(8705);
		m_Grid = NGUI_IDManager.FindInID<UIGrid>(8706);
		m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(8799).gameObject;
		m_SlotPrefab.SetActive(false);


		NGUI_IDManager.SetButtonEvent(8703, this.gameObject, "CloseWindow");		//닫기
	}

	/// <summary>
	/// Position i in the comma list is the count for m_MIT[i]. Each count is written into that
	/// shared table entry's m_RefineCurCnt, and only entries above zero are kept: "0,3,0" keeps
	/// m_MIT[1] with 3. The string needs at least as many entries as m_MIT.
	/// </summary>
	void CreateRefineResultItemList(string _strRefiningResultString)
	{
		m_RefineResultList.Clear ();

		// 아이템이 없으면 패스
		if (_strRefiningResultString == string.Empty)
			return;

		string[] _strMITCnt = _strRefiningResultString.Split (',');

		for(int i = 0; i < Main.m_GameTableManager.m_MIT.Length; ++ i)
		{
			MaterialItemTable _pMIT = Main.m_GameTableManager.m_MIT[i];
			_pMIT.m_RefineCurCnt = int.Parse (_strMITCnt[i]);
			if(_pMIT.m_RefineCurCnt > 0)
				m_RefineResultList.Add(_pMIT);
		}
	}

	public void OpenWindow(string _strRefiningResultString, int _RefineCnt, int _iGetRubyCnt)
	{
		m_iGetRubyCnt = _iGetRubyCnt;
		CreateRefineResultItemList (_strRefiningResultString);
		UpdateResultList();
		m_MainPanelObj.SetActive(true);
		m_isVisible = true;
	}
	
	public void CloseWindow()
	{
		m_MainPanelObj.SetActive(false);
		m_isVisible = false;
	}
	
	// 원본 List 비우기 ===================================================================
	void ClearList()
	{
		for(int i = 0; i < m_SlotList.Count; ++ i)
		{
			if(m_SlotList[i].m_isUse == true)
			{
				m_SlotList[i].m_isUse = false;
				m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Returns the first free pooled slot, otherwise clones the hidden prefab under the grid and
	/// removes any UIPanel on the clone. Returns null, without pooling the clone, if it has no
	/// MaterialInvenSlot.
	/// </summary>
	MaterialInvenSlot GetEmptySlot()
	{
		for(int i = 0; i < m_SlotList.Count; ++ i)
		{
			if(m_SlotList[i].m_isUse == false)
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive(true);
				return m_SlotList[i];
			}
		}
		
		GameObject _ObjChild = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
		UIPanel _Panel = _ObjChild.GetComponent<UIPanel>();
		if(_Panel)
			MonoBehaviour.Destroy(_Panel);
		
		MaterialInvenSlot _Slot = _ObjChild.GetComponent<MaterialInvenSlot>();
		if(_Slot != null)
		{
			_Slot.m_isUse = true;
			_Slot.gameObject.SetActive(true);
			m_SlotList.Add(_Slot);
		}
		return _Slot;
	}
	
	public void UpdateResultList()
	{
		ClearList();

		// The ruby slot is filled by hand ahead of the materials, with a grade-1 background and a
		// fixed icon and name.
		if(m_iGetRubyCnt != 0)
		{
			MaterialInvenSlot _Slot = GetEmptySlot();
			if(_Slot != null)
			{
				_Slot.gameObject.SetActive(true);

				_Slot.m_GradeBG.spriteName = System.String.Format("new_box_{0}grade", 1);
				_Slot.m_IconSprite.spriteName = "ruby";
				_Slot.m_ItemNameLabel.text = System.String.Format("{0}", "Ruby");
				_Slot.m_ItemCntLabel.text = System.String.Format("{0}", m_iGetRubyCnt);
			}
		}

		// Material slots follow in m_MIT index order, each filled by SetData in RefineResult mode.
		for(int i = 0; i < m_RefineResultList.Count; ++ i)
		{
			MaterialItemTable _pMIT = m_RefineResultList[i];
			if(_pMIT == null)
				continue;
			
			MaterialInvenSlot _Slot = GetEmptySlot();
			if(_Slot != null)
			{
				_Slot.gameObject.SetActive(true);
				_Slot.SetData(_pMIT, MaterialInvenSlotOpenType.RefineResult);
			}
		}
		
		m_Grid.repositionNow = true;
		
		// Schedules the scroll refresh about 0.1 s later, after the grid has been flagged to
		// reposition.
		m_UpdateInvenLefeTime = 0.1f;
	}

	// 업데이트 -----------------------------------------------------------------------
	void Update()
	{
		// When the timer drops below zero, the block runs once and parks the timer. The scrollbar
		// is set both before and after UpdatePosition, so it ends at 0.
		m_UpdateInvenLefeTime -= Time.deltaTime;
		if(m_UpdateInvenLefeTime < 0f)
		{
			m_UpdateInvenLefeTime = 1000000000f;
			
			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1f;
			
			if(m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.01f;
			if(m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.0f;
			m_UIScrollView.UpdateScrollbars(true);
			m_UIScrollView.UpdatePosition();
			if(m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0f;
		}       
	}
}
