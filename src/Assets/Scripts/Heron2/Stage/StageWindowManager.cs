/*
 * Drives the battle screen. InitGUI looks up the widgets by fixed IDs and binds the buttons, then
 * the stage calls the Show, Set and Link methods to fit the screen to the stage type and tie skill
 * buttons and state windows to heroes. While the screen is visible, Update copies each auto toggle
 * into its hero and refreshes the skill gauges from the per-group MP in BattleManager's
 * BattleMPManager. The window also toggles double game speed and sends the gold spent on potions
 * to the server through the shared PHP server layer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The battle screen.
/// </summary>
public class StageWindowManager : MonoBehaviour
{
	NGUI_MyPanelManager m_MainPanel;
	/// <summary>
	/// Gates Update, so gauges and auto toggles refresh only while the screen is open.
	/// </summary>
	public bool m_isVisible;
	/// <summary>
	/// Either 1 or 2; the boost button writes it to Time.timeScale.
	/// </summary>
	public float m_CurBoostTimeScale = 1f;

	public UILabel m_CurGoldLabel;
	public UILabel m_CurDPSLabel;
	public UILabel m_PotionUseGoldLabel;
	public GameObject m_DropItemShowRoot;
	public UISlider[] m_MPBar;
	public UILabel[] m_MPLabel;
	public UIToggle[] m_SkillAutoToggle;
	public StagePotionBtn[] m_StagePotionBtn;

	GameObject m_StageIntroRoot;
	UILabel m_StageNameLabel;
	GameObject m_IntroTipRoot;
	UILabel m_WaveLabel;
	GameObject m_BossWarningRoot;
	GameObject m_BossHPRoot;
	UISlider m_BossHPBar;
	UILabel m_BossHPLabel;
	GameObject m_TimeAttackRoot;
	UILabel m_TimeAttackLabel;
	UILabel m_BoostLabel;
	UILabel m_MyNameLabel;
	UILabel m_EnemyNameLabel;
	GameObject m_StageBG;

	InGameSkillBtn[] m_AllySkillBtn = new InGameSkillBtn[TablePACKAGE.BT_GROUP_CHAR_COUNT];
	InGameSkillBtn[] m_EnemySkillBtn = new InGameSkillBtn[TablePACKAGE.BT_GROUP_CHAR_COUNT];
	/// <summary>
	/// The hero behind each skill button, by the same index; a null entry leaves that button's
	/// refresh and skill reserve idle.
	/// </summary>
	Heron[] m_AllySkillHeron = new Heron[TablePACKAGE.BT_GROUP_CHAR_COUNT];
	Heron[] m_EnemySkillHeron = new Heron[TablePACKAGE.BT_GROUP_CHAR_COUNT];
	InGameCharStat[] m_AllyStateWindow = new InGameCharStat[TablePACKAGE.BT_GROUP_CHAR_COUNT];
	InGameCharStat[] m_EnemyStateWindow = new InGameCharStat[TablePACKAGE.BT_GROUP_CHAR_COUNT];
	UISprite[] m_AllyPrincessSkillIcon = new UISprite[4];
	UISprite[] m_EnemyPrincessSkillIcon = new UISprite[4];

	bool m_InitGUI = false;

	public void InitGUI()
	{
		// Repeat calls return at once, so the IDs are looked up and the events bound only once.
		if (m_InitGUI)
			return;
		m_InitGUI = true;

		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(97200);
		m_StageIntroRoot = NGUI_IDManager.FindInID<Transform>(97201).gameObject;
		m_StageNameLabel = NGUI_IDManager.FindInID<UILabel>(97202);
		m_IntroTipRoot = NGUI_IDManager.FindInID<Transform>(97203).gameObject;
		m_WaveLabel = NGUI_IDManager.FindInID<UILabel>(97204);
		m_BossWarningRoot = NGUI_IDManager.FindInID<Transform>(97205).gameObject;
		m_BossHPRoot = NGUI_IDManager.FindInID<Transform>(97206).gameObject;
		m_BossHPBar = NGUI_IDManager.FindInID<UISlider>(97207);
		m_BossHPLabel = NGUI_IDManager.FindInID<UILabel>(97208);
		m_TimeAttackRoot = NGUI_IDManager.FindInID<Transform>(97209).gameObject;
		m_TimeAttackLabel = NGUI_IDManager.FindInID<UILabel>(97210);
		// These assignments replace any arrays set in the inspector with a single bar and a single
		// label.
		m_MPBar = new UISlider[] { NGUI_IDManager.FindInID<UISlider>(97211) };
		m_MPLabel = new UILabel[] { NGUI_IDManager.FindInID<UILabel>(97212) };
		m_CurGoldLabel = NGUI_IDManager.FindInID<UILabel>(97213);
		m_PotionUseGoldLabel = NGUI_IDManager.FindInID<UILabel>(97214);
		m_CurDPSLabel = NGUI_IDManager.FindInID<UILabel>(97215);
		m_DropItemShowRoot = NGUI_IDManager.FindInID<Transform>(97216).gameObject;
		NGUI_IDManager.SetButtonEvent(97217, gameObject, "ClickBoostBtn");
		m_BoostLabel = NGUI_IDManager.FindInID<UILabel>(97218);
		m_BoostLabel.text = "x1";
		NGUI_IDManager.SetButtonEvent(97219, gameObject, "ClickPauseBtn");
		m_MyNameLabel = NGUI_IDManager.FindInID<UILabel>(97220);
		m_EnemyNameLabel = NGUI_IDManager.FindInID<UILabel>(97221);

		// 0 -> one hero, 1 -> all heroes
		m_StagePotionBtn = new StagePotionBtn[2];
		for (int i = 0; i < m_StagePotionBtn.Length; ++i)
		{
			// Potion buttons take consecutive IDs from 97230, and each button receives its index
			// as its button type.
			m_StagePotionBtn[i] = NGUI_IDManager.FindInID<StagePotionBtn>(97230 + i);
			m_StagePotionBtn[i].m_BtnType = i;
			// The click goes to the button's own ClickBtn, not to this window.
			NGUI_IDManager.SetButtonEvent(97230 + i, m_StagePotionBtn[i].gameObject, "ClickBtn");
		}

		// The skills of my group's heroes: their buttons, auto toggles (on unless the saved file says otherwise) and state windows.
		m_SkillAutoToggle = new UIToggle[TablePACKAGE.BT_GROUP_CHAR_COUNT];
		for (int i = 0; i < TablePACKAGE.BT_GROUP_CHAR_COUNT; ++i)
		{
			m_AllySkillBtn[i] = NGUI_IDManager.FindInID<InGameSkillBtn>(97240 + i);
			// The handler name is ClickSkillBtn plus the index, so every index needs a matching
			// method; ClickSkillBtn0 to ClickSkillBtn3 exist. Enemy buttons sit five IDs after the
			// ally buttons and get no click event.
			NGUI_IDManager.SetButtonEvent(97240 + i, gameObject, "ClickSkillBtn" + i);
			m_EnemySkillBtn[i] = NGUI_IDManager.FindInID<InGameSkillBtn>(97245 + i);
			m_SkillAutoToggle[i] = NGUI_IDManager.FindInID<UIToggle>(97250 + i);
			m_SkillAutoToggle[i].value = true;
			m_AllyStateWindow[i] = NGUI_IDManager.FindInID<InGameCharStat>(97260 + i);
			m_EnemyStateWindow[i] = NGUI_IDManager.FindInID<InGameCharStat>(97270 + i);
		}
		for (int i = 0; i < 4; ++i)
		{
			m_AllyPrincessSkillIcon[i] = NGUI_IDManager.FindInID<UISprite>(97280 + i);
			m_EnemyPrincessSkillIcon[i] = NGUI_IDManager.FindInID<UISprite>(97290 + i);
		}
	}

	public void OpenWindow()
	{
		m_isVisible = true;
		m_MainPanel.BringIn();
	}

	public void CloseWindow()
	{
		m_isVisible = false;
		m_MainPanel.Dismiss();
	}

	public void ShowStageIntro()
	{
		StageStateTable pSST = Main.m_Stage.GetCurStageTable();
		// A normal stage shows its name from Stage; any other type shows the enum name as written,
		// for example GuildBoss.
		if (Main.m_Stage.m_StageType == StageType.Normal)
			m_StageNameLabel.text = Main.m_Stage.GetNormalStageName(pSST);
		else
			m_StageNameLabel.text = Main.m_Stage.m_StageType.ToString();
		m_StageIntroRoot.SetActive(true);
	}

	public void HideStageIntro()
	{
		m_StageIntroRoot.SetActive(false);
		m_IntroTipRoot.SetActive(false);
	}

	public void ShowIntroTip(int _TipIndex)
	{
		m_IntroTipRoot.SetActive(true);
	}

	public void ShowWave(int _Wave)
	{
		m_WaveLabel.text = string.Format("WAVE {0}", _Wave);
	}

	public void OpenBossWarning()
	{
		m_BossWarningRoot.SetActive(true);
	}

	public void CloseBossWarning()
	{
		m_BossWarningRoot.SetActive(false);
	}

	// The enemy's skill buttons are cleared for a new battle.
	public void ResetBossSkill()
	{
		for (int i = 0; i < m_EnemySkillBtn.Length; ++i)
		{
			// Linking null hides each button and clears its hero, so Update skips that slot until
			// a hero is linked again.
			LinkEnemySkillBtn(null, i);
		}
	}

	public void UpdateStageBossHP(Heron _Boss, bool _isShow)
	{
		// The root follows _isShow even for a null boss, which only shows or hides the bar without
		// updating it.
		m_BossHPRoot.SetActive(_isShow);
		if (_Boss == null)
			return;

		CharStateValue pState = _Boss.m_CharStateValue;
		m_BossHPBar.value = (float)(pState.m_CurHP / pState.m_BuffDefaultHP);
		m_BossHPLabel.text = string.Format("{0:N0}/{1:N0}", pState.m_CurHP, pState.m_BuffDefaultHP);
	}

	// Shown for the stages Stage counts down.
	public void ShowTimeAttack()
	{
		switch (Main.m_Stage.m_StageType)
		{
			case StageType.GuildBoss:
			case StageType.MaxDPSBattle:
			case StageType.AvgDPSBattle:
			case StageType.WorldBoss:
			case StageType.InfinityDungeon:
				m_TimeAttackRoot.SetActive(true);
				break;
			case StageType.Normal:
				// A normal stage shows the timer unless its floor is 10000.
				m_TimeAttackRoot.SetActive(Main.m_Stage.GetCurStageTable().m_Floor != 10000);
				break;
			default:
				m_TimeAttackRoot.SetActive(false);
				break;
		}
	}

	public void UpdateTimeAttack(ObscuredFloat _LeftTime)
	{
		// Ceiling rounds a partial second up: 61.2 seconds left becomes 62 and shows 01:02, and
		// 0.3 seconds shows 00:01.
		int iLeftSec = (int)Math.Ceiling((float)_LeftTime);
		m_TimeAttackLabel.text = string.Format("{0:00}:{1:00}", iLeftSec / 60, iLeftSec % 60);
	}

	// My name, and the other player's in a battle against one.
	public void SetNameUI()
	{
		m_MyNameLabel.text = Main.m_UserData.m_UserInfo.m_NickName;
		// BattleManager keeps the first enemy group at slot BT_MAX_SLOT_COUNT / 2, so this is that
		// group's user name; the label is shown only in PVP and LogBridge stages.
		m_EnemyNameLabel.text = Main.m_BattleManager.m_GroupUserName[TablePACKAGE.BT_MAX_SLOT_COUNT / 2];
		m_EnemyNameLabel.gameObject.SetActive(Main.m_Stage.m_StageType == StageType.PVP || Main.m_Stage.m_StageType == StageType.LogBridge);
	}

	// The stage's map under the battle's root.
	public void SettingStageBG()
	{
		// The previous map is removed so that a replay does not stack maps under the stage root.
		if (m_StageBG != null)
			Destroy(m_StageBG);

		// The prefab path comes from the stage's map index; if nothing is at that path,
		// Resources.Load returns null and Instantiate throws.
		m_StageBG = (GameObject)Instantiate(Resources.Load(string.Format("Map/BattleMap_{0}", Main.m_Stage.GetCurStageTable().m_UseMapIndex)));
		m_StageBG.transform.parent = Main.m_BattleManager.m_StageRoot.transform;
		m_StageBG.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Potions and the gold labels show in normal and ruby dungeon stages, the DPS label in raid
	/// and azit stages, and none of them in PvP, LogBridge or test tower stages.
	/// </summary>
	public void SetStageTypeNormalUI() { SetStageUI(true, false); }
	public void SetStageTypeRaidUI() { SetStageUI(false, true); }
	public void SetStageTypePvPUI() { SetStageUI(false, false); }
	public void SetStageTypeLogBridgeUI() { SetStageUI(false, false); }
	public void SetStageTypeAzitUI() { SetStageUI(false, true); }
	public void SetStageTypeTestTowerUI() { SetStageUI(false, false); }
	public void SetStageTypeRubyDungeonUI() { SetStageUI(true, false); }

	// The potions (with the gold they cost) and the DPS record.
	void SetStageUI(bool _isPotion, bool _isDPS)
	{
		for (int i = 0; i < m_StagePotionBtn.Length; ++i)
		{
			m_StagePotionBtn[i].gameObject.SetActive(_isPotion);
		}
		m_CurGoldLabel.gameObject.SetActive(_isPotion);
		m_PotionUseGoldLabel.gameObject.SetActive(_isPotion);
		m_CurDPSLabel.gameObject.SetActive(_isDPS);
	}

	// The princess's skills of the dress (my group's, or the enemy's).
	public void InitAllyPrincessSkill(MaterialMixTable _DressItem, int _Group)
	{
		if (_Group == 0)
			ShowPrincessSkill(m_AllyPrincessSkillIcon, _DressItem);
	}

	public void InitEnemyPrincessSkill(MaterialMixTable _DressItem)
	{
		ShowPrincessSkill(m_EnemyPrincessSkillIcon, _DressItem);
	}

	void ShowPrincessSkill(UISprite[] _Icons, MaterialMixTable _DressItem)
	{
		// A null dress hides every icon. Otherwise icon i shows skill i of the dress's list and is
		// hidden when the table has no such skill, so the list needs at least as many entries as
		// there are icons.
		for (int i = 0; i < _Icons.Length; ++i)
		{
			PrincessSkillTable pPST = _DressItem == null ? null : Main.m_GameTableManager.Find_PST_Table(_DressItem.m_PrincessSkillList[i]);
			_Icons[i].gameObject.SetActive(pPST != null);
			if (pPST != null)
				_Icons[i].spriteName = pPST.m_SkillIconFileName;
		}
	}

	// Only my own group (indexes 0-3) has buttons and state windows.
	public void LinkAllySkillBtn(Heron _Heron, int _Index)
	{
		// Indexes past the array are dropped, so callers may pass any hero index of the group.
		if (_Index < m_AllySkillBtn.Length)
			LinkSkillBtn(m_AllySkillBtn, m_AllySkillHeron, _Heron, _Index);
	}

	public void LinkAllyStateWindow(Heron _Heron, int _Index)
	{
		if (_Index < m_AllyStateWindow.Length)
			m_AllyStateWindow[_Index].Init(_Heron, InGameCharStatOpenType.Stage);
	}

	public void LinkEnemySkillBtn(Heron _Heron, int _Index)
	{
		if (_Index < m_EnemySkillBtn.Length)
			LinkSkillBtn(m_EnemySkillBtn, m_EnemySkillHeron, _Heron, _Index);
	}

	public void LinkEnemyStateWindow(Heron _Heron, int _Index)
	{
		if (_Index < m_EnemyStateWindow.Length)
			m_EnemyStateWindow[_Index].Init(_Heron, InGameCharStatOpenType.Stage);
	}

	void LinkSkillBtn(InGameSkillBtn[] _Btns, Heron[] _Herons, Heron _Heron, int _Index)
	{
		_Herons[_Index] = _Heron;
		// A hero has a skill when slot 3 of its skill indexes is set. A null hero, or one without
		// a skill, hides the button but is still stored.
		bool isSkill = _Heron != null && _Heron.m_pCharInvenData.pCHT.m_SkillIndexs[3] != -1;
		_Btns[_Index].gameObject.SetActive(isSkill);
		if (isSkill)
			_Btns[_Index].m_BossImageSprite.spriteName = _Heron.m_pCharInvenData.pCHT.m_FaceSpriteName;
	}

	void Update()
	{
		if (!m_isVisible)
			return;

		for (int i = 0; i < TablePACKAGE.BT_GROUP_CHAR_COUNT; ++i)
		{
			if (m_AllySkillHeron[i] != null)
				m_AllySkillHeron[i].m_isAutoSkill = m_SkillAutoToggle[i].value;
			UpdateSkillBtn(m_AllySkillBtn[i], m_AllySkillHeron[i]);
			UpdateSkillBtn(m_EnemySkillBtn[i], m_EnemySkillHeron[i]);
		}
	}

	// The gauge fills with the group's MP up to what the skill needs.
	void UpdateSkillBtn(InGameSkillBtn _Btn, Heron _Heron)
	{
		// A hidden button, such as one for a hero without a skill, is not refreshed.
		if (_Heron == null || !_Btn.gameObject.activeSelf)
			return;

		// MP is kept per group, so every hero of one group reads the same MP slot.
		int iSlot = _Heron.m_isAlly ? TablePACKAGE.BT_MY_MP_START + _Heron.m_iGroup : TablePACKAGE.BT_ENEMY_MP_START + _Heron.m_iGroup;
		float fNeedMP = _Heron.m_CharStateValue.m_CurSkillNeedMP;
		// For example, 30 MP against a need of 120 fills a quarter; the clamp caps the gauge at
		// full, and a need of zero or less shows full.
		_Btn.m_SkillRestoreGauge.value = fNeedMP > 0f ? Mathf.Clamp((float)Main.m_BattleManager.m_BattleMPManager.m_CurMP[iSlot] / fNeedMP, 0f, 1f) : 1f;
		// The ready effect needs a living hero and the group to pass BattleMPManager's MP check.
		_Btn.m_SkillEnableEffectObj.gameObject.SetActive(!_Heron.isDie() && Main.m_BattleManager.m_BattleMPManager.isMpEnough(_Heron.m_isAlly, _Heron.m_iGroup, fNeedMP));
	}

	void ClickSkillBtn0() { ReserveSkill(0); }
	void ClickSkillBtn1() { ReserveSkill(1); }
	void ClickSkillBtn2() { ReserveSkill(2); }
	void ClickSkillBtn3() { ReserveSkill(3); }

	// The hero uses its skill at its next attack, if the MP allows.
	void ReserveSkill(int _Index)
	{
		// Only the flag is set; a slot with no linked hero ignores the click.
		if (m_AllySkillHeron[_Index] != null)
			m_AllySkillHeron[_Index].m_isSkillReserve = true;
	}

	void ClickBoostBtn()
	{
		// Toggles between 1 and 2, and any other value goes back to 1. Time.timeScale speeds up
		// the whole game, including scaled timers such as WaitForSeconds.
		m_CurBoostTimeScale = m_CurBoostTimeScale == 1f ? 2f : 1f;
		Time.timeScale = m_CurBoostTimeScale;
		m_BoostLabel.text = string.Format("x{0}", m_CurBoostTimeScale);
	}

	void ClickPauseBtn()
	{
		Main.m_PauseWindow.OpenWindow();
	}

	// The gold left after the potions used in this battle.
	public void UpdatePotionBtns()
	{
		int iUsePrice = Main.m_BattleManager.m_ClientStageStartInfo.m_UsePotionPrice;
		// The stored gold is not lowered here, only the label: 5,000 gold with 300 used shows
		// 4,700 and -300 until the server reply sets the gold.
		m_CurGoldLabel.text = string.Format("{0:N0}", Main.m_UserData.m_GoldController.m_iValue - iUsePrice);
		m_PotionUseGoldLabel.text = string.Format("-{0:N0}", iUsePrice);
	}

	// Pays the gold of the potions used in the battle.
	public IEnumerator REQ_usejewelheal()
	{
		// Waits in 0.1 second steps while another request is in flight, because the shared layer
		// holds only one WWW at a time.
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}

		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "usejewelheal");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("UsePotionPrice", Main.m_BattleManager.m_ClientStageStartInfo.m_UsePotionPrice.ToString());

		// The whole dictionary is encrypted into a single data field.
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();

		if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
		}
	}

	// Row: `Gold (the gold left)
	public string RES_usejewelheal(string _Result, string _Text)
	{
		switch (_Result)
		{
			case "0":
				// Result 0 opens a plain notice with empty text.
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				break;
			case "1":
				string[] pRows = _Text.Split('&');
				// Rows are separated by '&', and the piece after the last '&' is not parsed. For
				// example, `4700& gives one row whose second field, 4700, becomes the gold, and
				// the potion price goes back to 0. long.Parse throws if that field is not a
				// number.
				for (int i = 0; i < pRows.Length - 1; i++)
				{
					string[] pRow = pRows[i].Split('`');
					Main.m_UserData.m_GoldController.SetValue(long.Parse(pRow[1]));
					Main.m_BattleManager.m_ClientStageStartInfo.m_UsePotionPrice = 0;
				}
				break;
		}
		// Any result other than 0 or 1 is returned unchanged, and nothing is done.
		return _Result;
	}
}
