/*
 * Lets the player type an event code and claim a ruby reward. ClickOK compares the input with one
 * fixed code before any request is made, and m_isSendMessage blocks repeat sends until the request
 * coroutine inside SendCode ends. REQ_geteventruby waits for the shared server layer to be free
 * and posts the code encrypted. RES_geteventruby applies the reply and closes the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class EventCodeWindow : MonoBehaviour {
	
	bool m_InitGUI = false;
	NGUI_MyPanelManager m_MainPanel;
	
	UIInput m_NameInput;
	
	/// <summary>
	/// True from a matching click until the request finishes, so extra OK clicks are ignored.
	/// </summary>
	bool m_isSendMessage = false;
	
	public bool m_isVisible = false;

	void Start ()
	{
	}
	
	void Update ()
	{	
	}
	
	public void InitGUI()
	{	
		if(m_InitGUI)
			return;

		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>((int)NGUI_ID.EVENT_CODE_WINDOW_PANEL);
		
		m_NameInput = NGUI_IDManager.FindInID<UIInput>((int)NGUI_ID.EVENT_CODE_WINDOW_NAMEINPUT);
		
		NGUI_IDManager.SetButtonEvent((int)NGUI_ID.EVENT_CODE_WINDOW_OK_BTN, gameObject, "ClickOK");
		NGUI_IDManager.SetButtonEvent((int)NGUI_ID.EVENT_CODE_WINDOW_CLOSE_BTN, gameObject, "CloseWindow");
		
		// The window's own open button is bound here too, so it works only after InitGUI.
		NGUI_IDManager.SetButtonEvent((int)NGUI_ID.EVENT_CODE_WINDOW_BTN, gameObject, "OpenWindow");
	}
	
	
	public void OpenWindow ()
	{
		m_MainPanel.BringIn();
		m_isVisible = true;
	}
	
	public void CloseWindow()
	{
		// Every close while the event is unclaimed queues a prompt; after a successful claim,
		// RES_geteventruby sets the state first, so its own close shows none.
		if(Main.m_UserData.m_FaceBookRubyEventState == (int)FacebookEventReceiveState.NotReceived)
		{
		 	string text = string.Format(ErrorList.GetErrorText((int)RESPONSECODE.FACEBOOK_NOT_FACEBOOK_RECEIVE));
			Main.m_MessageBoxManager.Add_Message(GameMessageType.GoFaceBook, text);
		}
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}
	
	void ClickOK()
	{
		if(m_isSendMessage == true)
			return;
		
		if(m_NameInput.value == "fingercat")
		{
			m_isSendMessage = true;
			StartCoroutine(SendCode(m_NameInput.value));
		}
        else
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText((int)RESPONSECODE.WRONG_EVENT_CODE));
		}
	}

	public IEnumerator SendCode (string _Code)
	{
		yield return StartCoroutine(REQ_geteventruby(_Code));
		m_isSendMessage = false;
	}
	
	public IEnumerator REQ_geteventruby ( string _Code )
	{
		while(Main.m_PHPServerLayer.isSending() == true)		yield return new WaitForSeconds(0.1f);
		
		WWWForm form = new WWWForm();

		Dictionary<string, string> dic = new Dictionary<string, string>();

		dic.Add("select", "geteventruby");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("Code", _Code);

		form.AddField("data", AES256.GetEncryptString(dic));

		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();

		var tData = Main.m_PHPServerLayer.ParseDownloadData();
		
		if(tData == "1")
		{
		}
	}
	/// <summary>
	/// "0" shows a generic failure and "4" an already-used message. For "1", records split on
	/// '&amp;' and '`', the last record is skipped, and field 1 is passed to SetValue as the jewel
	/// amount.
	/// </summary>
	public string RES_geteventruby(string _Result, string _text)
	{
		switch(_Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "fail");
			break;
		case "4":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText((int)RESPONSECODE.USED_EVENT_CODE));
			break;
		case "1":
			
			string[] split = _text.Split('&');
			string[][] Datas = new string[split.Length][];
			for(int i=0; i<split.Length; i++)
			{
				Datas[i] = split[i].Split('`');
			}
			
			for(int i=0; i<Datas.Length -1  ; i++)
			{
				string desc = Datas[i][0];

				int Addruby = (int)int.Parse(Datas[i][1]);

				Main.m_UserData.m_JewelController.SetValue(Addruby);

				Main.m_UserData.m_FaceBookRubyEventState = (int)FacebookEventReceiveState.Received;
				Main.m_LobbyWindowManager.ShowFaceBookRubyEventBtn(Main.m_UserData.m_FaceBookRubyEventState);
				
				Main.m_LobbyWindowManager.UpdateUserInfo();
			}

			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText((int)RESPONSECODE.CONGRATULATION));
			CloseWindow();

			break;
		}
		return _Result;
	}
}
