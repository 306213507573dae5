/*
 * Shows the level bonus reward list and the lobby counter of unclaimed rewards, and sends the
 * claim and reset requests to the server. Fifteen reward slots map by index onto the rows of
 * Main.m_GameTableManager.m_LVB, whose m_AlreadyGet flags are set from a comma-separated state
 * string in each reply. The claim reply adds any character received and updates jewels. The reset
 * reply updates the remaining reset count and jewels, then reopens the window so the list and
 * reset button redraw. InitGUI must run first because it fills every widget field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LevelBonusWindow : MonoBehaviour
{
	NGUI_MyPanelManager			m_MainPanel;
	public bool					m_isVisible = false;
	GameObject					m_LobbyNoticeCntLabelRoot;
	UILabel						m_LobbyNoticeCntLabel;
	
	bool						m_InitGUI = false;
	/// <summary>
	/// Slots come from IDs 4410 to 4424, and UpdateList indexes them by table row, so the table can
	/// have at most 15 rows.
	/// </summary>
	LevelRewardSlot[]			m_SlotList = new LevelRewardSlot[15];
	
	GameObject					m_ResetBtnObj;
	GameObject					m_LeftResetBtnObj;
	UILabel						m_LeftResetCntLabel;
	
	public void InitGUI()
	{
		if(m_InitGUI)
			return;
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager> (4400);
		for(int i=0; i<m_SlotList.Length; i++)
			m_SlotList[i] = NGUI_IDManager.FindInID<LevelRewardSlot>(4410+i);
		
		NGUI_IDManager.SetButtonEvent (4401, this.gameObject, "CloseWindow");
		
		m_LobbyNoticeCntLabel = NGUI_IDManager.FindInID<UILabel>(4402);//LevelBonusCnt
		m_LobbyNoticeCntLabelRoot = NGUI_IDManager.FindInID<Transform>(4403).gameObject;//LeveBonusCntLabel_Root
		NGUI_IDManager.SetButtonEvent (4404, this.gameObject, "ClickLobbyLevelBonusBtn");
		
		//4405, LevelBonus_ResetButton, 4406, LevelBonus_ResetCntLabel
		m_LeftResetBtnObj = NGUI_IDManager.FindInID<Transform>(4405).gameObject;
		m_LeftResetCntLabel = NGUI_IDManager.FindInID<UILabel>(4406);
		// The button is bound by method name, so renaming ClickLevelBonusResetBtn breaks it.
		NGUI_IDManager.SetButtonEvent (4405, this.gameObject, "ClickLevelBonusResetBtn");
	}
	
	public void ClickLevelBonusResetBtn()
	{
		// Only a negative reset count blocks the request here; a count of 0 still passes, though
		// OpenWindow hides the button in that case.
		if((int)Main.m_UserData.m_iLevelBonusResetCnt < 0)
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20560));//7회의 리셋을 모두 사용하였다.
			return;
		}
		
		// Runs on the global Main.m_LevelBonusWindow instance, not on this one.
		StartCoroutine(Main.m_LevelBonusWindow.REQ_ResetLevelBonus());
	}
	
	public void ClickLobbyLevelBonusBtn()
	{
		OpenWindow();
	}
	
	public void OpenWindow()
	{
		UpdateList();
		m_MainPanel.BringIn();
		m_isVisible = true;
		
		// The reset button shows only while resets remain, with the count over a fixed 7, for
		// example "3/7".
		if((int)Main.m_UserData.m_iLevelBonusResetCnt > 0)
		{
			m_LeftResetBtnObj.gameObject.SetActive(true);
			m_LeftResetCntLabel.text = string.Format("{0}/7", Main.m_UserData.m_iLevelBonusResetCnt);
		}
		else
		{
			m_LeftResetBtnObj.gameObject.SetActive(false);
		}
	}
	
	public void CloseWindow()
	{
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}
	
	/// <summary>
	/// Flags are matched by position: "1,0,1" marks rows 0 and 2 as taken and row 1 as not, and any
	/// value other than "1" counts as not taken. The string needs at least as many entries as m_LVB
	/// has rows, or the indexing throws.
	/// </summary>
	public void GetLevelBonusStateString(string _LevelBonusState)
	{
		string[] subtext = _LevelBonusState.Split(new char[] {','});
		
		for(int nLoop=0; nLoop<Main.m_GameTableManager.m_LVB.Length; nLoop++)
		{
			LevelBonusTable pTable = Main.m_GameTableManager.m_LVB[nLoop];
			if(subtext[nLoop] == "1")
				pTable.m_AlreadyGet = true;
			else
				pTable.m_AlreadyGet = false;
		}
	}
	public void UpdateList()
	{
		int RemainCnt = 0;
		
		for(int nLoop=0; nLoop<Main.m_GameTableManager.m_LVB.Length; nLoop++)
		{
			LevelBonusTable pTable = Main.m_GameTableManager.m_LVB[nLoop];
			m_SlotList[nLoop].SetData(pTable);
			
			// Counts rewards that can be claimed and are not taken yet; the total goes to the
			// lobby badge label.
			if(pTable.m_isGetAble == true && pTable.m_AlreadyGet == false)
				RemainCnt++;
		}
		
		m_LobbyNoticeCntLabel.text = string.Format("{0}", RemainCnt);
	}
	public IEnumerator REQ_GetLevelBonus(int _LVBIndex)
	{
		while(Main.m_PHPServerLayer.isSending())
			yield return new WaitForSeconds(0.1f);
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();

		dic.Add("select", "getlevelbonus");
		
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		// Each request claims one reward index.
		dic.Add("LVBIndex", _LVBIndex.ToString());//GetLevelBonus, 1개씩
		
		form.AddField("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		if(Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{	
		}
	}
	
	public string RES_GetLevelBonus(string _Result, string _text)
	{
		switch (_Result) 
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message (GameMessageType.NorMessage, string.Empty);
			break;
		case "2":
			break;
		case "1":
			
			string[] subtext = _text.Split(new char[] {'&'});
			string[][] subtext2 = new string[subtext.Length][];
			for(int nLoop=0; nLoop<subtext.Length; nLoop++)
			{
				subtext2[nLoop] = subtext[nLoop].Split(new char[] {'`'});
			}
			//===============================================================			
			for(int nLoop=0; nLoop<subtext2.Length-1; nLoop++)
			{
				CharInvenData pCharInvenData = new CharInvenData ();
				
				// Fields 1 to 5 hold character index, unique index, grade, jewel total and the
				// reward state string, and field 0 is not read. A character index of -1 means no
				// character came with the reward, so the album, inventory and card window steps
				// are skipped.
				pCharInvenData.m_CharIndex	 = Int32.Parse(subtext2[nLoop][1]);
				pCharInvenData.m_UniqueIndex = Int32.Parse(subtext2[nLoop][2]);
				pCharInvenData.m_CurExp		 = 0;
				pCharInvenData.m_CurGrade	 = Int32.Parse(subtext2[nLoop][3]);
				
				//유저 갱신
				long NewJewel			= Int64.Parse(subtext2[nLoop][4]);
				Main.m_UserData.m_JewelController.SetValue(NewJewel);
				GetLevelBonusStateString(subtext2[nLoop][5]);
				//만약 얻은 캐릭터가 보물 캐릭터가 있다면, 앨범 정보에 저장.
				if((int)pCharInvenData.m_CharIndex != -1)
				{
					Main.m_CharacterManager.UpdateCharAlbum( (int)pCharInvenData.m_CharIndex );
					
					Main.m_CharacterManager.AddInvenChar(pCharInvenData);
					Main.m_CharCardWindow.OpenWindow(pCharInvenData, true, true);
				}	
			}
			// Redraws after parsing so the slots and the lobby count reflect the new flags.
			UpdateList();
			break;
		}
		return _Result;
	}
	
	
	public IEnumerator REQ_ResetLevelBonus()
	{
		while(Main.m_PHPServerLayer.isSending())
			yield return new WaitForSeconds(0.1f);
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		dic.Add("select", "resetlevelbonus");		
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		form.AddField("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		if(Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{	
		}
	}
	public string RES_ResetLevelBonus(string _Result, string _text)
	{
		switch (_Result) 
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message (GameMessageType.NorMessage, string.Empty);
			break;
		case "2":
			break;
		case "1":
			
			string[] subtext = _text.Split(new char[] {'&'});
			string[][] subtext2 = new string[subtext.Length][];
			for(int nLoop=0; nLoop<subtext.Length; nLoop++)
			{
				subtext2[nLoop] = subtext[nLoop].Split(new char[] {'`'});
			}
			//===============================================================			
			for(int nLoop=0; nLoop<subtext2.Length-1; nLoop++)
			{
				// Field 1 is the remaining reset count, field 2 the jewel total and field 3 the
				// state string.
				Main.m_UserData.m_iLevelBonusResetCnt = Int32.Parse(subtext2[nLoop][1]);
				long NewJewel			= Int64.Parse(subtext2[nLoop][2]);
				Main.m_UserData.m_JewelController.SetValue(NewJewel);
				GetLevelBonusStateString(subtext2[nLoop][3]);
			}
			
			// Reopening redraws the list and checks the reset button and its count again.
			OpenWindow();
			break;
		}
		return _Result;
	}
}
