/*
 * Lets a clan master review players who asked to join, then accept or reject them one at a time or
 * reject them all. m_WantJoinUserList holds the applicants as FriendData keyed by user ID.
 * OpenWindow clears it and asks the server layer for applicant info, AddWantJoinUserInfo adds
 * entries, and the RES_ handlers remove the IDs the server returns. UpdateWindow draws the list
 * into pooled slots, and Update runs the delayed scroll refresh that UpdateWindow arms. Each
 * accept or reject request carries the player's clan index and clan security code from
 * Main.m_UserData, so both must be set beforehand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 클랜 마스터(클랜원 수락/강퇴)

public class Clan_ClanMaster_Window : MonoBehaviour
{
	private GameObject	m_MainPanel = null;
	public bool			m_isVisible = false;
	
	private UIPanel		m_UIScrollViewPanel = null;
	private UIScrollView m_UIScrollView = null;
	private UIGrid		m_Grid = null;
	
	private GameObject	m_SlotPrefab = null;

	/// <summary>
	/// Slot pool under the grid; slots are reused through m_isUse and are never destroyed.
	/// </summary>
	private List<ClanWantMemberListSlot> m_SlotList = new List<ClanWantMemberListSlot>();
	private bool m_InitGUI = false;
	
	// 신청온 유저 리스트
	public List<FriendData>	m_WantJoinUserList = new List<FriendData>();
	
	/// <summary>
	/// Idle countdown for the scroll refresh in Update; only UpdateWindow sets it to a small value.
	/// </summary>
	float							m_UpdateInvenLefeTime		= 999999999.0f;
	
	public void InitGUI()
	{
		// Repeated calls return early, so the lookups and the remove-all binding happen only once.
		if(m_InitGUI == true)
			return;
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<Transform>(6200).gameObject;
		
		m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(6210);
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(6210);
		
		m_Grid = NGUI_IDManager.FindInID<UIGrid>(6211);
		
		m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(6299).gameObject;
		m_SlotPrefab.SetActive(false);
		
		// The remove-all button sends the reject-all request directly, with no confirmation step
		// in this class.
		NGUI_IDManager.SetButtonEvent(6202, gameObject, "ClickRemoveAll");
	}
	
	// ******* 회원 신청 모두 지우기 클릭 *******
	private void ClickRemoveAll()
	{
		StartCoroutine(REQ_removewantclanmemberall());
	}
	
	// *********************** 신청온 유저 리스트 관련 ***********************
	// 신청 유저 정보
	public void AddWantJoinUserInfo(FriendData _FriendData)
	{
		// Keeps at most one entry per user ID: an existing entry with the same ID is removed and
		// the new one is appended, so a refreshed applicant moves to the end of the list.
		FriendData fdata = m_WantJoinUserList.Find(delegate(FriendData rdm) { return rdm.m_UserID == _FriendData.m_UserID; } );
		if(fdata != null)
		{
			m_WantJoinUserList.Remove(fdata);
		}
		
		// The list is not redrawn here; UpdateWindow must be called to show the change.
		m_WantJoinUserList.Add(_FriendData);
	}

	// 오픈
	public void OpenWindow()
	{
		// Clearing before the request keeps applicants from an earlier opening from remaining; an
		// empty ID with ClanWantJoinUser is passed to the server layer's info request.
		m_WantJoinUserList.Clear();
		StartCoroutine(Main.m_PHPServerLayer.REQ_OtherUserInfo(string.Empty,FriendType.ClanWantJoinUser));
		
		m_MainPanel.SetActive(true);
		m_isVisible = true;
	}
	
	// 닫기
	public void CloseWindow()
	{
		m_MainPanel.SetActive(false);
		m_isVisible = false;
	}
	
	// *********************** 리스트에서 빈슬롯을 찾는다. ***********************
	// 슬롯을 초기화 한다.
	// 다른창에서 접근하지 못하도록 m_isUse = true로 할것.
	// UIGrid를 사용할때 ae_grid.SetActive(false)가 되어있지 않으면
	// 슬롯들이 아무곳에나 뿌려진다.
	// SetActive(false)의 원리에 대해 잘 숙지해둘것.
	void ClearList()
	{
		// Hides every slot in use and marks it free; the pool keeps its size.
		for(int i=0;i<m_SlotList.Count;i++)
		{
			// 슬롯 초기화.
			if(m_SlotList[i].m_isUse == true)
			{
				m_SlotList[i].m_isUse = false;
				m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}
	
	// 슬롯을 찾는다.
	ClanWantMemberListSlot GetEmptySlot()
	{
		// 스롯을 찾는다.
		for(int i=0;i<m_SlotList.Count;i++)
		{
			// The first free slot in pool order is reused and shown.
			if(m_SlotList[i].m_isUse == false)
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive(true);
				return m_SlotList[i];
			}
		}
		
		// 슬루가 없으면 슬롯을 새로 생성한다.
		
		GameObject newObj = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
		
		UIPanel panel = newObj.GetComponent<UIPanel>();
		if(panel)
		{
			Destroy(panel);
		}
		
		ClanWantMemberListSlot tt = newObj.GetComponent<ClanWantMemberListSlot>();
		// A clone missing ClanWantMemberListSlot stays out of the pool and null is returned, so
		// that applicant gets no slot.
		if(tt != null)
		{
			tt.m_isUse = true;
			tt.gameObject.SetActive(true);
			m_SlotList.Add ( tt );
		}
		
		return tt;
	}


	
	public void UpdateWindow()
	{
		ClearList();
		
		for(int i=0;i<m_WantJoinUserList.Count;i++)
		{
			FriendData citem = m_WantJoinUserList[i];
			if(citem == null)
				continue;

			// Applicants whose m_strChar4Infos is null are not drawn but stay in the list.
			if(citem.m_strChar4Infos == null)
				continue;

			ClanWantMemberListSlot cslot = GetEmptySlot();
			if(cslot != null)
			{
				cslot.gameObject.SetActive(true);
				cslot.SetData(citem);
			}
		}
		
		// 정해진 좌표로 갱신해준다.
		m_Grid.repositionNow = true;
		// Arms the one-time scroll refresh in Update about 0.1 seconds later.
		m_UpdateInvenLefeTime = 0.1f;
	}
	
	void Update()
	{
		m_UpdateInvenLefeTime -= Time.deltaTime;
		if(m_UpdateInvenLefeTime < 0.0f)
		{
			// Returns to the idle value so the refresh runs once per UpdateWindow.
			m_UpdateInvenLefeTime = 999999999.0f;
			
			// The alpha and scrollbar are nudged and restored before the scroll view recomputes
			// its bars and position; the scrollbar ends at 0.
			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1.0f;
			
			if(m_UIScrollView.verticalScrollBar != null)
			{
				m_UIScrollView.verticalScrollBar.value = 0.01f;
			}
			if(m_UIScrollView.verticalScrollBar != null)
			{
				m_UIScrollView.verticalScrollBar.value = 0.0f;
			}

			m_UIScrollView.UpdateScrollbars(true);
			m_UIScrollView.UpdatePosition();

			if(m_UIScrollView.verticalScrollBar != null)
			{
				m_UIScrollView.verticalScrollBar.value = 0.0f;
			}
		}
	}
	
	// ***************** 신청 유저 리스트에서 제거 *******************
	public void RemoveWantJoinUserList(string _RemoveWantJoinUserID)
	{
		// Removes only the first entry with that ID; an unknown ID leaves the list as it is, and
		// nothing is redrawn here.
		FriendData fdata = m_WantJoinUserList.Find(delegate(FriendData rdm) { return rdm.m_UserID == _RemoveWantJoinUserID; } );
		if(fdata != null)
		{
			m_WantJoinUserList.Remove(fdata);
		}
	}

	// ***************** 클랜 회원 추가. *******************
	public IEnumerator REQ_addclanmember(string _AddMemberID)
	{
		while(Main.m_PHPServerLayer.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		// #1. 요청 종류
		dic.Add("select", "addclanmember");
		
		// #2. 유저아이디
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

		// #3. 클랜인덱스
		dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());

		// #4. 클랜보안코드
		dic.Add("ClanSecurityCode", Main.m_UserData.m_MyClanData.m_ClanSecurityCode.ToString());
		
		// #5. 클랜에 추가할 아이디
		dic.Add("AddMemberID", _AddMemberID);

		form.AddField("data", AES256.GetEncryptString(dic));

		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		// Suspends until the reply downloads; the receive and parse steps run only after that.
		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();

		Main.m_PHPServerLayer.ParseDownloadData();
	}
	
	// PHP로 보내야하는 부분
	public string RES_addclanmember(string _Result, string _text)
	{
		switch (_Result)
		{
		case "0": // 실패.
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		// Result 12 shows error text 149 and leaves the applicant list as it is.
		case "12": // 이미 클랜에 가입한 상태
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(149));
			break;
		case "1": // 성공.
		{
			string[] SplitData = _text.Split('&');
			
			// 나누어진 데이터를 섬세하게 나눈다.
			string[][] ClanListTemp = new string[SplitData.Length][];
			for(int i=0;i<SplitData.Length;i++)
			{
				ClanListTemp[i] = SplitData[i].Split('`');
			}			
			
			// As in the other handlers, the piece after the last '&' is skipped; each record's
			// first field is an accepted member ID.
			for(int i=0;i<ClanListTemp.Length-1;i++)
			{
				string sClanMemberID = ClanListTemp[i][0];
				
				// The accepted player leaves the applicant list, a member-info request starts for
				// that ID, and text 151 is shown once per record.
				RemoveWantJoinUserList(sClanMemberID);
				
				StartCoroutine(Main.m_PHPServerLayer.REQ_OtherUserInfo(sClanMemberID,FriendType.ClanMember));
				
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(151));
			}
			
			// One redraw after all records, so every accepted applicant disappears at the same
			// time.
			UpdateWindow();
			break;
		}
		default: break;
		}
		
		return _Result;
	}
	// [End] PHP로 보내야하는 부분
	
	// ***************** 클랜 회원 신청 거절. *******************
	public IEnumerator REQ_removewantclanmember(string _RemoveWantMemberID)
	{
		while(Main.m_PHPServerLayer.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		dic.Add("select", "removewantclanmember");
		
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());
		dic.Add("ClanSecurityCode", Main.m_UserData.m_MyClanData.m_ClanSecurityCode.ToString());
		// Only the single rejected ID is sent, next to the clan index and the security code.
		dic.Add("RemoveWantMemberID", _RemoveWantMemberID);

		form.AddField("data", AES256.GetEncryptString(dic));

		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();

		Main.m_PHPServerLayer.ParseDownloadData();
	}

	public string RES_removewantclanmember(string _Result, string _text)
	{
		switch (_Result)
		{
		case "0": // 실패.
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;

		case "1": // 성공.
		{
			string[] SplitData = _text.Split('&');
			
			// 나누어진 데이터를 섬세하게 나눈다.
			string[][] ClanListTemp = new string[SplitData.Length][];
			for(int i=0;i<SplitData.Length;i++)
			{
				ClanListTemp[i] = SplitData[i].Split('`');
			}			
			
			// Each returned ID is removed from the applicants; IDs that are not in the list are
			// ignored.
			for(int i=0;i<ClanListTemp.Length-1;i++)
			{
				string sClanMemberID = ClanListTemp[i][0];
				RemoveWantJoinUserList(sClanMemberID);
			}
			
			UpdateWindow();
			
			break;
		}
		default: break;
		}
		
		return _Result;
	}
	
	// [End] PHP로 보내야하는 부분	

	// ***************** 클랜 회원 신청 모두 거절. *******************
	public IEnumerator REQ_removewantclanmemberall()
	{
		while(Main.m_PHPServerLayer.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		// No member ID is sent, so the request covers every applicant of the clan.
		dic.Add("select", "removewantclanmemberall");
		
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());
		dic.Add("ClanSecurityCode", Main.m_UserData.m_MyClanData.m_ClanSecurityCode.ToString());

		form.AddField("data", AES256.GetEncryptString(dic));

		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();

		Main.m_PHPServerLayer.ParseDownloadData();
	}

	public string RES_removewantclanmemberall(string _Result, string _text)
	{
		switch (_Result)
		{
		case "0": // 실패.
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;

		case "1": // 성공.
		{
			string[] SplitData = _text.Split('&');
			
			// 나누어진 데이터를 섬세하게 나눈다.
			string[][] ClanListTemp = new string[SplitData.Length][];
			for(int i=0;i<SplitData.Length;i++)
			{
				ClanListTemp[i] = SplitData[i].Split('`');
			}			
			
			// The list is cleared inside the record loop, so it is emptied only when the payload
			// holds at least one complete record; with none, UpdateWindow redraws the unchanged
			// list.
			for(int i=0;i<ClanListTemp.Length-1;i++)
			{
				m_WantJoinUserList.Clear();
				
				// The first field must be numeric, or int.Parse throws before the message and the
				// redraw; text 152 is shown once per record.
				int iRemoveValue = int.Parse(ClanListTemp[i][0]);
				
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(152));
			}
			
			UpdateWindow();
			
			break;
		}
		default: break;
		}
		
		return _Result;
	}
	// [End] PHP로 보내야하는 부분	
}
