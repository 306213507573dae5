/*
 * Shows the player's friend list in a reusable scrolling grid. The player's own entry is always
 * added first, and the refresh, search, invite and close buttons are wired to it. OpenWindow
 * starts a friend info request through the friend manager and rebuilds the grid at once from the
 * manager's current list. Each UpdateWindow arms a short timer, and when it expires Update nudges
 * the panel alpha and the scrollbar to refresh the scroll view's display. InitGUI runs its lookups
 * only once, so repeated calls are harmless.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendListWindow : MonoBehaviour {
	
	NGUI_MyPanelManager m_MainPanel = null;
	
	public bool m_isVisible = false;
	
	UIPanel m_UIScrollViewPanel = null;
	UIReuseScrollView m_UIScrollView = null;
	UIReuseGrid m_Grid = null;
	GameObject m_SlotPrefab = null;
	
	List<FriendListSlot> m_SlotList = new List<FriendListSlot>();
	
	/// <summary>
	/// Used as a countdown. A very large value effectively disables the scroll refresh in Update
	/// until UpdateWindow sets it to 0.1.
	/// </summary>
	float m_UpdateInvenLefeTime = 1000000000f;
	bool m_CallOnce = true;
	
	bool m_InitGUI = false;
	
	UILabel m_MaxFriendCntLabel = null;
	
	float fLastReflashTime;
	
	public void InitGUI()
	{
		// Guards against looking up widgets and adding button handlers twice.
		if(m_InitGUI) return;
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager> (2200);
		
		m_UIScrollView = NGUI_IDManager.FindInID<UIReuseScrollView>(2205);
		
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel> (2205);
		
		m_Grid = NGUI_IDManager.FindInID<UIReuseGrid> (2206);

		// The slot template is hidden at once. Copies are made from it in GetEmptySlot.
		m_SlotPrefab = NGUI_IDManager.FindInID<Transform> (2299).gameObject;

		m_SlotPrefab.SetActive(false);
		
		NGUI_IDManager.SetButtonEvent (2202, gameObject, "ClickSearchFriendBtn");
		NGUI_IDManager.SetButtonEvent (2203, gameObject, "ClickOtherFriendBtn");
		NGUI_IDManager.SetButtonEvent (2204, gameObject, "CloseWindow");
		NGUI_IDManager.SetButtonEvent (2209, gameObject, "ClickSendInviteBtn");
		NGUI_IDManager.SetButtonEvent (2210, gameObject, "ClickFriendListReflash");
		
		m_MaxFriendCntLabel = NGUI_IDManager.FindInID<UILabel>(2211);
	}
	
	void ClickFriendListReflash()
	{
		// Throttles refreshes to one per 2 seconds of game time. fLastReflashTime starts at 0, so
		// the first refresh needs Time.time above 2.
		if(Time.time - fLastReflashTime > 2.0f)
		{
			fLastReflashTime = Time.time;
			StartCoroutine ("Req_Info");
		}
		
	}

	void ClickSendInviteBtn()
	{
		// Error text 286 is used as a format string, with the player's recommendation code
		// inserted.
		string shareMessage = string.Format(ErrorList.GetErrorText(286),Main.m_UserData.m_UserInfo.m_RecomCode);
		
		ShareBunch.GetInstance().ShareText(shareMessage);
	}
	
	void ClickSearchFriendBtn()
	{	
		Main.m_SearchFriendListWindow.OpenWindow();
	}

	void ClickOtherFriendBtn()
	{	
		Main.m_OtherFriendListWindow.OpenWindow();
	}
	
	IEnumerator Req_Info()
	{
		yield return StartCoroutine(Main.m_FriendManager.GetFriendServerInfo());
	}
	
	public void OpenWindow()
	{
		// The request is only started here, so the UpdateWindow call below draws whatever list the
		// friend manager already holds.
		StartCoroutine ("Req_Info");
		
		UpdateWindow ();
		
		m_MainPanel.BringIn();
		
		m_isVisible = true;
	}
	
	public void CloseWindow()
	{
		m_MainPanel.Dismiss();
		
		m_isVisible = false;
	}
	
	void ClearList()
	{
		// Clears the grid's data, then deactivates any cell objects still in the grid.
		m_Grid.ClearItem (false);
		
		//초기화
		if (m_Grid.m_cellList != null)
		{
			for(int i=0; i<m_Grid.m_cellList.Length; ++i)
			{
				if(m_Grid.m_cellList[i].gameObject != null)
				{
					m_Grid.m_cellList[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	FriendListSlot GetEmptySlot()
	{
		// Reuses the first slot not in use, and only creates a new one when all are taken.
		for(int i=0; i<m_SlotList.Count; ++i)
		{
			if(m_SlotList[i].m_isUse == false)
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive(true);
				return m_SlotList[i];
			}
		}
		
		GameObject obj = NGUITools.AddChild(m_Grid.gameObject,m_SlotPrefab);
		
		//Remove UIPanel
		UIPanel Panel = obj.GetComponent<UIPanel> ();
		// The copy's UIPanel, if any, is destroyed.
		if(Panel)
			Destroy(Panel);
		
		// If the copy has no FriendListSlot, this returns null and the new object is not added to
		// m_SlotList.
		FriendListSlot slot = obj.GetComponent<FriendListSlot> ();
		
		//Add Slot
		if(slot != null)
		{
			slot.m_isUse = true;
			slot.gameObject.SetActive(true);
			m_SlotList.Add(slot);
		}
		
		return slot;
	}
	
	public void UpdateWindow()
	{
		ClearList ();		
		
		//자신 추가
		FriendData fd = new FriendData ();
		fd.m_UserID = Main.m_UserData.m_UserInfo.m_ID;
		fd.m_UserName = Main.m_UserData.m_UserInfo.m_NickName;
		fd.m_ClanName = Main.m_UserData.m_UserInfo.m_MyClanName;
		fd.m_strChar4Infos = Main.m_CharacterManager.GetChar4Infos();
		fd.m_CurBattleRating = Main.m_UserData.m_UserInfo.m_BattleRating;
		fd.m_MaxBattleRating = Main.m_UserData.m_UserInfo.m_MaxBattleRating;
		fd.m_iLastConnectTime = (int)Main.m_ServerTime;
		fd.m_CurSelectedChar = Main.m_UserData.m_CurSelectedCharServerData;
		fd.m_FriendMessage = Main.m_UserData.m_UserInfo.m_FriendMessage;
		fd.m_Exp = Main.m_UserData.m_UserInfo.m_Exp;
		fd.m_ExpCharTableIndex = Main.m_UserData.m_UserInfo.m_CurExpCharTableIndex;
		fd.m_ExpCharCurGrade = Main.m_UserData.m_UserInfo.m_CurExpCharCurGrade;
		
		ItemCellData icd = new ItemCellData ();
		// Each cell takes the grid's MaxCellData at the moment it is added as its index.
		icd.m_Index = m_Grid.MaxCellData;
		icd.m_pFriendData = fd;
		m_Grid.AddItem(icd, false);
		
		//나머지 추가
		for(int i=0; i<Main.m_FriendManager.m_FriendList.Count; ++i)
		{
			FriendData _fd = Main.m_FriendManager.m_FriendList[i];
			
			if(_fd == null)
				continue;

			// Friends without character info are left out of the grid, but they are still counted
			// in the label below.
			if(_fd.m_strChar4Infos == null)
				continue;

			ItemCellData _icd = new ItemCellData();
			_icd.m_Index = m_Grid.MaxCellData;
			_icd.m_pFriendData = _fd;
			m_Grid.AddItem(_icd,false);
		}
		
		//마지막으로 업데이트
		m_Grid.UpdateAllCellData();
		
		// Schedules the scroll refresh in Update about 0.1 seconds later, once the grid has laid
		// out its cells.
		m_UpdateInvenLefeTime = 0.1f;

		m_MaxFriendCntLabel.text = string.Format("{0} / {1}",Main.m_FriendManager.m_FriendList.Count, Main.m_FriendManager.m_ServerFriendMaxCnt);
	}
	
	void Update () 
	{
		m_UpdateInvenLefeTime -= Time.deltaTime;
		
		if(m_UpdateInvenLefeTime < 0.0f)
		{
			// Resets the countdown first, so the refresh runs only once per UpdateWindow.
			m_UpdateInvenLefeTime = 1000000000f;
			
			//켰다 껐다를 반복하며 플로팅 현상을 없앤다
			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1.0f;
			
			// The scrollbar is moved away from 0 and back, so the value actually changes. The grid
			// then shows the top of the list.
			if(m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.01f;
			
			if(m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.0f;
			
			//SliderController 스크롤바 갱신
			m_UIScrollView.UpdateScrollbars(true);
			
			if(m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.0f;
		}
	}
}
