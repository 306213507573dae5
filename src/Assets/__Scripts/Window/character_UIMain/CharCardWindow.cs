/*
 * Shows one character card in a panel and lets the player jump to the elite stage that drops that
 * character's pieces, set it as master character, trade pieces for the card, or move on to
 * enchanting. InitGUI must run once before OpenWindow, because OpenWindow and CloseWindow use the
 * panel, slot and effect roots it looks up. OpenWindow stores the card in m_pCurCharInvenData,
 * which the button handlers and both server requests read later. Each request is a coroutine that
 * posts an AES-encrypted form through the shared PHP server layer, and the RES_ methods parse
 * reply text made of '&'-separated records with '`'-separated fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CharCardWindow : MonoBehaviour 
{
	bool m_InitGUI;
	NGUI_MyPanelManager m_MainPanel;
	public bool m_isVisible;
	/// <summary>
	/// Seconds left before a window opened as a stage result closes itself; Update counts it down
	/// every frame but only acts on it while m_ResultOpen is set.
	/// </summary>
	public float fCloseTime = 3.0f;
	
	CharCardInfoSlot m_CharCardInfoSlot;
	CharInvenData m_pCurCharInvenData;

	GameObject m_BitEffectRoot;
	GameObject m_Bit7GradeEffectRoot;
	/// <summary>
	/// When set, CloseWindow opens the stage result window after hiding this one, and Update closes
	/// the window once fCloseTime drops below zero.
	/// </summary>
	public bool m_ResultOpen;
	UIButton m_MasterCharBtn;
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Runs every frame, whether or not the window is visible; only the check below acts on it.
		fCloseTime -= Time.deltaTime;
		if(m_ResultOpen)
		{
			if(fCloseTime < 0.0f)
			{
				CloseWindow();
			}
		}
	}
	
	
	public void InitGUI()
	{
		// Guard so repeated calls don't redo the lookups or bind the button events again.
		if(m_InitGUI)	return;
		
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(NGUI_ID.CharCardWindow_MainPanel);
		
		m_CharCardInfoSlot = NGUI_IDManager.FindInID<CharCardInfoSlot>(NGUI_ID.CharCardInfoSlot);
		// Handlers are named by string, so renaming a target method is not caught by the compiler.
		NGUI_IDManager.SetButtonEvent(NGUI_ID.ExitBtn,gameObject,"CloseWindow");
		NGUI_IDManager.SetButtonEvent(NGUI_ID.EnchantBtn,gameObject,"ClickEnchantBtn");
		
		m_BitEffectRoot = NGUI_IDManager.FindInID<Transform>( NGUI_ID.CharCardWindow_BitEffect).gameObject;

		m_MasterCharBtn = NGUI_IDManager.FindInID<UIButton>( NGUI_ID.CharCardWindow_MasterCharBtn);
		
		NGUI_IDManager.SetButtonEvent(NGUI_ID.CharCardWindow_MasterCharBtn,gameObject,"ClickMasterChar");
		
		NGUI_IDManager.SetButtonEvent(NGUI_ID.CharCardWindow_GoMapBtn,gameObject,"ClickGoMap");
		
		m_Bit7GradeEffectRoot = NGUI_IDManager.FindInID<Transform>( NGUI_ID.CharCardWindow_7GradeBitEffect).gameObject;
	}


	/// <summary>
	/// Scans every world map entry for one whose drop card matches the current character's table
	/// index and returns that map's stage m_Index * 10 + 9, e.g. map index 4 gives stage 49. A map
	/// whose computed stage is not found is skipped and the scan continues; null means no map
	/// yields one.
	/// </summary>
	StageStateTable FindCharPieceFirstStage()
	{
		for(int i = 0; i < Main.m_GameTableManager.m_WMT.Length; i++)
		{
			WorldMapTable pWMT = Main.m_GameTableManager.m_WMT[i];
			if(pWMT == null)	continue;
			
			if(pWMT.m_DropCardIndex == (int)m_pCurCharInvenData.pCHT.m_Index)
			{
				int stageindex = pWMT.m_Index * 10 + 9;
				StageStateTable pSST = Main.m_GameTableManager.Find_SST_Table(stageindex);
				if(pSST != null)
				{
					return pSST;
				}
			}
		}
		
		return null;
	}
	
	void ClickGoMap()
	{
		StageStateTable pSST = FindCharPieceFirstStage();
	
		// A null result only shows a message and leaves the window open.
		if(pSST == null)
		{
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage,"7성만 조각이 나옵니다.");
			return;
		}
		
		
		// Entry also requires the max cleared normal stage index to be at least 699.
		if((int)Main.m_UserData.m_UserInfo.m_iMaxClearNormalStageIndex < 699)
		{
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage,"일반 던전을 올 클리어 하셔야 입장 가능합니다.");
			return;			
		}

		// Copies the elite clear index into the general clear index and puts the stage system in
		// elite mode before the stage name is built.
		Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex = Main.m_UserData.m_UserInfo.m_iMaxClearEliteStageIndex;
			Main.m_Stage.SetEliteNormalDungeon(true);
			Main.m_Stage.SetEliteDungeon(true);
			string pszName = Main.m_Stage.GetNormalStageName(pSST);
			WorldMapTable pWMT = Main.m_GameTableManager.Find_WMT_Table(pSST.m_WMTCategory);
			if(pSST != null)
			{
				// A stage more than one floor past the highest cleared elite stage is refused:
				// with 12 cleared, floor 13 opens the deck window and floor 14 only names the
				// stage in a message.
				if(pSST.m_Floor > Main.m_UserData.m_UserInfo.m_iMaxClearEliteStageIndex + 1)
				{
					string str = string.Format("케릭터조각이 진행하지 않은 [22ff22]`{0}`[-]에 존재합니다.",pszName);	
					Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage,str);						
				}
				else
				{
					
					Main.m_DeckWindowManager.OpenWindow(pSST, pszName, StageType.Normal, pWMT.m_Index);
				}
			}
			
			// Both this window and the character list close whichever branch ran.
			CloseWindow();
			Main.m_CharListWindow.CloseWindow();
	}

	
	void ClickMasterChar()
	{
		StartCoroutine("REQ_setmasterchar");
	}

	/// <summary>
	/// Requires at least 80 pieces on the character's table entry before asking the server;
	/// RES_getcardchar subtracts the same 80 on success.
	/// </summary>
	void ClickGetCharByPiece()
	{
		if(m_pCurCharInvenData.pCHT.m_CharCardCnt < 80 )
		{
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage,"조각이 부족합니다.!");
			return;
		}
		
		StartCoroutine("REQ_getcardchar");
	}
	
	void ClickEnchantBtn()
	{
		CloseWindow();
		Main.m_CharEnchantWindow.OpenWindow(m_pCurCharInvenData);
	}
	
	
	/// <summary>
	/// _ShowBitEffect toggles the reveal effect and plays the card-open sound; the extra effect for
	/// default grade 7 or above only shows along with it.
	/// </summary>
	public void OpenWindow(CharInvenData _pCharInvenData, bool _ShowBitEffect = false, bool _ShowStory = false)
	{
		if(_ShowBitEffect == false)
		{
			m_BitEffectRoot.SetActive(false);
		}
		else
		{
			if((int)_pCharInvenData.pCHT.m_DefaultGrade >= 7)
			{
				m_Bit7GradeEffectRoot.SetActive(true);
			}
			else
				m_Bit7GradeEffectRoot.SetActive(false);
			
			m_BitEffectRoot.SetActive(true);
			Main.m_SFXManager.PlaySound("cardopen", false, 1);
		}
		
		m_pCurCharInvenData = _pCharInvenData;
		
		// A null card is still stored, but the panel stays closed and m_isVisible is unchanged.
		if(m_pCurCharInvenData == null)
			return;

		m_CharCardInfoSlot.SetData(m_pCurCharInvenData);
		if(_ShowStory)
			m_CharCardInfoSlot.ShowStory(); 
		
		m_MainPanel.BringIn();
		m_isVisible = true;
	}

	/// <summary>
	/// Refreshes the slot from the stored card, for callers that changed its data in place.
	/// </summary>
	public void UpdateWindow()
	{
		m_CharCardInfoSlot.SetData(m_pCurCharInvenData);
	}
	
	/// <summary>
	/// The slot is closed before the panel is dismissed; a pending stage result opens once, and
	/// m_ResultOpen is cleared so it won't open again.
	/// </summary>
	public void CloseWindow()
	{
		m_CharCardInfoSlot.CloseWindow();
		
		m_MainPanel.Dismiss();
		m_isVisible = false;
		
		if(m_ResultOpen)
		{
			m_ResultOpen = false;
			Main.m_StageResultWindow.OpenWindow();
		}
	}


	public IEnumerator REQ_setmasterchar()
	{
		// Waits in 0.1 s steps while the shared server layer is busy, because its single www field
		// is overwritten below.
		while (Main.m_PHPServerLayer.isSending ())
			yield return new WaitForSeconds(0.1f);
		
		WWWForm form = new WWWForm ();
		
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", 	"setmasterchar");
		dic.Add("UserID", 	Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("CharIndex",m_pCurCharInvenData.m_CharIndex.ToString());
		// The whole parameter dictionary is encrypted into one "data" field.
		form.AddField ( "data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW (Main.m_PHPServerLayer.url, form);    
		Main.m_PHPServerLayer.SentPacket ();
		// Yields until the WWW request finishes; ReceivePacket and ParseDownloadData then read the
		// reply from the layer.
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket ();
		
		if (Main.m_PHPServerLayer.ParseDownloadData () == "1")
		{
			
		}
	}
	
	/// <summary>
	/// For result "1", field 1 of each record becomes the master character table index and the
	/// lobby user info is refreshed. The loop stops at Length-1, so the last '&amp;' segment is
	/// skipped: "x`5&amp;" splits into "x`5" and "", and only the first is read. Other results
	/// change nothing, and _Result is returned as given.
	/// </summary>
	public string RES_setmasterchar(string _Result, string _text)
	{
		switch (_Result) 
		{
		case "0":
			break;
		case "1":
			string[] temp = _text.Split('&');
			
			string[][] temp2 = new string[temp.Length][];
			for ( int i = 0; i < temp.Length; ++i )
				temp2[i] = temp[i].Split('`');
			
			
			for(int i = 0; i < temp2.Length-1; ++i)
			{
				string susesucces = temp2[i][0];
				int curexpchar = int.Parse(temp2[i][1]);
				
				

				Main.m_UserData.m_UserInfo.m_CurExpCharTableIndex = curexpchar;
				Main.m_LobbyWindowManager.UpdateUserInfo();
		      
				
			}
			break;
		}
		return _Result;
	}
	
	
	/// <summary>
	/// Same request pattern as REQ_setmasterchar, sending the character's table index and default
	/// grade for the piece exchange.
	/// </summary>
	public IEnumerator REQ_getcardchar()
	{
		while (Main.m_PHPServerLayer.isSending ())
			yield return new WaitForSeconds(0.1f);
		
		WWWForm form = new WWWForm ();
		
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", 	"getcardchar");
		dic.Add("UserID", 	Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("CardIndex",m_pCurCharInvenData.pCHT.m_Index.ToString());
		dic.Add("CardGrade",m_pCurCharInvenData.pCHT.m_DefaultGrade.ToString());
		form.AddField ( "data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW (Main.m_PHPServerLayer.url, form);    
		Main.m_PHPServerLayer.SentPacket ();
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket ();
		
		if (Main.m_PHPServerLayer.ParseDownloadData () == "1")
		{
			
		}
	}

	/// <summary>
	/// Result "0" shows an empty message and "2" does nothing. For "1", fields 1 to 4 of each
	/// record are character index, unique index, grade and the new jewel total; the new entry
	/// starts at zero exp. An index of -1 skips the card but still sets the jewels.
	/// </summary>
	public string RES_getcardchar(string _Result, string _text)
	{
		switch (_Result) 
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage,string.Empty);
			break;
		case "2":
			break;
		case "1":
			string[] temp = _text.Split('&');
			
			string[][] temp2 = new string[temp.Length][];
			for ( int i = 0; i < temp.Length; ++i )
				temp2[i] = temp[i].Split('`');
			
			
			for(int i = 0; i < temp2.Length-1; ++i)
			{
				CharInvenData pCharInvenData = new CharInvenData();
				pCharInvenData.m_CharIndex		= int.Parse(temp2[i][1]);
				pCharInvenData.m_UniqueIndex	= int.Parse(temp2[i][2]);
				pCharInvenData.m_CurExp			= 0;
				pCharInvenData.m_CurGrade		= int.Parse(temp2[i][3]);

				long jewel = long.Parse(temp2[i][4]);
				Main.m_UserData.m_JewelController.SetValue(jewel);
				
				if((int)pCharInvenData.m_CharIndex != -1)
				{
					CharTable pCHT = Main.m_GameTableManager.Find_CHT_Table((int)pCharInvenData.m_CharIndex);
					// Takes the 80 pieces checked by ClickGetCharByPiece off the table entry, then
					// refreshes the album.
					pCHT.m_CharCardCnt = pCHT.m_CharCardCnt - 80;
					Main.m_CharacterManager.UpdateCharAlbum((int)pCharInvenData.m_CharIndex);

					Main.m_CharacterManager.AddInvenChar(pCharInvenData);
					// Shows the new card with the reveal effect through Main.m_CharCardWindow,
					// then refreshes the last clicked list card if there is one.
					Main.m_CharCardWindow.OpenWindow(pCharInvenData, true);

					if(Main.m_CharListWindow.m_LastClickCard != null)
					{
						Main.m_CharListWindow.m_LastClickCard.UpdateWindow();
					}
				}
			}
			break;
		}
		return _Result;
	}
	


}
