/*
 * Lists the player's friends as checkable slots for a raid, lets up to three be picked, and then
 * opens the raid deck setup. InitGUI must run first: it looks up the widgets by NGUI id and binds
 * the start and close buttons. OpenWindow clears the picks, starts the friend server request only
 * on its first call, and rebuilds the list. UpdateWindow drops null friends, friends without
 * m_strChar4Infos and IDs in the used list, sorts the rest by battle rating (highest first) and
 * fills pooled slots. It then arms a short timer so that Update refreshes the scroll view once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class RaidFriendListWindow : MonoBehaviour
{
	/// <summary>
	/// Friends ticked in the slots, filled by ClickCheckbtn and emptied only by OpenWindow.
	/// </summary>
	public List<FriendData> m_SelectedFriendList = new List<FriendData>();
	public bool m_isVisible = false;
	NGUI_MyPanelManager m_MainPanel; 
	UIPanel m_UIScrollViewPanel = null;
	UIScrollView m_UIScrollView = null;
	UIGrid m_Grid = null;
	GameObject m_SlotPrefab = null;
	bool m_InitGUI = false;
	List<RaidFriendListSlot> m_SlotList = new List<RaidFriendListSlot>();
	/// <summary>
	/// Countdown in seconds. The huge value keeps Update idle until UpdateWindow sets it to 0.1,
	/// and it is parked at the huge value again after each refresh.
	/// </summary>
	float m_UpdateInvenLefeTime = 1000000000f;
	
	/// <summary>
	/// Friend IDs parsed from the comma list given to UpdateRaidUsedFriendList; any friend whose ID
	/// appears here is left out of the list.
	/// </summary>
	List<string> m_RaidUsedFriendList = new List<string>();
	bool m_CallOnce = true;
	
	public void InitGUI()
	{
		// Guard so the lookups and button binding run only once per component.
		if(m_InitGUI == true)
			return;
		
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(7700);
		m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(7705);
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(7705);
		m_Grid = NGUI_IDManager.FindInID<UIGrid>(7706);
		m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(7799).gameObject;
		m_SlotPrefab.SetActive(false);

		NGUI_IDManager.SetButtonEvent(7703, this.gameObject, "ClickStartRaidBtn");
		NGUI_IDManager.SetButtonEvent(7704, this.gameObject, "CloseWindow");
	}
	
	/// <summary>
	/// Puts a comma after each selected ID, so IDs "a" and "b" give "a,b,". An empty selection
	/// gives an empty string.
	/// </summary>
	public string GetCurUsedFriendListString()
	{
		string friendIdsString = string.Empty;
		for(int i = 0; i < m_SelectedFriendList.Count; ++ i)
		{
			friendIdsString += m_SelectedFriendList[i].m_UserID + ",";
		}
		return friendIdsString;		
	}
	
	void ClickStartRaidBtn()
	{
		StageStateTable _pSST = new StageStateTable();
	
		_pSST.m_iMGT_Index = 999;
		_pSST.m_UseMapIndex = 999;
		_pSST.m_iMonsterLevel = Main.m_DeckWindowManager.m_pRaidBossTable.m_BossLevel;
		
		Main.m_DeckWindowManager.OpenWindow(_pSST, ErrorList.GetErrorText(20218), StageType.Raid, 0);
         
		// The selection stays in m_SelectedFriendList after closing, until the next OpenWindow
		// clears it.
		CloseWindow();
	}
	

	/// <summary>
	/// Called with a slot whose checkbox changed. Ticking a fourth friend shows message 192 and
	/// unticks the box instead of adding it, so at most three are held.
	/// </summary>
	public void ClickCheckbtn(RaidFriendListSlot _Slot)
	{
		if(_Slot.m_CheckBox.value == true)
		{
			if(Main.m_RaidFriendListWindow.m_SelectedFriendList.Count >= 3)
			{
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(192));
				
				_Slot.m_CheckBox.value = false;
			}
			else
			{
				m_SelectedFriendList.Add(_Slot.m_pFriendData);
			}
		}
		else
		{
			// Remove leaves the list unchanged if this friend was not in it.
			m_SelectedFriendList.Remove(_Slot.m_pFriendData);
		}
	}
	
	/// <summary>
	/// Replaces the whole used list. Pieces of length 0 or 1 are skipped, which drops the empty
	/// piece after a trailing comma: "a1,b2," yields a1 and b2. A one-character ID is skipped as
	/// well.
	/// </summary>
	public void UpdateRaidUsedFriendList(string _UsedFriendIDList)
	{
		m_RaidUsedFriendList.Clear();
		string[] _FriendIDList = _UsedFriendIDList.Split(',');
		for(int i = 0; i < _FriendIDList.Length; ++ i)
		{
			if(_FriendIDList[i].Length <= 1)
				continue;
			
			m_RaidUsedFriendList.Add(_FriendIDList[i]);
		}
	}
	
	public void RaidUsedFriendListReset()
	{
		m_RaidUsedFriendList.Clear();
	}
	
	/// <summary>
	/// Exact, case-sensitive string match against the used list.
	/// </summary>
	public bool isUsedFriendID(string _FriendID)
	{
		string _Find = m_RaidUsedFriendList.Find(delegate(string rdm)
		{
			if(rdm == _FriendID)
				return true;
			
			return false;
		});
		
		if(_Find != null)
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// Matches by m_UserID rather than by object reference.
	/// </summary>
	public bool isSelectedFriend(string _FriendID)
	{
		FriendData _Find = m_SelectedFriendList.Find(delegate(FriendData rdm)
		{
			if(rdm.m_UserID == _FriendID)
				return true;
			
			return false;
		});
		
		if(_Find != null)
			return true;
		else
			return false;         
	}
	
	IEnumerator Req_Info()
	{
		yield return StartCoroutine(Main.m_FriendManager.GetFriendServerInfo ());
	}

	/// <summary>
	/// Only the first call starts Req_Info; later opens use whatever m_FriendManager already holds.
	/// </summary>
	public void GetFriendList()
	{
		if(m_CallOnce == true)
		{
			m_CallOnce = false;
			StartCoroutine("Req_Info");
		}
	}

	public void OpenWindow()
	{
		m_SelectedFriendList.Clear();

		// UpdateWindow does not wait for Req_Info, so it builds from the friend list as it stands
		// at this moment.
		GetFriendList();

		UpdateWindow();
		m_MainPanel.BringIn();
		m_isVisible = true;
	}
	
	public void CloseWindow()
	{
		m_MainPanel.Dismiss();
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
	
	// 비어 있는 슬롯 --------------------------------------------------------------------
	RaidFriendListSlot GetEmptySlot()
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

		RaidFriendListSlot _Slot = _ObjChild.GetComponent<RaidFriendListSlot>();
		if(_Slot != null)
		{
			_Slot.m_isUse = true;
			_Slot.gameObject.SetActive(true);
			m_SlotList.Add(_Slot);
		}
		return _Slot;
	}
	
	/// <summary>
	/// Comparison that sorts by battle rating, highest first: with ratings 500 and 800 it returns
	/// 1, so p1 goes after p2. Equal ratings give 0, and List.Sort keeps no order among ties.
	/// </summary>
	public int ListNumSort(FriendData p1, FriendData p2)
	{
		int result = 0;
		if(p1.m_CurBattleRating < p2.m_CurBattleRating) result = result + 1;
		if(p1.m_CurBattleRating > p2.m_CurBattleRating) result = result - 1;
		return result;
	}

	// 리스트 세팅 -----------------------------------------------------------------------
	public void UpdateWindow()
	{
		ClearList();
		
		List<FriendData> _FDL = new List<FriendData> ();
		
		for(int i = 0; i < Main.m_FriendManager.m_FriendList.Count; ++ i)
		{
			FriendData _pFriendData = Main.m_FriendManager.m_FriendList[i];
			
			if(_pFriendData == null)
				continue;
			if(_pFriendData.m_strChar4Infos == null)
				continue;
			if(isUsedFriendID (_pFriendData.m_UserID ) == true)
				continue;

			_FDL.Add (_pFriendData );
		}
		
		_FDL.Sort (ListNumSort);

		// Repeats the same filters on the sorted list, then fills one slot per friend.
		for(int i = 0; i < _FDL.Count; ++ i)
		{
			FriendData _pFriendData = _FDL[i];
			
			if(_pFriendData == null)
				continue;
			if(_pFriendData.m_strChar4Infos == null)
				continue;
			if(isUsedFriendID(_pFriendData.m_UserID) == true)
				continue;
			
			RaidFriendListSlot _FriendListSlot = GetEmptySlot();
			if(_FriendListSlot != null)
			{
				_FriendListSlot.gameObject.SetActive(true);
				_FriendListSlot.SetData(_pFriendData);
			}
		}
		
		m_Grid.repositionNow = true;
		
		// Schedules the scroll refresh about 0.1 s later, after the grid has been flagged to
		// reposition.
		m_UpdateInvenLefeTime = 0.1f;
	}
	
	void Update()
	{
		// Counts down each frame. Once the timer drops below zero, the block runs one time and
		// parks the timer again.
		m_UpdateInvenLefeTime -= Time.deltaTime;
		if(m_UpdateInvenLefeTime < 0f)
		{
			m_UpdateInvenLefeTime = 1000000000f;
			
			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1f;

			// The scrollbar is set, the view recalculated, and the scrollbar set again, so it ends
			// at 0.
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
