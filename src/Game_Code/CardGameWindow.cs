/*
 * Runs a three-card betting game. OpenWindow turns off the two stage auto-repeat toggles, sets the
 * bet input to zero, resets the cards and allows one pick. Picking a card sends the bet gold and
 * the card index through REQ_TryCardGame. RES_TryCardGame then reads the damage, gold and try gold
 * from the reply, passes the gold to the gold controller and reveals the picked card.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CardGameWindow : MonoBehaviour {

	[HideInInspector]
	public NGUI_MyPanelManager	m_MainPanel;
	
	[HideInInspector]
	public bool	m_isVisible;
	
	UIInput		m_BattingGoldInput;
	
	CardGameCard[]	m_CardGameCard = new CardGameCard[3];
	CardGameCard	m_pSelectedCard;

	bool	m_CardClickEnable = false;
	
	public long m_TryGold = 0;

	public void InitGUI()
	{
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(10300);
		
		m_BattingGoldInput	= NGUI_IDManager.FindInID<UIInput>(10302);
		
		NGUI_IDManager.SetButtonEvent( 10301, this.gameObject, "CloseWindow" );
		
		for(int i=0 ; i < 3 ; i++)
		{
			m_CardGameCard[i]		= NGUI_IDManager.FindInID<CardGameCard>(10310+i);
			// This index, 0 to 2, is what REQ_TryCardGame sends as BattingNum.
			m_CardGameCard[i].m_iIndex = i;
		}
	}
	
	public void OpenWindow()
	{
		
		Main.m_AutoWindow.m_StageAutoRepeatSlot[0].m_AutoToggle.value = false;
		Main.m_AutoWindow.m_StageAutoRepeatSlot[1].m_AutoToggle.value = false;
		
		m_BattingGoldInput.value = "0";
		
		m_pSelectedCard = null;
		m_CardClickEnable = true;
		
		Main.m_StageResultWindow.m_CardGameRootObj.SetActive(false);
		for( int i=0 ; i<3 ; i++)
		{
			m_CardGameCard[i].Reset();
		}
		 
		m_isVisible = true;

		m_MainPanel.BringIn();
	}
	
	public void CloseWindow()
	{
		m_isVisible = false;
		m_MainPanel.Dismiss();		
	}
	
	public void SetSelectedCard( CardGameCard _pCardGameCard )
	{
		// Only one pick counts per opening: the flag is cleared once the request starts and is set
		// again only by OpenWindow.
		if( !m_CardClickEnable )
			return;
		
		m_pSelectedCard = _pCardGameCard;
		StartCoroutine("REQ_TryCardGame");
		m_CardClickEnable = false;
	}
	
	private IEnumerator REQ_TryCardGame()
	{
		while(Main.m_PHPServerLayer.isSending()) {
			yield return new WaitForSeconds(0.1f);
		}
		WWWForm form = new WWWForm();
		
		Dictionary<string, string> m_DicParams = new Dictionary<string, string>();
		m_DicParams.Add("select", "trycardgame");
		m_DicParams.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		// Sends the input text as typed; OpenWindow puts "0" there.
		m_DicParams.Add("BattingGold", m_BattingGoldInput.value.ToString());
		m_DicParams.Add("BattingNum", m_pSelectedCard.m_iIndex.ToString());
		
		form.AddField("data", AES256.GetEncryptString(m_DicParams));

		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
		}
	}
	
	public string	RES_TryCardGame(string _Result, string _text)
	{
		switch(_Result)
		{
		case "0":
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
		}
			break;
		// Result 2 does nothing, so the card stays unrevealed and clicks stay disabled until the
		// window is reopened.
		case "2":
		{
		}
			break;
		case "1":
		{
			string[] strRowPacks = _text.Split(new char[] { '&' });
			
			string[][] cntColumns = new string[strRowPacks.Length][];			
			for (int i = 0; i < strRowPacks.Length; ++i)
			{
				cntColumns[i] = strRowPacks[i].Split(new char[] { '`' });
			}		
			
			// Every '&' pack except the last is read. Column 0 is skipped, and columns 1 to 3 give
			// damage, gold and try gold.
			for (int i=0; i < cntColumns.Length - 1 ; ++i)
			{
				int pivot = 1;
				
				int damgae = (int)int.Parse(cntColumns[i][pivot++]);
				long gold = (long)long.Parse(cntColumns[i][pivot++]);
				m_TryGold = (long)long.Parse(cntColumns[i][pivot++]);
				
				Main.m_UserData.m_GoldController.SetValue(gold);
					
				m_pSelectedCard.ShowCard(damgae);
			}
		}
			break;
		}
		
		return _Result;
	}	
}
