/*
 * Shows a clan's chat as a scrolling grid and keeps it current by polling. Sending goes through
 * REQ_addclanchat; when its reply reports success, RES_addclanchat starts REQ_getclanchat, whose
 * reply handler parses the new messages, advances m_LastMessageTime and appends them to the grid
 * through UpdateWindow. While the window is visible, Update repeats the fetch every
 * m_ChatUpdateTime seconds and, after a delay, pushes the scroll bar to its end. ChatData is the
 * parsed form of one message.
 */
using UnityEngine;
using GameDataEnum;
using System.Collections;
using System.Collections.Generic;
using ConsoleBravalia;

public class Clan_ClanChatting_Window : MonoBehaviour
{
	GameObject 					m_MainPanel;
	public bool 				m_isVisible;	
	UIPanel						m_UIScrollViewPanel;
	UIReuseScrollView			m_UIScrollView;	
	UIReuseGrid					m_Grid;
	GameObject					m_SlotPrefab;
	UIInput						m_ChatInput;
	/// <summary>
	/// Creation time of the newest message parsed so far; each fetch sends it as LastMessageTime,
	/// and it is copied to the realtime chat window whenever it grows.
	/// </summary>
	long						m_LastMessageTime		= 0;
	bool						m_InitGUI				= false;
	
	List<ClanChatLine>			m_ChatSlotList			= new List<ClanChatLine>();
	public List<ChatData>		m_ChatList				= new List<ChatData>();
	
	/// <summary>
	/// A huge value means no scroll is pending; code that wants a scroll sets a small delay such as
	/// 1.0, and Update acts once it drops below zero.
	/// </summary>
	float                   	m_UpdateInvenLefeTime	= 1000000000.0f;
	bool 						m_FirstOpen				= true;	
	/// <summary>
	/// Seconds until the next poll; OpenWindow sets it to 0, so the first visible Update (0 minus
	/// 0.016, say) goes negative, fetches at once and resets the timer to 10.
	/// </summary>
	float 						m_ChatUpdateLeftTime	= 10.0f;
	float 						m_ChatUpdateTime		= 10.0f;
	

	public void InitGUI()
	{
		if( m_InitGUI )
			return;
		
		m_InitGUI=true;	
		
		m_MainPanel			= NGUI_IDManager.FindInID<Transform>( 5800 ) .gameObject;
		m_UIScrollView		= NGUI_IDManager.FindInID<UIReuseScrollView>(5801);
		m_UIScrollViewPanel	= NGUI_IDManager.FindInID<UIPanel>(5801);
		m_Grid				= NGUI_IDManager.FindInID<UIReuseGrid>(5802);
		m_SlotPrefab		= NGUI_IDManager.FindInID<Transform>(5899).gameObject;
		m_SlotPrefab.SetActive(false);

		m_ChatInput			= NGUI_IDManager.FindInID<UIInput>(5811);
		NGUI_IDManager.SetButtonEvent( 5812, gameObject, "ClickSendMessageBtn" );
		NGUI_IDManager.SetButtonEvent( 5813, gameObject, "ClickDeleteExistChat" );

		EventDelegate.Add(m_ChatInput.onSubmit, OnSummit);
	}

	/// <summary>
	/// Only the grid is emptied; m_ChatList and m_LastMessageTime are kept, so later polls still
	/// send the newest time seen.
	/// </summary>
	void ClickDeleteExistChat()
	{
		m_Grid.ClearItem();
		m_UpdateInvenLefeTime				= 1.0f;
		
		m_UIScrollViewPanel.transform.localPosition = Vector3.zero;
		m_UIScrollViewPanel.clipOffset = new Vector2(-117,82);		
	}
	
	public void OnSummit()
	{
		ClickSendMessageBtn();
	}
	
	void ClickSendMessageBtn()
	{
		// A clan index of -1 means the user has no clan, so nothing is sent.
		if( Main.m_UserData.m_UserInfo.m_MyClanIndex == -1 )
		{		
			return;
		}
		
		if(  m_ChatInput.value != string.Empty )
		{
			if( CommonFuctions.isContainBadMent( m_ChatInput.value ) == true )
			{
				Main.m_MessageBoxManager.Add_Message(global::GameMessageType.NorMessage,   ErrorList.GetErrorText(129) );
				return;
			}
			
			// The text is passed to the coroutine by value, so clearing the input right after does
			// not change what is sent.
			StartCoroutine( this.REQ_addclanchat( m_ChatInput.value ) );
			m_ChatInput.value = string.Empty;
		}
	}
	
