/*
 * A server-wide chat window that polls a PHP backend for messages and shows them in a reusable
 * NGUI grid. InitGUI looks up widgets by numeric ID and binds the buttons and input submits.
 * OpenWindow then shows the panel, and while it is visible Update starts REQ_getserverchat every
 * m_ChatUpdateTime seconds. Each REQ_ coroutine waits for a shared connection object to go idle,
 * posts an AES-encrypted form and hands the reply to ParseDownloadData, and the matching RES_
 * method takes a result code and a payload. RES_getserverchat refills m_ChatList and advances
 * m_LastMessageTime, and UpdateWindow appends those rows to the grid and may arm a delayed scroll.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Security.Cryptography;

public class ServerChatting_Window : MonoBehaviour 
{
	GameObject  m_MainPanel;
	
	public bool m_isVisible = false;
	
	UIPanel m_UIScrollViewPanel;
	UIReuseScrollView m_UIScrollView;
	UIReuseGrid m_Grid;
	GameObject  m_SlotPrefab = null;
	/// <summary>
	/// Newest CreateTime seen so far; it is sent with each getserverchat request and raised only by
	/// RES_getserverchat, apart from OpenWindow's first-open reset.
	/// </summary>
	long		m_LastMessageTime = 0;
	
	[HideInInspector]
	public int	m_Channel = 0;
	
	UIInput						m_ChatInput;
	UIInput						m_ChannelInput;
	
	List<ClanChatLine> m_ChatSlotList = new List<ClanChatLine>();
	/// <summary>
	/// Rows waiting to be appended by the next UpdateWindow; it is cleared before each refill, so
	/// it holds only the latest batch, not the whole history shown in the grid.
	/// </summary>
	public List<ChatData> m_ChatList = new List<ChatData>();
	
	bool m_InitGUI = false;
	/// <summary>
	/// Runs once, and the flag stops repeated calls from adding the submit delegates twice; every
	/// other method dereferences the widgets found here, so this must run before OpenWindow,
	/// UpdateWindow or any click.
	/// </summary>
	public void InitGUI()
	{
		if(m_InitGUI == true)
		{
			return;
		}
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<Transform>(13300).gameObject;
		m_UIScrollView = NGUI_IDManager.FindInID<UIReuseScrollView>(13301);
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(13301);
		m_Grid = NGUI_IDManager.FindInID<UIReuseGrid>(13302);
		m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(13399).gameObject;
		m_SlotPrefab.SetActive(false);
		
		
		m_ChatInput = NGUI_IDManager.FindInID<UIInput>(13311);
		// Handlers are bound by method name as a string, so these strings must keep matching the
		// method names below.
		NGUI_IDManager.SetButtonEvent(13312, this.gameObject, "ClickSendMessageBtn");
		NGUI_IDManager.SetButtonEvent(13313, this.gameObject, "ClickDeleteExistChat");
		NGUI_IDManager.SetButtonEvent(13314, this.gameObject, "ClickBanChat");
		EventDelegate.Add(m_ChatInput.onSubmit, OnSummit);
		
		m_ChannelInput = NGUI_IDManager.FindInID<UIInput>(13315);
		EventDelegate.Add(m_ChannelInput.onSubmit, OnSummitChannel);
		
		NGUI_IDManager.SetButtonEvent(13316, this.gameObject, "ClickAllChannel");
	}
	
	public void ClickAllChannel()
	{
		// Replaces the pending rows with one local notice row (UserID "-1", time
		// m_LastMessageTime); the grid is not cleared, so the notice is appended below what is
		// already shown.
		m_Channel = 0;
		
		ChatData cds = new ChatData();
		cds.m_UserID = "-1";
		cds.m_CreateTime = m_LastMessageTime;
		cds.m_Message = string.Format(ErrorList.GetErrorText(269));
		m_ChatList.Clear();
		m_ChatList.Add(cds);
		UpdateWindow();
	}
	
	public void OnSummitChannel()
	{
		// Non-numeric text makes int.Parse throw here, before m_Channel or the list change.
		m_Channel  = int.Parse(m_ChannelInput.value);
		
		ChatData cds = new ChatData();
		cds.m_UserID = "-1";
		cds.m_CreateTime = m_LastMessageTime;
		cds.m_Message = string.Format(ErrorList.GetErrorText(270), m_Channel);
		
		m_ChatList.Clear();
		m_ChatList.Add(cds);
		UpdateWindow();
	}
	
	void ClickDeleteExistChat()
	{
		// Empties the grid, then arms the one-second delayed scroll and resets the panel's
		// position and clip offset to fixed values.
		m_Grid.ClearItem(true);
		m_UpdateInvenLefeTime = 1.0f;
		
		m_UIScrollViewPanel.transform.localPosition = Vector3.zero;
		m_UIScrollViewPanel.clipOffset = new Vector2(-117.0f, 82.0f);
	}
	public void OnSummit()
	{
		ClickSendMessageBtn();
	}
	void ClickSendMessageBtn()
	{
		// Empty input is ignored, and text with a banned word shows message 129 and stays in the
		// box.
		if(m_ChatInput.value != string.Empty)
		{
			// 금지어 검증..
			if(CommonFuctions.isContainBadMent(m_ChatInput.value) == true)
			{
				Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(129));
				return;
			}
			
			
			StartCoroutine(REQ_addserverchat(m_ChatInput.value));
			// The box is cleared as soon as the request starts, not after the server answers.
			m_ChatInput.value = string.Empty;			
		}
	}
	IEnumerator REQ_addserverchat(string _Message)
	{
		// The connection object's www field is shared, so this waits in 0.1 s steps until no other
		// request is in flight before overwriting it.
		while(Main.m_PHPServer5WinBattle.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "addserverchat"); 
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID); 
		dic.Add("Channel", m_Channel.ToString()); 
		string strMakeMessage = string.Empty;
		// Channel 0 uses template 320 with server name, nickname and message; any other channel
		// uses template 321, which also takes the channel number.
		if(m_Channel == 0)
		{
			strMakeMessage  = string.Format(ErrorList.GetErrorText(320), CommonFuctions.GetServerName(Main.m_UserData.m_SelectedServerIndex), 
			                                Main.m_UserData.m_UserInfo.m_NickName, _Message);
		}
		else
		{
			strMakeMessage  = string.Format(ErrorList.GetErrorText(321), CommonFuctions.GetServerName(Main.m_UserData.m_SelectedServerIndex), 
			                                m_Channel, Main.m_UserData.m_UserInfo.m_NickName, _Message);
		}
		dic.Add("Message", strMakeMessage); 
		
		// The whole dictionary goes out as one encrypted "data" field.
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServer5WinBattle.www = new WWW(Main.m_PHPServer5WinBattle.url, form);
		
		Main.m_PHPServer5WinBattle.SentPacket();
		
		// SentPacket and ReceivePacket bracket the wait on the download, and the reply is then
		// handed to ParseDownloadData.
		yield return Main.m_PHPServer5WinBattle.www;
		
		Main.m_PHPServer5WinBattle.ReceivePacket();
		
		// 메시지에 따라서 기능..
		if(Main.m_PHPServer5WinBattle.ParseDownloadData() == "1")
		{
		}
	}
	/// <summary>
	/// On "0" this shows an empty message box; on "1" it splits the payload and starts a fresh
	/// getserverchat request, which brings in the newly sent line.
	/// </summary>
	public string RES_addserverchat(string _Result, string _text)
	{
		switch(_Result)
		{
		case "0": // 결과 없음
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, string.Empty);
			break;
		case "1": 
		{
			string [] parse1 = _text.Split('&');
			string [][]parse2 = new string[parse1.Length][];
			for(int i =  0 ; i < parse1.Length ; ++i)
			{
				parse2[i] = parse1[i].Split('`');
			}
			
			StartCoroutine("REQ_getserverchat");
		}
			break;
		}
		return _Result;
	}
	IEnumerator REQ_getserverchat()
	{
		while(Main.m_PHPServer5WinBattle.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "getserverchat"); 
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID); 
		dic.Add("LastMessageTime", m_LastMessageTime.ToString()); 
		dic.Add("Channel", m_Channel.ToString()); 
		
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServer5WinBattle.www = new WWW(Main.m_PHPServer5WinBattle.url, form);
		
		Main.m_PHPServer5WinBattle.SentPacket();
		
		yield return Main.m_PHPServer5WinBattle.www;
		
		Main.m_PHPServer5WinBattle.ReceivePacket();
		
		// 메시지에 따라서 기능..
		if(Main.m_PHPServer5WinBattle.ParseDownloadData() == "1")
		{
		}
	}
	public string RES_getserverchat(string _Result, string _text)
	{
		switch(_Result)
		{
		case "0": // 결과 없음
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, string.Empty);
			break;
		case "1": 
		{
			// The payload holds records separated by '&', each with fields separated by '`': user
			// ID, create time, message.
			string [] parse1 = _text.Split('&');
			string [][]parse2 = new string[parse1.Length][];
			for(int i =  0 ; i < parse1.Length ; ++i)
			{
				parse2[i] = parse1[i].Split('`');
			}
			
			m_ChatList.Clear();
			// The last piece is skipped and the rest are read in reverse: for "a`5`hi&b`7`yo&" the
			// split gives three pieces, the last empty, so i runs 1 then 0 and adds b before a.
			for(int i = parse2.Length-2 ; i >= 0 ; --i) // 마지막 값의 - 1으로 해야 한다.
			{				
				ChatData cds = new ChatData();
				cds.m_UserID = parse2[i][0];
				// A record with fewer than three fields or a non-numeric time throws here.
				cds.m_CreateTime = long.Parse(parse2[i][1]);
				cds.m_Message = parse2[i][2];
				
				m_ChatList.Add(cds);
				
				// Keeps the newest time seen and mirrors it into the realtime chat window's
				// m_LastNorMessageTime.
				if(cds.m_CreateTime > m_LastMessageTime)
				{
					m_LastMessageTime = cds.m_CreateTime;
					Main.m_RealtimeChatting_Window.m_LastNorMessageTime = m_LastMessageTime;
				}
			}
			// A successful fetch restarts the poll countdown, so the next automatic fetch is a
			// full interval later.
			m_ChatUpdateLeftTime = m_ChatUpdateTime;
			UpdateWindow();
		}			
			break;
		}
		return _Result;
	}
	
	public IEnumerator REQ_banchat(string _BanChatUserID)
	{
		// Uses m_PHPServerLayer, a different connection from the chat requests, so it waits only
		// on that connection's traffic.
		while(Main.m_PHPServerLayer.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		// 서버에 보낸다.
		WWWForm form = new WWWForm();
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "banchat"); // banchat
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("BanUserID", _BanChatUserID);
		
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		// 메시지에 따라서 기능..
		if(Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
		}
	}
	
	public string RES_banchat(string _Result, string _text)
	{
		switch(_Result)
		{
		case "0": // 없음
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, string.Empty);
			break;
		// "2" shows a fixed notice text rather than one from ErrorList.
		case "2": // 한번만 가능함...
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, "한번만 가능합니다.");
			break;
		case "1":
		{
			string [] parse1 = _text.Split('&');
			string [][]parse2 = new string[parse1.Length][];
			for(int i =  0 ; i < parse1.Length ; ++i)
			{
				parse2[i] = parse1[i].Split('`');
			}
			// Every record but the last shows message 267 and closes the window.
			for(int i = 0 ; i < parse2.Length-1 ; ++i)
			{
				string strBanMsg = string.Format(ErrorList.GetErrorText(267));
				
				Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, strBanMsg);
				
				CloseWindow();
			}
		}
			break;
		}
		return _Result;
	}
	
	bool m_FirstOpen = true;
	
	public void OpenWindow()
	{
		// Zero makes the next Update start a fetch at once; on first open REQ_getserverchat also
		// starts here, and the second coroutine then waits on isSending.
		m_ChatUpdateLeftTime = 0.0f;
		
		if(m_FirstOpen == true)
		{
			m_FirstOpen = false;
			// The first fetch starts one day back: 24*60*60 = 86400 seconds before
			// Main.m_ServerTime, truncated to int.
			m_LastMessageTime = (int)(Main.m_ServerTime-(24.0f * 60.0f * 60.0f));
			StartCoroutine("REQ_getserverchat");
		}
		
		m_MainPanel.SetActive(true);
		m_isVisible = true;
		
	}
	public void CloseWindow()
	{
		m_MainPanel.SetActive(false);
		m_isVisible = false;
	}
	
	
	/// <summary>
	/// One-shot scroll timer: setting it to 1.0 scrolls after one second, and parking it at 1e9
	/// keeps it from firing again until it is re-armed.
	/// </summary>
	float m_UpdateInvenLefeTime = 1000000000.0f;
	float m_ChatUpdateLeftTime = 10.0f;
	float m_ChatUpdateTime = 10.0f;
	float m_ChatUpdateTime2 = 0.5f;
	/// <summary>
	/// Appends every non-null row of m_ChatList to the grid without clearing it, and each cell
	/// index is the grid's MaxCellData at the time it is added.
	/// </summary>
	public void UpdateWindow()
	{
		for(int i = 0 ; i < m_ChatList.Count ; ++i)
		{
			ChatData cds = m_ChatList[i];
			
			if(cds == null)
			{
				continue;
			}
			ItemCellData icd = new ItemCellData();
			icd.m_Index = m_Grid.MaxCellData;
			icd.m_pClanChatData = cds;
			m_Grid.AddItem(icd, false);
		}
		m_Grid.UpdateAllCellData();
		// Auto-scroll follows the toggle in Main.m_ChatWindow, not a setting of this window.
		if(Main.m_ChatWindow.m_AutoScrollToggle.m_isEnable == true)
		{
			m_UpdateInvenLefeTime = 1.0f;
		}
	}
	
	void Update()
	{
		// Polling and scrolling both stop while the window is hidden; the timers are frozen, not
		// reset.
		if(m_isVisible == false)
		{
			return;
		}
		
		m_ChatUpdateLeftTime -= Time.deltaTime;
		if(m_ChatUpdateLeftTime < 0)
		{
			m_ChatUpdateLeftTime = m_ChatUpdateTime;
			StartCoroutine("REQ_getserverchat");
		}
		
		
		m_UpdateInvenLefeTime -= Time.deltaTime;
		if(m_UpdateInvenLefeTime < 0)
		{
			m_UpdateInvenLefeTime = 1000000000.0f;
			// Sets the vertical scroll bar to 1.0, its end value.
			if(m_UIScrollView.verticalScrollBar != null) m_UIScrollView.verticalScrollBar.value = 1.0f;
			if(m_UIScrollView.verticalScrollBar != null) m_UIScrollView.verticalScrollBar.value = 1.0f;
		}
	}
}
