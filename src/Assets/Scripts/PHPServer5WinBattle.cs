using UnityEngine;
using System;



public class PHPServer5WinBattle : MonoBehaviour {
	[HideInInspector]
	public string url;
	

	public string Server1 = string.Empty;

	public WWW www;
	public GameObject m_LoadingPanel;

	public string tempkey = string.Empty;
	
	public bool m_InitGUI = false;
	public bool m_isSending = false;

	
	// Use this for initialization
	public void Start () 
	{
		// url takes whatever Server1 holds when Start runs.
		url = Server1;
	}
	
	public void InitGUI()
	{
		// The guard makes repeat calls do nothing, so the panel lookup happens only once.
		if( m_InitGUI )
			return;
		m_InitGUI = true;	
		
		m_LoadingPanel = NGUI_IDManager.FindInID<Transform>(8900).gameObject;
	}
	
	public bool isSending()
	{
		return m_isSending;
	}
	
	public void SentPacket()
	{
		m_isSending = true;
		// m_LoadingPanel stays null until InitGUI runs, so SentPacket and ReceivePacket depend on
		// InitGUI being called first.
		m_LoadingPanel.SetActive(true);
	}
	
	public void ReceivePacket()
	{
		m_isSending = false;
		m_LoadingPanel.SetActive(false);
	}
	
	public string ParseDownloadData()		
	{
		string text = www.text;
		text = AES256.Decrypt256(text, Main.m_PHPServer5WinBattle.tempkey);
		
		// Only the first '&' splits, so for "getazitinfo?1&a&b" the header is "getazitinfo?1" and
		// the body is "a&b".
		int pos = text.IndexOfAny(new char[]{'&'});
		if(pos == -1)
			return "0";
		
		string parseHeader = text.Substring(0, pos);
		string[] headerParse = parseHeader.Split('?');
		// The header needs exactly one '?': "x?1?2" splits into three parts and returns "0".
		if(headerParse.Length != 2)
			return "0";
		
		string body = text.Substring(pos + 1);
		
		switch(headerParse[0])
		{
		// Error-style replies return an empty string, while malformed replies return "0".
		case "error":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, body);
			return string.Empty;
			
		case "banuser":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.ExitApp, "ban user  ." + body);
			return string.Empty;
			
		case "hackbantime":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.ExitApp, ErrorList.GetErrorText(298));
			return string.Empty;
			
		case "keyerror":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.ExitApp, ErrorList.GetErrorText(118));
			return string.Empty;
			
		case "getazittableinfo":
			return Main.m_Server5WinBattleMapWindow.RES_getazittableinfo(headerParse[1], body);
			
		case "getazitinfo":
			return Main.m_Server5WinBattleInfoWindow.RES_getazitinfo(headerParse[1], body);
			
		case "startazit":
			return Main.m_Server5WinBattleInfoWindow.RES_startazit(headerParse[1], body);
			
		case "regazitattack":
			return Main.m_Server5WinBattleInfoWindow.RES_regazitattack(headerParse[1], body);
			
		case "endazit":
			return Main.m_Server5WinBattleInfoWindow.RES_endazit(headerParse[1], body);
			
		case "reportreducehp":
			return Main.m_Server5WinBattleInfoWindow.RES_reportreducehp(headerParse[1], body);
			
		case "addserverchat":
			return Main.m_ServerChatting_Window.RES_addserverchat(headerParse[1], body);
			
		case "getserverchat":
			return Main.m_ServerChatting_Window.RES_getserverchat(headerParse[1], body);
			
		case "banchat":
			return Main.m_ServerChatting_Window.RES_banchat(headerParse[1], body);
			
		case "getcharnotice":
			return Main.m_CharNoticeWindow.RES_getcharnotice(headerParse[1], body);
			
		case "addcharnotice":
			return Main.m_CharNoticeWindow.RES_addcharnotice(headerParse[1], body);
			
		case "charnoticerecom":
			return Main.m_CharNoticeWindow.RES_charnoticerecom(headerParse[1], body);
		
		case "getdecknotice":
			return Main.m_DeckNoticeWindow.RES_getdecknotice(headerParse[1], body);
			
		case "adddecknotice":
			return Main.m_DeckMessageWindow.RES_adddecknotice(headerParse[1], body);
			
		case "decknoticerecom":
			return Main.m_DeckNoticeWindow.RES_decknoticerecom(headerParse[1], body);
			
		// Unknown names are printed to the log and then return "0".
		default:
			print(headerParse[0]);
			break;
		}
		return "0";
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
