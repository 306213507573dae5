/*
 * Takes a clan name from the player, checks it and asks the server to create the clan.
 * ClickCreateClanBtn filters the input and starts REQ_createclan. RES_createclan stores the new
 * clan index and gold, then hands over to Main.m_Clan_MyClanInfo_Window. InitGUI must run first so
 * the name input and the create and close buttons are bound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 클랜 생성

public class Clan_CreateClan_Window : MonoBehaviour
{
	private GameObject				m_MainPanel = null;
	public bool						m_isVisible = false;
	private bool					m_InitGUI = false;
	private bool					m_FirstOpen = true;
	
	private UIInput					m_ClanNameInput = null;

	public void InitGUI()
	{
		if(m_InitGUI == true)
			return;
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<Transform>(6300).gameObject;
		
		m_ClanNameInput = NGUI_IDManager.FindInID<UIInput>(6301);

		NGUI_IDManager.SetButtonEvent(6302, gameObject, "ClickCreateClanBtn");
		NGUI_IDManager.SetButtonEvent(6303, gameObject, "CloseWindow");
	}
	
	private void ClickCreateClanBtn()
	{
		// Empty names stop here with no message; names containing banned words show text 129 and
		// are not sent.
		if(m_ClanNameInput.value == string.Empty)
			return;
		
		if(CommonFuctions.isContainBadMent(m_ClanNameInput.value) == true)
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(129));
			return;
		}
		
		StartCoroutine(REQ_createclan(m_ClanNameInput.value));
	}

	// PHP로 보내야하는 부분
	private IEnumerator REQ_createclan(string _ClanName)
	{
		while(Main.m_PHPServerLayer.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		// #1. 요청 종류
		dic.Add("select", "createclan");
		
		// #2. 유저아이디
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		
		// #3. 유저 닉네임
		dic.Add("UserNickName", Main.m_UserData.m_UserInfo.m_NickName);
		
		// #4. 클랜이름
		dic.Add("ClanName", _ClanName);
		
		// ********************** Verify Code ************************
		dic.Add("VerCheck12", "check");
		// ********************** Verify Code ************************

		form.AddField("data", AES256.GetEncryptString(dic));

		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();

		Main.m_PHPServerLayer.ParseDownloadData();
	}

	public string RES_createclan(string _Result, string _text)
	{
		switch (_Result)
		{
		case "0": // 실패.
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		// Result 4 shows text 153 and leaves the window open.
		case "4": // 금액 부족
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(153));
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
			
			// Each record holds the new clan index and the player's gold as a 64-bit value; the
			// piece after the last '&' is skipped.
			for(int i=0;i<ClanListTemp.Length-1;i++)
			{
				int iClanIndex = int.Parse(ClanListTemp[i][0]);
				
				Main.m_UserData.m_UserInfo.m_MyClanIndex = iClanIndex;
				
				long iUserGoldValue = long.Parse(ClanListTemp[i][1]);
				
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(154));
				
				// Gold is overwritten with the server's value rather than adjusted locally.
				Main.m_UserData.m_GoldController.SetValue(iUserGoldValue);
				
				// This window closes and the clan info window opens before the info request below
				// starts.
				CloseWindow();
				Main.m_Clan_MyClanInfo_Window.OpenWindow();
			}

			// -1 is treated as no clan here, so info is requested whenever any clan index is set,
			// including one set before this reply.
			if(Main.m_UserData.m_UserInfo.m_MyClanIndex != (-1))
			{
				StartCoroutine(Main.m_Clan_MyClanInfo_Window.REQ_myclaninfo());
			}
			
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
		m_MainPanel.SetActive(true);
		m_isVisible = true;
	}
	
	// 닫기
	public void CloseWindow()
	{
		m_MainPanel.SetActive(false);
		m_isVisible = false;
	}
	
	public void UpdateWindow()
	{
	}

	void Update()
	{
	}

}
