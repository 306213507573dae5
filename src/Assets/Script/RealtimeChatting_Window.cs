/*
 * Shows a one-line ticker of incoming chat and polls the PHP server for new normal and clan
 * messages. After InitGUI finds the panel and its line, ShowStart enables polling once and seeds
 * both last-message times with the server time. Update then counts down a 30-second timer and
 * alternates requests between normal and clan chat, skipping a channel whose full chat window is
 * already open. The response handlers parse '&'-separated records of '`'-separated fields, show
 * each in the line, reopen the panel and advance the matching last-message time sent with the next
 * request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;


	public class
RealtimeChatting_Window : MonoBehaviour
{
	GameObject	m_MainPanel	= null;
	public bool	m_isVisible	= false;

	/// <summary>
	/// A single line is reused for every message, and each SetMessage call replaces what it shows.
	/// </summary>
	ClanChatLine		m_CurChatLine = null;

	/// <summary>
	/// Holds the newest CreateTime seen for each channel, sent as LastMessageTime in the next poll;
	/// it stays zero until ShowStart.
	/// </summary>
	public long		m_LastNorMessageTime	= 0;
	public long		m_LastClanMessageTime	= 0;

	bool					m_InitGUI	= false;
	public bool				m_bUpdateEnable = false;
	bool					m_ChatToggle = false;

	float					m_UpdateInvenLefeTime = 999999999.0f;
	/// <summary>
	/// Seconds left before Update hides the panel; SetMessage resets it to 3.
	/// </summary>
	float					m_MessageShowTime = 2.0f;

	bool					m_chatinitonce = true;

	/// <summary>
	/// Countdown to the next poll, reset to m_ChatUpdateTime (30 s) each time it expires.
	/// </summary>
	float					m_ChatUpdateLeftTime = 30.0f;
	float					m_ChatUpdateTime	= 30.0f;

	public void
	InitGUI()
	{
		if( m_InitGUI == true )	return;

		m_InitGUI = true;

		// Add Event
		m_MainPanel		= NGUI_IDManager.FindInID<Transform>(8850).gameObject;
		this.m_CurChatLine= NGUI_IDManager.FindInID<ClanChatLine>(8851);
	}

	public void
	ShowStart()
	{
		// Only the first call takes effect; later calls leave the timestamps and flag untouched.
		if( m_chatinitonce == true )
		{
			m_chatinitonce = false;

			m_bUpdateEnable = true;
			m_LastNorMessageTime	= (long)Main.m_ServerTime;
			m_LastClanMessageTime	= (long)Main.m_ServerTime;
		}
	}

	// 서버로 일반 채팅 메시지 전송
	IEnumerator
	REQ_addnormalchat( string _Message )
	{
		// Waits in 0.1 s steps until the shared server layer is idle, because this request assigns
		// that layer's single www field.
		while( Main.m_PHPServerLayer.isSending() == true )
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm		form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add( "select", "addnormalchat" );

		dic.Add( "UserID",		Main.m_UserData.m_UserInfo.m_ID );

		// 메시지 구성
		string	strMakeMessage = string.Format( ErrorList.GetErrorText(273), Main.m_UserData.m_UserInfo.m_NickName, _Message );
		// The message holds the sender's nickname and text, merged through the format string from
		// ErrorList entry 273.
		dic.Add( "Message",		strMakeMessage );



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

	void
	SetMessage( ChatData _pChatData )
	{
		m_MessageShowTime = 3.0f;
		m_CurChatLine.SetData( _pChatData );
	}


	// 서버로 노멀 채팅 표시를 요청한다.
	IEnumerator
	REQ_getnormalchat2()
	{
		while( Main.m_PHPServerLayer.isSending() == true )
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm		form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add( "select", "getnormalchat2" );
		dic.Add( "UserID",					Main.m_UserData.m_UserInfo.m_ID );
		dic.Add( "LastMessageTime",			m_LastNorMessageTime.ToString() );
		dic.Add( "Channel",					Main.m_NormalChatting_Window.m_Channel.ToString() );

		form.AddField( "data",	AES256.GetEncryptString( dic ) );
		Main.m_PHPServerLayer.www	= new WWW( Main.m_PHPServerLayer.url, form );


		// Marks the shared layer busy for the length of the request, so the isSending loops in the
		// other requests wait.
		Main.m_PHPServerLayer.m_isSending = true;

		// 기다리기...
		yield return Main.m_PHPServerLayer.www;


		Main.m_PHPServerLayer.m_isSending = false;

		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{
			// 데이터 파싱하기
		}
	}

	// Normal Chat 표시 요청에 대한 결과
	public string
	RES_getnormalchat2( string _Result, string _text )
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

				// The last split segment is skipped: for text "a`5`hi`0&", Split('&') gives
				// ["a`5`hi`0", ""], so only index 0 is read. Records are walked from the end down
				// to 0, so the line is left showing record 0.
				for( int i=packetDataArray.Length-2; i>=0; --i )
				{
					ChatData		chatData = new ChatData();
					
					chatData.m_UserID		= packetDataArray[i][0];
                    chatData.m_CreateTime = long.Parse(packetDataArray[i][1]);
                    chatData.m_Message = packetDataArray[i][2];
                    // Field 3 of each record also sets the user's event time and refreshes the
                    // lobby display.
                    Main.m_UserData.m_isEventTime = int.Parse(packetDataArray[i][3]);  // 타임 스태이블 시간 적용해 주기
					Main.m_LobbyWindowManager.UpdateEventTime();

					SetMessage( chatData );
					OpenWindow();


					// Keeps the highest CreateTime, so records in any order still advance the
					// cursor.
					if( chatData.m_CreateTime > m_LastNorMessageTime )
					{
						m_LastNorMessageTime = chatData.m_CreateTime;
					}
				}

				m_ChatUpdateLeftTime = m_ChatUpdateTime;
			}
			break;
		}
		
		return _Result;
	}
	
	// 서버로 클랜 채팅 표시를 요청한다.
	IEnumerator
	REQ_getclanchat2()
	{
		while( Main.m_PHPServerLayer.isSending() == true )
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm		form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add( "select", "getclanchat2" );
		dic.Add( "UserID",					Main.m_UserData.m_UserInfo.m_ID );
		dic.Add( "ClanIndex",				Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString() );
		dic.Add( "LastMessageTime",			m_LastClanMessageTime.ToString() );
		
		form.AddField( "data",	AES256.GetEncryptString( dic ) );
		Main.m_PHPServerLayer.www	= new WWW( Main.m_PHPServerLayer.url, form );


		Main.m_PHPServerLayer.m_isSending = true;
		
		// 기다리기...
		yield return Main.m_PHPServerLayer.www;


		Main.m_PHPServerLayer.m_isSending = false;
		
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{
			// 데이터 파싱하기
		}
	}
	
	// Clan Chat 표시 요청에 대한 결과
	public string
	RES_getclanchat2( string _Result, string _text )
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

				// Walks forward and, as above, skips the final split segment, so the line is left
				// showing record Length-2.
				for( int i=0; i<packetDataArray.Length-1; ++i )
				{
					ChatData		chatData = new ChatData();
					
					// Clan records carry a clan index in field 0 where normal records carry a user
					// ID, and they have no event-time field.
					chatData.m_ClanIndex	= int.Parse( packetDataArray[i][0] );
					chatData.m_CreateTime	= long.Parse( packetDataArray[i][1] );
					chatData.m_Message		= packetDataArray[i][2];

					SetMessage( chatData );
					OpenWindow();


					if( chatData.m_CreateTime > m_LastClanMessageTime )
					{
						m_LastClanMessageTime = chatData.m_CreateTime;
					}
				}
			}
			break;
		}
		
		return _Result;
	}


	public void
	OpenWindow()
	{
		m_MainPanel.SetActive( true );

		m_isVisible	= true;
	}

	public void
	CloseWindow()
	{
		m_MainPanel.SetActive( false );

		m_isVisible	= false;
	}

	void
	Update()
	{
		if( m_bUpdateEnable == false )	return;
		if( Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.RealTimeChat) == false )	return;

		// The show timer runs even while the panel is hidden; it only matters once SetMessage
		// resets it and OpenWindow shows the panel.
		m_MessageShowTime -= Time.deltaTime;
		if( m_isVisible == true )
		{
			if( m_MessageShowTime < 0 )
			{
				CloseWindow();
			}
		}

		m_ChatUpdateLeftTime -= Time.deltaTime;

		if( m_ChatUpdateLeftTime < 0 )
		{
			m_ChatUpdateLeftTime = m_ChatUpdateTime;
			
			// SendMessage로 메시지 주고 받기
			m_ChatToggle = !m_ChatToggle;

			// Each expiry flips the toggle. True polls normal chat; false polls clan chat if the
			// user has a clan (index not -1), otherwise normal chat again. A poll is skipped while
			// the matching full chat window is visible.
			if( m_ChatToggle == true )
			{
				if( Main.m_NormalChatting_Window.m_isVisible == false )
					StartCoroutine( "REQ_getnormalchat2" );
			}
            else if (Main.m_UserData.m_UserInfo.m_MyClanIndex != -1)
            {
                if (Main.m_Clan_ClanChatting_Window.m_isVisible == false)
                {
                    StartCoroutine("REQ_getclanchat2");
                }
            } 
            else if (Main.m_NormalChatting_Window.m_isVisible == false)
			{
				StartCoroutine( "REQ_getnormalchat2" );
			}
			
		}
	}
}
