/*
 * Shows a scrollable grid of summoned characters, highest m_CurGrade first, using a pool of
 * reusable InnCharListSlot objects. InitGUI must run once before OpenWindow, because it finds the
 * panel, scroll view, grid and slot template by NGUI ID and binds the close button. OpenWindow
 * sorts m_SummonCharList, and UpdateResultList then hides every used slot and fills one slot for
 * each non-null entry. UpdateResultList also starts a 0.1-second countdown, which Update uses once
 * to force the scroll view and scroll bar to refresh after the grid repositions.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SummonAllResultWindow : MonoBehaviour {
	GameObject m_MainPanelObj;
	[HideInInspector]
	public bool m_isVisible;

	UIPanel m_UIScrollViewPanel;
	UIScrollView m_UIScrollView;
	UIGrid m_Grid;
	GameObject m_SlotPrefab;

	List<InnCharListSlot> m_SlotList = new List<InnCharListSlot>();
	public List<CharInvenData> m_SummonCharList = new List<CharInvenData>();

	bool m_InitGUI;
	int m_iGetRubyCnt;
	/// <summary>
	/// The huge starting value keeps Update's countdown from reaching zero until UpdateResultList
	/// sets it to 0.1, and Update restores this value after the refresh runs.
	/// </summary>
	float m_UpdateInvenLefeTime = 1000000000;

	public void InitGUI(){
		if(m_InitGUI){
			return;
		}
		m_InitGUI = true;

		m_MainPanelObj = NGUI_IDManager.FindInID<Transform>(12500).gameObject;
		m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(12505);
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(12505);
		m_Grid = NGUI_IDManager.FindInID<UIGrid>(12506);
		m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(12599).gameObject;
		m_SlotPrefab.SetActive(false);
		NGUI_IDManager.SetButtonEvent(12503,gameObject,"CloseWindow");
	}

	/// <summary>
	/// Sort comparison that returns 1 when p1 has the lower grade, so higher grades come first; for
	/// example, grades 3, 5, 4 sort to 5, 4, 3. Equal grades return 0, and List.Sort does not keep
	/// their order.
	/// </summary>
	public int ListSort( CharInvenData p1 , CharInvenData p2 )
	{
		// m_CurGrade 순서로 정렬
		if(p1.m_CurGrade < p2.m_CurGrade){
			return 1;
		}
		if(p1.m_CurGrade > p2.m_CurGrade){
			return -1;
		}
		return 0;
	}


	public void OpenWindow(){
		m_SummonCharList.Sort(ListSort);
		UpdateResultList();
		m_MainPanelObj.SetActive(true);
		m_isVisible = true;
	}
	
	public void CloseWindow(){
		m_MainPanelObj.SetActive(false);
		m_isVisible = false;
	}

	void ClearList(){
		for(int i=0;i<m_SlotList.Count;++i){
			if(m_SlotList[i].m_isUse){
				m_SlotList[i].m_isUse = false;
				m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}

	InnCharListSlot GetEmptySlot(){
		for(int i=0;i<m_SlotList.Count;++i){
			if(!m_SlotList[i].m_isUse){
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive(true);
				return m_SlotList[i];
			}
		}
		
		// When no free slot exists, clones the hidden template under the grid and adds it to the
		// pool so later refreshes reuse it.
		GameObject newSlot = NGUITools.AddChild(m_Grid.gameObject,m_SlotPrefab);

		UIPanel tmpPanel = newSlot.GetComponent<UIPanel>();
		if(tmpPanel){
			Destroy(tmpPanel);
		}
		
		InnCharListSlot newInvenSlot = newSlot.GetComponent<InnCharListSlot>();
		if(newInvenSlot != null){
			newInvenSlot.m_isUse = true;
			newInvenSlot.gameObject.SetActive(true);
			
			m_SlotList.Add(newInvenSlot);
		}
		// Null if the clone has no InnCharListSlot, and UpdateResultList skips that entry.
		return newInvenSlot;
	}

	public void UpdateResultList(){
		ClearList();

		for(int i=0 ; i < m_SummonCharList.Count; ++i){
			CharInvenData tmpData = m_SummonCharList[i];
			if(tmpData == null){
				continue;
			}
			InnCharListSlot slot = GetEmptySlot();
			if(slot != null){
				slot.gameObject.SetActive(true);
				slot.SetData(tmpData);
			}
		}
		m_Grid.repositionNow = true;
		m_UpdateInvenLefeTime = 0.1f;
	}

	void Update(){
		m_UpdateInvenLefeTime -= Time.deltaTime;
		if(m_UpdateInvenLefeTime < 0){
			m_UpdateInvenLefeTime = 1000000000;

			// Each value is moved away and then set back, so NGUI detects a change and redraws;
			// the scroll bar ends at 0.
			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1;
			//자동으로 방치되는 Widget의 scroll bar들을 update routine에서 강제 갱신을 진행한다.
			if(m_UIScrollView.verticalScrollBar != null){m_UIScrollView.verticalScrollBar.value = 0.01f;}
			if(m_UIScrollView.verticalScrollBar != null){m_UIScrollView.verticalScrollBar.value = 0;}
			m_UIScrollView.UpdateScrollbars(true);
			m_UIScrollView.UpdatePosition();
			if(m_UIScrollView.verticalScrollBar != null){m_UIScrollView.verticalScrollBar.value = 0;}
		}
	}
}
