/*
 * Lets the player edit the PvP message for one level slot. OpenWindow records the slot index and
 * shows the panel. The edit button filters the text and posts it via Main.m_PHPServerLayer, and
 * RES_changepvpmessage reports the outcome, reopening the PvP window and closing this one on
 * success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChangePvPMessageWindow : MonoBehaviour 
{
	private GameObject m_MainPanel;

	public bool m_isVisible = false;
	private bool m_InitGUI = false;
	private bool m_FirstOpen = true;

	private UIInput m_Input;

	/// <summary>
	/// Slot index sent to the server; only OpenWindow sets it, so the edit button sends the slot
	/// from the most recent OpenWindow call.
	/// </summary>
	private int m_LevelSlotIndex = 0;

	public ChangePvPMessageWindow()
	{

	}
	
	public void InitGUI()
	{
		if(m_InitGUI == true) return ;
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<Transform>(3830).gameObject;
		m_Input = NGUI_IDManager.FindInID<UIInput>(3831);
		
		NGUI_IDManager.SetButtonEvent(3832, gameObject,"ClickEditBtn");
		NGUI_IDManager.SetButtonEvent(3833, gameObject,"CloseWindow");
	}

	private void ClickEditBtn()
	{
		// Empty input does nothing; text caught by the ID word filter shows a message and is not
		// sent.
		if(m_Input.value == string.Empty) return ;
				
		if(CommonFuctions.isContainBadMentID(m_Input.value))
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,ErrorList.GetErrorText(129));
			return ;
		}
		StartCoroutine(REQ_changepvpmessage(m_LevelSlotIndex,m_Input.value));
	}

	IEnumerator REQ_changepvpmessage(int _LevelSlotIndex, string _Message)
	{
		// Waits in 0.1 s steps while the shared server layer has a request in flight, since each
		// request replaces its www field.
		while(Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string,string> dic = new Dictionary<string,string>();
		dic.Add("select","changepvpmessage");
		
		dic.Add("UserID",Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("LevelSlotIndex",_LevelSlotIndex.ToString());
		dic.Add("Message",_Message);
		
		form.AddField("data",AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url,form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();

		if(Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
		}
	}
	
	public string RES_changepvpmessage(string _Result, string _text)
	{
		switch(_Result)
		{
		case "0":
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,string.Empty);
		}
			break;
		// Code 4 gets its own error message; codes other than 0, 1 and 4 show nothing.
		case "4":
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,ErrorList.GetErrorText(147));
		}
			break;
		case "1": //성공
		{
			string[] token = _text.Split('&');
			string[][] tokens = new string[token.Length][];
			for(int j = 0; j < token.Length; j++)
			{
				tokens[j] = token[j].Split('`');
			}
			
			// Records are split on '&' and fields on '`', and the piece after the last '&' is
			// skipped. Each parsed record shows the success message, reopens the PvP window and
			// closes this one.
			for(int i = 0; i < tokens.Length-1; i++)
			{
				int iLevelSlotIndex = int.Parse(tokens[i][1]);
				string message = tokens[i][2];
				
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,ErrorList.GetErrorText(146));
				Main.m_PvPWindow.OpenWindow();
				CloseWindow();
			}
		}
			break;
		}

		return _Result;
	}
	
	public void OpenWindow(int _LevelSlotIndex)
	{
		m_LevelSlotIndex = _LevelSlotIndex;
		m_MainPanel.SetActive(true);

		m_isVisible = true;
	}

	public void CloseWindow()
	{
		m_MainPanel.SetActive(false);
		m_isVisible = false;
	}
	
	public void UpdateWindow()
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
