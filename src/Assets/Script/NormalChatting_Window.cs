/*
 * Shows a normal (non-clan) chat window that fetches messages from a PHP server and lists them in
 * a reusable NGUI grid. Sending and fetching run as coroutines that wait for the shared server
 * layer to be free, then post an AES-encrypted form. RES_getnormalchat parses the reply into
 * m_ChatList, and UpdateWindow moves that buffer into the grid. While the window is visible,
 * Update polls the server on a timer. It also drives a delayed scroll to the end of the list.
 * InitGUI must run before any other method, because it fills every UI reference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;


	public class
NormalChatting_Window : MonoBehaviour
{
	GameObject	m_MainPanel	= null;
	public bool	m_isVisible	= false;

	UIPanel 				m_UIScrollViewPanel = null;
	UIReuseScrollView		m_UIScrollView = null;
	UIReuseGrid				m_Grid = null;
	GameObject				m_SlotPrefab = null;

	List<ClanChatLine>	m_ChatSlotList = new List<ClanChatLine>();

	/// <summary>
	/// Holds only lines waiting to be shown; UpdateWindow copies them into the grid and then
	/// empties the list.
	/// </summary>
	public List<ChatData>	m_ChatList = new List<ChatData>();

	UIInput					m_ChatInput = null;
	UIInput					m_ChannelInput = null;
	/// <summary>
	/// Countdown to scrolling the list to its end. The large value means nothing is scheduled.
	/// </summary>
	float					m_UpdateInvenLefeTime = 999999999.0f;

	/// <summary>
	/// Newest message time seen so far. It is sent as LastMessageTime on each fetch.
	/// </summary>
	long					m_LastMessageTime = 0;

	bool					m_FirstOpen = true;
	float					m_ChatUpdateLeftTime = 10.0f;
	float					m_ChatUpdateTime	= 10.0f;
	float					m_ChatUpdateTime2 = 0.5f;

	bool					m_InitGUI	= false;

	[HideInInspector]
	public int				m_Channel	= 0;

	public void
	InitGUI()
	{
		// Lookups and event bindings are done only once, so calling this again has no effect.
		if( this.m_InitGUI == true )	return;

		this.m_InitGUI = true;

		// Add Event
		m_MainPanel		= NGUI_IDManager.FindInID<Transform>(8800).gameObject;

		this.m_UIScrollView= NGUI_IDManager.FindInID<UIReuseScrollView>(8801);
		this.m_UIScrollViewPanel= NGUI_IDManager.FindInID<UIPanel>(8801);
		this.m_Grid			= NGUI_IDManager.FindInID<UIReuseGrid>(8802);
		this.m_SlotPrefab	= NGUI_IDManager.FindInID<Transform>(8899).gameObject;

		m_SlotPrefab.SetActive(false);

		m_ChatInput			= NGUI_IDManager.FindInID<UIInput>(8811);
		NGUI_IDManager.SetButtonEvent( 8812, gameObject, "ClickSendMessageBtn" );
		NGUI_IDManager.SetButtonEvent( 8813, gameObject, "ClickDeleteExistChat" );
		NGUI_IDManager.SetButtonEvent( 8814, gameObject, "ClickBanChat" );

		EventDelegate.Add( m_ChatInput.onSubmit, OnSummit );

		m_ChannelInput		= NGUI_IDManager.FindInID<UIInput>(8815);
		EventDelegate.Add( m_ChannelInput.onSubmit, OnSummitChannel );

		NGUI_IDManager.SetButtonEvent( 8816, gameObject, "ClickAllChannel" );
	}

	public void
	ClickAllChannel()
	{
		m_Channel = 0;

		// Adds a local notice with UserID "-1" that is stamped with the last known message time.
		// The server is not contacted.
		ChatData		chatData = new ChatData();

		chatData.m_UserID		= "-1";
		chatData.m_CreateTime	= m_LastMessageTime;

		chatData.m_Message = string.Format( ErrorList.GetErrorText(269) );


		m_ChatList.Add( chatData );

		UpdateWindow();
	}

	public void
	OnSummitChannel()
	{
		// int.Parse throws on text that is not a number. In that case m_Channel keeps its old
		// value and no notice is added.
		m_Channel = int.Parse( m_ChannelInput.value );

		ChatData		chatData = new ChatData();

		chatData.m_UserID		= "-1";
		chatData.m_CreateTime	= m_LastMessageTime;

		chatData.m_Message = string.Format(  ErrorList.GetErrorText(270), m_Channel );


		m_ChatList.Add( chatData );

		UpdateWindow();
	}

	void
	ClickDeleteExistChat()
	{
		// 기존 목록 삭제
		m_Grid.ClearItem( true );
		m_UpdateInvenLefeTime = 1.0f;

		// Resets the scroll panel to its starting position and clip offset, then schedules a
		// scroll to the end one second later.
		this.m_UIScrollViewPanel.transform.localPosition	= Vector3.zero;
		this.m_UIScrollViewPanel.clipOffset					= new Vector2( -117, 82 );
	}

	public void
	OnSummit()
	{
		ClickSendMessageBtn();
	}

	// 채팅 입력
	void
	ClickSendMessageBtn()
	{
		// Lines containing a banned word are blocked with a message box. The input is cleared only
		// after a send has started.
		if( m_ChatInput.value != string.Empty )
		{
			// 금지어 처리
			if( CommonFuctions.isContainBadMent(m_ChatInput.value) == true )
			{
				Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(129) );
				return;
			}

			StartCoroutine( REQ_addnormalchat( m_ChatInput.value ) );
			m_ChatInput.value = string.Empty;
		}
	}
	
	// 서버로 일반 채팅 메시지 전송
	IEnumerator
	REQ_addnormalchat( string _Message )
	{
		while( Main.m_PHPServerLayer.isSending() == true )
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm		form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add( "select", "addnormalchat" );

		dic.Add( "UserID",		Main.m_UserData.m_UserInfo.m_ID );
		dic.Add( "Channel",		m_Channel.ToString() );

		// 메시지 구성
		string	strMakeMessage = string.Empty;
		// Channel 0 formats the line as nickname and message. Any other channel puts the channel
		// number first.
		if( m_Channel == 0 )
		{
			strMakeMessage = string.Format(  ErrorList.GetErrorText(271), Main.m_UserData.m_UserInfo.m_NickName, _Message );

		}
		else
		{
			strMakeMessage = string.Format(  ErrorList.GetErrorText(272), m_Channel, Main.m_UserData.m_UserInfo.m_NickName, _Message );
		}
		dic.Add( "Message",		strMakeMessage );


		// The whole dictionary is encrypted into the single "data" form field.
		form.AddField( "data",	AES256.GetEncryptString( dic ) );
		Main.m_PHPServerLayer.www	= new WWW( Main.m_PHPServerLayer.url, form );
		

		Main.m_PHPServerLayer.SentPacket();
		
		// 기다리기...
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{
			// 데이터 파싱하기
		}
	}
	
	// 일반 채팅 메시지 전송 결과
	//		Result값은 결과값(1:정상, ...)
	//		Text는 추가 텍스트가 리턴됨
	public string
	RES_addnormalchat( string _Result, string _text )
	{
		// Any result other than "0" or "1" is returned unchanged with no action. On "1" a fetch is
		// started so the sent line appears.
		switch( _Result )
		{
		case "0" :
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, string.Empty );
			break;
			
		case "1" :
			{
				string[]	temp = _text.Split( '&' );
				
				string[][]	packetDataArray;
				packetDataArray = new string[ temp.Length ][];
				
				for(int i=0; i<temp.Length; ++i)
				{
					packetDataArray[i]	= temp[i].Split('`');
				}

				// SendMessage로 메시지 주고 받기
				StartCoroutine( "REQ_getnormalchat" );
			}
			break;
		}
		
		return _Result;
	}

	// 서버로 노멀 채팅 표시를 요청한다.
	IEnumerator
	REQ_getnormalchat()
	{
		while( Main.m_PHPServerLayer.isSending() == true )
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm		form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add( "select", "getnormalchat" );
		dic.Add( "UserID",					Main.m_UserData.m_UserInfo.m_ID );
		dic.Add( "LastMessageTime",			m_LastMessageTime.ToString() );
		dic.Add( "Channel",					m_Channel.ToString() );

		form.AddField( "data",	AES256.GetEncryptString( dic ) );
		Main.m_PHPServerLayer.www	= new WWW( Main.m_PHPServerLayer.url, form );
		

		Main.m_PHPServerLayer.SentPacket();
		
		// 기다리기...
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{
			// 데이터 파싱하기
		}
	}

	// Normal Chat 표시 요청에 대한 결과
	public string
	RES_getnormalchat( string _Result, string _text )
	{
		switch( _Result )
		{
		case "0" :
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, string.Empty );
			break;

		case "1" :
			{
				// 성공
				string[]	temp = _text.Split( '&' );
				
				string[][]	packetDataArray;
				packetDataArray = new string[ temp.Length ][];
				
				for(int i=0; i<temp.Length; ++i)
				{
					packetDataArray[i]	= temp[i].Split('`');
				}

				m_ChatList.Clear();

				// Starts at Length-2, so the last '&' segment is skipped. Rows are added in
				// reverse order. For example, "a`100`hi&b`90`yo&" splits into three parts and i
				// runs 1 then 0. That adds b (90), then a (100), and m_LastMessageTime becomes
				// 100. Each row needs at least three '`' fields, and the second field must parse
				// as a long.
				for( int i=packetDataArray.Length-2; 0<=i; --i )
				{
					ChatData		chatData = new ChatData();
					
					chatData.m_UserID		= packetDataArray[i][0];
					chatData.m_CreateTime	= long.Parse( packetDataArray[i][1] );
					chatData.m_Message		= packetDataArray[i][2];
					
					m_ChatList.Add( chatData );

					if( chatData.m_CreateTime > m_LastMessageTime )
					{
						m_LastMessageTime = chatData.m_CreateTime;
						// Copies the newest time to the realtime chat window as well, so both
						// windows share the same watermark.
						Main.m_RealtimeChatting_Window.m_LastNorMessageTime = m_LastMessageTime;
					}
				}

				// Restarts the poll timer, so the next automatic fetch comes a full interval after
				// this reply.
				m_ChatUpdateLeftTime = m_ChatUpdateTime;

				UpdateWindow();
			}
			break;
		}

		return _Result;
	}

	public void
	OpenWindow()
	{
		// Setting the timer to zero makes the next visible Update trigger a fetch.
		m_ChatUpdateLeftTime = 0;

		if( m_FirstOpen == true )
		{
			m_FirstOpen = false;

			// On the first open, history starts 24 hours (86400 s) before the server time.
			m_LastMessageTime = (int)(Main.m_ServerTime - (3600.0f*24.0f));
		
			// SendMessage로 메시지 주고 받기
			StartCoroutine( "REQ_getnormalchat" );
		}

		m_MainPanel.SetActive( true );

		m_isVisible	= true;
	}

	public void
	CloseWindow()
	{
		m_MainPanel.SetActive( false );
		
		m_isVisible	= false;
	}

	public void
	UpdateWindow()
	{
		for( int i=0; i<m_ChatList.Count; ++i )
		{
			ChatData	chatData = m_ChatList[i];
			if( chatData == null )	continue;

			ItemCellData	itemCellData = new ItemCellData();
			// The grid's MaxCellData is used as the next index, so new lines go after the existing
			// ones.
			itemCellData.m_Index		= this.m_Grid.MaxCellData;
			itemCellData.m_pClanChatData = chatData;
			this.m_Grid.AddItem( itemCellData, false );
		}

		m_ChatList.Clear();

		m_Grid.UpdateAllCellData();

		// The scroll to the end is scheduled only when the chat window's auto-scroll toggle is on.
		if( Main.m_ChatWindow.m_AutoScrollToggle.m_isEnable == true )
			m_UpdateInvenLefeTime = 1.0f;
	}

	void
	Update()
	{
		// Polling and scrolling pause while the window is hidden.
		if( m_isVisible == false )	return;

		m_ChatUpdateLeftTime -= Time.deltaTime;
		if( m_ChatUpdateLeftTime < 0 )
		{
			// Fetches every m_ChatUpdateTime seconds, which is 10 by default.
			m_ChatUpdateLeftTime = m_ChatUpdateTime;

			// SendMessage로 메시지 주고 받기
			StartCoroutine( "REQ_getnormalchat" );
		}


		m_UpdateInvenLefeTime -= Time.deltaTime;
		if( m_UpdateInvenLefeTime < 0 )
		{
			// Goes back to the idle value, so the scroll happens once for each time it is
			// scheduled.
			m_UpdateInvenLefeTime = 999999999.0f;

			if( this.m_UIScrollView.verticalScrollBar != null )
				this.m_UIScrollView.verticalScrollBar.value = 1.0f;

			if( this.m_UIScrollView.verticalScrollBar != null )
				this.m_UIScrollView.verticalScrollBar.value = 1.0f;
		}
	}
}
