/*
 * Shows a scrollable list of clans and lets the player search by name and ask to join one. InitGUI
 * must run once before the window opens, because it looks up the panel, scroll view, grid, slot
 * prefab and search input by numeric UI IDs and binds the search button. Each REQ_ coroutine waits
 * for Main.m_PHPServerLayer to go idle, posts an encrypted form and parses the download. The RES_
 * methods take a result code and text whose records are split by '&' and fields by '`', then
 * refill m_ClanList and call UpdateWindow. UpdateWindow maps m_ClanList onto pooled slots and arms
 * the timer that Update uses for a one-time scroll refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 클랜 리스트

public class Clan_ClanList_Window : MonoBehaviour
{
	private GameObject	m_MainPanel = null;
	public bool			m_isVisible = false;
	
	private UIPanel		m_UIScrollViewPanel = null;
	private UIScrollView m_UIScrollView = null;
	private UIGrid		m_Grid = null;
	
	private GameObject	m_SlotPrefab = null;

	/// <summary>
	/// Pool of slot instances created under the grid; entries are reused through their m_isUse flag
	/// and are never destroyed here.
	/// </summary>
	private List<ClanListSlot> m_SlotList = new List<ClanListSlot>();
	
	private UIInput		m_SearchClanNameInput = null;
	
	private bool		m_InitGUI = false;
	
	// 서버로부터 받은 리스트
	public List<ClanData>	m_ClanList = new List<ClanData>();
	
	/// <summary>
	/// Countdown in seconds for the deferred scroll refresh in Update; the huge starting value
	/// keeps it from firing until UpdateWindow sets it to 0.1.
	/// </summary>
	float							m_UpdateInvenLefeTime		= 999999999.0f;
	
	public void InitGUI()
	{
		// The guard makes InitGUI idempotent, so repeated calls don't repeat the lookups or the
		// button binding.
		if(m_InitGUI == true)
			return;
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<Transform>(5700).gameObject;
		
		m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(5703);
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(5703);
		
		m_Grid = NGUI_IDManager.FindInID<UIGrid>(5704);
		
		m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(5799).gameObject;
		// The template slot stays hidden; only clones made in GetEmptySlot are shown.
		m_SlotPrefab.SetActive(false);
		
		m_SearchClanNameInput = NGUI_IDManager.FindInID<UIInput>(5701);
		NGUI_IDManager.SetButtonEvent(5702, gameObject, "ClickSearchClanBtn");
	}
	
	// ********************** 클랜 리스트 보기 ***********************
	private void ClickSearchClanBtn()
	{
		// An empty search box sends nothing; any other text, including spaces, is sent as the clan
		// name.
		if(m_SearchClanNameInput.value != string.Empty)
		{
			StartCoroutine(REQ_searchclanlist(m_SearchClanNameInput.value));
		}
	}

	// *********************** 클랜 리스트 보기 *************************	
	private IEnumerator REQ_getclanlist()
	{
		// Polls every 0.1 seconds until the shared server layer is idle, since it holds a single
		// www request at a time.
		while(Main.m_PHPServerLayer.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		// #1. 요청 종류
		dic.Add("select", "getclanlist");
		
		// #2. 유저아이디
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		
		// The whole request dictionary travels as one encrypted form field named data.
		form.AddField("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		// Yielding the WWW suspends the coroutine until the download finishes; the receive and
		// parse steps run only after that.
		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();

		Main.m_PHPServerLayer.ParseDownloadData();
	}

	public string RES_getclanlist(string _Result, string _text)
	{
		switch (_Result)
		{
		case "0": // 실패.
			// Result 0 shows a message with empty text and leaves the current list untouched.
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "-2":
			// Result -2 empties the list and redraws, which hides every slot.
			m_ClanList.Clear();
			UpdateWindow();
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
			
			// UIGrid를 사용할수 있도록 초기화한다.
			m_ClanList.Clear();
			
			// The loop stops one short of the split count, so the piece after the last '&' is
			// never parsed; for "3`A`...&7`B`...&" the split gives three pieces and only records 0
			// and 1 are read.
			for(int i=0;i<ClanListTemp.Length-1;i++)
			{
				int arrayCnt = 0;
				ClanData cdata = new ClanData();
				// Fields are read in a fixed order: index, name, creation day, level, point,
				// member count, last connect time, master nickname, azit index. A non-numeric
				// value in a numeric field makes int.Parse throw before UpdateWindow runs.
				cdata.m_ClanIndex = int.Parse(ClanListTemp[i][arrayCnt++]);
				cdata.m_ClanName = ClanListTemp[i][arrayCnt++];
				cdata.m_ClanCreateDay = ClanListTemp[i][arrayCnt++];
				cdata.m_ClanLevel = int.Parse(ClanListTemp[i][arrayCnt++]);
				cdata.m_ClanPoint = int.Parse(ClanListTemp[i][arrayCnt++]);
				cdata.m_MemberCnt = int.Parse(ClanListTemp[i][arrayCnt++]);
				
				cdata.m_iLastConnectTime = int.Parse(ClanListTemp[i][arrayCnt++]);
				cdata.m_MasterUserNickName = ClanListTemp[i][arrayCnt++];
				cdata.m_HaveAzitIndex = int.Parse(ClanListTemp[i][arrayCnt++]);
				
				// A clan whose last connect time lies more than 86400 before Main.m_ServerTime is
				// dropped. With server time 200000 and last connect 100000, the difference of
				// 100000 skips the clan; a last connect of 150000 gives 50000 and keeps it.
				int LastConnectTime = (int)(Main.m_ServerTime - cdata.m_iLastConnectTime);
				if(LastConnectTime > 86400)
					continue;
				
				m_ClanList.Add(cdata);
			}

			UpdateWindow();
			
			break;
		}
		default: break;
		}
		
		// The result code is returned unchanged to the caller.
		return _Result;
	}
	
	// PHP로 보내야하는 부분
	private IEnumerator REQ_searchclanlist(string _ClanName)
	{
		while(Main.m_PHPServerLayer.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		// #1. 요청 종류
		dic.Add("select", "searchclanlist");
		
		// #2. 유저아이디
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		
		// #3. 클랜이름
		dic.Add("ClanName", _ClanName);
		
		form.AddField("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();

		Main.m_PHPServerLayer.ParseDownloadData();
	}

	/// <summary>
	/// Uses the same result handling and record layout as RES_getclanlist, so search results
	/// replace m_ClanList entirely instead of adding to it.
	/// </summary>
	public string RES_searchclanlist(string _Result, string _text)
	{
		switch (_Result)
		{
		case "0": // 실패.
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "-2":
			m_ClanList.Clear();
			UpdateWindow();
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
			
			// UIGrid를 사용할수 있도록 초기화한다.
			m_ClanList.Clear();
			
			for(int i=0;i<ClanListTemp.Length-1;i++)
			{
				int arrayCnt = 0;
				ClanData cdata = new ClanData();
				cdata.m_ClanIndex = int.Parse(ClanListTemp[i][arrayCnt++]);
				cdata.m_ClanName = ClanListTemp[i][arrayCnt++];
				cdata.m_ClanCreateDay = ClanListTemp[i][arrayCnt++];
				cdata.m_ClanLevel = int.Parse(ClanListTemp[i][arrayCnt++]);
				cdata.m_ClanPoint = int.Parse(ClanListTemp[i][arrayCnt++]);
				cdata.m_MemberCnt = int.Parse(ClanListTemp[i][arrayCnt++]);
				
				cdata.m_iLastConnectTime = int.Parse(ClanListTemp[i][arrayCnt++]);
				cdata.m_MasterUserNickName = ClanListTemp[i][arrayCnt++];
				cdata.m_HaveAzitIndex = int.Parse(ClanListTemp[i][arrayCnt++]);
				
				int LastConnectTime = (int)(Main.m_ServerTime - cdata.m_iLastConnectTime);
				if(LastConnectTime > 86400)
					continue;
				
				m_ClanList.Add(cdata);
			}

			UpdateWindow();

			break;
		}
		default: break;
		}
		
		return _Result;
	}
	
	// [End] PHP로 보내야하는 부분	

	// 오픈
	public void OpenWindow()
	{
		// The list request starts first, but the panel is shown at once; slots appear only after
		// the reply is handled.
		StartCoroutine("REQ_getclanlist");
		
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
		// Deactivates every slot in use and frees it for GetEmptySlot; the pool itself never
		// shrinks.
		for(int i=0;i<m_SlotList.Count;i++)
		{
			if(m_SlotList[i].m_isUse == false)
				continue;
			
			// 슬롯 초기화.
			if(m_SlotList[i].m_isUse == true)
			{
				m_SlotList[i].m_isUse = false;
				m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}
	
	// 아이템이 들어갈 슬롯을 찾는다.
	ClanListSlot GetEmptySlot()
	{
		// 스롯을 찾는다.
		for(int i=0;i<m_SlotList.Count;i++)
		{
			// Reuses the first free slot in pool order, so slots are filled in the same order on
			// each redraw.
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
			// Any UIPanel copied from the prefab is removed, so the clone keeps no panel of its
			// own.
			Destroy(panel);
		}
		
		ClanListSlot tt = newObj.GetComponent<ClanListSlot>();
		// A clone without ClanListSlot is not pooled and null is returned; UpdateWindow then draws
		// no slot for that clan.
		if(tt != null)
		{
			tt.m_isUse = true;
			tt.gameObject.SetActive(true);
			m_SlotList.Add ( tt );
		}
		
		return tt;
	}

	/// <summary>
	/// Comparer for List.Sort that orders clans by ascending m_iSortValue; equal values compare as
	/// 0.
	/// </summary>
	public int ListLevelSort(ClanData p1,ClanData p2)
	{
		if(p1.m_iSortValue < p2.m_iSortValue) 
			return -1;
		if(p1.m_iSortValue > p2.m_iSortValue) 
			return 1;
		
		return 0;
	}
	
	public void UpdateWindow()
	{
		ClearList();
		
		for(int i=0;i<m_ClanList.Count;i++)
		{
			ClanData citem = m_ClanList[i];
			// Null entries get no slot, but the index i passed to SetData still counts them.
			if(citem == null)
				continue;
			
			ClanListSlot cslot = GetEmptySlot();
			if(cslot != null)
			{
				cslot.gameObject.SetActive(true);
				cslot.SetData(citem,i);
			}
		}
		
		// 정해진 좌표로 갱신해준다.
		m_Grid.repositionNow = true;
		// Arms the one-time scroll refresh in Update about 0.1 seconds later, after repositionNow
		// has been set on the grid.
		m_UpdateInvenLefeTime = 0.1f;
	}
	
	void Update()
	{
		m_UpdateInvenLefeTime -= Time.deltaTime;
		if(m_UpdateInvenLefeTime < 0.0f)
		{
			// Resets to the idle value so the block below runs once per UpdateWindow.
			m_UpdateInvenLefeTime = 999999999.0f;
			
			// The alpha is changed and restored, and the scrollbar is moved to 0.01 and then 0,
			// before the scroll view recomputes its bars and position.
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
				// Sets the vertical scrollbar to 0 again after the recompute.
				m_UIScrollView.verticalScrollBar.value = 0.0f;
			}
		}
	}

	// ***************** 클랜 회원 신청 (for 개인). *******************
	public IEnumerator REQ_addwantclanmember(int _WantClanIndex)
	{
		while(Main.m_PHPServerLayer.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		dic.Add("select", "addwantclanmember");
		
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		// The clan to join is sent as its index in decimal text.
		dic.Add("WantClanIndex", _WantClanIndex.ToString());

		form.AddField("data", AES256.GetEncryptString(dic));

		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();

		Main.m_PHPServerLayer.ParseDownloadData();
	}

	public string RES_addwantclanmember(string _Result, string _text)
	{
		switch (_Result)
		{
		case "0": // 실패.
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;

		case "12": // 이미 클랜에 가입한 상태
			// Results 12 and 13 show the fixed error texts 149 and 150, and the list is not
			// redrawn.
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(149));
			break;

		case "13": // 다른 사람이 신청 중입니다. 신청을 철회해 주세요.
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(150));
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

			// One notice is shown per record, formatted from text 274 with that record's first
			// field.
			for(int i=0;i<ClanListTemp.Length-1;i++)
			{
				string sNotiMessage = string.Format(ErrorList.GetErrorText(274),ClanListTemp[i][0]);
				// ClanListTemp[i][0] -> 클랜 이름 넘어옴
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, sNotiMessage);
			}

			// Redraws m_ClanList, which this handler leaves unchanged.
			UpdateWindow();
			
			break;
		}
		default: break;
		}
		
		return _Result;
	}
	// [End] 클랜 회원 신청 (for 개인).
}
