/*
 * Shows a scrollable list of achievement rows built from the game table's achievement array, and
 * syncs achievement progress with a PHP server. Comma-separated strings fill each entry's current
 * count and claimed-reward count by array position, and CreateAchievementString writes the current
 * counts back in that same order. Opening the window rebuilds the list and submits the state.
 * Clicking a slot's reward button starts a request whose result RES_GetAchievementReward applies
 * to that slot. Row slots are pooled: ClearList hides them and GetEmptySlot reuses hidden ones
 * before cloning the prefab.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class AchievementListWindow : MonoBehaviour
{
	private NGUI_MyPanelManager m_MainPanel;

	public bool m_isVisible;

	private UIPanel m_UIScrollViewPanel;

	private UIScrollView m_UIScrollView;

	private UIGrid m_Grid;

	private List<AchievementListSlot> m_SlotList = new List<AchievementListSlot>();

	/// <summary>
	/// Countdown in seconds for the one-shot scroll refresh in Update; 1E+09 keeps it idle, and
	/// UpdateList sets it to 0.1 so the refresh runs about 0.1 seconds after a rebuild.
	/// </summary>
	private float m_UpdateInvenLefeTime = 1E+09f;

	private GameObject m_SlotPrefab;

	private AchievementListSlot m_CurSelectedUpdateSlot;

	private bool m_InitGUI;

	[HideInInspector]
	public int m_LobbyNoticeCnt;

	private GameObject m_LobbyNoticeCntLabelRoot;

	private UILabel m_LobbyNoticeCntLabel;

	/// <summary>
	/// Looks up every widget by numeric id once; the flag makes later calls no-ops, and the other
	/// methods dereference these fields, so this must run first.
	/// </summary>
	public void InitGUI()
	{
		if (!m_InitGUI)
		{
			m_InitGUI = true;
			m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(7400);
			m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(7401);
			m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(7401);
			m_Grid = NGUI_IDManager.FindInID<UIGrid>(7402);
			m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(7499).gameObject;
			// The template is hidden so it never shows as a row; clones made from it are activated
			// in GetEmptySlot.
			m_SlotPrefab.SetActive(false);
			NGUI_IDManager.SetButtonEvent(7403, base.gameObject, "CloseWindow");
			m_LobbyNoticeCntLabel = NGUI_IDManager.FindInID<UILabel>(7404);
			m_LobbyNoticeCntLabelRoot = NGUI_IDManager.FindInID<Transform>(7405).gameObject;
		}
	}

	/// <summary>
	/// Changes only the table value; an unknown type is ignored and the visible list is not
	/// refreshed.
	/// </summary>
	public void AddAchievementCnt(int _iAchievementType, int _AddCnt)
	{
		AchievementTable achievementTable = Main.m_GameTableManager.Find_ACV_Table(_iAchievementType);
		if (achievementTable != null)
		{
			achievementTable.m_CurCnt += _AddCnt;
		}
	}

	public void ClickRewardBtn(AchievementListSlot _Slot)
	{
		// Shared with the coroutine and RES_GetAchievementReward, so a second click before the
		// reply redirects the result to the later slot.
		m_CurSelectedUpdateSlot = _Slot;
		StartCoroutine("REQ_GetAchievementReward");
	}

	public void LoadDBAchievementState(string _strData)
	{
		if (_strData == string.Empty)
		{
			return;
		}
		// Position i maps to m_ACV[i]: "5,,12" sets entry 0 to 5, leaves entry 1 unchanged and
		// sets entry 2 to 12; extra positions are ignored and a non-numeric piece makes int.Parse
		// throw.
		string[] array = _strData.Split(',');
		for (int i = 0; i < Main.m_GameTableManager.m_ACV.Length; i++)
		{
			AchievementTable achievementTable = Main.m_GameTableManager.m_ACV[i];
			if (achievementTable != null && i < array.Length && array[i] != string.Empty)
			{
				achievementTable.m_CurCnt = int.Parse(array[i]);
			}
		}
	}

	public void LoadDBAchievementGetRewardState(string _strData)
	{
		if (_strData == string.Empty)
		{
			return;
		}
		// Same positional format as LoadDBAchievementState, but fills the claimed-reward counts.
		string[] array = _strData.Split(',');
		for (int i = 0; i < Main.m_GameTableManager.m_ACV.Length; i++)
		{
			AchievementTable achievementTable = Main.m_GameTableManager.m_ACV[i];
			if (achievementTable != null && i < array.Length && array[i] != string.Empty)
			{
				achievementTable.m_CurGetRewardCnt = int.Parse(array[i]);
			}
		}
	}

	public bool GetExistCompleteAchievement()
	{
		return false;
	}

	public void OpenWindow()
	{
		UpdateList();
		SummitAchievement();
		m_MainPanel.BringIn();
		m_isVisible = true;
	}

	public void CloseWindow()
	{
		UpdateList();
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}

	/// <summary>
	/// Slots are only hidden and marked unused, so they stay in the pool for reuse.
	/// </summary>
	private void ClearList()
	{
		for (int i = 0; i < m_SlotList.Count; i++)
		{
			if (m_SlotList[i].m_isUse)
			{
				m_SlotList[i].m_isUse = false;
				m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}

	private AchievementListSlot GetEmptySlot()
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
		// No free slot, so a new one is cloned under the grid; the UIPanel copied from the prefab
		// is removed from the clone.
		GameObject gameObject = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
		UIPanel component = gameObject.GetComponent<UIPanel>();
		if ((bool)component)
		{
			UnityEngine.Object.Destroy(component);
		}
		AchievementListSlot component2 = gameObject.GetComponent<AchievementListSlot>();
		// A clone without AchievementListSlot is returned as null and never joins the pool.
		if (component2 != null)
		{
			component2.m_isUse = true;
			component2.gameObject.SetActive(true);
			m_SlotList.Add(component2);
		}
		return component2;
	}

	public void UpdateLobbyNoticeCnt()
	{
		if (m_LobbyNoticeCnt <= 0)
		{
			m_LobbyNoticeCntLabelRoot.SetActive(false);
			return;
		}
		m_LobbyNoticeCntLabel.text = string.Format("{0}", m_LobbyNoticeCnt);
		m_LobbyNoticeCntLabelRoot.SetActive(true);
	}

	public void UpdateList()
	{
		// One slot is filled per non-null table entry, in table order.
		m_LobbyNoticeCnt = 0;
		ClearList();
		for (int i = 0; i < Main.m_GameTableManager.m_ACV.Length; i++)
		{
			AchievementTable achievementTable = Main.m_GameTableManager.m_ACV[i];
			if (achievementTable != null)
			{
				AchievementListSlot emptySlot = GetEmptySlot();
				if (emptySlot != null)
				{
					emptySlot.SetData(achievementTable);
				}
			}
		}
		m_Grid.repositionNow = true;
		m_UpdateInvenLefeTime = 0.1f;
		UpdateLobbyNoticeCnt();
	}

	public void UpdateNoticeOnly()
	{
		m_LobbyNoticeCnt = 0;
		for (int i = 0; i < Main.m_GameTableManager.m_ACV.Length; i++)
		{
			AchievementTable achievementTable = Main.m_GameTableManager.m_ACV[i];
			if (achievementTable != null)
			{
				// Claimable rewards beyond those already taken: NeedCnts 10, CurCnt 35,
				// CurGetRewardCnt 2 gives (35 - 20) / 10 = 1; integer division drops the
				// remainder, and a NeedCnts of 0 throws.
				int num2 = ((int)achievementTable.m_CurCnt - achievementTable.m_CurGetRewardCnt * achievementTable.NeedCnts) / achievementTable.NeedCnts;
				if (num2 >= 1)
				{
					Main.m_AchievementListWindow.m_LobbyNoticeCnt += num2;
				}
			}
		}
		UpdateLobbyNoticeCnt();
	}

	private void Update()
	{
		m_UpdateInvenLefeTime -= Time.deltaTime;
		if (m_UpdateInvenLefeTime < 0f)
		{
			m_UpdateInvenLefeTime = 1E+09f;
			// Assigning a different value first makes the following assignment of 1 a real change,
			// and the scrollbar gets the same 0.01-then-0 treatment.
			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1f;
			if (m_UIScrollView.verticalScrollBar != null)
			{
				m_UIScrollView.verticalScrollBar.value = 0.01f;
			}
			if (m_UIScrollView.verticalScrollBar != null)
			{
				m_UIScrollView.verticalScrollBar.value = 0f;
			}
			// Bounds are recalculated after the grid reposition, then the scrollbar is set back to
			// the top.
			m_UIScrollView.UpdateScrollbars(recalculateBounds: true);
			m_UIScrollView.UpdatePosition();
			if (m_UIScrollView.verticalScrollBar != null)
			{
				m_UIScrollView.verticalScrollBar.value = 0f;
			}
		}
	}

	public string CreateAchievementString()
	{
		string text = string.Empty;
		for (int i = 0; i < Main.m_GameTableManager.m_ACV.Length; i++)
		{
			// Joins current counts without a trailing comma, e.g. 5, 0 and 12 become "5,0,12",
			// which is the format LoadDBAchievementState reads.
			text += Main.m_GameTableManager.m_ACV[i].m_CurCnt;
			if (i != Main.m_GameTableManager.m_ACV.Length - 1)
			{
				text += ",";
			}
		}
		return text;
	}

	private IEnumerator REQ_GetAchievementReward()
	{
		// The request lives in the server layer's shared www field, so it waits in 0.1 second
		// steps until no other send is running.
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		WWWForm wWWForm = new WWWForm();
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("select", "getachievementreward");
		dictionary.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dictionary.Add("ACVIndex", m_CurSelectedUpdateSlot.m_pACV.index.ToString());
		wWWForm.AddField("data", AES256.GetEncryptString(dictionary));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, wWWForm);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		Main.m_PHPServerLayer.ParseDownloadData();
	}

	public string RES_GetAchievementReward(string _Result, string _text)
	{
		switch (_Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "fail");
			break;
		// The text holds records split by '&' with fields split by '`'; the loop skips the last
		// piece, so "x`1500`2&" handles only the first record: gold is set to 1500 and the claimed
		// count rises by 2.
		case "1":
		{
			string[] array = _text.Split('&');
			string[][] array2 = new string[array.Length][];
			for (int num = 0; num < array.Length; num++)
			{
				array2[num] = array[num].Split('`');
			}
			for (int num2 = 0; num2 < array2.Length - 1; num2++)
			{
				long num3 = long.Parse(array2[num2][1]);
				int num4 = int.Parse(array2[num2][2]);
				Main.m_UserData.m_GoldController.SetValue(num3);
				m_CurSelectedUpdateSlot.m_pACV.m_CurGetRewardCnt += num4;
				m_CurSelectedUpdateSlot.UpdateWindow();
			}
			break;
		}
		}
		return _Result;
	}

	public void SummitAchievement()
	{
		StartCoroutine("REQ_summitAchive");
	}

	public IEnumerator REQ_summitAchive()
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		WWWForm wWWForm = new WWWForm();
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("select", "summitAchive");
		dictionary.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		// Sends current counts and quest counters; each counter is zeroed right after it is read,
		// so later kills count toward the next submission.
		dictionary.Add("NewAchievementState", Main.m_AchievementListWindow.CreateAchievementString());
		dictionary.Add("KillMonsterCnt", Main.m_QuestWindow.m_KillMonsterCnt.ToString());
		Main.m_QuestWindow.m_KillMonsterCnt = 0;
		dictionary.Add("BossSkillCancelCnt", Main.m_QuestWindow.m_BossSkillCancelCnt.ToString());
		Main.m_QuestWindow.m_BossSkillCancelCnt = 0;
		wWWForm.AddField("data", AES256.GetEncryptString(dictionary));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, wWWForm);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		Main.m_PHPServerLayer.ParseDownloadData();
	}

	/// <summary>
	/// Only result "0" is handled, by showing a fail message; any other value causes no action and
	/// is returned unchanged.
	/// </summary>
	public string RES_summitAchive(string _Result, string _text)
	{
		switch (_Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "fail");
			break;
		}
		return _Result;
	}
}