	IEnumerator		REQ_addclanchat( string _Message )
	{
		while( Main.m_PHPServerLayer.isSending() )
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();	
		
		Dictionary<string,string>	dic	= new Dictionary<string, string>();
		dic.Add ("select", "addclanchat");
		dic.Add ("UserID", Main.m_UserData.m_UserInfo.m_ID);
		// The message is wrapped with text 268 together with the sender's nickname before sending,
		// so the stored line already carries the name.
		string strMakeMessage		= string.Format( ErrorList.GetErrorText(268), Main.m_UserData.m_UserInfo.m_NickName, _Message );		
		dic.Add ("Message", strMakeMessage);
		dic.Add ("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString() );
		form.AddField( "data", AES256.GetEncryptString(dic) );
		Main.m_PHPServerLayer.www = new WWW( Main.m_PHPServerLayer.url , form);
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();		

		
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{
		}
	}
	
	public string 		RES_addclanchat( string _Result, string _text )
	{
		switch( _Result )
		{
		case		"0":
			Main.m_MessageBoxManager.Add_Message(global::GameMessageType.NorMessage,   string.Empty);
			break;
		case		"1":
			string[] pstr1					= _text.Split('&');
			string[][] str					= new string[pstr1.Length][];
			
			for(int i=0 ; i< pstr1.Length ;i++)
				str[i]						= pstr1[i].Split('`');
			
			for(int i=0 ; i< str.Length-1;i++)
			{
			}			
			// A successful post triggers a fetch, so the user's own line appears without waiting
			// for the next poll.
			StartCoroutine("REQ_getclanchat");
			break;
		}
		return _Result;
	}
	
	IEnumerator		REQ_getclanchat()
	{
		while( Main.m_PHPServerLayer.isSending() )
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();	
		
		Dictionary<string,string>	dic	= new Dictionary<string, string>();
		dic.Add ("select", "getclanchat");
		dic.Add ("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add ("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString() );
		dic.Add ("LastMessageTime", m_LastMessageTime.ToString() );
		form.AddField( "data", AES256.GetEncryptString(dic) );
		Main.m_PHPServerLayer.www = new WWW( Main.m_PHPServerLayer.url , form);
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{
		}
	}
	
	public string 		RES_getclanchat( string _Result, string _text )
	{
		switch( _Result )
		{
		case		"0":
			Main.m_MessageBoxManager.Add_Message(global::GameMessageType.NorMessage,   string.Empty);
			break;
		case		"1":
			string[] pstr1					= _text.Split('&');
			string[][] str					= new string[pstr1.Length][];
			
			for(int i=0 ; i< pstr1.Length ;i++)
				str[i]						= pstr1[i].Split('`');
			
			// m_ChatList holds only this reply's messages; the grid keeps earlier ones because
			// UpdateWindow appends rather than rebuilds.
			m_ChatList.Clear();
			
			// Starts at Length-2 to skip the piece after the trailing '&' and walks backwards, so
			// the list holds records in reverse of the reply's order. Each record is clan index,
			// creation time, message; times 100 then 250 leave m_LastMessageTime at 250.
			for(int i=str.Length-2 ; i>=0;i--)
			{
				ChatData					pChatData					= new ChatData();
				pChatData.m_ClanIndex			= int.Parse( str[i][0] );
				pChatData.m_CreateTime			= long.Parse( str[i][1] );
				pChatData.m_Message				= str[i][2];				
		
				m_ChatList.Add( pChatData );
				
				if( pChatData.m_CreateTime > m_LastMessageTime )
				{
					m_LastMessageTime		= pChatData.m_CreateTime;				
					
					Main.m_RealtimeChatting_Window.m_LastClanMessageTime			= m_LastMessageTime;
				}
			}			
			UpdateWindow();
			break;
		}
		return _Result;
	}
	
	
	public void OpenWindow()
	{
		m_ChatUpdateLeftTime	= 0;
		
		if( m_FirstOpen == true )
		{
			m_FirstOpen		= false;
			// Only on the first open, the starting time is set 60*60*24 below the server time and
			// a fetch starts right away.
			m_LastMessageTime	= (int)(Main.m_ServerTime - (60*60*24) );

			StartCoroutine("REQ_getclanchat");
		}
		
		m_MainPanel.SetActive(true);
		m_isVisible		=true;
	}
	
	public void CloseWindow()
	{	
		m_MainPanel.SetActive(false);
		m_isVisible		=false;
	}
	
	public void UpdateWindow()
	{
		for(int i=0;i< m_ChatList.Count ;i++)
		{		
			ChatData				pChatData	= m_ChatList[i];
			if( pChatData==null)
				continue;			
			
			ItemCellData pCellData	= new ItemCellData();
			// Using the grid's current MaxCellData as the index numbers cells in the order they
			// are added.
			pCellData.m_Index		= m_Grid.MaxCellData;
			pCellData.m_pClanChatData	= pChatData;
			m_Grid.AddItem( pCellData );			
		}
		
		m_Grid.UpdateAllCellData();		

		if( Main.m_ChatWindow.m_AutoScrollToggle.m_isEnable == true )
		{				
			m_UpdateInvenLefeTime = 1.0f;
		}
	}

	
	void Update()
	{
		if( m_isVisible == false )
			return;
		
		m_ChatUpdateLeftTime				-= Time.deltaTime;
		if( m_ChatUpdateLeftTime < 0 )
		{
			m_ChatUpdateLeftTime			 = m_ChatUpdateTime; 
			StartCoroutine("REQ_getclanchat");
		}
	
		m_UpdateInvenLefeTime				-= Time.deltaTime;
		
		if( m_UpdateInvenLefeTime < 0 )
		{			
			m_UpdateInvenLefeTime			= 1000000000.0f;
			
			// The alpha is changed and restored in the same frame, so the panel still ends fully
			// opaque.
			m_UIScrollViewPanel.alpha		= 0.999f;
			m_UIScrollViewPanel.alpha		= 1.0f;
			
			// Sets the vertical scroll bar to 1, its end value, when one is attached.
			if( m_UIScrollView.verticalScrollBar != null )		
				m_UIScrollView.verticalScrollBar.value = 1;
			if( m_UIScrollView.verticalScrollBar != null )		
				m_UIScrollView.verticalScrollBar.value = 1;


		}
	}
}

public class ChatData
{
	public string		m_UserID					="";
	public int			m_ClanIndex					=-1;
	public long			m_CreateTime				=0;
	public string		m_Message					="";
}
