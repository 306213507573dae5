/*
 * Sends a mail with an optional gift count of jewels to one friend. OpenWindow stores the friend
 * and shows the name. The send button filters the message, reads the count and posts both via
 * Main.m_PHPServerLayer. RES_sendmail then applies the returned jewel balance, shows a
 * confirmation and closes the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClanMessageWindow : MonoBehaviour 
{
	private GameObject m_MainPanel;

	public bool m_isVisible = false;
	private bool m_InitGUI = false;

	private UILabel m_FriendNickNameLabel;
	private UIInput m_MessageInput;
	private UIInput m_RubyCntInput;

	/// <summary>
	/// Recipient set by OpenWindow; ClickSendBtn reads its m_UserID, so OpenWindow must run first.
	/// </summary>
	private FriendData m_pFriendData;

	public ClanMessageWindow()
	{

	}
	
	public void InitGUI()
	{
		if(m_InitGUI == true) return ;
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<Transform>(5630).gameObject;
		m_FriendNickNameLabel = NGUI_IDManager.FindInID<UILabel>(5631);
		m_MessageInput = NGUI_IDManager.FindInID<UIInput>(5632);
		m_RubyCntInput = NGUI_IDManager.FindInID<UIInput>(5633);
		NGUI_IDManager.SetButtonEvent(5634, gameObject,"ClickSendBtn");
		NGUI_IDManager.SetButtonEvent(5635, gameObject,"CloseWindow");
	}

	private void ClickSendBtn()
	{
		// Empty messages do nothing; filtered words show a message and are not sent.
		if(m_MessageInput.value == string.Empty) return ;
		
		if(CommonFuctions.isContainBadMent(m_MessageInput.value))
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,ErrorList.GetErrorText(129));
			return ;
		}
		// An empty count field means 0. Non-numeric text, or a value outside the int range, throws
		// from Convert.ToInt32 before any request is made. A negative value is refused with a
		// message.
		int iRubCnt = 0;
		if(m_RubyCntInput.value != string.Empty)
		{
			iRubCnt = System.Convert.ToInt32(m_RubyCntInput.value);
		}
		
		if(iRubCnt < 0)
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,"ruby error");
			return ;
		}
		
		StartCoroutine(REQ_sendmail(m_pFriendData.m_UserID,m_MessageInput.value,iRubCnt));
	}

	IEnumerator REQ_sendmail(string _FriendUserID, string _Message, int _PresentJewelCnt)
	{
		// Polls every 0.1 s until the shared server layer reports no request in flight, since the
		// request below replaces its www field.
		while(Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string,string> dic = new Dictionary<string,string>();
		
		dic.Add("select","sendmail");
		
		dic.Add("UserID",Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("FriendUserID",_FriendUserID.ToString());
		dic.Add("Message",_Message.ToString());
		dic.Add("PresentJewelCnt",_PresentJewelCnt.ToString());
		
		form.AddField("data",AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url,form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if(Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
			
		}
	}
	
	public string RES_sendmail(string _Result, string _text)
	{
		switch(_Result)
		{
		case "0":
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,string.Empty);
		}
			break;
		case "1":
		{
			string[] token = _text.Split('&');
			string[][] tokens = new string[token.Length][];
			for(int j = 0; j < token.Length; j++)
			{
				tokens[j] = token[j].Split('`');
			}
			
			for(int i = 0; i < tokens.Length-1; i++)
			{
				// Field 1 of each record is set as the new jewel total, not added to the old one;
				// for example, a record "x`120&" sets the balance to 120.
				int iRedJewel = int.Parse(tokens[i][1]);
				Main.m_UserData.m_JewelController.SetValue(iRedJewel);
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,ErrorList.GetErrorText(148));
				CloseWindow();
			}
		}
			break;
		}
		
		return _Result;
	}

	public void OpenWindow(FriendData _pFriendData)
	{
		m_pFriendData = _pFriendData;
		m_FriendNickNameLabel.text = string.Format("{0}",m_pFriendData.m_UserName);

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
