/*
 * Shows one message box at a time: Add_Message queues a type and text, and each box brings up the
 * next waiting one when it closes. OK closes the box and then runs the action for its type,
 * reading the public fields the caller filled before queuing it; Cancel only closes. Whether
 * Cancel is offered depends on the type. InitGUI has to run before the first message, because
 * showing a box uses the panel, label and cancel button it looks up.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Message boxes: a notice closed by OK, or a confirm whose OK runs what its caller prepared.
/// </summary>
public class MessageBoxManager : MonoBehaviour
{
	// What the callers prepare for a confirm's OK.
	public string m_BanChatUserID;
	public string m_DeleteFriendUserID;
	public string m_OutMemberUserID;
	public FriendData m_ChangeNewMasterInfo;
	public FriendData m_ChangeNewCoMasterInfo;
	public CharInvenData m_ChangePassiveTargetChar;
	public CharInvenData m_UpgradePassiveTargetChar;
	internal CharCardInfoSlot m_PassiveResetCharCardInfoSlot;	// the slots: set by the slot that asks, no object is linked beforehand
	internal FarmSlot m_DeleteFarmSlot;
	public StageStateTable m_EnterSST;
	public int m_RuneSlotUnlockIndex;
	public RuneTable m_SettingRuneTable;
	public SpecialWeaponTable m_SettingSpecialWeaponTable;
	internal RuneExplainSlot m_pRemoveRuneExplainSlot;
	internal WeaponExplainSlot m_pRemoveSepcialWeaponExplainSlot;
	public ObscuredInt m_iBFNeedBlackFeatherCnt;
	public int m_iBFTargetUniqueIndex;

	/// <summary>
	/// Found once by InitGUI through fixed IDs; null until then.
	/// </summary>
	NGUI_MyPanelManager m_MainPanel;
	UILabel m_MessageLabel;
	GameObject m_CancelBtnObj;
	bool m_InitGUI = false;

	/// <summary>
	/// True from showing a box until it closes; while true, new messages only wait in the queue.
	/// </summary>
	public bool m_isVisible = false;
	GameMessageType m_CurType;
	/// <summary>
	/// Boxes waiting their turn, oldest first, each with its type and text.
	/// </summary>
	Queue<KeyValuePair<GameMessageType, string>> m_WaitMessages = new Queue<KeyValuePair<GameMessageType, string>>();

	public void InitGUI()
	{
		// Later calls do nothing, so the button events are bound only once.
		if (m_InitGUI)
			return;

		m_InitGUI = true;

		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(97000);
		m_MessageLabel = NGUI_IDManager.FindInID<UILabel>(97001);
		NGUI_IDManager.SetButtonEvent(97002, gameObject, "ClickOK");
		NGUI_IDManager.SetButtonEvent(97003, gameObject, "ClickCancel");
		// Kept so each box can show or hide Cancel by its type.
		m_CancelBtnObj = NGUI_IDManager.FindInID<Transform>(97003).gameObject;
	}

	// A box that comes while one is open waits until the open one closes.
	public void Add_Message(GameMessageType _Type, string _Message)
	{
		// The message always goes into the queue first, so when nothing is open ShowNextMessage
		// dequeues it again right away.
		m_WaitMessages.Enqueue(new KeyValuePair<GameMessageType, string>(_Type, _Message));
		if (!m_isVisible)
		{
			ShowNextMessage();
		}
	}

	void ShowNextMessage()
	{
		// With nothing waiting, the panel stays dismissed and m_isVisible stays false.
		if (m_WaitMessages.Count <= 0)
			return;

		KeyValuePair<GameMessageType, string> pMessage = m_WaitMessages.Dequeue();
		m_CurType = pMessage.Key;
		m_MessageLabel.text = pMessage.Value;
		// Notices that OK only closes, and the ones that quit the app, get no Cancel button.
		m_CancelBtnObj.SetActive(isConfirm(m_CurType));
		m_MainPanel.BringIn();
		m_isVisible = true;
		print("[MessageBox] " + pMessage.Value);
	}

	bool isConfirm(GameMessageType _Type)
	{
		// Every type except these four is a confirm, so a type added to GameMessageType gets a
		// Cancel button unless it is listed here.
		return _Type != GameMessageType.NorMessage && _Type != GameMessageType.ExitApp
			&& _Type != GameMessageType.ExitGame && _Type != GameMessageType.UpdateApp;
	}

	void CloseMessage()
	{
		m_MainPanel.Dismiss();
		m_isVisible = false;
		// Closing pulls in the next queued box at once, so queued messages show back to back.
		ShowNextMessage();
	}

	void ClickOK()
	{
		// The type is saved first because CloseMessage may show the next box, which overwrites
		// m_CurType.
		GameMessageType eType = m_CurType;
		CloseMessage();
		// The action runs after the next box, if any, is already showing, so a box the action
		// itself queues waits behind the ones already queued.
		RunMessageAction(eType);
	}

	void ClickCancel()
	{
		CloseMessage();
	}

	// What OK does for each type.
	void RunMessageAction(GameMessageType _Type)
	{
		// The parameter fields are read now, at OK time, so the value a field holds when OK is
		// clicked is the one used, not the value it held when the box was queued.
		switch (_Type)
		{
		// A plain notice: OK only closes it.
		case GameMessageType.NorMessage:
			break;
		case GameMessageType.ExitGame:
		case GameMessageType.ExitApp:
		case GameMessageType.UpdateApp:
			// Update and exit notices have no Cancel, so OK always ends the app.
			Application.Quit();
			break;
		case GameMessageType.LogBridgeAttackCntReset:
			// Each request coroutine is started on the window that owns it, so it runs on that
			// window's object rather than on this one.
			Main.m_LogbridgeWindow.StartCoroutine(Main.m_LogbridgeWindow.REQ_resetlogbridgeattackcnt());
			break;
		case GameMessageType.DeleteFriend:
			Main.m_FriendManager.StartCoroutine(Main.m_FriendManager.REQ_RemoveFriend(m_DeleteFriendUserID));
			break;
		case GameMessageType.DeleteMember:
			Main.m_Clan_Member_Window.StartCoroutine(Main.m_Clan_Member_Window.REQ_removeclanmember(m_OutMemberUserID));
			break;
		case GameMessageType.EnterStage:
			Main.m_StageListWindow.ClickEnterStage(m_EnterSST);
			break;
		case GameMessageType.EnterRaid:
			Main.m_DefenseTownWindow.ClickEnterBattle();
			break;
		case GameMessageType.LeaveClan:
			Main.m_Clan_MyClanInfo_Window.StartCoroutine(Main.m_Clan_MyClanInfo_Window.REQ_leaveclan());
			break;
		case GameMessageType.PvPAttackReset:
			Main.m_PvPWindow.StartCoroutine(Main.m_PvPWindow.REQ_resetpvpattacktime());
			break;
		case GameMessageType.BanChat:
			Main.m_ChatWindow.StartCoroutine(Main.m_ChatWindow.REQ_banchat(m_BanChatUserID));
			break;
		case GameMessageType.EnterInfinityDungeon:
			Main.m_InfinityDungeonWindow.StartCoroutine(Main.m_InfinityDungeonWindow.REQ_StartInfinityDungeon());
			break;
		case GameMessageType.EnterDayDungeon:
			Main.m_DayDungeonWindow.EnterStage();
			break;
		case GameMessageType.ExpandINN:
			Main.m_INNWindowManager.StartCoroutine(Main.m_INNWindowManager.REQ_ExpandInn());
			break;
		case GameMessageType.DeleteFarmSlot:
			Main.m_FarmWindow.ClickCancelPlantBtn(m_DeleteFarmSlot);
			break;
		case GameMessageType.GoFaceBook:
			Application.OpenURL("https://www.facebook.com/examplegame");
			break;
		case GameMessageType.SettingRune:
			Main.m_RuneSettingWindow.ClickRuneSettingBtn(m_SettingRuneTable);
			break;
		case GameMessageType.RemoveRune:
			// The caller must set the slot before queuing; its table and slot index are read only
			// here.
			Main.m_RuneSettingWindow.ClickRuneRemoveBtn(m_pRemoveRuneExplainSlot.m_pRuneTable, m_pRemoveRuneExplainSlot.m_iSlotIndex);
			break;
		case GameMessageType.UnlockRuneSlot:
			Main.m_RuneSettingWindow.ClickRuneSlotUnLockBtn(m_RuneSlotUnlockIndex);
			break;
		case GameMessageType.ChangeClanMaster:
			Main.m_Clan_Member_Window.StartCoroutine(Main.m_Clan_Member_Window.REQ_ChangeClanMaster(m_ChangeNewMasterInfo));
			break;
		case GameMessageType.SettingSpecialWeapon:
			Main.m_SpecialWeaponSettingWindow.ClickSpecialWeaponSettingBtn(m_SettingSpecialWeaponTable);
			break;
		case GameMessageType.RemoveSpecialWeapon:
			Main.m_SpecialWeaponSettingWindow.ClickSpecialWeaponRemoveBtn(m_pRemoveSepcialWeaponExplainSlot.m_pSpecialWeaponTable);
			break;
		case GameMessageType.ResetRaid:
			Main.m_DefenseTownWindow.StartCoroutine(Main.m_DefenseTownWindow.REQ_resetraid());
			break;
		case GameMessageType.BlackFeatherLevelUp:
			// The target hero's unique index and the feather count both come from fields the
			// caller fills.
			Main.m_CharEnchantWindow.StartCoroutine(Main.m_CharEnchantWindow.REQ_EnchantCharBlackFeather(m_iBFTargetUniqueIndex, m_iBFNeedBlackFeatherCnt));
			break;
		case GameMessageType.EnchantWeapon:
			Main.m_EnchantWeaponWindow.StartCoroutine(Main.m_EnchantWeaponWindow.REQ_EnchantWeapon());
			break;
		case GameMessageType.EnchantRune:
			Main.m_EnchantRuneWindow.StartCoroutine(Main.m_EnchantRuneWindow.REQ_EnchantRune());
			break;
		case GameMessageType.ServerBanChat:
			Main.m_ServerChatting_Window.StartCoroutine(Main.m_ServerChatting_Window.REQ_banchat(m_BanChatUserID));
			break;
		case GameMessageType.EnterTestTower:
			Main.m_TestTowerWindow.StartCoroutine(Main.m_TestTowerWindow.REQ_starttesttower());
			break;
		case GameMessageType.EliteDungeonReset:
			Main.m_DeckWindowManager.StartCoroutine(Main.m_DeckWindowManager.REQ_resetelitedungeon());
			break;
		case GameMessageType.ResetPassive:
			// The slot that asked for the reset receives the confirmation through its own handler.
			m_PassiveResetCharCardInfoSlot.ClickPassiveResetOKMessageBtn();
			break;
		case GameMessageType.RubyUpGradeChar:
			Main.m_CharUpGradeWindow.ClickRubyEnchantBtn2();
			break;
		case GameMessageType.EnchantOptionChar:
			Main.m_EnchantOptionWindow.ClickRubyEnchantBtn2();
			break;
		case GameMessageType.EnchantLevelChar:
			Main.m_EnchantCharWindow.ClickRubyEnchantBtn2();
			break;
		case GameMessageType.ResetRubyPassive:
			m_PassiveResetCharCardInfoSlot.ClickPassiveRubyResetOKMessageBtn();
			break;
		case GameMessageType.ChangeClanCoMaster:
			Main.m_Clan_Member_Window.StartCoroutine(Main.m_Clan_Member_Window.REQ_ChangeClanCoMaster(m_ChangeNewCoMasterInfo));
			break;
		case GameMessageType.AddGuildBossTryCnt:
			Main.m_GuildBossWindow.StartCoroutine(Main.m_GuildBossWindow.REQ_addguildbosstrycnt());
			break;
		case GameMessageType.EnterMaxDPSBattle:
			Main.m_MaxDPSBattleWindow.StartCoroutine(Main.m_MaxDPSBattleWindow.REQ_StartMaxDPSBattleDungeon());
			break;
		case GameMessageType.EnterAvgDPSBattle:
			Main.m_AvgDPSBattleWindow.StartCoroutine(Main.m_AvgDPSBattleWindow.REQ_StartAvgDPSBattleDungeon());
			break;
		case GameMessageType.ChangePassive:
			Main.m_INNWindowManager.StartCoroutine(Main.m_INNWindowManager.REQ_changepassive(m_ChangePassiveTargetChar));
			break;
		case GameMessageType.PassiveLevelUp:
			Main.m_INNWindowManager.StartCoroutine(Main.m_INNWindowManager.REQ_passiveupgrade(m_UpgradePassiveTargetChar));
			break;
		case GameMessageType.EnterWorldBoss:
			Main.m_WorldBossWindow.StartCoroutine(Main.m_WorldBossWindow.REQ_StartWorldBoss());
			break;
		}
	}
}
