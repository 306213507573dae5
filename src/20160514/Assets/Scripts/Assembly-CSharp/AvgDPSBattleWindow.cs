/*
 * Runs a daily average-DPS battle and its ranking window. Each REQ_ coroutine waits for the shared
 * Main.m_PHPServerLayer to be free, then posts an encrypted form. Each RES_ method splits the
 * reply on '&' and '`'. The ranking reply fills m_AvgDPSBattleBossData and m_RankingList, and
 * UpdateWindow draws them into pooled slots. The start reply records the server's day and stage
 * counters before opening the stage, and the end reply hands the updated data to the result
 * window. UpdateWindow also arms a one-second countdown that Update uses to refresh the scroll
 * view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class AvgDPSBattleWindow : MonoBehaviour
{
	private NGUI_MyPanelManager m_MainPanel;
	public bool m_isVisible;

	private UIPanel m_UIScrollViewPanel;
	private UIScrollView m_UIScrollView;
	private UIGrid m_Grid;
	private GameObject m_SlotPrefab;
	private UILabel m_LeftAttackCntLabel;
	private UILabel m_RankingLabel;
	private UILabel m_PointLabel;

	/// <summary>
	/// Pool of cloned slots that is reused across refreshes; m_isUse marks which ones are in use.
	/// </summary>
	private List<SimpleRankingSlot> m_SlotList = new List<SimpleRankingSlot>();

	private List<SimpleRankingData> m_RankingList = new List<SimpleRankingData>();
	/// <summary>
	/// Public and passed to the result window after a battle ends.
	/// </summary>
	public DPSBattleBossData m_AvgDPSBattleBossData = new DPSBattleBossData();

	private bool m_InitGUI;

	/// <summary>
	/// Time of the last accepted refresh click, used for the 2 s throttle.
	/// </summary>
	private float fLastReflashTime;

	public void InitGUI()
	{
		// Repeat calls return early, so the lookups and button bindings happen only once.
		if (m_InitGUI)
		{
			return;
		}
		m_InitGUI = true;
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(15950);
		m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(15951);
		// The panel and the scroll view both come from ID 15951.
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(15951);
		m_Grid = NGUI_IDManager.FindInID<UIGrid>(15952);
		m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(15998).gameObject;
		// Kept hidden as the template that GetEmptySlot clones.
		m_SlotPrefab.SetActive(false);
		NGUI_IDManager.SetButtonEvent(15953, gameObject, "ClickListReflash");
		m_LeftAttackCntLabel = NGUI_IDManager.FindInID<UILabel>(15954);
		m_RankingLabel = NGUI_IDManager.FindInID<UILabel>(15955);
		m_PointLabel = NGUI_IDManager.FindInID<UILabel>(15956);
		NGUI_IDManager.SetButtonEvent(15957, gameObject, "ClickStartAvgDPSBattle");
		NGUI_IDManager.SetButtonEvent(15958, gameObject, "CloseWindow");
	}

	private void ClickStartAvgDPSBattle()
	{
		StageStateTable stageStateTable = new StageStateTable();
		// Indices shift with the current day: on day 3 this gives map 242 and MGT 1023.
		// OpenAvgDPSStage sets the same values, so both places must change together.
		stageStateTable.m_UseMapIndex = 239 + Main.m_UserData.m_CurDay;
		stageStateTable.m_iMGT_Index = 1020 + Main.m_UserData.m_CurDay;
		stageStateTable.m_iMonsterLevel = 10;
		Main.m_DeckWindowManager.OpenWindow(stageStateTable, "AvgDPSBattle", StageType.AvgDPSBattle, 0);
	}

	private void OpenAvgDPSStage()
	{
		Main.m_Stage.m_StageType = StageType.AvgDPSBattle;
		StageStateTable stageStateTable = new StageStateTable();
		stageStateTable.m_UseMapIndex = 239 + Main.m_UserData.m_CurDay;
		stageStateTable.m_iMGT_Index = 1020 + Main.m_UserData.m_CurDay;
		stageStateTable.m_iMonsterLevel = 10;
		stageStateTable.m_StageName = "AvgDPSBattle";
		Main.m_Stage.OpenStage(stageStateTable);
	}

	private void ClickListReflash()
	{
		// Example: last refresh at 7.5 and a click at 10.0 gives 2.5 > 2, so the request is sent;
		// a click at 9.0 is ignored. The stored time starts at 0, so clicks in the first 2 s are
		// ignored.
		if (Time.time - fLastReflashTime > 2.0f)
		{
			fLastReflashTime = Time.time;
			StartCoroutine("Req_Ranking");
		}
	}

	private IEnumerator Req_Ranking()
	{
		// Req_Ranking finishes only when the inner request coroutine has finished.
		yield return StartCoroutine("REQ_avgdpsbattleranking");
	}

	public void OpenWindow()
	{
		// The request is asynchronous. UpdateWindow draws the cached data now, and
		// RES_avgdpsbattleranking redraws when the reply arrives.
		StartCoroutine("Req_Ranking");
		UpdateWindow();
		m_MainPanel.BringIn();
		m_isVisible = true;
	}

	public void CloseWindow()
	{
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}

	private void ClearList()
	{
		// Slots are hidden and marked free rather than destroyed, so GetEmptySlot can reuse them.
		for (int i = 0; i < m_SlotList.Count; i++)
		{
			if (m_SlotList[i].m_isUse)
			{
				m_SlotList[i].m_isUse = false;
				m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Returns the first free slot after marking it used. When none is free, it clones the prefab
	/// under the grid and adds the clone to the pool.
	/// </summary>
	private SimpleRankingSlot GetEmptySlot()
	{
		for (int i = 0; i < m_SlotList.Count; i++)
		{
			if (!m_SlotList[i].m_isUse)
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive(true);
				return m_SlotList[i];
			}
		}
		GameObject go = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
		UIPanel pan = go.GetComponent<UIPanel>();
		if (pan)
		{
			GameObject.Destroy(pan);
		}
		SimpleRankingSlot resultSlot = go.GetComponent<SimpleRankingSlot>();
		// If the clone has no SimpleRankingSlot, it stays in the grid without being tracked, and
		// null is returned.
		if (resultSlot != null)
		{
			resultSlot.m_isUse = true;
			resultSlot.gameObject.SetActive(true);
			m_SlotList.Add(resultSlot);
		}
		return resultSlot;
	}

	public void UpdateWindow()
	{
		m_RankingLabel.text = "-";
		m_PointLabel.text = "-";
		m_LeftAttackCntLabel.text = string.Format("{0}", m_AvgDPSBattleBossData.m_AttackCnt);
		// Ranks above 16 show a percentile text. Example: rank 50 of 1000 gives 50/1000*100+1 = 6,
		// which uses text 287 (0–20); rank 300 gives 31, which uses 288. Rank 16 or lower shows
		// text 290 with the rank alone.
		if ((int)m_AvgDPSBattleBossData.m_iCurRanking > 16)
		{
			int iTopPersent = (int)(((float)(int)m_AvgDPSBattleBossData.m_iCurRanking / (float)m_AvgDPSBattleBossData.m_iTotalCnt * 100f) + 1f);
			if (iTopPersent >= 0 && iTopPersent <= 20)
			{
				m_RankingLabel.text = string.Format(ErrorList.GetErrorText(287), m_AvgDPSBattleBossData.m_iCurRanking, iTopPersent);
			}
			if (iTopPersent >= 21 && iTopPersent <= 60)
			{
				m_RankingLabel.text = string.Format(ErrorList.GetErrorText(288), m_AvgDPSBattleBossData.m_iCurRanking, iTopPersent);
			}
			if (iTopPersent >= 61 && iTopPersent <= 100)
			{
				m_RankingLabel.text = string.Format(ErrorList.GetErrorText(289), m_AvgDPSBattleBossData.m_iCurRanking, iTopPersent);
			}
		}
		else
		{
			m_RankingLabel.text = string.Format(ErrorList.GetErrorText(290), m_AvgDPSBattleBossData.m_iCurRanking);
		}
		m_PointLabel.text = string.Format("{0:N0}", m_AvgDPSBattleBossData.m_DPS);
		// Also writes the DPS to the stage window's label, so that label follows every redraw.
		Main.m_StageWindowManager.m_CurDPSLabel.text = string.Format("MyAvgDPS : {0:N0}", m_AvgDPSBattleBossData.m_DPS);

		ClearList();
		// Null entries are skipped, so the slot count can be lower than the list count.
		for (int i = 0; i < m_RankingList.Count; i++)
		{
			SimpleRankingData rankingData = m_RankingList[i];
			if (rankingData == null)
			{
				continue;
			}
			SimpleRankingSlot resultSlot = GetEmptySlot();
			if (resultSlot != null)
			{
				resultSlot.gameObject.SetActive(true);
				resultSlot.SetData(rankingData);
			}
		}
		m_Grid.repositionNow = true;
		// Arms the Update countdown for about one second later.
		m_UpdateInvenLefeTime = 1.0f;
	}

	/// <summary>
	/// This large start value keeps Update idle until UpdateWindow arms it.
	/// </summary>
	private float m_UpdateInvenLefeTime = 1000000000.0f;
	private bool m_CallOnce = true;


	void Update()
	{
		m_UpdateInvenLefeTime -= Time.deltaTime;
		// Once the countdown passes zero it is set large again. The panel alpha and scrollbar
		// value are changed and then set back, so the view recomputes and ends with the scrollbar
		// at 0.
		if (m_UpdateInvenLefeTime < 0.0f)
		{
			m_UpdateInvenLefeTime = 1000000000.0f;
			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1.0f;
			if ((UnityEngine.Object)m_UIScrollView.verticalScrollBar != (UnityEngine.Object)null)
			{
				m_UIScrollView.verticalScrollBar.value = 0.01f;
			}
			if ((UnityEngine.Object)m_UIScrollView.verticalScrollBar != (UnityEngine.Object)null)
			{
				m_UIScrollView.verticalScrollBar.value = 0.0f;
			}

			m_UIScrollView.UpdateScrollbars(true);
			m_UIScrollView.UpdatePosition();
			if ((UnityEngine.Object)m_UIScrollView.verticalScrollBar != (UnityEngine.Object)null)
			{
				m_UIScrollView.verticalScrollBar.value = 0.0f;
			}
		}
	}

	private IEnumerator REQ_avgdpsbattleranking()
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "avgdpsbattleranking");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
		}
	}

	/// <summary>
	/// Record 0 holds attack count, DPS, own rank and total count. Later records hold user ID,
	/// nickname and points, and each entry's rank is its record index. The last split part is
	/// skipped. Example: "3`12000`50`1000&amp;idA`Nick`90000&amp;" gives 3 attacks, DPS 12000, rank
	/// 50 of 1000, and one entry at rank 1.
	/// </summary>
	public string RES_avgdpsbattleranking(string _Result, string _text)
	{
		switch (_Result)
		{
			case "0":    
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				break;
			case "1":
			{
				string[] array = _text.Split('&');
				string[][] array2 = new string[array.Length][];
				for (int i = 0; i < array.Length; i++)
				{
					array2[i] = array[i].Split('`');
				}
				// Cleared before refilling, so entries missing from this reply disappear.
				m_RankingList.Clear();
				int offset = 0;
				for (int ii = 0; ii < array2.Length - 1; ii++)
				{
					if (ii == 0)
					{
						m_AvgDPSBattleBossData.m_AttackCnt = int.Parse(array2[ii][0]);
						m_AvgDPSBattleBossData.m_DPS = long.Parse(array2[ii][1]);
						m_AvgDPSBattleBossData.m_iCurRanking = int.Parse(array2[ii][2]);
						m_AvgDPSBattleBossData.m_iTotalCnt = int.Parse(array2[ii][3]);
					}
					else
					{
						SimpleRankingData rankingData = new SimpleRankingData();
						// Reset for each record, so the fields are read from index 0 each time.
						offset = 0;
						rankingData.m_Ranking = ii;
						rankingData.m_UserID = array2[ii][offset++];
						rankingData.m_UserNickName = array2[ii][offset++];
						rankingData.m_Point = long.Parse(array2[ii][offset++]);
						m_RankingList.Add(rankingData);
					}
				}
				UpdateWindow();
				break;
			}
		}
		return _Result;
	}

	public IEnumerator REQ_StartAvgDPSBattleDungeon()
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "startavgdpsbattle");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		// The reply sends a new value back, which RES_StartAvgDPSBattle stores.
		dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
		dic.Add("VerCheck12", "check");
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
		}
	}

	/// <summary>
	/// Each record gives the start count in field 1, jewel value in field 2 and current day in
	/// field 3; field 0 is not read. The start info has no drops (-1), zero coin and exp, and boss
	/// max HP 10^13. m_CurDay is updated before OpenAvgDPSStage, so the map index follows the
	/// server's day. A reply with no '&amp;' still opens the stage.
	/// </summary>
	public string RES_StartAvgDPSBattle(string _Result, string _text)
	{
		switch (_Result)
		{
			case "0":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				break;
			case "1":
			{
				string[] array = _text.Split('&');
				string[][] array2 = new string[array.Length][];
				for (int i = 0; i < array.Length; i++)
				{
					array2[i] = array[i].Split('`');
				}
				for (int ii = 0; ii < array2.Length - 1; ii++)
				{
					Main.m_Stage.m_StageType = StageType.AvgDPSBattle;
					Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(array2[ii][1]);

					int nJewelValue = int.Parse(array2[ii][2]);
					Main.m_UserData.m_JewelController.SetValue(nJewelValue);

					Main.m_UserData.m_CurDay = int.Parse(array2[ii][3]);

					ServerStageStartInfo pServerStartInfo = new ServerStageStartInfo();
					pServerStartInfo.m_StageIndex = (int)0;
					pServerStartInfo.m_ItemDropCnt[0] = -1;
					pServerStartInfo.m_ItemDropCnt[1] = -1;
					pServerStartInfo.m_ItemDropCnt[2] = -1;
					pServerStartInfo.m_DropCoinCnt = (int)0;
					pServerStartInfo.m_ExpValue = (int)0;
					pServerStartInfo.m_RaidBossMaxHP = (long)10000000000000;

					m_AvgDPSBattleBossData.m_iLastKillBossLevel = 30;

					Main.m_BattleManager.SetServerStageStartInfo(pServerStartInfo);
				}
				Main.m_BattleManager.ResetGroupInfo();

				OpenAvgDPSStage();
				CloseWindow();
				
				break;
			}
		}
		return _Result;
	}

	public IEnumerator REQ_EndAvgDPSBattle()
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "endavgdpsbattle");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("CurSelectedChar", Main.m_CharacterManager.GetCurSelectedCharString());
		dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());

		ServerStageStartInfo pClientStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
		// Average is the total divided by the count, then truncated. Example: 1,500,000 / 300
		// gives 5000.
		ObscuredLong iAvgDPS = (long)((double)Main.m_BattleManager.m_fAvgDPS / (int)Main.m_BattleManager.m_iAvgCnt);
		dic.Add("AvgDPS", iAvgDPS.ToString());

		// Seconds since the client's recorded start, truncated to an int.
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
	}

	/// <summary>
	/// Each record gives the start count in field 1, rank in field 2 and DPS in field 3. The shared
	/// data object is then passed to the result window, once per record.
	/// </summary>
	public string RES_EndAvgDPSBattle(string _Result, string _text)
	{
		switch (_Result)
		{
			case "0":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				break;
			case "1":
				{
					string[] array = _text.Split('&');
					string[][] array2 = new string[array.Length][];
					for (int i = 0; i < array.Length; i++)
					{
						array2[i] = array[i].Split('`');
					}

					for (int ii = 0; ii < array2.Length - 1; ii++)
					{
						Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(array2[ii][1]);
						m_AvgDPSBattleBossData.m_iCurRanking = int.Parse(array2[ii][2]);
						m_AvgDPSBattleBossData.m_DPS = long.Parse(array2[ii][3]);

						Main.m_AvgDPSBattleResultWindow.OpenWindow(m_AvgDPSBattleBossData);
					}
					break;
				}
		}
		return _Result;
	}
}
