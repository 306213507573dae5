/*
 * Shows the player's standing and a ranking list for the test tower mode, and starts or ends a run
 * through the server. InitGUI binds widgets and button handlers once. OpenWindow requests the
 * ranking and redraws. RES_testtowerranking parses the reply into m_TestTowerBossData,
 * m_CurTestTowerFloor and m_RankingList, then calls UpdateWindow. Each REQ_ coroutine waits while
 * the shared server layer is busy, posts an encrypted form whose "select" field names the request,
 * and then has the server layer parse the reply. A successful start reply installs battle start
 * info, opens the stage for the current floor and closes the window; the end request then reports
 * that stage's code and play time.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TestTowerWindow : MonoBehaviour
{
	/// <summary>
	/// Shown with BringIn in OpenWindow and hidden with Dismiss in CloseWindow.
	/// </summary>
	private NGUI_MyPanelManager m_MainPanel;

	/// <summary>
	/// Pool of ranking rows that grows as needed. Rows are recycled through their m_isUse flag and
	/// are never destroyed here.
	/// </summary>
	private List<TestTowerRankingSlot> m_SlotList = new List<TestTowerRankingSlot>();

	public bool m_isVisible;

	private UIPanel m_UIScrollViewPanel;

	private UIScrollView m_UIScrollView;

	private UIGrid m_Grid;

	private GameObject m_SlotPrefab;

	private UILabel m_LeftAttackCntLabel;

	private UILabel m_RankingLabel;

	private UILabel m_PointLabel;

	private bool m_InitGUI;

	private List<SimpleRankingData> m_RankingList = new List<SimpleRankingData>();

	/// <summary>
	/// Filled from the ranking header row and from start and end replies. UpdateWindow reads it for
	/// the labels, and ClickStartTestTower2 reads m_AttackCnt to price an entry.
	/// </summary>
	public TestTowerBossData m_TestTowerBossData = new TestTowerBossData();

	/// <summary>
	/// Copied from the ranking header's point field, and used as the key for Find_TST_Table when a
	/// stage is built.
	/// </summary>
	public ObscuredInt m_CurTestTowerFloor = 0;

	/// <summary>
	/// Row of the stage opened last. REQ_endtesttower sends its m_iCode, so OpenNextTestTowerStage
	/// must have run before the end request.
	/// </summary>
	public TestTowerTable m_CurTST;

	public int m_isPremiumRevival;

	/// <summary>
	/// Seconds left until Update refreshes the scroll view. 1E+09 keeps it from firing, and
	/// UpdateWindow arms it with 1.
	/// </summary>
	private float m_UpdateInvenLefeTime = 1E+09f;

	private bool m_CallOnce = true;

	/// <summary>
	/// Time.time of the last accepted manual refresh, used for a two-second throttle.
	/// </summary>
	private float fLastReflashTime;

	public TestTowerWindow()
	{
	}

	/// <summary>
	/// The m_InitGUI guard keeps repeated calls from binding the buttons twice. All widget fields
	/// stay null until this has run, so it must come before OpenWindow or UpdateWindow.
	/// </summary>
	public void InitGUI()
	{
		if (!this.m_InitGUI)
		{
			this.m_InitGUI = true;
			this.m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(13900);
			this.m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(13901);
			// The scroll view and the panel it alpha-nudges in Update live on the same ID.
			this.m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(13901);
			this.m_Grid = NGUI_IDManager.FindInID<UIGrid>(13902);
			this.m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(13999).gameObject;
			// The template row is hidden; clones made from it in GetEmptySlot are switched on one
			// by one.
			this.m_SlotPrefab.SetActive(false);
			NGUI_IDManager.SetButtonEvent(13903, base.gameObject, "ClickListReflash");
			this.m_LeftAttackCntLabel = NGUI_IDManager.FindInID<UILabel>(13904);
			this.m_RankingLabel = NGUI_IDManager.FindInID<UILabel>(13905);
			this.m_PointLabel = NGUI_IDManager.FindInID<UILabel>(13906);
			NGUI_IDManager.SetButtonEvent(13907, base.gameObject, "ClickStartTestTower");
			NGUI_IDManager.SetButtonEvent(13908, base.gameObject, "CloseWindow");
		}
	}

	private void ClickListReflash()
	{
		// Example: a press at 10.0 s is accepted; one at 11.5 s is ignored; one at 12.1 s is
		// accepted again.
		if (Time.time - this.fLastReflashTime > 2f)
		{
			this.fLastReflashTime = Time.time;
			base.StartCoroutine("Req_Ranking");
		}
	}

	private IEnumerator Req_Ranking()
	{
		yield return base.StartCoroutine("REQ_testtowerranking");
	}

	public void OpenWindow()
	{
		// UpdateWindow draws the cached data at once. The ranking request finishes only after the
		// server replies, and its handler redraws then.
		base.StartCoroutine("Req_Ranking");
		this.UpdateWindow();
		this.m_MainPanel.BringIn();
		this.m_isVisible = true;
		Main.m_OptionWindow.ShowTutorialTalk(TutorialType.TESTTOWER, false);
	}

	public void CloseWindow()
	{
		this.m_MainPanel.Dismiss();
		this.m_isVisible = false;
	}

	/// <summary>
	/// Hides and frees only the rows in use. GetEmptySlot later hands them back out in pool order.
	/// </summary>
	private void ClearList()
	{
		for (int i = 0; i < this.m_SlotList.Count; i++)
		{
			if (this.m_SlotList[i].m_isUse)
			{
				this.m_SlotList[i].m_isUse = false;
				this.m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}

	private void ClickStartTestTower()
	{
		// Expects a table row to exist for the floor taken from the last ranking reply.
		TestTowerTable tSTTable = Main.m_GameTableManager.Find_TST_Table(this.m_CurTestTowerFloor);
		StageStateTable stageStateTable = new StageStateTable()
		{
			m_iMGT_Index = tSTTable.m_iMGT_Index,
			m_UseMapIndex = tSTTable.m_iMapIndex,
			m_iMonsterLevel = tSTTable.m_iMonsterLevel
		};
		Main.m_DeckWindowManager.OpenWindow(stageStateTable, ErrorList.GetErrorText(20506), StageType.TestTower, 0);
	}

	public void ClickStartTestTower2()
	{
		// The entry cost rises by 100 with each attack already made. For example, m_AttackCnt 0
		// costs 100 and m_AttackCnt 2 costs 300.
		int num = 100 * (this.m_TestTowerBossData.m_AttackCnt + 1);
		if (!Main.m_UserData.m_JewelController.isEnoughValue(num))
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Format(ErrorList.GetErrorText(123), new object[0]));
		}
		else
		{
			// The same amount is formatted into the confirmation text.
			Main.m_MessageBoxManager.Add_Message(GameMessageType.EnterTestTower, string.Format(ErrorList.GetErrorText(323), 100 * (this.m_TestTowerBossData.m_AttackCnt + 1)));
		}
	}

	public void OpenNextTestTowerStage()
	{
		// The stage type is set before OpenStage. m_CurTST is stored afterwards for use by the end
		// request.
		Main.m_Stage.m_StageType = StageType.TestTower;
		TestTowerTable tSTTable = Main.m_GameTableManager.Find_TST_Table(this.m_CurTestTowerFloor);
		StageStateTable stageStateTable = new StageStateTable()
		{
			m_iMGT_Index = tSTTable.m_iMGT_Index,
			m_UseMapIndex = tSTTable.m_iMapIndex,
			m_iMonsterLevel = tSTTable.m_iMonsterLevel,
			m_StageName = "TestTower"
		};
		Main.m_Stage.OpenStage(stageStateTable);
		this.m_CurTST = tSTTable;
	}

	/// <summary>
	/// On result "0" an empty message is queued, on "2" nothing happens, and on "1" _text is
	/// parsed. Null or any other code is returned unchanged.
	/// </summary>
	public string RES_endtesttower(string _Result, string _text)
	{
		if (_Result != null)
		{
			if (_Result == "0")
			{
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				return _Result;
			}
			else if (_Result == "2")
			{
				return _Result;
			}
			else if (_Result == "1")
			{
				// _text is split on '&' into rows and each row on '`' into fields. For example,
				// "x`5`12`3400&" gives the rows ["x","5","12","3400"] and [""]. The loop below
				// stops before the last row, so the empty row after the final '&' is skipped.
				string[][] strArrays = new string[(int)_text.Split(new char[] { '&' }).Length][];
				for (int i = 0; i < (int)strArrays.Length; i++)
				{
					strArrays[i] = _text.Split(new char[] { '&' })[i].Split(new char[] { '`' });
				}
				for (int j = 0; j < (int)strArrays.Length - 1; j++)
				{
					// Field 0 is not read. Fields 1–3 are the stage start count, the rank and the
					// points, and the result window opens once for each data row.
					Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(strArrays[j][1]);
					this.m_TestTowerBossData.m_iCurRanking = int.Parse(strArrays[j][2]);
					this.m_TestTowerBossData.m_AttackPoint = long.Parse(strArrays[j][3]);
					Main.m_TestTowerResultWindow.OpenWindow(this.m_TestTowerBossData);
				}
			}
		}
		return _Result;
	}

	/// <summary>
	/// Polls the server layer every 0.1 s until it is idle, because every request shares its single
	/// www slot. The floor is sent under the "AttackPoint" key, and m_CurTST must already be set.
	/// </summary>
	public IEnumerator REQ_endtesttower()
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		WWWForm wWWForm = new WWWForm();
		Dictionary<string, string> strs = new Dictionary<string, string>();
		strs.Add("select", "endtesttower");
		strs.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		strs.Add("PremiumRevival", Main.m_TestTowerWindow.m_isPremiumRevival.ToString());
		strs.Add("CurSelectedChar", Main.m_CharacterManager.GetCurSelectedCharString());
		strs.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
		ServerStageStartInfo clientStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
		strs.Add("iSelectedPetIndex", Main.m_UserData.iSelectedPetIndex.ToString());
		strs.Add("AttackPoint", Main.m_TestTowerWindow.m_CurTestTowerFloor.ToString());
		strs.Add("Code", Main.m_TestTowerWindow.m_CurTST.m_iCode.ToString());
		// Whole seconds since the client's recorded play start, truncated. For example, 125.8 s is
		// sent as 125.
		int playTime = (int)(Time.time - clientStageStartInfo.m_PlayStartTime);
		strs.Add("PlayTime", playTime.ToString());
		// The whole dictionary travels encrypted as one "data" field.
		wWWForm.AddField("data", AES256.GetEncryptString(strs));
		// The order is fixed: set www, mark it sent, wait for the download, mark it received, and
		// only then parse.
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, wWWForm);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		Main.m_PHPServerLayer.ParseDownloadData();
	}

	/// <summary>
	/// Uses the same result codes as RES_endtesttower. Each data row on "1" sets the stage start
	/// count and the jewel total from fields 1 and 2, then installs a fresh ServerStageStartInfo
	/// with stage index 0, three drop counts of -1, and zero coin and exp.
	/// </summary>
	public string RES_starttesttower(string _Result, string _text)
	{
		if (_Result != null)
		{
			if (_Result == "0")
			{
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				return _Result;
			}
			else if (_Result == "2")
			{
				return _Result;
			}
			else if (_Result == "1")
			{
				string[][] strArrays = new string[(int)_text.Split(new char[] { '&' }).Length][];
				for (int i = 0; i < (int)strArrays.Length; i++)
				{
					strArrays[i] = _text.Split(new char[] { '&' })[i].Split(new char[] { '`' });
				}
				for (int j = 0; j < (int)strArrays.Length - 1; j++)
				{
					Main.m_Stage.m_StageType = StageType.TestTower;
					Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(strArrays[j][1]);
					int num = int.Parse(strArrays[j][2]);
					Main.m_UserData.m_JewelController.SetValue(num);
					ServerStageStartInfo serverStageStartInfo = new ServerStageStartInfo()
					{
						m_StageIndex = 0
					};
					serverStageStartInfo.m_ItemDropCnt[0] = -1;
					serverStageStartInfo.m_ItemDropCnt[1] = -1;
					serverStageStartInfo.m_ItemDropCnt[2] = -1;
					serverStageStartInfo.m_DropCoinCnt = 0;
					serverStageStartInfo.m_ExpValue = 0;
					this.m_TestTowerBossData.m_iLastKillBossLevel = 30;
					Main.m_BattleManager.SetServerStageStartInfo(serverStageStartInfo);
				}
				// Runs after the loop even when the reply carried no data rows, so the stage opens
				// for any "1" reply.
				Main.m_BattleManager.ResetGroupInfo();
				this.OpenNextTestTowerStage();
				this.CloseWindow();
			}
		}
		return _Result;
	}

	/// <summary>
	/// Sends the user ID, the current stage start count and a fixed "VerCheck12" field.
	/// </summary>
	public IEnumerator REQ_starttesttower()
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		WWWForm wWWForm = new WWWForm();
		Dictionary<string, string> strs = new Dictionary<string, string>();
		strs.Add("select", "starttesttower");
		strs.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		strs.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
		strs.Add("VerCheck12", "check");
		wWWForm.AddField("data", AES256.GetEncryptString(strs));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, wWWForm);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		Main.m_PHPServerLayer.ParseDownloadData();
	}

	/// <summary>
	/// Sends only the user ID; RES_testtowerranking consumes the reply.
	/// </summary>
	private IEnumerator REQ_testtowerranking()
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		WWWForm wWWForm = new WWWForm();
		Dictionary<string, string> strs = new Dictionary<string, string>();
		strs.Add("select", "testtowerranking");
		strs.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		wWWForm.AddField("data", AES256.GetEncryptString(strs));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, wWWForm);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		Main.m_PHPServerLayer.ParseDownloadData();
	}

	/// <summary>
	/// Row 0 is the player's header: attack count, points, rank and total players. Each later row j
	/// is one entry ranked j, holding user ID, nickname and points. For example,
	/// "3`7`120`5000&amp;u1`Nick`900&amp;" gives floor 7 and one entry, u1, ranked 1.
	/// </summary>
	public string RES_testtowerranking(string _Result, string _text)
	{
		if (_Result != null)
		{
			if (_Result == "0")
			{
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				return _Result;
			}
			else if (_Result == "2")
			{
				return _Result;
			}
			else if (_Result == "1")
			{
				string[][] strArrays = new string[(int)_text.Split(new char[] { '&' }).Length][];
				for (int i = 0; i < (int)strArrays.Length; i++)
				{
					strArrays[i] = _text.Split(new char[] { '&' })[i].Split(new char[] { '`' });
				}
				// The list is cleared only on success, so a failed reply keeps the previous
				// ranking.
				this.m_RankingList.Clear();
				int num = 0;
				for (int j = 0; j < (int)strArrays.Length - 1; j++)
				{
					if (j != 0)
					{
						SimpleRankingData simpleRankingDatum = new SimpleRankingData();
						// Resets the field cursor for each row. The post-increments below read
						// fields 0, 1 and 2 in turn.
						num = 0;
						simpleRankingDatum.m_Ranking = j;
						string[] strArrays1 = strArrays[j];
						int num1 = num;
						num = num1 + 1;
						simpleRankingDatum.m_UserID = Convert.ToString(strArrays1[num1]);
						string[] strArrays2 = strArrays[j];
						int num2 = num;
						num = num2 + 1;
						simpleRankingDatum.m_UserNickName = Convert.ToString(strArrays2[num2]);
						string[] strArrays3 = strArrays[j];
						int num3 = num;
						num = num3 + 1;
						simpleRankingDatum.m_Point = long.Parse(strArrays3[num3]);
						this.m_RankingList.Add(simpleRankingDatum);
					}
					else
					{
						this.m_TestTowerBossData.m_AttackCnt = int.Parse(strArrays[j][0]);
						this.m_TestTowerBossData.m_AttackPoint = long.Parse(strArrays[j][1]);
						this.m_TestTowerBossData.m_iCurRanking = int.Parse(strArrays[j][2]);
						this.m_TestTowerBossData.m_iTotalCnt = int.Parse(strArrays[j][3]);
						// Narrows the long point value to int for the floor.
						this.m_CurTestTowerFloor = (int)this.m_TestTowerBossData.m_AttackPoint;
					}
				}
				this.UpdateWindow();
			}
		}
		return _Result;
	}

	/// <summary>
	/// Returns the first free pooled row, or clones the prefab under the grid. Returns null if the
	/// clone lacks TestTowerRankingSlot, and UpdateWindow checks for that.
	/// </summary>
	private TestTowerRankingSlot GetEmptySlot()
	{
		for (int i = 0; i < this.m_SlotList.Count; i++)
		{
			if (!this.m_SlotList[i].m_isUse)
			{
				this.m_SlotList[i].m_isUse = true;
				this.m_SlotList[i].gameObject.SetActive(true);
				return this.m_SlotList[i];
			}
		}
		GameObject slotObject = NGUITools.AddChild(this.m_Grid.gameObject, this.m_SlotPrefab);
		UIPanel component = slotObject.GetComponent<UIPanel>();
		// Removes any UIPanel copied from the prefab so the clone does not carry a panel of its
		// own.
		if (component)
		{
			UnityEngine.Object.Destroy(component);
		}
		TestTowerRankingSlot testTowerRankingSlot = slotObject.GetComponent<TestTowerRankingSlot>();
		if (testTowerRankingSlot != null)
		{
			testTowerRankingSlot.m_isUse = true;
			testTowerRankingSlot.gameObject.SetActive(true);
			this.m_SlotList.Add(testTowerRankingSlot);
		}
		return testTowerRankingSlot;
	}

	/// <summary>
	/// Labels start as "-" and keep that value when no rank branch below matches.
	/// </summary>
	public void UpdateWindow()
	{
		this.m_RankingLabel.text = "-";
		this.m_PointLabel.text = "-";
		this.m_LeftAttackCntLabel.text = string.Format("{0}", this.m_TestTowerBossData.m_AttackCnt);
		// Ranks 1 to 16 are shown as an absolute rank with text 290.
		if (this.m_TestTowerBossData.m_iCurRanking <= 16)
		{
			UILabel mRankingLabel = this.m_RankingLabel;
			object[] mValue = new object[] { this.m_TestTowerBossData.m_iCurRanking };
			mRankingLabel.text = string.Format(ErrorList.GetErrorText(290), mValue);
		}
		else
		{
			// Percentile is rank / total × 100 + 1, truncated. Rank 50 of 1000 gives 6 (text 287),
			// rank 400 gives 41 (text 288), and rank 900 gives 91 (text 289). Values outside 0–100
			// leave "-".
			int num = (int)((float)this.m_TestTowerBossData.m_iCurRanking / (float)this.m_TestTowerBossData.m_iTotalCnt * 100f + 1f);
			if (num >= 0 && num <= 20)
			{
				UILabel mRankingLabel1 = this.m_RankingLabel;
				object[] mValue1 = new object[] { this.m_TestTowerBossData.m_iCurRanking, num };
				mRankingLabel1.text = string.Format(ErrorList.GetErrorText(287), mValue1);
			}
			if (num >= 21 && num <= 60)
			{
				UILabel mRankingLabel2 = this.m_RankingLabel;
				object[] mValue2 = new object[] { this.m_TestTowerBossData.m_iCurRanking, num };
				mRankingLabel2.text = string.Format(ErrorList.GetErrorText(288), mValue2);
			}
			if (num >= 61 && num <= 100)
			{
				UILabel mRankingLabel3 = this.m_RankingLabel;
				object[] mValue3 = new object[] { this.m_TestTowerBossData.m_iCurRanking, num };
				mRankingLabel3.text = string.Format(ErrorList.GetErrorText(289), mValue3);
			}
		}
		// Thousands separators follow the current culture, with "F" appended. For example, 1234
		// becomes "1,234F".
		this.m_PointLabel.text = string.Format("{0:N0}F", this.m_TestTowerBossData.m_AttackPoint);
		this.ClearList();
		for (int i = 0; i < this.m_RankingList.Count; i++)
		{
			SimpleRankingData item = this.m_RankingList[i];
			if (item != null)
			{
				TestTowerRankingSlot emptySlot = this.GetEmptySlot();
				if (emptySlot != null)
				{
					emptySlot.gameObject.SetActive(true);
					emptySlot.SetData(item);
				}
			}
		}
		// The grid lays out the refilled rows, and the one-second timer schedules Update's scroll
		// refresh.
		this.m_Grid.repositionNow = true;
		this.m_UpdateInvenLefeTime = 1f;
	}

	/// <summary>
	/// Fires once per arming. It re-parks the timer, sets the panel alpha and scrollbar values to
	/// nearby ones and back, updates the scrollbars and position, and leaves the vertical scrollbar
	/// at 0.
	/// </summary>
	private void Update()
	{
		this.m_UpdateInvenLefeTime -= Time.deltaTime;
		if (this.m_UpdateInvenLefeTime < 0f)
		{
			this.m_UpdateInvenLefeTime = 1E+09f;
			this.m_UIScrollViewPanel.alpha = 0.999f;
			this.m_UIScrollViewPanel.alpha = 1f;
			if (this.m_UIScrollView.verticalScrollBar != null)
			{
				this.m_UIScrollView.verticalScrollBar.value = 0.01f;
			}
			if (this.m_UIScrollView.verticalScrollBar != null)
			{
				this.m_UIScrollView.verticalScrollBar.value = 0f;
			}
			this.m_UIScrollView.UpdateScrollbars(true);
			this.m_UIScrollView.UpdatePosition();
			if (this.m_UIScrollView.verticalScrollBar != null)
			{
				this.m_UIScrollView.verticalScrollBar.value = 0f;
			}
		}
	}
}
