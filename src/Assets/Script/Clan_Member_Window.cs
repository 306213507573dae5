/*
 * Shows the clan member list in an NGUI scroll view and sends clan management requests: removing a
 * member, and passing on the master or co-master role. InitGUI must run once before anything else,
 * because it finds the panel, scroll view, grid and slot prefab and wires the five sort buttons.
 * OpenWindow empties m_MemberList and asks the server for every member, and AddMemberInfo fills
 * the list. UpdateWindow sorts the list by m_ClanMemberSortType and gives each member a pooled
 * slot. Each REQ_ coroutine posts one encrypted request, and the matching RES_ method applies a
 * reply to m_MemberList or the shared clan data, then redraws through UpdateWindow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.IO;      // IO 입출력 도구를 사용하기 위해 선언
using System;

using System.Security.Cryptography;

public class Clan_Member_Window : MonoBehaviour
{
	GameObject m_MainPanel = null;
	public bool m_isVisible = false;
	UIPanel m_UIScrollViewPanel = null;
	UIScrollView m_UIScrollView = null;
	UIGrid  m_Grid = null;
	
	GameObject m_SlotPrefab = null;//슬롯을 재사용하기 위해 만들어 놓은 프리팹
	List<ClanMemberListSlot> m_SlotList = new List<ClanMemberListSlot>();//슬롯 프리팹을 미리 만들어 놓는 리스트 쓰고 있는 슬롯을 알기 위해 bool값도 가지고 있다.
	
	/// <summary>
	/// Guards InitGUI so that a second call returns at once, without finding the objects again or
	/// adding the button events a second time.
	/// </summary>
	bool m_InitGUI = false;
	public List<FriendData> m_MemberList = new List<FriendData>();
	/// <summary>
	/// The sort order starts on clan points and changes only through the five Click handlers below.
	/// It is kept between openings of the window.
	/// </summary>
	ClanMemberSortType m_ClanMemberSortType = ClanMemberSortType.ClanPoint;

	public void InitGUI()
	{
		if(m_InitGUI) return;
		m_InitGUI = true;
		
		m_MainPanel								= NGUI_IDManager.FindInID<Transform>(5600).gameObject;
		m_UIScrollView 							= NGUI_IDManager.FindInID<UIScrollView>(5601);
		m_UIScrollViewPanel						= NGUI_IDManager.FindInID<UIPanel>(5601);
		m_Grid									= NGUI_IDManager.FindInID<UIGrid>(5602);
		m_SlotPrefab 							= NGUI_IDManager.FindInID<Transform>(5699).gameObject;	
		m_SlotPrefab.SetActive(false);//재사용할 프리팹이니 사용을 하면 안된다.

		// Each handler is named by a string, so if a Click method below is renamed, its string
		// here must be changed to match.
		NGUI_IDManager.SetButtonEvent(5610, 	gameObject, "ClickSortClanPoint");
		NGUI_IDManager.SetButtonEvent(5611, 	gameObject, "ClickSortAzitPoint");
		NGUI_IDManager.SetButtonEvent(5612, gameObject, "ClickSortServerBattlePoint");
		NGUI_IDManager.SetButtonEvent(5613, gameObject, "ClickSortGuildBossPoint");
		NGUI_IDManager.SetButtonEvent(5614, gameObject, "ClickSortRubyDungeonPoint");
	}

	/// <summary>
	/// Each sort handler only stores the new sort type and redraws, so the whole list is sorted
	/// again on every click.
	/// </summary>
	void ClickSortClanPoint()
	{
		m_ClanMemberSortType = ClanMemberSortType.ClanPoint;
		UpdateWindow();
	}

	void ClickSortAzitPoint()
	{
		m_ClanMemberSortType = ClanMemberSortType.AzitPoint;
		UpdateWindow();
	}

	void ClickSortServerBattlePoint()
	{
		m_ClanMemberSortType = ClanMemberSortType.ServerPoint;
		UpdateWindow();
	}

	void ClickSortGuildBossPoint()
	{
		m_ClanMemberSortType = ClanMemberSortType.GuildBossPoint;
		UpdateWindow();
	}

	void ClickSortRubyDungeonPoint()
	{
		m_ClanMemberSortType = ClanMemberSortType.RubyDungeonPoint;
		UpdateWindow();
	}

	/// <summary>
	/// Replaces any entry with the same m_UserID, so each user has one entry and the newest data
	/// wins. The entry moves to the end, but UpdateWindow sorts the list again anyway.
	/// </summary>
	public void AddMemberInfo(FriendData _FriendData)
	{
		FriendData RemoveMemberInfo = m_MemberList.Find(rdm => rdm.m_UserID == _FriendData.m_UserID );

		if(RemoveMemberInfo != null) m_MemberList.Remove(RemoveMemberInfo);

		m_MemberList.Add(_FriendData);
	}

	/// <summary>
	/// m_MainPanel is only set by InitGUI, so calling this first throws. The list stays empty until
	/// AddMemberInfo is called for each member.
	/// </summary>
	public void OpenWindow()
	{
		m_MemberList.Clear();
		StartCoroutine( Main.m_PHPServerLayer.REQ_OtherUserInfo(string.Empty, FriendType.ClanMember) );//클랜원 전부 소환
		m_MainPanel.SetActive(true);
		m_isVisible = true;
	}

	public void CloseWindow()
	{
		m_MainPanel.SetActive(false);
		m_isVisible = false;
	}

	/// <summary>
	/// Slots are only hidden and marked free, never destroyed, so the pool keeps its size and
	/// GetEmptySlot reuses them.
	/// </summary>
	void ClearList()//슬롯들 싹다 깨끗하게 해주고 비활성화 하면서 초기화해준다.
	{
		for(int cnt = 0; cnt < m_SlotList.Count; cnt++)
		{
			if(m_SlotList[cnt].m_isUse)
			{
				m_SlotList[cnt].m_isUse = false;
				m_SlotList[cnt].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Hands out the first free slot in the pool. Only when all slots are in use does it create a
	/// new child under the grid from the prefab and add it to the pool.
	/// </summary>
	ClanMemberListSlot GetEmptySlot()
	{
		for(int cnt = 0; cnt < m_SlotList.Count; cnt++)
		{
			if(m_SlotList[cnt].m_isUse == false)
			{
				m_SlotList[cnt].m_isUse = true;//사용중
				m_SlotList[cnt].gameObject.SetActive(true);
				return m_SlotList[cnt];
			}
		}

		GameObject SlotObj = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab); //인벤 상점등 슬롯이 커서 그리드 셀사이즈를 줄이고 슬롯이 다 보이게 하기 위해서는 패널을 값아줘야 하지만 메모리만 잡아 먹으므로 슬롯 개인적으로 가지고 있던 패널을 지워준다.
		UIPanel SlotPanel = SlotObj.GetComponent<UIPanel>();
		if(SlotPanel)	Destroy(SlotPanel);	
		
		// The prefab was switched off in InitGUI, so the clone is switched on here. If the clone
		// has no ClanMemberListSlot, null is returned and the object is not added to the pool.
		ClanMemberListSlot NewSlot = SlotObj.GetComponent<ClanMemberListSlot>();
		if(NewSlot != null)
		{
			NewSlot.m_isUse = true;//사용중
			NewSlot.gameObject.SetActive(true);
			m_SlotList.Add(NewSlot);
		}
		return NewSlot;
	}

	/// <summary>
	/// Sorts from high to low. For example, p1 = 50 and p2 = 80 gives 1, so p2 comes first. Equal
	/// points give 0, and List.Sort does not keep the old order for ties.
	/// </summary>
	public int ListClanPointSort(FriendData p1, FriendData p2)//소팅 정렬
	{
		if(p1.m_ClanPoint < p2.m_ClanPoint)
		{
			return 1;
		}
		else if(p1.m_ClanPoint > p2.m_ClanPoint)
		{
			return -1;
		}
		return 0;
	}

	public int ListAzitPointSort(FriendData p1, FriendData p2)//소팅 정렬
	{
		if(p1.m_AzitBattleAttackPoint < p2.m_AzitBattleAttackPoint)
		{
			return 1;
		}
		else if(p1.m_AzitBattleAttackPoint > p2.m_AzitBattleAttackPoint)
		{
			return -1;
		}
		return 0;
	}

	public int ListServerBattlePointSort(FriendData p1, FriendData p2)//소팅 정렬
	{
		if(p1.m_ServerBattleAttackPoint < p2.m_ServerBattleAttackPoint)
		{
			return 1;
		}
		else if(p1.m_ServerBattleAttackPoint > p2.m_ServerBattleAttackPoint)
		{
			return -1;
		}
		return 0;
	}

	public int ListGuildBossPointSort(FriendData p1, FriendData p2)//소팅 정렬
	{
		if(p1.m_GuildBossPoint < p2.m_GuildBossPoint)
		{
			return 1;
		}
		else if(p1.m_GuildBossPoint > p2.m_GuildBossPoint)
		{
			return -1;
		}
		return 0;
	}

	public int ListRubyDungeonPointSort(FriendData p1, FriendData p2)//소팅 정렬
	{
		if(p1.m_iRubyDungeonGibuPoint < p2.m_iRubyDungeonGibuPoint)
		{
			return 1;
		}
		else if(p1.m_iRubyDungeonGibuPoint > p2.m_iRubyDungeonGibuPoint)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Frees every slot, sorts the list, then fills slots in sorted order. A sort type that has no
	/// case leaves the list in its current order.
	/// </summary>
	public void UpdateWindow()
	{
		ClearList();
		switch(m_ClanMemberSortType)
		{
		case ClanMemberSortType.ClanPoint:
			m_MemberList.Sort(ListClanPointSort);//항계포인트 높은사람 순으로 정렬
			break;
		case ClanMemberSortType.AzitPoint:
			m_MemberList.Sort(ListAzitPointSort);//아지트 포인트 높은사람 순으로 정렬
			break;
		case ClanMemberSortType.ServerPoint:
			m_MemberList.Sort(ListServerBattlePointSort);
			break;
		case ClanMemberSortType.GuildBossPoint:
			m_MemberList.Sort(ListGuildBossPointSort);
			break;
		case ClanMemberSortType.RubyDungeonPoint:
			m_MemberList.Sort(ListRubyDungeonPointSort);
			break;
		}

		for(int cnt = 0; cnt < m_MemberList.Count; cnt++)
		{
			FriendData _FriendData = m_MemberList[cnt];

			// A skipped entry still uses up its index, so the cnt passed to SetData can have gaps.
			// For example, if entry 1 is skipped, the slots shown get 0 and 2.
			if(_FriendData == null) continue;
            if (_FriendData.m_strChar4Infos == null) continue;
			ClanMemberListSlot _Slot = GetEmptySlot();
			
			if(_Slot != null)
			{
				_Slot.gameObject.SetActive(true);
				_Slot.SetData(_FriendData, cnt, m_ClanMemberSortType);
			}			
		}
		
		// The grid is laid out again on its next update. The scroll view refresh in Update is set
		// to run about 0.1 seconds later.
		m_Grid.repositionNow = true;
		m_UpdateInvenLefeTime = 0.1f;
	}

	/// <summary>
	/// A very large value that never reaches zero in practice, so Update does nothing until
	/// UpdateWindow sets a short delay.
	/// </summary>
	float m_UpdateInvenLefeTime = 1e+09f;//인벤 가방 열었을때 바로 갱신하면 안보임...
	void Update()
	{
		m_UpdateInvenLefeTime -= Time.deltaTime;
		// Runs once per UpdateWindow call. The timer goes back to the large value at once, so it
		// does not run again.
		if(m_UpdateInvenLefeTime < 0.0f)
		{
			m_UpdateInvenLefeTime = 1e+09f;
			//인벤 스크롤뷰 갱신
			m_UIScrollViewPanel.alpha = 0.999f;  //잠시 페널을 비활성화해서 ngui의 버그를 걷어낸다
			m_UIScrollViewPanel.alpha = 1.0f;  //잠시 페널을 비활성화해서 ngui의 버그를 걷어낸다
			if(this.m_UIScrollView.verticalScrollBar)
				m_UIScrollView.verticalScrollBar.value = 0.01f;	
			if(this.m_UIScrollView.verticalScrollBar)
				m_UIScrollView.verticalScrollBar.value = 0.0f;	
			
			m_UIScrollView.UpdateScrollbars(true);
			m_UIScrollView.UpdatePosition();

			if(this.m_UIScrollView.verticalScrollBar)
				m_UIScrollView.verticalScrollBar.value = 0.0f;	
			
		}			
	}

	/// <summary>
	/// Waits, checking every 0.1 seconds, until the server layer is not sending. The request is
	/// kept in the server layer's one shared www field, so a second request at the same time would
	/// replace it.
	/// </summary>
	public IEnumerator REQ_removeclanmember(string _RemoveMemberID)
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		var form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();

		// The "select" key names the server action. The user's ID, clan index and clan security
		// code are sent along with the member to remove.
		dic.Add("select", "removeclanmember");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());
		dic.Add("ClanSecurityCode", Main.m_UserData.m_MyClanData.m_ClanSecurityCode.ToString());
		dic.Add("RemoveMemberID", _RemoveMemberID);

		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		
		// SentPacket is called before the yield, and ReceivePacket after the download finishes, so
		// the server layer's sending state covers the whole request.
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		string _ParseData = Main.m_PHPServerLayer.ParseDownloadData();
		
		if(_ParseData == "1")//강퇴할게요..
		{
		}
	}

	/// <summary>
	/// "0" shows a message with empty text. "1" parses the reply, and any other result changes
	/// nothing. The result is returned unchanged in every case.
	/// </summary>
	public string RES_removeclanmember(string _Result, string _text)
	{		
		switch(_Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "1"://완료 되었을때
			string text = _text; //패킷으로 가져온 정보
			// The reply holds records separated by '&', with fields separated by '`'.
			string[] str3 = text.Split('&');
			string[][] str5 = new string[str3.Length][];

			for (int i = 0; i < str3.Length; i++)
			{
				str5[i] = str3[i].Split('`');
			}
			
			// The last piece is skipped. For example, "A`&" splits into "A`" and an empty piece,
			// so only A is removed. Text with no '&' removes no one. One message is added for each
			// removed member.
			for(int i = 0; i < str5.Length - 1; i++)
			{
				string RemoveMemberID = str5[i][0];
				
				RemoveMemberList(RemoveMemberID);
				
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(155));
			}
			
			UpdateWindow();
			break;
		}

		return _Result;
	}

	public void RemoveMemberList(string _RemoveMemberID)
	{
		FriendData RemoveMemberInfo = m_MemberList.Find(rdm => rdm.m_UserID == _RemoveMemberID );

		if(RemoveMemberInfo != null) m_MemberList.Remove(RemoveMemberInfo);
	}

	public IEnumerator REQ_ChangeClanMaster(FriendData _NewMasterInfo)
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		var form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		dic.Add("select", "changeclanmaster");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());
		dic.Add("ClanSecurityCode", Main.m_UserData.m_MyClanData.m_ClanSecurityCode.ToString());
		dic.Add("NewMasterID", _NewMasterInfo.m_UserID);
		dic.Add("NewMasterNickName", _NewMasterInfo.m_UserName);
		
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		string _ParseData = Main.m_PHPServerLayer.ParseDownloadData();
		
		if(_ParseData == "1")
		{
		}
	}

	public string RES_ChangeClanMaster(string _Result, string _text)
	{		
		switch(_Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "1"://완료 되었을때
			string text = _text; //패킷으로 가져온 정보
			string[] str3 = text.Split('&');
			string[][] str5 = new string[str3.Length][];
			
			for (int i = 0; i < str3.Length; i++)
			{
				str5[i] = str3[i].Split('`');
			}
			
			// Each record needs at least two fields, ID and nickname. Otherwise str5[i][1] throws.
			// If there are several records, the last one becomes the stored master.
			for(int i = 0; i < str5.Length - 1; i++)
			{
				string NewMasterID 		= str5[i][0];
				string NewMasterNickName 	= str5[i][1];

				Main.m_UserData.m_MyClanData.m_MasterUserID = NewMasterID;
				Main.m_UserData.m_MyClanData.m_MasterUserNickName = NewMasterNickName;
				Main.m_UserData.m_MyClanData.m_ClanSecurityCode = 999;

				// Text 300 is used as a format string, with the new master's nickname filled in at
				// {0}.
				string MessageText = string.Format(ErrorList.GetErrorText(300), NewMasterNickName);  //공지 메세지 입니다 새로운 부장은 {0} 입니다
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, MessageText);
			}			
			UpdateWindow();
			break;
		}
		
		return _Result;
	}

	public IEnumerator REQ_ChangeClanCoMaster(FriendData _NewMasterInfo)
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		var form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		dic.Add("select", "changeclancomaster");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());
		dic.Add("ClanSecurityCode", Main.m_UserData.m_MyClanData.m_ClanSecurityCode.ToString());
		dic.Add("NewMasterID", _NewMasterInfo.m_UserID);
		dic.Add("NewMasterNickName", _NewMasterInfo.m_UserName);
		
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		string _ParseData = Main.m_PHPServerLayer.ParseDownloadData();
		
		if(_ParseData == "1")
		{

		}
	}

	public string RES_ChangeClanCoMaster(string _Result, string _text)
	{		
		switch(_Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "1"://완료 되었을때
			string text = _text; //패킷으로 가져온 정보
			string[] str3 = text.Split('&');
			string[][] str5 = new string[str3.Length][];
			
			for (int i = 0; i < str3.Length; i++)
			{
				str5[i] = str3[i].Split('`');
			}
			
			// Parsed in the same way as RES_ChangeClanMaster, but it writes the co-master fields
			// and uses message text 20436.
			for(int i = 0; i < str5.Length - 1; i++)
			{
				string NewMasterID 		= str5[i][0];
				string NewMasterNickName 	= str5[i][1];
				
				Main.m_UserData.m_MyClanData.m_CoMasterUserID = NewMasterID;
				Main.m_UserData.m_MyClanData.m_CoMasterUserNickName = NewMasterNickName;
				Main.m_UserData.m_MyClanData.m_ClanSecurityCode = 999;
				
				string MessageText = string.Format(ErrorList.GetErrorText(20436), NewMasterNickName);
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, MessageText);
			}			
			UpdateWindow();
			break;
		}
		
		return _Result;
	}
}
