/*
 * Hosts the chat frame, whose three tabs each show one of three chat sub-windows held on Main:
 * normal, clan and server. InitGUI must run before the other methods, because it looks up the
 * panel, the auto-scroll option and the tab controls by ID and wires the close and tab buttons to
 * the methods named here. Opening shows the normal tab, and closing hides every sub-window. A
 * ban-chat request posts through the shared server layer.
 */
using UnityEngine;
using GameDataEnum;
using System.Collections;
using System.Collections.Generic;
using ConsoleBravalia;

public class ChatWindow : MonoBehaviour
{
	private NGUI_MyPanelManager		m_MainPanel; 
	public bool m_isVisible; 
	private UIInput		m_ChatInput;
	private bool		m_InitGUI=false;

	/// <summary>
	/// Sized three to match the tab IDs from 8410 upward; each tab object is found both as a toggle
	/// and as a button.
	/// </summary>
	UIToggle[] m_TabToggles		= new UIToggle[3];
	UIButton[] m_TabBtns		= new UIButton[3];	

	public OptionLine	m_AutoScrollToggle;

	public void InitGUI()
	{
		if( m_InitGUI )
			return;
		
		m_InitGUI=true;

		m_MainPanel	= NGUI_IDManager.FindInID<NGUI_MyPanelManager>( 8400 ) as NGUI_MyPanelManager;
		NGUI_IDManager.SetButtonEvent( 8401, gameObject, "CloseWindow" );

		m_AutoScrollToggle	= NGUI_IDManager.FindInID<OptionLine>( 8402);
		// Auto-scroll starts on; the clan chat window reads this option's m_isEnable after each
		// refresh to decide whether to scroll to the end.
		m_AutoScrollToggle.SetIntValue(1);

		NGUI_IDManager.SetButtonEvent( 8410, gameObject, "ClickNormalChat" );
		NGUI_IDManager.SetButtonEvent( 8411, gameObject, "ClickClanChat" );
		NGUI_IDManager.SetButtonEvent( 8412, gameObject, "ClickServerChat" );

		for( int i=0 ; i< m_TabToggles.Length ; ++i )
		{
			m_TabToggles[i] = NGUI_IDManager.FindInID<UIToggle>(8410+i);
			m_TabBtns[i] = NGUI_IDManager.FindInID<UIButton>(8410+i);
		}
	}
	/// <summary>
	/// Each tab handler opens one sub-window and closes the other two, so only one chat list is
	/// shown at a time.
	/// </summary>
	void ClickNormalChat()
	{
		Main.m_NormalChatting_Window.OpenWindow();
		Main.m_Clan_ClanChatting_Window.CloseWindow();
		Main.m_ServerChatting_Window.CloseWindow();
	}
	void ClickClanChat()
	{
		Main.m_NormalChatting_Window.CloseWindow();
		Main.m_Clan_ClanChatting_Window.OpenWindow();
		Main.m_ServerChatting_Window.CloseWindow();
	}
	void ClickServerChat()
	{
		Main.m_NormalChatting_Window.CloseWindow();
		Main.m_Clan_ClanChatting_Window.CloseWindow();
		Main.m_ServerChatting_Window.OpenWindow();
	}

	public void OpenWindow()
	{
		Main.m_NormalChatting_Window.OpenWindow();
		Main.m_Clan_ClanChatting_Window.CloseWindow();
		Main.m_ServerChatting_Window.CloseWindow();

		// Always resets to the first tab so the toggle state agrees with the normal chat window
		// opened above.
		for( int i=0 ; i< m_TabBtns.Length ; ++i )
		{
			if( i == 0 )
				m_TabToggles[i].Set(true);
			else
				m_TabToggles[i].Set(false);
		}

		m_MainPanel.BringIn();
		m_isVisible		= true;

	}

	public void CloseWindow()
	{
		Main.m_NormalChatting_Window.CloseWindow();
		Main.m_Clan_ClanChatting_Window.CloseWindow();
		Main.m_ServerChatting_Window.CloseWindow();

		m_MainPanel.Dismiss();
		m_isVisible		=false;
	}

	/// <summary>
	/// Waits in 0.1 second steps until the shared server layer is idle, because the layer holds a
	/// single www field that the next request overwrites.
	/// </summary>
	public IEnumerator		REQ_banchat( string _BanChatUserID )
	{
		while( Main.m_PHPServerLayer.isSending() )
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();	
		
		Dictionary<string,string>	dic	= new Dictionary<string, string>();
		dic.Add ("select", "banchat");
		dic.Add ("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add ("BanUserID", _BanChatUserID );
	
		form.AddField( "data", AES256.GetEncryptString(dic) );
		Main.m_PHPServerLayer.www = new WWW( Main.m_PHPServerLayer.url , form);
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();		
	
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{
		}
		
	}
	public string 		RES_banchat( string _Result, string _text )
	{
		switch( _Result )
		{
		case		"0":
			Main.m_MessageBoxManager.Add_Message(global::GameMessageType.NorMessage,   string.Empty);		
			break;
		case		"2" :
			Main.m_MessageBoxManager.Add_Message(global::GameMessageType.NorMessage,  ErrorList.GetErrorText(115) );		
			break;
		case		"1":
			// Records are split on '&' and fields on '`'; the loop stops one short, so "a`1&b`2&"
			// gives three pieces and only the first two are handled, each showing message 267 and
			// closing the chat window.
			string[] pstr1					= _text.Split('&');
			string[][] str					= new string[pstr1.Length][];

			for(int i=0 ; i< pstr1.Length ;i++)
				str[i]						= pstr1[i].Split('`');
			
			for(int i=0 ; i< str.Length-1;i++)
			{				
				string id					= str[i][0];
				
				string strMessage			= string.Format( ErrorList.GetErrorText(267));		
				Main.m_MessageBoxManager.Add_Message(global::GameMessageType.NorMessage,  strMessage );
				CloseWindow();
			}			
			break;
		}
		return _Result;
	}
}
