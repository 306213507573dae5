/*
 * Drives a world boss ranking window. InitGUI binds NGUI widgets by numeric ID and must run before
 * the window is opened or redrawn. Opening the window starts a ranking request and redraws at once
 * from cached data. Each REQ_ coroutine waits until the shared Main.m_PHPServerLayer is idle, then
 * posts an AES256-encrypted dictionary as the "data" form field. The RES_ methods take a result
 * code and a payload of '&'-separated records whose fields are '`'-separated, and update the
 * ranking data, the stage start info or the boss HP. Update runs a delayed scroll-view refresh and
 * a once-per-second countdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// Player's world boss figures, filled from the ranking and end-of-battle responses and handed to
/// the result window. The ranking uses ObscuredInt from the anti-cheat library, so reads in this
/// file cast it to Int32 first.
/// </summary>
public class WorldBossData
{
	public	ObscuredInt	m_iCurRanking;
	public	ObscuredInt	m_iLastKillBossLevel;

	public Int64 m_AttackPoint;
	public Int32 m_AttackCnt;

	public Int32 m_iTotalCnt;
}

public class WorldBossWindow : MonoBehaviour
{
	NGUI_MyPanelManager m_MainPanel;
	public bool m_isVisible = false;

	
	
	UIPanel m_UIScrollViewPanel;
	UIScrollView m_UIScrollView;
	UIGrid m_Grid;
	GameObject m_SlotPrefab;


	UILabel m_LeftAttackCntLabel;
	UILabel m_RankingLabel;
	UILabel m_PointLabel;

	Int64 m_LastMessageTime;

	/// <summary>
	/// Pool of ranking rows. m_isUse marks rows that are taken, and rows are hidden and reused
	/// rather than destroyed.
	/// </summary>
	List<SimpleRankingSlot> m_SlotList = new List<SimpleRankingSlot>();

	List<SimpleRankingData> m_RankingList = new List<SimpleRankingData>();
	public WorldBossData m_WorldBossData = new WorldBossData();

	/// <summary>
	/// Set from the ranking header. UpdateLeftBattleTimeLabel treats state 1 as an open battle
	/// whatever the times say.
	/// </summary>
	public int m_AzitBattleState = 0;
	public int m_AzitBattleUniqueIndex = 0;
	/// <summary>
	/// Times converted by CommonFuctions.strToTime and compared with Main.m_ServerTime.
	/// </summary>
	public int m_NextAzitBattleTime = 0;
	public int m_NextAzitBattleEndTime = 0;
	public int m_WorldBossLevel = 0;
	public Int64 m_WorldBossHP = 0;

	UILabel m_LeftBattleTimeLabel;

	UILabel m_WorldBossHPLabel;
	UISlider m_WorldBossHPGauge;

	InGUICharSortingController m_InGUICharSortingController;

	
	UILabel m_ClearRewardRubyLabel; //꼭대기 보상.
	
	GameObject m_LeftTimeRoot;
	GameObject m_EnterBtnRoot;

	/// <summary>
	/// A huge value means no scroll refresh is pending. UpdateWindow sets it to 1 so that Update
	/// refreshes the scroll view about a second later, then restores this value.
	/// </summary>
	float m_UpdateInvenLefeTime = 1000000000; // 적용
	bool m_CallOnce = true;
	bool m_InitGUI = false; //초기화를 한번만 하기 위해서.

	/// <summary>
	/// Only the first call binds anything. ID 16251 yields both the scroll view and its panel, and
	/// ID 16257 is both the start button and the enter-button root that is toggled on and off.
	/// </summary>
	public void InitGUI()
	{
		if (m_InitGUI)
		{
			return;
		}

		m_InitGUI = true;

		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(16250);

		m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(16251);
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(16251);

		m_Grid = NGUI_IDManager.FindInID<UIGrid>(16252);
		m_SlotPrefab = (NGUI_IDManager.FindInID<Transform>(16298)).gameObject;
		// The template stays hidden, and GetEmptySlot activates each clone it makes.
		m_SlotPrefab.SetActive(false);

		NGUI_IDManager.SetButtonEvent(16253, this.gameObject, "ClickListReflash");

		m_LeftAttackCntLabel = NGUI_IDManager.FindInID<UILabel>(16254);
		m_RankingLabel = NGUI_IDManager.FindInID<UILabel>(16255);
		m_PointLabel = NGUI_IDManager.FindInID<UILabel>(16256);

		NGUI_IDManager.SetButtonEvent(16257, this.gameObject, "ClickStartWorldBoss");
		NGUI_IDManager.SetButtonEvent(16258, this.gameObject, "CloseWindow");

		m_LeftBattleTimeLabel = NGUI_IDManager.FindInID<UILabel>(16260);

		m_WorldBossHPLabel = NGUI_IDManager.FindInID<UILabel>(16261);
		m_WorldBossHPGauge = NGUI_IDManager.FindInID<UISlider>(16262);

		m_InGUICharSortingController = NGUI_IDManager.FindInID<InGUICharSortingController>(16263);

		m_ClearRewardRubyLabel = NGUI_IDManager.FindInID<UILabel>(16264);

		m_LeftTimeRoot = (NGUI_IDManager.FindInID<Transform>(16265)).gameObject;

		m_EnterBtnRoot = (NGUI_IDManager.FindInID<Transform>(16257)).gameObject;
	}

	/// <summary>
	/// Inside the battle window, or with state 1, it shows text 20419 and the enter button.
	/// Otherwise it shows a countdown to the next start. For example, 3725 seconds left gives 1
	/// hour, 2 minutes and 5 seconds, shown as "01:02:05". Hours are not wrapped at 24, so 90000
	/// seconds shows "25:00:00".
	/// </summary>
	private void UpdateLeftBattleTimeLabel()
	{
		if (((Main.m_ServerTime >= m_NextAzitBattleTime && Main.m_ServerTime <= m_NextAzitBattleEndTime) || m_AzitBattleState == 1))
		{
			m_LeftBattleTimeLabel.text = ErrorList.GetErrorText(20419);
			m_LeftTimeRoot.SetActive(false);
			m_EnterBtnRoot.SetActive(true);
		}
		else
		{
			int DeltaTime = (int)(m_NextAzitBattleTime - Main.m_ServerTime);

			int sec = DeltaTime % 60; DeltaTime /= 60;
			int min = DeltaTime % 60; DeltaTime /= 60;
			int hour = DeltaTime;

			m_LeftBattleTimeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", hour, min, sec);

			m_LeftTimeRoot.SetActive(true);
			m_EnterBtnRoot.SetActive(false);
		}
	}

	/// <summary>
	/// Opens the deck window for a world boss stage. It uses the same fixed index, map and monster
	/// level that OpenWorldBossStage passes to OpenStage.
	/// </summary>
	void ClickStartWorldBoss()
	{
		StageStateTable NewData = new StageStateTable();

		NewData.m_iMGT_Index = 999;
		NewData.m_UseMapIndex = 101;
		NewData.m_iMonsterLevel = 30; 

		Main.m_DeckWindowManager.OpenWindow(NewData, ErrorList.GetErrorText(20209), StageType.WorldBoss, 0);
	}

	/// <summary>
	/// The stage type is set before OpenStage, and RES_StartWorldBoss also sets it for each record.
	/// </summary>
	void OpenWorldBossStage()
	{
		Main.m_Stage.m_StageType = StageType.WorldBoss;
		StageStateTable ClickSelectedLevel = new StageStateTable();
		ClickSelectedLevel.m_iMGT_Index = 999;
		ClickSelectedLevel.m_UseMapIndex = 101;
		ClickSelectedLevel.m_iMonsterLevel = 30;
		ClickSelectedLevel.m_StageName = "WorldBoss";
		Main.m_Stage.OpenStage(ClickSelectedLevel);
	}

	float fLastReflashTime = 0;     //빠른시간에 많은요청을 하지 못하게.
	/// <summary>
	/// Requests less than 2 seconds after the last accepted one are dropped. A dropped click does
	/// not move the timestamp.
	/// </summary>
	void ClickListReflash()
	{
		if(Time.time - fLastReflashTime > 2.0f)
		{
			fLastReflashTime = Time.time;
			StartCoroutine("Req_Ranking");
		}
	}

	IEnumerator Req_Ranking()
	{

		yield return StartCoroutine("REQ_worldbossranking");

	}

	/// <summary>
	/// The ranking request is asynchronous, so UpdateWindow first draws cached values.
	/// RES_worldbossranking redraws when the reply arrives.
	/// </summary>
	public void OpenWindow()
	{
		StartCoroutine("Req_Ranking");
		UpdateWindow();
		m_MainPanel.BringIn();
		m_isVisible = true;
        Main.m_OptionWindow.ShowTutorialTalk(TutorialType.WORLDBOSS,false);	
	}

	public void CloseWindow()
	{
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}

	/// <summary>
	/// Used rows are hidden and returned to the pool. The pool itself never shrinks.
	/// </summary>
	void ClearList()
	{
		for(int i = 0; i < m_SlotList.Count; ++i)
		{
			if (m_SlotList[i].m_isUse)
			{
				m_SlotList[i].m_isUse = false;
				m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}


	/// <summary>
	/// Hands out the first free pooled row. If none is free, it clones the prefab under the grid.
	/// It returns null when the clone has no SimpleRankingSlot, and such a clone is not added to
	/// the pool.
	/// </summary>
	SimpleRankingSlot GetEmptySlot()
	{
		for(int i = 0; i < m_SlotList.Count; ++i)
		{
			if (m_SlotList[i].m_isUse == false)
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive(true);
				return m_SlotList[i];
			}
		}

		GameObject NewGameObject = null;
		NewGameObject = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);

		//UIPanel 은 전체로 붙인다.
		UIPanel pPanel = NewGameObject.GetComponent<UIPanel>();
		// Removing the clone's own UIPanel lets the row be drawn by the scroll view's panel.
		if (pPanel)
		{
			Destroy(pPanel);
		}

		SimpleRankingSlot pSlot = NewGameObject.GetComponent<SimpleRankingSlot>();

		if (pSlot != null)
		{
			pSlot.m_isUse = true;
			pSlot.gameObject.SetActive(true);
			m_SlotList.Add(pSlot);
		}

		return pSlot;
	}

	/// <summary>
	/// Old models are cleared first, so an index missing from the table leaves the preview empty.
	/// Root motion is turned off and the local transform is reset so the model stays at the
	/// controller's origin. Init then runs on the new child.
	/// </summary>
	public void SetCharImage(int _BossIndex)
	{
		CharTable NewCharData = Main.m_GameTableManager.Find_CHT_Table(_BossIndex);

		NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);
		if (NewCharData == null)
		{
			return;
		}

		string prefabName = NewCharData.m_ModelName;
		GameObject charPrefab = null;
		charPrefab = (GameObject)Instantiate(Resources.Load(prefabName));

		Animator animator = charPrefab.GetComponentInChildren<Animator>();
		if (animator != null)
		{
			animator.applyRootMotion = false;
		}

		NGUITools.SetChildLayer(charPrefab.transform, LayerMask.NameToLayer("NGUI"));

		if (charPrefab != null)
		{
			Transform tCharTransform = charPrefab.transform;
			tCharTransform.parent = m_InGUICharSortingController.gameObject.transform;
			tCharTransform.localPosition = Vector3.zero;
			tCharTransform.localRotation = Quaternion.identity;
			tCharTransform.localScale = Vector3.one;
			tCharTransform.gameObject.layer = m_InGUICharSortingController.gameObject.layer;
		}
		m_InGUICharSortingController.Init();
	}

	/// <summary>
	/// Needs InitGUI to have run. Labels start as "-" and keep that value when no branch below
	/// applies.
	/// </summary>
	public void UpdateWindow()
	{
		m_RankingLabel.text = "-";
		m_PointLabel.text = "-";

		m_LeftAttackCntLabel.text = string.Format("{0}", m_WorldBossData.m_AttackCnt);
		// Ranks 1 to 16 use text 290 with the rank only. Higher ranks show a percentile band: rank
		// 40 of 200 gives 40/200*100+1 = 21, which falls in the 21 to 60 band and uses text 288. A
		// value above 100 matches no band, and the label stays "-".
		if((Int32)m_WorldBossData.m_iCurRanking > 16)
		{
			int iTemp = (int)(((float)(Int32)m_WorldBossData.m_iCurRanking / (float)m_WorldBossData.m_iTotalCnt) * 100 + 1);
			if (0 <= iTemp && 20 >= iTemp)
			{
				m_RankingLabel.text = string.Format(ErrorList.GetErrorText(287), m_WorldBossData.m_iCurRanking, iTemp);
			}
			if (21 <= iTemp && 60 >= iTemp)
			{
				m_RankingLabel.text = string.Format(ErrorList.GetErrorText(288), m_WorldBossData.m_iCurRanking, iTemp);
			}
			if (61 <= iTemp && 100 >= iTemp)
			{
				m_RankingLabel.text = string.Format(ErrorList.GetErrorText(289), m_WorldBossData.m_iCurRanking, iTemp);
			}
		}
		else
		{
			m_RankingLabel.text = string.Format(ErrorList.GetErrorText(290), m_WorldBossData.m_iCurRanking);
		}

		m_PointLabel.text = string.Format("{0:N0}", m_WorldBossData.m_AttackPoint);

		//다 꺼주고.
		ClearList();

		WorldBossTable pWBT = Main.m_GameTableManager.Find_WBT_Table(m_WorldBossLevel);
		if (pWBT != null)
		{
			m_WorldBossHPLabel.text = string.Format("{0:N0} / {1:N0}", m_WorldBossHP, pWBT.m_MaxHP);
			// Gauge fraction. For example, 250,000 of 1,000,000 HP gives 0.25.
			m_WorldBossHPGauge.value = (float)m_WorldBossHP/ (float)pWBT.m_MaxHP;
			SetCharImage(pWBT.m_BossIndex);
			m_ClearRewardRubyLabel.text = string.Format("{0}", pWBT.m_RewardJewel);    //꼭대기 보상			
		}

		// Rows are filled in list order, so the display order follows the order the server sent
		// them. Null entries take no row.
		for(int i = 0; i < m_RankingList.Count; ++i)
		{
			SimpleRankingData pData = m_RankingList[i];
			if(pData == null)
			{
				continue;
			}

			SimpleRankingSlot pSlot = GetEmptySlot();
			if(pSlot != null)
			{
				pSlot.gameObject.SetActive(true);
				pSlot.SetData(pData);
			}
		}
			
		m_Grid.repositionNow = true; // 여기서 사이즈를 갱신시켜 준다.
		m_UpdateInvenLefeTime = 1;		
	}

	float m_UpdatTime = 1.0f;

	float m_ShowDelayTime = 3.0f;

	/// <summary>
	/// Counts down the pending scroll refresh. Setting the alpha to 0.999 and then back to 1.0
	/// changes the panel's alpha twice. Setting the scroll bar to 0.01 first makes the later 0 a
	/// real change of value.
	/// </summary>
	void Update()
	{
		m_UpdateInvenLefeTime -= Time.deltaTime;

		if (m_UpdateInvenLefeTime < 0)
		{
			m_UpdateInvenLefeTime = 1000000000;

			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1.0f;

			if (m_UIScrollView.verticalScrollBar != null)
			{
				m_UIScrollView.verticalScrollBar.value = 0.01f;
			}
			if (m_UIScrollView.verticalScrollBar != null)
			{
				m_UIScrollView.verticalScrollBar.value = 0f;
			}



			//Reposition the drag scroll, by triggering the panel's update
			m_UIScrollView.UpdateScrollbars(true);
			m_UIScrollView.UpdatePosition();

			// Set to 0 again after UpdatePosition, so the list ends at the top.
			if (m_UIScrollView.verticalScrollBar != null)
			{
				m_UIScrollView.verticalScrollBar.value = 0f;
			}
		}

		// The countdown runs only while the window is visible, once per second of accumulated
		// deltaTime.
		if(m_isVisible)
		{
			m_UpdatTime -= Time.deltaTime;
			if(m_UpdatTime <= 0.0f)
			{
				m_UpdatTime = 1.0f;
				UpdateLeftBattleTimeLabel();			
			}
		}
	}

	/// <summary>
	/// Polls every 0.1 seconds until the shared server layer is free, because the request is
	/// written to its single www field. Both result branches are empty, so any effect comes from
	/// RES_worldbossranking.
	/// </summary>
	IEnumerator REQ_worldbossranking()
	{

		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}

		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "worldbossranking");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);


		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

		Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();

		if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{

		}
		else
		{
		}
	}

	/// <summary>
	/// Code "0" shows an empty message, "1" parses and redraws, and "2" does nothing. Each code is
	/// returned unchanged.
	/// </summary>
	public string RES_worldbossranking(string _Result, string _text)
	{ 
		switch( _Result )
		{
			case "0":
				{
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				}
				break;
			case "1":
				{
					string[] returnValue = _text.Split('&');
					string[][] text2 = new string[returnValue.Length][];
					for (int i = 0; i < returnValue.Length; i++)
					{
						text2[i] = returnValue[i].Split('`');
					}

					// The list is emptied before parsing. A non-numeric field makes Parse throw,
					// which leaves the list partly filled and skips UpdateWindow.
					m_RankingList.Clear();
					int iVal = 0;
					// The last segment is skipped, so the payload is expected to end with '&'. For
					// example, "h&a&b&" splits into four segments: h is read as the header, and a
					// and b become ranks 1 and 2.
					for (int i = 0; i < text2.Length - 1; i++)
					{
						if (i == 0)
						{
							// The header holds exactly ten fields in this order: attack count,
							// points, ranking, total, state, unique index, start time, end time,
							// boss HP and boss level.
							iVal = 0;
							m_WorldBossData.m_AttackCnt = int.Parse(text2[i][iVal++]);
							m_WorldBossData.m_AttackPoint = Int64.Parse(text2[i][iVal++]);
							m_WorldBossData.m_iCurRanking = int.Parse(text2[i][iVal++]);
							m_WorldBossData.m_iTotalCnt = int.Parse(text2[i][iVal++]);


							m_AzitBattleState = int.Parse(text2[i][iVal++]);
							m_AzitBattleUniqueIndex = int.Parse(text2[i][iVal++]);

							//서버타임 처리.
							m_NextAzitBattleTime = CommonFuctions.strToTime(text2[i][iVal++]);
							m_NextAzitBattleEndTime = CommonFuctions.strToTime(text2[i][iVal++]);

							m_WorldBossHP = Int64.Parse(text2[i][iVal++]);
							m_WorldBossLevel = int.Parse(text2[i][iVal++]);
						}
						else
						{
							SimpleRankingData pData = new SimpleRankingData();
							iVal = 0;
							// The rank is the record's position in the payload, not a value sent
							// by the server.
							pData.m_Ranking = i;
							pData.m_UserID = text2[i][iVal++];
							pData.m_UserNickName = text2[i][iVal++];
							pData.m_Point = Int64.Parse(text2[i][iVal++]);
							m_RankingList.Add(pData);
						}
					}

					UpdateWindow();
				}
				
				break;

			case "2":
				{

				}
				break;
		}

		return _Result;
	}


	/// <summary>
	/// Sends the current StageStartCnt. The response replaces it in RES_StartWorldBoss.
	/// </summary>
	public IEnumerator REQ_StartWorldBoss()
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}

		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "startworldboss");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
		dic.Add("VerCheck12", "check"); //서버 호환 체크용 12

		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

		Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();

		if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
			
		}
		else
		{
			
		}
	}

	/// <summary>
	/// Codes "2" and "3" show texts 170 and 171. For each record under "1", field 0 is ignored.
	/// Fields 1 to 3 give the new start count, the jewel total and the boss max HP.
	/// </summary>
	public string RES_StartWorldBoss(string _Result, string _text)
	{
		switch( _Result )
		{
			case "0":
				{
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				}
				break;
			case "2":
				{
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(170));
				}
				break;
			case "3":
				{
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(171));
				}
				break;
			case "1":
				{
					string[] returnValue = _text.Split('&');
					string[][] text2 = new string[returnValue.Length][];
					for (int i = 0; i < returnValue.Length; i++)
					{
						text2[i] = returnValue[i].Split('`');
					}

					for (int i = 0; i < text2.Length - 1; i++)
					{
						Main.m_Stage.m_StageType = StageType.WorldBoss;
						Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(text2[i][1]);
						int iCurJEWEL = int.Parse(text2[i][2]);
						Main.m_UserData.m_JewelController.SetValue(iCurJEWEL);

						Int64 iMaxHP = Int64.Parse(text2[i][3]);


						// Start info with no item drops (-1 in each of the three slots), no coins
						// and no experience.
						ServerStageStartInfo ClientStageStartInfo = new ServerStageStartInfo();
						ClientStageStartInfo.m_StageIndex = 0;

						ClientStageStartInfo.m_ItemDropCnt[0] = -1;
						ClientStageStartInfo.m_ItemDropCnt[1] = -1;
						ClientStageStartInfo.m_ItemDropCnt[2] = -1;
						ClientStageStartInfo.m_DropCoinCnt = 0;
						ClientStageStartInfo.m_ExpValue = 0;

						ClientStageStartInfo.m_RaidBossMaxHP = iMaxHP;  //공격달성률 계산을 위한 최대값.

						Main.m_BattleManager.SetServerStageStartInfo(ClientStageStartInfo);
					}

					// After all records are applied, the group info is reset, the stage opens and
					// this window closes, in that order.
					Main.m_BattleManager.ResetGroupInfo();
					OpenWorldBossStage();

					CloseWindow();
				}
			
				break;
		}

		return _Result;
	}

	/// <summary>
	/// PlayTime counts whole seconds since m_PlayStartTime, cut down by the int cast.
	/// REQ_reportreducehp resets that start time, so it measures from the last report or from the
	/// battle start.
	/// </summary>
	public IEnumerator REQ_EndWorldBoss()
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}

		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "endworldboss");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("CurSelectedChar", Main.m_CharacterManager.GetCurSelectedCharString());
		dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());

		ServerStageStartInfo pClientStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
		dic.Add("AttackPoint", pClientStageStartInfo.m_TotalAttackValue.ToString());

		int PlayTime = (int)(Time.time - pClientStageStartInfo.m_PlayStartTime);
		dic.Add("PlayTime", PlayTime.ToString());

		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

		Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();

		if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{

		}
		else
		{

		}
	}

	/// <summary>
	/// For each record, it stores the new start count, ranking and points. It then opens the result
	/// window with the shared m_WorldBossData instance.
	/// </summary>
	public string RES_EndWorldBoss(string _Result, string _text)
	{
		switch( _Result )
		{
			case "0":
				{
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				}
				break;
			case "2":
				{

				}
				break;
			case "1":
				{
					string[] returnValue = _text.Split('&');
					string[][] text2 = new string[returnValue.Length][];
					for (int i = 0; i < returnValue.Length; i++)
					{
						text2[i] = returnValue[i].Split('`');
					}
					
					for (int i = 0; i < text2.Length - 1; i++)
					{
						Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(text2[i][1]);
						m_WorldBossData.m_iCurRanking = int.Parse(text2[i][2]);
					    m_WorldBossData.m_AttackPoint = Int64.Parse(text2[i][3]);
						Main.m_WorldBossResultWindow.OpenWindow(m_WorldBossData);
					}
				}

				break;
		}

		return _Result;
	}

	/// <summary>
	/// Reads the attack value gathered so far, then zeroes it, resets the check value and restarts
	/// the play timer before sending. Damage dealt from here on goes into the next report. This
	/// method sets m_isSending itself instead of calling SentPacket and ReceivePacket.
	/// </summary>
	public IEnumerator REQ_reportreducehp()
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}

		WWWForm form = new WWWForm();
		Dictionary<string, string> dic  = new Dictionary<string, string>();
		dic.Add("select", "reportreduceworldbosshp");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("LastMessageTime", m_LastMessageTime.ToString());
		ServerStageStartInfo pClientStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
		dic.Add("reportAttackPoint", pClientStageStartInfo.m_ReportAttackValue.ToString());
		pClientStageStartInfo.m_ReportAttackValue = 0; //초기화.
		pClientStageStartInfo.m_ReportAttackValueForCheck =Int32.MaxValue; //초기화.
		pClientStageStartInfo.m_PlayStartTime = Time.time;



		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

		Main.m_PHPServerLayer.m_isSending = true;

		yield return Main.m_PHPServerLayer.www;


		Main.m_PHPServerLayer.m_isSending = false;
	
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
			
			
		}
		else
		{
			
		}
	}

	/// <summary>
	/// Code "0" shows an empty message. Under "1", each record gives the server's current boss HP
	/// in field 1 and a flag in field 2.
	/// </summary>
	public string RES_reportreducehp(string _Result, string _text)
	{ 
		switch( _Result )
		{
			case "0":
				{
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				}
				break;
			case "1":
				{
					
					string[] returnValue = _text.Split('&');
					string[][] text2 = new string[returnValue.Length][];
					for (int i = 0; i < returnValue.Length; i++)
					{
						text2[i] = returnValue[i].Split('`');
					}
					
					for (int i = 0; i < text2.Length - 1; i++)
					{
						Int64 iCurHP = Int64.Parse(text2[i][1]);
						Int64 Result = Int64.Parse(text2[i][2]);

						// m_ShowDelayTime starts at 3 and drops by 1 per flagged record. It first
						// goes below 0 on the fourth one, so text 171 appears on every fourth
						// flagged report.
						if(Result == 1)
						{
							m_ShowDelayTime -= 1.0f;
							if(m_ShowDelayTime < 0.0f)
							{
								m_ShowDelayTime = 3.0f;
								Main.m_RewardTextManager.AddRewardText(ErrorList.GetErrorText(171));
							}
						}

						if(Main.m_BattleManager.m_WorldBoss != null)
						{
							// Only lowers the local HP to the server value and never raises it. An
							// equal value is also written, and the HP bar is updated.
							if(Main.m_BattleManager.m_WorldBoss.m_CharStateValue.m_CurHP >= iCurHP)
							{
								//같으면 서로 맞추기.
								Main.m_BattleManager.m_WorldBoss.m_CharStateValue.m_CurHP = (Int64)iCurHP;
								Main.m_BattleManager.m_WorldBoss.UpdateHPBarHeight();
							}
						}
					}
				}

				break;
		}

		return _Result;
	}
}
