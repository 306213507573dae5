/*
 * Drives the infinity dungeon lobby window: it shows the player's remaining attacks, rank and
 * total points plus a scrolling top-ranking list, and runs the start and end requests for a
 * dungeon run. Each server call follows one pattern: a REQ_ coroutine waits until
 * Main.m_PHPServerLayer is idle, then posts an AES256-encrypted field dictionary. The matching
 * public RES_ method takes the result code and a reply body of records split by '&' and fields
 * split by '`'. The ranking reply fills m_InfinityDungeonBossData and m_RankingList and redraws
 * through UpdateWindow, which reuses pooled slots and arms a one-shot timer that Update uses to
 * refresh the scroll view. The start reply opens the stage and closes this window, and the end
 * reply updates rank and points and hands the boss data to the result window; InitGUI must run
 * first because it fills every widget field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class InfinityDungeonWindow : MonoBehaviour
{
	NGUI_MyPanelManager			m_MainPanel;
	public bool					m_isVisible = false;

	UIPanel 					m_UIScrollViewPanel;
   	UIScrollView			 	m_UIScrollView;
	UIGrid						m_Grid;
	GameObject					m_SlotPrefab;

	UILabel						m_LeftAttackCntLabel;
	UILabel						m_RankingLabel;
	UILabel						m_PointLabel;

	bool						m_InitGUI = false;
   	List<SimpleRankingSlot>		m_SlotList = new List<SimpleRankingSlot>();
	/// <summary>
	/// Filled by RES_infinitydungeonranking and RES_EndInfinityDungeon; UpdateWindow reads it and
	/// RES_EndInfinityDungeon passes it to the result window.
	/// </summary>
	public InfinityDungeonBossData	m_InfinityDungeonBossData = new InfinityDungeonBossData();
   	List<SimpleRankingData>		m_RankingList = new List<SimpleRankingData>();
	/// <summary>
	/// Time.time of the last accepted refresh click; starting at 0 means the first click is
	/// accepted once more than 2 seconds of game time have passed.
	/// </summary>
	float						fLastReflashTime = 0;
	/// <summary>
	/// Countdown for the one-shot scroll view refresh in Update; the huge starting value keeps it
	/// idle until UpdateWindow sets it to 1 second.
	/// </summary>
	float 						m_UpdateInvenLefeTime = 1000000000.0f;
	bool						m_CallOnce = true;

	public void InitGUI()
	{
		// Later calls return at once, so the widget lookups and button bindings happen only once.
		if(m_InitGUI)
			return;
		m_InitGUI = true;

		m_MainPanel 		= NGUI_IDManager.FindInID<NGUI_MyPanelManager>(8350);

		m_UIScrollView 		= NGUI_IDManager.FindInID<UIScrollView> (8351);//임시번호//RankingList
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel> (8351);
		m_Grid = NGUI_IDManager.FindInID<UIGrid> (8352);//임시번호//RankingListGrid
		m_SlotPrefab 		= NGUI_IDManager.FindInID<Transform> (8398).gameObject;//임시번호//BossHanting_RankingSlot_BaseIcon

		// The prefab stays an inactive template; GetEmptySlot clones it under the grid.
		m_SlotPrefab.SetActive (false);

		// Buttons are bound by method name as a string, so renaming ClickListReflash,
		// ClickStartInfinityDungeon or CloseWindow breaks these bindings.
		NGUI_IDManager.SetButtonEvent(8353, this.gameObject, "ClickListReflash");
		m_LeftAttackCntLabel = NGUI_IDManager.FindInID<UILabel> (8354);//임시번호//Label_DungeonLeftTicket
		m_RankingLabel = NGUI_IDManager.FindInID<UILabel> (8355);//임시번호//Label_DungeonRank
		m_PointLabel = NGUI_IDManager.FindInID<UILabel> (8356);//임시번호//Label_DungeonTotalPoint
		NGUI_IDManager.SetButtonEvent(8357, this.gameObject, "ClickStartInfinityDungeon");//TicketButton_Infinity
		NGUI_IDManager.SetButtonEvent(8358, this.gameObject, "CloseWindow");
	}
	/// <summary>
	/// Does not contact the server: it opens the deck window with a stage table for map 101 at
	/// monster level 30, tagged as StageType.InfinityDungeon, and leaves the next step to that
	/// window.
	/// </summary>
	void ClickStartInfinityDungeon()
	{
		StageStateTable Table = new StageStateTable ();
		Table.m_iMGT_Index = 0;
		
		Table.m_UseMapIndex = 101;
		Table.m_iMonsterLevel 	= (int)30;//무한의 던전 5보스
		
		Main.m_DeckWindowManager.OpenWindow(Table, ErrorList.GetErrorText(20209), StageType.InfinityDungeon, 0);
	}
	
	/// <summary>
	/// Called from RES_StartInfinityDungeon after the server accepts the start; the global stage
	/// type is set before OpenStage so the stage runs in infinity dungeon mode, and this table uses
	/// index 999 where the deck window table uses 0.
	/// </summary>
	void OpenInfinityDungeonStage()
	{
		Main.m_Stage.m_StageType = StageType.InfinityDungeon;
		StageStateTable Table = new StageStateTable ();
		Table.m_iMGT_Index = 999;
		
		Table.m_UseMapIndex = 101;//imagetable의 2,3번필드(BossStage)
		Table.m_iMonsterLevel 	= (int)30;//imagetable의 2,3번필드(BossStage)
		Table.m_StageName = "InfinityDungeon";
		Main.m_Stage.OpenStage(Table);
	}

	void ClickListReflash()
	{
		//갱신시간 2초, 무한스케일 방지
		if(Time.time - fLastReflashTime > 2.0f) 
		{
			// With the last accepted click at 10.0, a click at 11.5 is ignored because 1.5 is not
			// over 2.0, and a click at 12.1 starts a request and moves the mark to 12.1.
			fLastReflashTime = Time.time;
			StartCoroutine("Req_Ranking");
		}
	}

	System.Collections.IEnumerator Req_Ranking()
	{
		yield return StartCoroutine("REQ_infinitydungeonranking");
	}

	public void OpenWindow()
	{
		// The request runs in the background; UpdateWindow below first draws whatever data is
		// already cached, and the ranking reply redraws the window when it is parsed.
		StartCoroutine("Req_Ranking");

		UpdateWindow();
		m_MainPanel.BringIn();
		m_isVisible = true;

		Main.m_OptionWindow.ShowTutorialTalk(TutorialType.INFINITYDUNGEON, false);
	}

	public void CloseWindow()
	{
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}

	/// <summary>
	/// Hides in-use slots without destroying them, so GetEmptySlot can reuse them on the next
	/// redraw.
	/// </summary>
	void ClearList()
	{
		for(int i=0;i<m_SlotList.Count;i++)
		{
			if(m_SlotList[i].m_isUse)
			{
				m_SlotList[i].m_isUse = false;
				m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Returns the first unused pooled slot, or clones the prefab under the grid when all slots are
	/// in use; the clone's UIPanel is removed so it does not keep its own panel inside the scroll
	/// view, and a clone without SimpleRankingSlot is not pooled and null is returned.
	/// </summary>
	SimpleRankingSlot GetEmptySlot()
	{
		for(int i=0;i<m_SlotList.Count;i++)
		{
			if(!m_SlotList[i].m_isUse)
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive (true);
				return m_SlotList[i];
			}
		}
		
		GameObject Obj = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
		
		UIPanel Slot = Obj.GetComponent<UIPanel>();
		if(Slot != null)
		{
			UnityEngine.Object.Destroy(Slot);
		}
		
		SimpleRankingSlot NewSlot = Obj.GetComponent<SimpleRankingSlot> ();
		if (NewSlot != null) {
			NewSlot.m_isUse = true;
			NewSlot.gameObject.SetActive (true);
			m_SlotList.Add (NewSlot);
		}
		
		return NewSlot;
	}
		
	public void UpdateWindow()
	{
		// Both labels start as "-" and keep it when no branch below writes them.
		m_RankingLabel.text = "-";
		m_PointLabel.text = "-";
		
		
		m_LeftAttackCntLabel.text = string.Format("{0}", m_InfinityDungeonBossData.m_AttackCnt);
		// Ranks up to 16 show the rank alone with text 290; worse ranks show a percentile band.
		if((int)m_InfinityDungeonBossData.m_iCurRanking > 16)
		{ 
			// The percentile is rank divided by total, times 100, plus 1, truncated: rank 50 of
			// 1000 gives 6 (text 287), rank 300 gives 31 (text 288), and rank 800 gives 81 (text
			// 289). A result above 100 matches no band and leaves "-".
			int persentage = (int)(((float)((int)m_InfinityDungeonBossData.m_iCurRanking)/(float)m_InfinityDungeonBossData.m_iTotalCnt)*100.0f +1);
			if(persentage >=0 && persentage <= 20)
			{
				m_RankingLabel.text = string.Format(ErrorList.GetErrorText(287), m_InfinityDungeonBossData.m_iCurRanking, persentage);
			}
			if(persentage >=21 && persentage <= 60)
			{
				m_RankingLabel.text = string.Format(ErrorList.GetErrorText(288), m_InfinityDungeonBossData.m_iCurRanking, persentage);
			}
			if(persentage >=61 && persentage <= 100)
			{
				m_RankingLabel.text = string.Format(ErrorList.GetErrorText(289), m_InfinityDungeonBossData.m_iCurRanking, persentage);
			}
		}
		else
		{
			m_RankingLabel.text = string.Format(ErrorList.GetErrorText(290), m_InfinityDungeonBossData.m_iCurRanking);
		}
		// N0 adds group separators and no decimals, so 1234567 becomes "1,234,567" under an
		// English culture.
		m_PointLabel.text = string.Format("{0:N0}", m_InfinityDungeonBossData.m_AttackPoint);//interger천단위
		
		// Rebuilds the list from m_RankingList and skips null entries.
		ClearList();
		
		for(int i=0; i<m_RankingList.Count; i++)
		{
			SimpleRankingData pData = m_RankingList[i];
			if(pData == null)
				continue;
			
			SimpleRankingSlot Slot = GetEmptySlot();
			if(Slot != null)
			{
				Slot.gameObject.SetActive(true);
				Slot.SetData(pData);
			}	
		}	
		
		// Asks the grid to lay out the slots again and arms the refresh in Update to run about one
		// second later.
		m_Grid.repositionNow = true;
		m_UpdateInvenLefeTime = 1.0f;
		
	}
	void Update()
	{
		m_UpdateInvenLefeTime -= Time.deltaTime;
		if(m_UpdateInvenLefeTime <0.0f)
		{
			m_UpdateInvenLefeTime = 1000000000.0f;
			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1.0f;
			
			if(m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.01f;
			if(m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.0f;
			
			m_UIScrollView.UpdateScrollbars(true);	
			m_UIScrollView.UpdatePosition();
			
			if(m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.0f;
		}
	}
	
	IEnumerator REQ_infinitydungeonranking()
	{
		while(Main.m_PHPServerLayer.isSending())//과도하게 보낼수 없게
			yield return new WaitForSeconds(0.1f);
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "infinitydungeonranking");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);//봉인없이 사용가능
		// All fields travel as one encrypted string in the form field "data".
		form.AddField("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);//웹서버와 통신
		Main.m_PHPServerLayer.SentPacket();
		
		// Yields until the download finishes; ReceivePacket and ParseDownloadData then process the
		// reply.
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		if(Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{	
		}
	}
	
	/// <summary>
	/// Result "0" shows a normal message with empty text, "2" does nothing, and "1" parses the
	/// body; the result code is returned unchanged in every case.
	/// </summary>
	public string RES_infinitydungeonranking(string _Result, string _text)
	{
		switch (_Result) 
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message (GameMessageType.NorMessage, string.Empty);
			break;
		case "2":
			break;
		case "1":
			// For example, "3`1200`5`100&id1`nick1`900&" splits into three records, and the loop
			// below reads only the first two, so the piece after the last '&' is never read.
			string[] subtext = _text.Split(new char[] {'&'});
			string[][] subtext2 = new string[subtext.Length][];
			for(int nLoop=0; nLoop<subtext.Length; nLoop++)
			{
				subtext2[nLoop] = subtext[nLoop].Split(new char[] {'`'});
			}
			//===============================================================	
			m_RankingList.Clear();
			
			int arrayIndex = 0;
			for(int i=0; i<subtext2.Length-1; i++)
			{
				// Record 0 holds the player's own attack count, total points, current rank and
				// total participant count; later records are ranking rows of ID, nickname and
				// points.
				if(i == 0)
				{
					m_InfinityDungeonBossData.m_AttackCnt = Int32.Parse(subtext2[i][0]);
					m_InfinityDungeonBossData.m_AttackPoint = Int64.Parse(subtext2[i][1]);
					m_InfinityDungeonBossData.m_iCurRanking = Int32.Parse(subtext2[i][2]);
					m_InfinityDungeonBossData.m_iTotalCnt = Int32.Parse(subtext2[i][3]);
				}				
				else
				{
					SimpleRankingData pData = new SimpleRankingData();
					arrayIndex = 0;
					
					// The record index is the rank, so record 1 is rank 1.
					pData.m_Ranking = (int)i;
					pData.m_UserID = subtext2[i][arrayIndex++];
					pData.m_UserNickName = subtext2[i][arrayIndex++];
					pData.m_Point = Int64.Parse(subtext2[i][arrayIndex++]);
					
					m_RankingList.Add (pData);
				}
			}
			
			UpdateWindow();
			
			break;
		}
		return _Result;
	}
	
	
	public IEnumerator REQ_StartInfinityDungeon()
	{
		while(Main.m_PHPServerLayer.isSending())//과도하게 보낼수 없게
			yield return new WaitForSeconds(0.1f);
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "startinfinitydungeon");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		// Sends the player's current stage start count with the start request.
		dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());	
		dic.Add("VerCheck12", "check");
		form.AddField("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);//웹서버와 통신
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		if(Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{	

		}
	}
	
	public string RES_StartInfinityDungeon(string _Result, string _text)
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
			for(int i=0; i<subtext2.Length-1; i++)
			{
				// In each record, field 1 is the new stage start count and field 2 the jewel
				// total, and field 0 is not read. The battle manager gets stage info with no item
				// drops (-1), no coins and no experience, and the last boss level is fixed at 30.
				Main.m_Stage.m_StageType = StageType.InfinityDungeon;
				//테이블이 없으니, 서버또한 현재서버에 있는 무한 리스트가 하나도 없으니... 클라처럼 defualt로 하나 만들어서 보내자.
				Main.m_UserData.m_UserInfo.m_StageStartCnt = Int32.Parse(subtext2[i][1]);
				int JewelCnt = Int32.Parse(subtext2[i][2]);

				Main.m_UserData.m_JewelController.SetValue(JewelCnt);
				
				ServerStageStartInfo serverStageInfo = new ServerStageStartInfo ();

				serverStageInfo.m_StageIndex = 0;
				serverStageInfo.m_ItemDropCnt[0] = -1;
				serverStageInfo.m_ItemDropCnt[1] = -1;
				serverStageInfo.m_ItemDropCnt[2] = -1;
				serverStageInfo.m_DropCoinCnt = 0;
				serverStageInfo.m_ExpValue = 0;
				
				m_InfinityDungeonBossData.m_iLastKillBossLevel = 30;
				
				Main.m_BattleManager.SetServerStageStartInfo (serverStageInfo);
			}
			
			// These steps run after the loop even when the reply has no records, so on result "1"
			// the stage opens and this window closes.
			Main.m_BattleManager.ResetGroupInfo ();
			
			OpenInfinityDungeonStage ();
			
			CloseWindow();
			
			break;
		}
		return _Result;
	}
	
	public IEnumerator REQ_EndInfinityDungeon()
	{
		while(Main.m_PHPServerLayer.isSending())//과도하게 보낼수 없게
			yield return new WaitForSeconds(0.1f);
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "endinfinitydungeon");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		//무한의 던전 1단계 -1 정보 추가
		dic.Add("CurSelectedChar", Main.m_CharacterManager.GetCurSelectedCharString());
		
		dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
		
		//무한의 던전 1단계 -2  정보 추가
		ServerStageStartInfo pClientStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
		dic.Add("AttackPoint", pClientStageStartInfo.m_TotalAttackValue.ToString());
		
		// Play time in whole seconds, truncated: a start at 100.4 and an end at 190.9 send 90.
		int PlayTime = (int)(Time.time - pClientStageStartInfo.m_PlayStartTime);
		dic.Add("PlayTime", PlayTime.ToString());
		
		form.AddField("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);//웹서버와 통신
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		if(Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{	
		}
	}
	
	public string RES_EndInfinityDungeon(string _Result, string _text)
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
			for(int i=0; i<subtext2.Length-1; i++)
			{
				// Field 1 is the stage start count, field 2 the new rank and field 3 the points.
				// The result window opens once per record with the boss data, whose attack count
				// and total still come from the last ranking reply.
				Main.m_UserData.m_UserInfo.m_StageStartCnt = Int32.Parse(subtext2[i][1]);
				
				m_InfinityDungeonBossData.m_iCurRanking = Int32.Parse(subtext2[i][2]);
				m_InfinityDungeonBossData.m_AttackPoint = Int64.Parse(subtext2[i][3]);
				
				Main.m_InfinityDungeonResultWindow.OpenWindow (m_InfinityDungeonBossData);
			}
			break;
		}
		return _Result;
	}
}
