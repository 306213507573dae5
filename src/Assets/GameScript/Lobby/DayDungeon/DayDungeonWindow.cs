/*
 * Drives the day dungeon lobby window: InitGUI binds its NGUI widgets and buttons once, OpenWindow
 * and CloseWindow show and hide the panel, and the title names the current day taken from
 * Main.m_UserData.m_CurDay. Starting a run looks up the stage table for 8000 plus the day and
 * overrides its monster group, map and monster level before passing it to the deck window or the
 * stage. Two coroutines post AES-encrypted start and clear requests through the PHP server layer,
 * first waiting for any request in flight and then waiting up to ten seconds for a reply.
 * RES_StartDayDungeon parses the start reply into user data and the battle manager, and m_CurSST
 * links EnterStage to the start request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class DayDungeonWindow : MonoBehaviour  {


	private NGUI_MyPanelManager m_MainPanel;
	/// <summary>
	/// Set true by OpenWindow and false by CloseWindow.
	/// </summary>
	public bool m_isVisible = false;
	/// <summary>
	/// Makes InitGUI run its lookups and bindings once; OpenWindow and UpdateWindow dereference the
	/// widgets it finds, so InitGUI must run first.
	/// </summary>
	private bool m_InitGUI = false;

	/// <summary>
	/// Table chosen by EnterStage; REQ_StartDayDungeon reads its floor and monster level from here.
	/// </summary>
	public StageStateTable	m_CurSST;

	//다양한 UI요소들

	private UILabel		m_TitleDayLabel;

	public void InitGUI(){
		if (m_InitGUI) {
			return;
		}
		
		m_InitGUI = true;

		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(7000);
		
		m_TitleDayLabel	= NGUI_IDManager.FindInID<UILabel>(7001);


		// The buttons call methods on this GameObject by name, so renaming ClickStartDayDungeon or
		// CloseWindow breaks these bindings.
		NGUI_IDManager.SetButtonEvent(7005,gameObject,"ClickStartDayDungeon");
		NGUI_IDManager.SetButtonEvent(7002,gameObject,"CloseWindow");
	}

	void ClickStartDayDungeon()
	{

		// Day N uses table 8000+N; for day 2 that is 8002, monster group 1001+2 = 1003 and monster
		// level 50+2*100 = 250.
		StageStateTable sst = Main.m_GameTableManager.Find_SST_Table(8000+Main.m_UserData.m_CurDay);

		sst.m_iMGT_Index = 1001+Main.m_UserData.m_CurDay;
		sst.m_UseMapIndex = 102;
		sst.m_iMonsterLevel = 50 +  Main.m_UserData.m_CurDay *(50*2);

		// Seven day names, so m_CurDay must lie in 0 to 6 or the index below throws.
		string[] szDayList = {ErrorList.GetErrorText(278) , ErrorList.GetErrorText(279) , ErrorList.GetErrorText(280) , ErrorList.GetErrorText(281) , ErrorList.GetErrorText(282) , ErrorList.GetErrorText(283) , ErrorList.GetErrorText(284) };
        string szTempStringZZ = string.Format(ErrorList.GetErrorText(277), szDayList[Main.m_UserData.m_CurDay]);
        // The deck window receives the prepared table and the same title the window shows.
        Main.m_DeckWindowManager.OpenWindow(sst, szTempStringZZ, StageType.DayDungeon, 0);

        
	}


	public void OpenWindow(){
		
		// The title is refreshed before the panel appears so it shows the current day.
		UpdateWindow();
		m_MainPanel.BringIn ();
		m_isVisible = true;
        Main.m_OptionWindow.ShowTutorialTalk(TutorialType.DAYDUNGEON, false);
		
	}

    public void CloseWindow()
    {

        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

	public void UpdateWindow()
	{
		string[] szDayList = {ErrorList.GetErrorText(278) , ErrorList.GetErrorText(279) , ErrorList.GetErrorText(280) , ErrorList.GetErrorText(281) , ErrorList.GetErrorText(282) , ErrorList.GetErrorText(283) , ErrorList.GetErrorText(284) };
		m_TitleDayLabel.text = string.Format(ErrorList.GetErrorText(277), szDayList[Main.m_UserData.m_CurDay]);
	}

	public void EnterStage(){


		// The stage type is set before OpenStage reads the stage.
		Main.m_Stage.m_StageType = StageType.DayDungeon;

		StageStateTable sst = Main.m_GameTableManager.Find_SST_Table(8000+Main.m_UserData.m_CurDay);

		// Kept so REQ_StartDayDungeon can send this table's floor and monster level.
		m_CurSST = sst;

		sst.m_iMGT_Index = 1001+Main.m_UserData.m_CurDay;
		sst.m_UseMapIndex = 102;
		sst.m_iMonsterLevel = 50 +  Main.m_UserData.m_CurDay *(50*2);
		// Same overrides as ClickStartDayDungeon, plus a stage name.
		sst.m_StageName = "DayDungeon";


		Main.m_Stage.OpenStage(sst);

	}



	public IEnumerator REQ_StartDayDungeon(){



		// Polls every 0.1 seconds until no other request is sending, because the server layer has
		// a single www field that this request overwrites.
		while( Main.m_PHPServerLayer.isSending() == true )
		{
			yield return new WaitForSeconds(0.1f);
		}




		WWWForm form = new WWWForm();
		Dictionary<string, string> Dic = new Dictionary<string, string>();
		Dic.Add("select", "startdaydungeon");
		Dic.Add("UserID",  Main.m_UserData.m_UserInfo.m_ID);
		Dic.Add("StageIndex",  m_CurSST.m_Floor.ToString());
		Dic.Add("StageStartCnt",  Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
		
		int iMyLevel = Main.m_CharacterManager.GetCharMaxLevel();
		Dic.Add("MyLevel", iMyLevel.ToString());

		
		
		Dic.Add("MonsterLevel",  m_CurSST.m_iMonsterLevel.ToString());
		Dic.Add("iSelectedPetIndex",  Main.m_UserData.iSelectedPetIndex.ToString());
		
		Dic.Add("CurSelectedChar",  Main.m_CharacterManager.GetCurSelectedCharString());

		// The whole dictionary is encrypted into one form field named "data".
		form.AddField("data", AES256.GetEncryptString(Dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();



		

		// Sums frame deltas; once more than 10 seconds pass, the wait stops even if the request
		// has not finished.
		float m_TimeOut = 0.0f;
		
		
		while( false == Main.m_PHPServerLayer.www.isDone)
		{
			m_TimeOut += Time.deltaTime;
			
			
			if( 10.0f < m_TimeOut )
			{
				
				break;
			}
			
			yield return null;
		}
		
		
		
		Main.m_PHPServerLayer.ReceivePacket();


		print(m_TimeOut);
		// The reply is parsed only with no error and within the limit, so a request still running
		// at 10.5 seconds counts as timed out.
		if(Main.m_PHPServerLayer.www.error == null && m_TimeOut < 10.0f)
		{
			string data = Main.m_PHPServerLayer.ParseDownloadData();
	
			if( "1" == data  )
			{
				// success
			}
				
			
		}
		
	}


	/// <summary>
	/// Handles the start reply: "0" shows a message, "2" returns to the lobby with text 128, and
	/// "1" applies the payload; the code is returned unchanged.
	/// </summary>
	public string RES_StartDayDungeon(string _Result, string _text)
	{
		switch (_Result)
		{

		case "0": // fail
			
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, string.Empty);
			
			break;

		case "2":

			Main.m_Lobby.SetState(LOBBYSTATE.LOBBY);
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(128));

			break;

		case "1": //setok

                // The payload is split into segments on '&', and each segment into fields on '`';
                // field 0 is not read here.
                string[] strVer1 = _text.Split('&');
                string[][] split1  = new string[strVer1.Length][];
            
                for(int i=0;i<strVer1.Length;i++)
                {
                    split1[i] = strVer1[i].Split('`');  //던전정보 , 획득정보
                }



                // Every segment except the last is applied, and each overwrites the same user and
                // battle state, so the last one processed wins.
                for(int i=0;i<split1.Length-1;i++)
                {
                    Main.m_Stage.m_StageType = StageType.DayDungeon;

                    //StageUser
                    Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(split1[i][1]);

                    //StageInfo
                    ServerStageStartInfo ssi = new ServerStageStartInfo();
                    
                    ssi.m_StageIndex =  int.Parse(split1[i][2]);
                    Main.m_GameTableManager.DotSplit( ref ssi.m_ItemDropCnt , split1[i][3] );
                    ssi.m_DropCoinCnt = int.Parse(split1[i][4]);
                    ssi.m_ExpValue = int.Parse(split1[i][5]);
                    


                    //DayDungeon Info
                    int TicketCount = int.Parse(split1[i][6]);
                    Main.m_UserData.m_CurDay = int.Parse(split1[i][7]);
                    // Multipliers grow with the day: attack adds the day and HP adds half of it,
                    // so day 3 adds 3 and 1.5.
                    Main.m_UserData.m_CurDayDungeonAttackStrMulti = Main.m_UserData.m_CurDayDungeonDefaultAttackStrMulti + Main.m_UserData.m_CurDay ;
                    Main.m_UserData.m_CurDayDungeonHPMulti = Main.m_UserData.m_CurDayDungeonDefaultHPMulti + Main.m_UserData.m_CurDay/2f;
                    // Invariant culture makes '.' the decimal separator whatever the device
                    // locale.
                    Main.m_UserData.m_CurDayValue = float.Parse(split1[i][8], System.Globalization.CultureInfo.InvariantCulture);
                    int BoxGauge =  int.Parse(split1[i][9]);

                    Main.m_LobbyWindowManager.SetBoxGaugeValue(BoxGauge);
                    Main.m_UserData.m_RaidTicketController.SetValue(TicketCount);

                    // Group info is reset before the new start info is stored.
                    Main.m_BattleManager.ResetGroupInfo();
                    Main.m_BattleManager.SetServerStageStartInfo(ssi);
                }



			break;

		}

		return _Result ;

	}

   

	public IEnumerator REQ_DayDungeonClear()
	{



		while( Main.m_PHPServerLayer.isSending() == true )
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> Dic = new Dictionary<string, string>();
		Dic.Add("select", "daydungeonclear");
		Dic.Add("UserID",  Main.m_UserData.m_UserInfo.m_ID);
		Dic.Add("MonsterLevel",  Main.m_Stage.GetCurStageTable().m_iMonsterLevel.ToString());
		Dic.Add("StageStartCnt",  Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
		Dic.Add("CurBattleRating",  Main.m_UserData.m_UserInfo.m_BattleRating.ToString());
		
		ServerStageStartInfo clientssi = Main.m_BattleManager.GetClientStageStartInfo();
		
		Dic.Add("ItemDropCnt", clientssi.CreateItemDropCntStr() );
		
		
		// A cleared run reports the coin and exp from the server's start info; any other run
		// reports the client's own counts.
		if( clientssi.m_isClear == 1 )
		{
			Dic.Add("DropCoinCnt", Main.m_BattleManager.m_ServerStageStartInfo.m_DropCoinCnt.ToString());
			Dic.Add("ExpValue", Main.m_BattleManager.m_ServerStageStartInfo.m_ExpValue.ToString());
		}
		else
		{
			Dic.Add("DropCoinCnt", clientssi.m_DropCoinCnt.ToString());
			Dic.Add("ExpValue", clientssi.m_ExpValue.ToString());
		}
		
		Dic.Add("isClear", clientssi.m_isClear.ToString());
		Dic.Add("StageIndex",  clientssi.m_StageIndex.ToString());
		Dic.Add("CurSelectedChar",  Main.m_CharacterManager.GetCurSelectedCharString());
		
		// Each clear request counts one try, plus either a clear or a continue.
		Main.m_AchievementListWindow.AddAchievementCnt((int)enAchievementType.AchievementType_StageTryCnt,			1);
		
		if( clientssi.m_isClear == 1 )
		{
			Main.m_AchievementListWindow.AddAchievementCnt((int)enAchievementType.AchievementType_StageClearCnt,			1);
			
		}
		else
		{
			Main.m_AchievementListWindow.AddAchievementCnt((int)enAchievementType.AchievementType_ContinueCnt,			1);
			
		}
		
		
		form.AddField("data", AES256.GetEncryptString(Dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		
		
		float m_TimeOut = 0.0f;
		
		
		while( false == Main.m_PHPServerLayer.www.isDone)
		{
			m_TimeOut += Time.deltaTime;
			
			
			if( 10.0f < m_TimeOut )
			{
				
				break;
			}
			
			yield return null;
		}
		
		
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		
		print(m_TimeOut);
		if(Main.m_PHPServerLayer.www.error == null && m_TimeOut < 10.0f)
		{
			string data = Main.m_PHPServerLayer.ParseDownloadData();
			
			if( "1" == data  )
			{
				// success
			}
			
			
			
		}
		
		
	}

}
