/*
 * Builds the game when the scene loads. Awake makes one inactive object per manager or window,
 * stores each in a static field, and then activates them all, so their own Awake code runs only
 * after every static field is set. It then reads the server settings, runs each window's InitGUI
 * and gathers the widgets each one created under its main panel, and last rearranges scene widgets
 * between windows and rebinds a few buttons. A callback set on GameObject.prefabJoins binds each
 * slot's buttons and nests its widgets, both driven by tables keyed by slot type. Start hands
 * control to the lobby.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// The start: the scene's one object. Creates every manager and window, reads the settings, builds the GUI and starts the lobby.
/// </summary>
public class Main : MonoBehaviour
{
	/// <summary>
	/// Each manager or window field holds one object made by Create in Awake, and other classes
	/// reach them through these, as InGameCharStat does with m_UserData and m_CharacterManager.
	/// </summary>
	public static AchievementListWindow	m_AchievementListWindow;
	public static AntiMacroWindow	m_AntiMacroWindow;
	public static ArenaWindow	m_ArenaWindow;
	public static ArrowManager	m_ArrowManager;
	public static AutoWindow	m_AutoWindow;
	public static AvgDPSBattleResultWindow	m_AvgDPSBattleResultWindow;
	public static AvgDPSBattleWindow	m_AvgDPSBattleWindow;
	public static AzitInfoWindow	m_AzitInfoWindow;
	public static AzitMapWindow	m_AzitMapWindow;
	public static AzitResultWindow	m_AzitResultWindow;
	public static BattleManager	m_BattleManager;
	public static BattleMapManager	m_BattleMapManager;
	public static CardGameWindow	m_CardGameWindow;
	public static ChangeClanNoticeWindow	m_ChangeClanNoticeWindow;
	public static ChangeFriendMessageWindow	m_ChangeFriendMessageWindow;
	public static ChangeNickName	m_ChangeNickName;
	public static ChangePvPMessageWindow	m_ChangePvPMessageWindow;
	public static CharCard	m_CharCard;
	public static CharCardWindow	m_CharCardWindow;
	public static CharDefaultGradeUpWindow	m_CharDefaultGradeUpWindow;
	public static CharEnchantWindow	m_CharEnchantWindow;
	public static CharListWindow	m_CharListWindow;
	public static CharNoticeWindow	m_CharNoticeWindow;
	public static CharTalkManager	m_CharTalkManager;
	public static CharUpGradeWindow	m_CharUpGradeWindow;
	public static CharacterManager	m_CharacterManager;
	public static ChatWindow	m_ChatWindow;
	public static ClanMessageWindow	m_ClanMessageWindow;
	public static ClanWindow	m_ClanWindow;
	public static Clan_ClanChatting_Window	m_Clan_ClanChatting_Window;
	public static Clan_ClanList_Window	m_Clan_ClanList_Window;
	public static Clan_ClanMaster_Window	m_Clan_ClanMaster_Window;
	public static Clan_CreateClan_Window	m_Clan_CreateClan_Window;
	public static Clan_Member_Window	m_Clan_Member_Window;
	public static Clan_MyClanInfo_Window	m_Clan_MyClanInfo_Window;
	public static CollectionWindow	m_CollectionWindow;
	public static CommonRewardWindow	m_CommonRewardWindow;
	public static CreateNickName	m_CreateNickName;
	public static DamageNumManager	m_DamageNumManager;
	public static DayDungeonResultWindow	m_DayDungeonResultWindow;
	public static DayDungeonWindow	m_DayDungeonWindow;
	public static DayRawardWindow	m_DayRawardWindow;
	public static DeckMessageWindow	m_DeckMessageWindow;
	public static DeckNoticeWindow	m_DeckNoticeWindow;
	public static DeckWindowManager	m_DeckWindowManager;
	public static DefenseTownWindow	m_DefenseTownWindow;
	public static DressMakingWindow	m_DressMakingWindow;
	public static EnchantCharWindow	m_EnchantCharWindow;
	public static EnchantOptionWindow	m_EnchantOptionWindow;
	public static EnchantRuneWindow	m_EnchantRuneWindow;
	public static EnchantWeaponWindow	m_EnchantWeaponWindow;
	public static EquipAlbumInfoWindow	m_EquipAlbumInfoWindow;
	public static EquipListWindow	m_EquipListWindow;
	public static EquipMakingPopUpWindow	m_EquipMakingPopUpWindow;
	public static EquipMakingWindow	m_EquipMakingWindow;
	public static EquipSlotWindow	m_EquipSlotWindow;
	public static EquipWindow	m_EquipWindow;
	public static EventCodeWindow	m_EventCodeWindow;
	public static ExtractRuneWindow	m_ExtractRuneWindow;
	public static ExtractWeaponWindow	m_ExtractWeaponWindow;
	public static FarmDropItemManager	m_FarmDropItemManager;
	public static FarmWindow	m_FarmWindow;
	public static FileIO	m_FileIO;
	public static FriendListWindow	m_FriendListWindow;
	public static FriendManager	m_FriendManager;
	public static GameTableManager	m_GameTableManager;
	public static GuildBossResultWindow	m_GuildBossResultWindow;
	public static GuildBossWindow	m_GuildBossWindow;
	public static GuildShopWindow	m_GuildShopWindow;
	public static INNWindowManager	m_INNWindowManager;
	public static ImmersiveModeEnabler	m_ImmersiveModeEnabler;
	public static InAppPurchaser	m_InAppPurchaser;
	public static InfinityDungeonResultWindow	m_InfinityDungeonResultWindow;
	public static InfinityDungeonWindow	m_InfinityDungeonWindow;
	public static KriptoniteMiningManager	m_KriptoniteMiningManager;
	/// <summary>
	/// This, m_MustUpdate and m_ServerTime are plain values that Awake leaves at their defaults;
	/// every other static field here is filled by Create.
	/// </summary>
	public static System.DateTime	m_LastCheckTime;
	public static LevelBonusWindow	m_LevelBonusWindow;
	public static Lobby	m_Lobby;
	public static LobbyBGWindow	m_LobbyBGWindow;
	public static LobbyWindowManager	m_LobbyWindowManager;
	public static LogBridgeManager	m_LogBridgeManager;
	public static LogbridgeResultWindow	m_LogbridgeResultWindow;
	public static LogbridgeSimpleRankingWindow	m_LogbridgeSimpleRankingWindow;
	public static LogbridgeWindow	m_LogbridgeWindow;
	public static LoginWindow	m_LoginWindow;
	public static MailBoxWindow	m_MailBoxWindow;
	public static MailMessageWindow	m_MailMessageWindow;
	public static MakingWindow	m_MakingWindow;
	public static MaterialInvenWindow	m_MaterialInvenWindow;
	public static MaterialItemManager	m_MaterialItemManager;
	public static MaxDPSBattleResultWindow	m_MaxDPSBattleResultWindow;
	public static MaxDPSBattleWindow	m_MaxDPSBattleWindow;
	public static MessageBoxManager	m_MessageBoxManager;
	public static bool	m_MustUpdate;
	public static NormalChatting_Window	m_NormalChatting_Window;
	public static OptionWindow	m_OptionWindow;
	public static OtherFriendListWindow	m_OtherFriendListWindow;
	public static OtherFriendManager	m_OtherFriendManager;
	public static PHPServer5WinBattle	m_PHPServer5WinBattle;
	public static PHPServerBattle	m_PHPServerBattle;
	public static PHPServerLayer	m_PHPServerLayer;
	public static PVPManager	m_PVPManager;
	public static PWChestPlayWindow	m_PWChestPlayWindow;
	public static PasswordChestWindowManager	m_PasswordChestWindowManager;
	public static PauseWindow	m_PauseWindow;
	public static PetExpRuneWindow	m_PetExpRuneWindow;
	public static PetWindow	m_PetWindow;
	public static PrivateAzitInfoWindow	m_PrivateAzitInfoWindow;
	public static PrivateAzitMapWindow	m_PrivateAzitMapWindow;
	public static PrivateAzitResultWindow	m_PrivateAzitResultWindow;
	public static PvPResultWindow	m_PvPResultWindow;
	public static PvPWindow	m_PvPWindow;
	public static QuestWindow	m_QuestWindow;
	public static RaidFriendListWindow	m_RaidFriendListWindow;
	public static RaidResultWindow	m_RaidResultWindow;
	public static RealtimeChatting_Window	m_RealtimeChatting_Window;
	public static RefiningResultWindow	m_RefiningResultWindow;
	public static RefiningWindow	m_RefiningWindow;
	public static RewardTextManager	m_RewardTextManager;
	public static RubyDungeonResultWindow	m_RubyDungeonResultWindow;
	public static RubyDungeonWindow	m_RubyDungeonWindow;
	public static RuneMakeWindow	m_RuneMakeWindow;
	public static RuneResultWindow	m_RuneResultWindow;
	public static RuneSettingWindow	m_RuneSettingWindow;
	public static SFXManager	m_SFXManager;
	public static ScoreWindow	m_ScoreWindow;
	public static SearchFriendListWindow	m_SearchFriendListWindow;
	public static SeedListWindow	m_SeedListWindow;
	public static SelectLanguage	m_SelectLanguage;
	public static SellCharWindow	m_SellCharWindow;
	public static SellMaterialWindow	m_SellMaterialWindow;
	public static SellSummonStoneWindow	m_SellSummonStoneWindow;
	public static Server5WinBattleInfoWindow	m_Server5WinBattleInfoWindow;
	public static Server5WinBattleMapWindow	m_Server5WinBattleMapWindow;
	public static Server5WinBattleResultWindow	m_Server5WinBattleResultWindow;
	public static ServerBattleInfoWindow	m_ServerBattleInfoWindow;
	public static ServerBattleMapWindow	m_ServerBattleMapWindow;
	public static ServerBattleResultWindow	m_ServerBattleResultWindow;
	public static ServerChatting_Window	m_ServerChatting_Window;
	public static double	m_ServerTime;
	public static ShopWindow	m_ShopWindow;
	public static SkillLevelUpWindow	m_SkillLevelUpWindow;
	public static SkyManager	m_SkyManager;
	public static SotangResultWindow	m_SotangResultWindow;
	public static SotangWindow	m_SotangWindow;
	public static SpecialSummonWindow	m_SpecialSummonWindow;
	public static SpecialWeaponSettingWindow	m_SpecialWeaponSettingWindow;
	public static Stage	m_Stage;
	public static StageListWindow	m_StageListWindow;
	public static StageResultWindow	m_StageResultWindow;
	public static StageWindowManager	m_StageWindowManager;
	public static StoreHouseWindow	m_StoreHouseWindow;
	public static StoryQuestLobbyWindow	m_StoryQuestLobbyWindow;
	public static StoryQuestWindow	m_StoryQuestWindow;
	public static SummonAllResultWindow	m_SummonAllResultWindow;
	public static SummonManager	m_SummonManager;
	public static SummonWindowManager	m_SummonWindowManager;
	public static SummoningWindowManager	m_SummoningWindowManager;
	public static TalkWindowManager	m_TalkWindowManager;
	public static TestTowerResultWindow	m_TestTowerResultWindow;
	public static TestTowerRevivalWindow	m_TestTowerRevivalWindow;
	public static TestTowerWindow	m_TestTowerWindow;
	public static TicketMakerWindow	m_TicketMakerWindow;
	public static TicketMiningManager	m_TicketMiningManager;
	public static UDIDLoginWindow	m_UDIDLoginWindow;
	public static UsePotionWindow	m_UsePotionWindow;
	public static UserData	m_UserData;
	public static WorldBossResultWindow	m_WorldBossResultWindow;
	public static WorldBossWindow	m_WorldBossWindow;
	public static WorldMapWindow	m_WorldMapWindow;
	public static GoogleAnalyticsV3	m_googleAnalytics;

	/// <summary>
	/// Every object Create made, in call order. Awake activates them in this order and InitWindows
	/// runs their InitGUI in it, which decides which window is first to ask for a widget and so
	/// whose panel gets it.
	/// </summary>
	List<MonoBehaviour> m_Managers = new List<MonoBehaviour>();

	/// <summary>
	/// Makes a root object named after the type, adds one T to it and records it in m_Managers.
	/// </summary>
	T Create<T>() where T : MonoBehaviour
	{
		GameObject obj = new GameObject(typeof(T).Name);
		// Left inactive so T's Awake and OnEnable wait for the activation loop in Awake; by then
		// every static field is set and a manager can reach any other through them.
		obj.SetActive(false);
		T manager = obj.AddComponent<T>();
		m_Managers.Add(manager);
		return manager;
	}

	// The buttons the slots' prefabs join to their methods, those the slots' code hides or turns off: a button field (or a button
	// in the widget of a field, field/name), method, ...
	static readonly Dictionary<Type, string[]> m_SlotButtons = new Dictionary<Type, string[]> {
		{ typeof(AchievementListSlot), new string[] { "m_RewardBtn", "ClickRewardBtn" } },
		{ typeof(CharCardInfoSlot), new string[] { "m_EnchantBtn", "ClickEnchantBtn", "m_UpGradeBtn", "ClickUpgradeBtn", "m_DefaultGradeUpBtn", "ClickDefaultGradeUpBtn",
			"m_BlackFeatherLevelUpBtn", "ClickEnchantBlackFeatherBtn", "m_PassiveOpenBtnObj", "ClickPassiveOpen", "m_PassiveResetBtnObj", "ClickResetPassiveBtn",
			"m_EnchantOptionBtn", "ClickEnchantOptionBtn", "m_LockToggle", "ClickLockBtn", "m_SkillLevelUpSlot_10/m_Btn", "ClickSkillLevelUp10", "m_SkillLevelUpSlot_1/m_Btn", "ClickSkillLevelUp1",
			"m_ButtonRoot/ChangePassiveBtn", "ClickChangePassiveBtn", "m_ButtonRoot/PassiveLevelUpBtn", "ClickPassiveLevelUpBtn", "m_ButtonRoot/EnchantLevelBtn", "ClickEnchantLevelBtn",
			"m_ButtonRoot/RuneSettingBtn", "ClickRuneSettingBtn", "m_ButtonRoot/SetSpecialWeaponBtn", "ClickSetSpecialWeaponBtn", "m_ButtonRoot/GoStoreHouseBtn", "ClickGoStoreHouseBtn",
			"m_ButtonRoot/GoInnBtn", "ClickGoInnBtn", "m_Root/CharNoticeBtn", "ClickCharNoticeBtn" } },
		{ typeof(FarmSlot), new string[] { "m_CompleteBtnObj", "ClickCompleteBtn", "m_SetPlantBtnObj", "ClickSetPlantBtn", "m_InfoPanelObj/CancelBtn", "CancelBtn" } },
		{ typeof(FriendListSlot), new string[] { "m_FriendOutObjRoot", "ClickAbandonBtn", "m_MessageEditObjRoot", "ClickMessageEdit" } },
		{ typeof(ClanMemberListSlot), new string[] { "OutMemberBtn", "ClickOutMemberBtn", "ChangeMasterBtn", "ClickChangeMasterBtn", "ChangeCoMasterBtn", "ClickChangeCoMasterBtn" } },
		{ typeof(ClanListSlot), new string[] { "m_JoinBtnRoot", "ClickRegClan" } },
		{ typeof(NewPVPCharSlot), new string[] { "m_EditBtnObj", "ClickMessageEdit", "m_ChangeBtn", "ClickBattleBtn" } },
		{ typeof(LogBridgeCharSlot), new string[] { "m_ChangeBtn", "ClickBattleBtn" } },
		{ typeof(ItemSlot), new string[] { "m_MITShorCutBtn", "ClickMITShortCut" } },
		{ typeof(SkillListSlot), new string[] { "m_UpgradeBtnObj", "ClickLevelUpBtn" } },
		{ typeof(RuneExplainSlot), new string[] { "m_BtnObj", "ClickCommonBtn", "m_UnLockObj", "ClickUnLockBtn",
			"m_RuneSlot/EnchantBtn", "ClickEnchantBtn", "m_RuneSlot/NoticeBtn", "ClickRuneNoticeBtn" } },
		{ typeof(WeaponExplainSlot), new string[] { "m_BtnObj", "ClickCommonBtn", "m_UnLockObj", "ClickUnLockBtn", "m_SpecialWeaponSlot/EnchantBtn", "ClickEnchantBtn",
			"m_SpecialWeaponSlot/ExtractBtn", "ClickExtractBtn", "m_SpecialWeaponSlot/NoticeBtn", "ClickWeaponNoticeBtn" } },
	};

	// Where one slot's prefab joins its methods otherwise, by the scene object or the list that holds the slot: a button (null: this
	// prefab has no button for the method, nor is it the slot's own touch), its method, ... Each replaces the slot's join of that method.
	static readonly Dictionary<string, string[]> m_PrefabButtons = new Dictionary<string, string[]> {
		{ "91038", new string[] { null, "ClickGoInnBtn" } },
		{ "11309", new string[] { null, "ClickGoStoreHouseBtn" } },
		{ "2206", new string[] { null, "ClickRequestFriendBtn", null, "ClickAddFriendBtn" } },
		{ "2406", new string[] { "m_FriendOutObjRoot", "ClickRequestFriendBtn", null, "ClickAbandonBtn", null, "ClickAddFriendBtn" } },
		{ "2302", new string[] { "m_FriendOutObjRoot", "ClickAddFriendBtn", null, "ClickAbandonBtn", null, "ClickRequestFriendBtn" } },
	};

	/// <summary>
	/// Binds a slot's buttons to its own methods by reflection. It uses the pairs for the slot's
	/// runtime type in m_SlotButtons, merging in the pairs of its m_PrefabButtons entry when the
	/// slot or its parent is named there. A type with no m_SlotButtons entry is left untouched.
	/// </summary>
	static void JoinSlotButtons(Component _Slot)
	{
		string[] joins;
		if (!m_SlotButtons.TryGetValue(_Slot.GetType(), out joins))
		{
			return;
		}
		string[] prefab;
		Transform list = _Slot.transform.parent;
		// The slot's own name is tried first and the parent's name only when that misses; a slot
		// with no parent can match only by its own name.
		if (m_PrefabButtons.TryGetValue(_Slot.name, out prefab) || (list != null && m_PrefabButtons.TryGetValue(list.name, out prefab)))
		{
			// The merge works on a copy, so the shared table entry stays as it is.
			List<string> pairs = new List<string>(joins);
			// Each override pair removes the pair already bound to the same method and is appended
			// at the end. Example, a FriendListSlot under a list named 2406: ClickRequestFriendBtn
			// is not present, so it is appended. ClickAbandonBtn is found at index 1, so entries 0
			// and 1 go and (null, ClickAbandonBtn) is appended. ClickAddFriendBtn is appended. The
			// result binds m_MessageEditObjRoot to ClickMessageEdit, m_FriendOutObjRoot to
			// ClickRequestFriendBtn, and two null buttons to the other two methods.
			for (int i = 0; i < prefab.Length; i += 2)
			{
				int iJoined = pairs.IndexOf(prefab[i + 1]);
				// Methods sit at odd indexes, so a hit is at least 1, IndexOf's -1 for a miss
				// fails the test, and iJoined - 1 is the button paired with the method.
				if (iJoined > 0)
				{
					pairs.RemoveRange(iJoined - 1, 2);
				}
				pairs.Add(prefab[i]);
				pairs.Add(prefab[i + 1]);
			}
			joins = pairs.ToArray();
		}
		// Pairs are read two at a time: a button path or null, then the method name.
		for (int i = 0; i < joins.Length; i += 2)
		{
			GameObject button;
			// A null button gets a new inactive child of the slot, named after the method, and the
			// method is bound to that object.
			if (joins[i] == null)
			{
				button = new GameObject(joins[i + 1]);
				button.SetActive(false);
				button.transform.parent = _Slot.transform;
			}
			else
			{
				// A path is a field name, optionally followed by '/' and a second name; any
				// further parts are ignored.
				string[] path = joins[i].Split('/');
				// GetField with only a name finds public fields, so the first name must be a
				// public field of the slot's runtime type.
				object held = _Slot.GetType().GetField(path[0]).GetValue(_Slot);
				// The second name is first tried as a public field of the held value's own type.
				FieldInfo inner = path.Length > 1 ? held.GetType().GetField(path[1]) : null;
				if (inner != null)
				{
					held = inner.GetValue(held);
				}
				button = WidgetObject(held);
				// When the second name is no such field, it names a new child made under the first
				// field's widget, and the method is bound to that child.
				if (path.Length > 1 && inner == null)
				{
					GameObject parent = button;
					button = new GameObject(path[1]);
					button.transform.parent = parent.transform;
				}
			}
			// EventDelegate.Set clears the button's onClick list and adds this one call, so any
			// binding the prefab already had on that button is replaced by the slot's method.
			EventDelegate.Set(button.GetComponent<UIButton>().onClick, new EventDelegate((MonoBehaviour)_Slot, joins[i + 1]));
		}
	}

	// Widgets a slot's prefab held inside a root that the slot shows and hides: the root, then what it holds ("*": the slot's other widgets).
	static readonly Dictionary<Type, string[][]> m_SlotRoots = new Dictionary<Type, string[][]> {
		{ typeof(LobbyCharSlot), new string[][] { new string[] { "TalkObj", "TalkBalloonSprite", "TalkLabel" } } },
		{ typeof(LobbyPrincessCostumInfo), new string[][] { new string[] { "TalkObj", "TalkBalloonSprite", "TalkLabel" } } },
		{ typeof(StageBuffSlot), new string[][] { new string[] { "m_Root", "m_BuffImageSprite", "m_LeftTimeLabel" } } },
		{ typeof(FarmSlot), new string[][] { new string[] { "m_InfoPanelObj", "m_ProgressBar", "m_PlantNameLabel", "m_PlantLeftTimeLabel", "m_RewardGoldCntLabel" } } },
		{ typeof(CharCardInfoSlot), new string[][] { new string[] { "m_Root", "*" }, new string[] { "m_ButtonRoot", "m_EnchantBtn", "m_UpGradeBtn", "m_EnchantOptionBtn",
			"m_DefaultGradeUpBtn", "m_BlackFeatherLevelUpBtn", "m_PassiveOpenBtnObj", "m_PassiveResetBtnObj", "m_LockToggle", "m_SkillLevelUpSlot_10", "m_SkillLevelUpSlot_1" } } },
		{ typeof(RuneExplainSlot), new string[][] { new string[] { "m_UnLockObj", "m_UnLockBtn_Label", "m_UnLockBtn_PriceTypeSprite", "m_UnLockBtn_PriceLabel", "m_UnlockBtnText" },
			new string[] { "m_BtnObj", "m_RuneBtnLabel", "m_RuneBtnLabel2" } } },
		{ typeof(ClanMemberListSlot), new string[][] { new string[] { "m_MenuBtnRoot", "OutMemberBtn", "ChangeMasterBtn", "ChangeCoMasterBtn" }, new string[] { "m_CharRoot", "m_FriendMasterCharSlot" },
			new string[] { "ChangeCoMasterBtn", "m_CoMasterBtnLabel" }, new string[] { "m_InfoRoot", "m_ClanJoinDayLabel", "m_BattleRatingLabel", "m_LastConnectDayLabel" },
			new string[] { "m_AzitBattleInfoRoot", "m_AzitBattlePointLabel", "m_AzitBattleWeekEndterCntLabel", "m_AzitBattleEnterCntLabel" },
			new string[] { "m_ServerBattleInfoRoot", "m_ServerBattlePointLabel", "m_ServerBattleWeekEndterCntLabel", "m_ServerBattleEnterCntLabel" },
			new string[] { "m_GuildBossBattleInfoRoot", "m_GuildBosPointLabel", "m_GuildBosWeekEndterCntLabel", "m_GuildBosEnterCntLabel" },
			new string[] { "m_RubyDungeonRoot", "m_RubyDungeonGibuPointLabel", "m_RubyDungeonGetRubyCntLabel" } } },
	};

	/// <summary>
	/// Moves a slot's widgets under the roots listed for its type in m_SlotRoots; types with no
	/// entry are left as they are. Entries run in table order, so for a CharCardInfoSlot everything
	/// first goes under m_Root. Then the listed buttons move from there under m_ButtonRoot, which
	/// already sits under m_Root.
	/// </summary>
	static void PlaceSlotWidgets(Component _Slot)
	{
		string[][] places;
		if (!m_SlotRoots.TryGetValue(_Slot.GetType(), out places))
		{
			return;
		}
		// A widget moved in one entry can be the root of a later one: ClanMemberListSlot's
		// ChangeCoMasterBtn first goes under m_MenuBtnRoot and then takes m_CoMasterBtnLabel under
		// itself.
		foreach (string[] place in places)
		{
			// When the root field holds an array, only its first widget is used.
			Transform root = SlotWidgets(_Slot, place[0])[0];
			List<Transform> held = new List<Transform>();
			for (int i = 1; i < place.Length; ++i)
			{
				if (place[i] != "*")
				{
					held.AddRange(SlotWidgets(_Slot, place[i]));
					continue;
				}
				// "*" takes the slot's direct children as they stand now, except widgets already
				// moved under a root by an earlier entry. It then drops the root so it is never
				// made its own child.
				for (int c = 0; c < _Slot.transform.childCount; ++c)
				{
					held.Add(_Slot.transform.GetChild(c));
				}
				held.Remove(root);
			}
			foreach (Transform widget in held)
			{
				// Setting Transform.parent keeps each widget's world position.
				widget.parent = root;
			}
		}
	}

	// The widget a slot's field holds, or each one its array holds.
	static List<Transform> SlotWidgets(Component _Slot, string _Field)
	{
		// A field holding an array yields one transform per element, in order; any other value
		// yields a single one. GetField with only a name sees public fields only.
		object held = _Slot.GetType().GetField(_Field).GetValue(_Slot);
		List<Transform> widgets = new List<Transform>();
		foreach (object one in held as Array ?? new object[] { held })
		{
			widgets.Add(WidgetObject(one).transform);
		}
		return widgets;
	}

	// The object of a field's value: a component's, or the GameObject itself.
	static GameObject WidgetObject(object _Held)
	{
		// Anything that is neither a component nor a GameObject, null included, gives null.
		return _Held is Component ? ((Component)_Held).gameObject : _Held as GameObject;
	}

	void Awake()
	{
		// Emptied so the list starts with the objects of this scene; InitWindows later reads it by
		// index ranges taken around each InitGUI.
		NGUI_IDManager.m_CreatedObjects.Clear();
		// Set before any manager is made. For each slot handed to it, the hook binds buttons first
		// and nests widgets second; a button's binding sits on its own object, so it survives the
		// later move.
		GameObject.prefabJoins = _Slot => { JoinSlotButtons(_Slot); PlaceSlotWidgets(_Slot); };
		// The order of these calls becomes the order of m_Managers, so it sets both the activation
		// order below and the InitGUI order in InitWindows.
		m_AchievementListWindow = Create<AchievementListWindow>();
		m_AntiMacroWindow = Create<AntiMacroWindow>();
		m_ArenaWindow = Create<ArenaWindow>();
		m_ArrowManager = Create<ArrowManager>();
		m_AutoWindow = Create<AutoWindow>();
		m_AvgDPSBattleResultWindow = Create<AvgDPSBattleResultWindow>();
		m_AvgDPSBattleWindow = Create<AvgDPSBattleWindow>();
		m_AzitInfoWindow = Create<AzitInfoWindow>();
		m_AzitMapWindow = Create<AzitMapWindow>();
		m_AzitResultWindow = Create<AzitResultWindow>();
		m_BattleManager = Create<BattleManager>();
		m_BattleMapManager = Create<BattleMapManager>();
		m_CardGameWindow = Create<CardGameWindow>();
		m_ChangeClanNoticeWindow = Create<ChangeClanNoticeWindow>();
		m_ChangeFriendMessageWindow = Create<ChangeFriendMessageWindow>();
		m_ChangeNickName = Create<ChangeNickName>();
		m_ChangePvPMessageWindow = Create<ChangePvPMessageWindow>();
		m_CharCard = Create<CharCard>();
		m_CharCardWindow = Create<CharCardWindow>();
		m_CharDefaultGradeUpWindow = Create<CharDefaultGradeUpWindow>();
		m_CharEnchantWindow = Create<CharEnchantWindow>();
		m_CharListWindow = Create<CharListWindow>();
		m_CharNoticeWindow = Create<CharNoticeWindow>();
		m_CharTalkManager = Create<CharTalkManager>();
		m_CharUpGradeWindow = Create<CharUpGradeWindow>();
		m_CharacterManager = Create<CharacterManager>();
		m_ChatWindow = Create<ChatWindow>();
		m_ClanMessageWindow = Create<ClanMessageWindow>();
		m_ClanWindow = Create<ClanWindow>();
		m_Clan_ClanChatting_Window = Create<Clan_ClanChatting_Window>();
		m_Clan_ClanList_Window = Create<Clan_ClanList_Window>();
		m_Clan_ClanMaster_Window = Create<Clan_ClanMaster_Window>();
		m_Clan_CreateClan_Window = Create<Clan_CreateClan_Window>();
		m_Clan_Member_Window = Create<Clan_Member_Window>();
		m_Clan_MyClanInfo_Window = Create<Clan_MyClanInfo_Window>();
		m_CollectionWindow = Create<CollectionWindow>();
		m_CommonRewardWindow = Create<CommonRewardWindow>();
		m_CreateNickName = Create<CreateNickName>();
		m_DamageNumManager = Create<DamageNumManager>();
		m_DayDungeonResultWindow = Create<DayDungeonResultWindow>();
		m_DayDungeonWindow = Create<DayDungeonWindow>();
		m_DayRawardWindow = Create<DayRawardWindow>();
		m_DeckMessageWindow = Create<DeckMessageWindow>();
		m_DeckNoticeWindow = Create<DeckNoticeWindow>();
		m_DeckWindowManager = Create<DeckWindowManager>();
		m_DefenseTownWindow = Create<DefenseTownWindow>();
		m_DressMakingWindow = Create<DressMakingWindow>();
		m_EnchantCharWindow = Create<EnchantCharWindow>();
		m_EnchantOptionWindow = Create<EnchantOptionWindow>();
		m_EnchantRuneWindow = Create<EnchantRuneWindow>();
		m_EnchantWeaponWindow = Create<EnchantWeaponWindow>();
		m_EquipAlbumInfoWindow = Create<EquipAlbumInfoWindow>();
		m_EquipListWindow = Create<EquipListWindow>();
		m_EquipMakingPopUpWindow = Create<EquipMakingPopUpWindow>();
		m_EquipMakingWindow = Create<EquipMakingWindow>();
		m_EquipSlotWindow = Create<EquipSlotWindow>();
		m_EquipWindow = Create<EquipWindow>();
		m_EventCodeWindow = Create<EventCodeWindow>();
		m_ExtractRuneWindow = Create<ExtractRuneWindow>();
		m_ExtractWeaponWindow = Create<ExtractWeaponWindow>();
		m_FarmDropItemManager = Create<FarmDropItemManager>();
		m_FarmWindow = Create<FarmWindow>();
		m_FileIO = Create<FileIO>();
		m_FriendListWindow = Create<FriendListWindow>();
		m_FriendManager = Create<FriendManager>();
		m_GameTableManager = Create<GameTableManager>();
		m_GuildBossResultWindow = Create<GuildBossResultWindow>();
		m_GuildBossWindow = Create<GuildBossWindow>();
		m_GuildShopWindow = Create<GuildShopWindow>();
		m_INNWindowManager = Create<INNWindowManager>();
		m_ImmersiveModeEnabler = Create<ImmersiveModeEnabler>();
		m_InAppPurchaser = Create<InAppPurchaser>();
		m_InfinityDungeonResultWindow = Create<InfinityDungeonResultWindow>();
		m_InfinityDungeonWindow = Create<InfinityDungeonWindow>();
		m_KriptoniteMiningManager = Create<KriptoniteMiningManager>();
		m_LevelBonusWindow = Create<LevelBonusWindow>();
		m_Lobby = Create<Lobby>();
		m_LobbyBGWindow = Create<LobbyBGWindow>();
		m_LobbyWindowManager = Create<LobbyWindowManager>();
		m_LogBridgeManager = Create<LogBridgeManager>();
		m_LogbridgeResultWindow = Create<LogbridgeResultWindow>();
		m_LogbridgeSimpleRankingWindow = Create<LogbridgeSimpleRankingWindow>();
		m_LogbridgeWindow = Create<LogbridgeWindow>();
		m_LoginWindow = Create<LoginWindow>();
		m_MailBoxWindow = Create<MailBoxWindow>();
		m_MailMessageWindow = Create<MailMessageWindow>();
		m_MakingWindow = Create<MakingWindow>();
		m_MaterialInvenWindow = Create<MaterialInvenWindow>();
		m_MaterialItemManager = Create<MaterialItemManager>();
		m_MaxDPSBattleResultWindow = Create<MaxDPSBattleResultWindow>();
		m_MaxDPSBattleWindow = Create<MaxDPSBattleWindow>();
		m_MessageBoxManager = Create<MessageBoxManager>();
		m_NormalChatting_Window = Create<NormalChatting_Window>();
		m_OptionWindow = Create<OptionWindow>();
		m_OtherFriendListWindow = Create<OtherFriendListWindow>();
		m_OtherFriendManager = Create<OtherFriendManager>();
		m_PHPServer5WinBattle = Create<PHPServer5WinBattle>();
		m_PHPServerBattle = Create<PHPServerBattle>();
		m_PHPServerLayer = Create<PHPServerLayer>();
		m_PVPManager = Create<PVPManager>();
		m_PWChestPlayWindow = Create<PWChestPlayWindow>();
		m_PasswordChestWindowManager = Create<PasswordChestWindowManager>();
		m_PauseWindow = Create<PauseWindow>();
		m_PetExpRuneWindow = Create<PetExpRuneWindow>();
		m_PetWindow = Create<PetWindow>();
		m_PrivateAzitInfoWindow = Create<PrivateAzitInfoWindow>();
		m_PrivateAzitMapWindow = Create<PrivateAzitMapWindow>();
		m_PrivateAzitResultWindow = Create<PrivateAzitResultWindow>();
		m_PvPResultWindow = Create<PvPResultWindow>();
		m_PvPWindow = Create<PvPWindow>();
		m_QuestWindow = Create<QuestWindow>();
		m_RaidFriendListWindow = Create<RaidFriendListWindow>();
		m_RaidResultWindow = Create<RaidResultWindow>();
		m_RealtimeChatting_Window = Create<RealtimeChatting_Window>();
		m_RefiningResultWindow = Create<RefiningResultWindow>();
		m_RefiningWindow = Create<RefiningWindow>();
		m_RewardTextManager = Create<RewardTextManager>();
		m_RubyDungeonResultWindow = Create<RubyDungeonResultWindow>();
		m_RubyDungeonWindow = Create<RubyDungeonWindow>();
		m_RuneMakeWindow = Create<RuneMakeWindow>();
		m_RuneResultWindow = Create<RuneResultWindow>();
		m_RuneSettingWindow = Create<RuneSettingWindow>();
		m_SFXManager = Create<SFXManager>();
		m_ScoreWindow = Create<ScoreWindow>();
		m_SearchFriendListWindow = Create<SearchFriendListWindow>();
		m_SeedListWindow = Create<SeedListWindow>();
		m_SelectLanguage = Create<SelectLanguage>();
		m_SellCharWindow = Create<SellCharWindow>();
		m_SellMaterialWindow = Create<SellMaterialWindow>();
		m_SellSummonStoneWindow = Create<SellSummonStoneWindow>();
		m_Server5WinBattleInfoWindow = Create<Server5WinBattleInfoWindow>();
		m_Server5WinBattleMapWindow = Create<Server5WinBattleMapWindow>();
		m_Server5WinBattleResultWindow = Create<Server5WinBattleResultWindow>();
		m_ServerBattleInfoWindow = Create<ServerBattleInfoWindow>();
		m_ServerBattleMapWindow = Create<ServerBattleMapWindow>();
		m_ServerBattleResultWindow = Create<ServerBattleResultWindow>();
		m_ServerChatting_Window = Create<ServerChatting_Window>();
		m_ShopWindow = Create<ShopWindow>();
		m_SkillLevelUpWindow = Create<SkillLevelUpWindow>();
		m_SkyManager = Create<SkyManager>();
		m_SotangResultWindow = Create<SotangResultWindow>();
		m_SotangWindow = Create<SotangWindow>();
		m_SpecialSummonWindow = Create<SpecialSummonWindow>();
		m_SpecialWeaponSettingWindow = Create<SpecialWeaponSettingWindow>();
		m_Stage = Create<Stage>();
		m_StageListWindow = Create<StageListWindow>();
		m_StageResultWindow = Create<StageResultWindow>();
		m_StageWindowManager = Create<StageWindowManager>();
		m_StoreHouseWindow = Create<StoreHouseWindow>();
		m_StoryQuestLobbyWindow = Create<StoryQuestLobbyWindow>();
		m_StoryQuestWindow = Create<StoryQuestWindow>();
		m_SummonAllResultWindow = Create<SummonAllResultWindow>();
		m_SummonManager = Create<SummonManager>();
		m_SummonWindowManager = Create<SummonWindowManager>();
		m_SummoningWindowManager = Create<SummoningWindowManager>();
		m_TalkWindowManager = Create<TalkWindowManager>();
		m_TestTowerResultWindow = Create<TestTowerResultWindow>();
		m_TestTowerRevivalWindow = Create<TestTowerRevivalWindow>();
		m_TestTowerWindow = Create<TestTowerWindow>();
		m_TicketMakerWindow = Create<TicketMakerWindow>();
		m_TicketMiningManager = Create<TicketMiningManager>();
		m_UDIDLoginWindow = Create<UDIDLoginWindow>();
		m_UsePotionWindow = Create<UsePotionWindow>();
		m_UserData = Create<UserData>();
		m_WorldBossResultWindow = Create<WorldBossResultWindow>();
		m_WorldBossWindow = Create<WorldBossWindow>();
		m_WorldMapWindow = Create<WorldMapWindow>();
		m_googleAnalytics = Create<GoogleAnalyticsV3>();

		// The scene's sound clips are not here, and its UserData links no value controllers: it makes its own when it starts.
		m_SFXManager.m_AudioSource = new AudioClip[0];
		for (int i = m_UserData.transform.childCount - 1; i >= 0; --i)
		{
			Destroy(m_UserData.transform.GetChild(i).gameObject);
		}

		// Activating runs each manager's Awake and OnEnable now, in m_Managers order, so they run
		// before LoadSettings fills the server fields and before any InitGUI.
		foreach (MonoBehaviour manager in m_Managers)
		{
			manager.gameObject.SetActive(true);
		}

		// The server fields are filled before any InitGUI runs, and PlaceSceneWidgets comes last
		// so its moves override where InitWindows put the same widgets.
		LoadSettings();
		InitWindows();
		PlaceSceneWidgets();
	}

	void Start()
	{
		// Runs after this object's Awake has built, laid out and hidden every window, so the lobby
		// starts on a complete GUI.
		m_Lobby.init();
	}

	// Server addresses and the key, one "Name=value" a line.
	void LoadSettings()
	{
		// Resources.Load gives null when no Settings text asset exists, and reading its text then
		// throws, so the asset must be present.
		TextAsset settings = (TextAsset)Resources.Load("Settings");
		Dictionary<string, string> values = new Dictionary<string, string>();
		foreach (string line in settings.text.Split('\n'))
		{
			// Lines with no '=' or starting with it are skipped. The split is at the first '=', so
			// a value may contain '='. Both parts are trimmed, which also drops the '\r' of
			// Windows line ends, and a key given twice keeps its last value. Example: " Server1 =
			// a=b\r" stores key Server1 with value a=b.
			int iIndex = line.IndexOf('=');
			if (iIndex > 0)
			{
				values[line.Substring(0, iIndex).Trim()] = line.Substring(iIndex + 1).Trim();
			}
		}

		// Each key read here must exist: the dictionary indexer throws KeyNotFoundException for a
		// missing one, which ends Awake before any window is initialised.
		m_PHPServerLayer.Server1 = values["Server1"];
		m_PHPServerLayer.Server2 = values["Server2"];
		m_PHPServerLayer.Server3 = values["Server3"];
		m_PHPServerLayer.Server4 = values["Server4"];
		m_PHPServerLayer.Server5 = values["Server5"];
		m_PHPServerLayer.tempkey = values["tempkey"];
		// The main server layer starts on Server1.
		m_PHPServerLayer.url = m_PHPServerLayer.Server1;
		m_PHPServerBattle.Server1 = values["ServerBattle"];
		// The same tempkey value goes to all three server objects.
		m_PHPServerBattle.tempkey = values["tempkey"];
		m_PHPServer5WinBattle.Server1 = values["Server5WinBattle"];
		m_PHPServer5WinBattle.tempkey = values["tempkey"];
	}

	// Widgets a window asks for first that the scene holds elsewhere: the lobby's level bonus, mine and vault widgets,
	// the battle screen's auto-play slots, the option window's nickname and language buttons, the equipment room's views,
	// the potion buffs on the lobby screen, the crafting room's pop-up and the farm's harvest buttons (hidden at first);
	// and nested widgets (the login's choice and server buttons under their roots, the clan window's info and create-clan groups, the farm's lobby count, the card game, the results' win and loss names,
	// the battle screen's intro, boss HP and timer, the elite boss slot, the map's difficulty, elite reward and dungeon buttons, the deck's
	// ticket, reset and start labels, the dress room's wear and materials, the album's princess skills, the rubies won, the raid's weapon
	// and the ranking's first tab).
	// Buttons the scene sends straight to a window: the language button, the raid ticket counter (the ticket maker),
	// a princess skill in the dress room (the princess skill level-up), the hero card's claim by pieces.
	void PlaceSceneWidgets()
	{
		// Each row is a parent id followed by ids to move under it. Rows run in order, so a widget
		// moved in one row can become a parent in a later row. For example, 4403 goes under 6100
		// in the first row and then takes 4402 under itself; 10230, 5530, 9930 and 9933 are nested
		// the same way.
		int[][] places = new int[][] {
			new int[] { 6100, 4403, 4404, 4601, 4602, 4603, 5102, 5103, 10230 },
			new int[] { 4403, 4402 },
			new int[] { 6922, 6920 },
			new int[] { 1040, 1041, 1042, 1043, 1045 },
			new int[] { 1004, 1020, 1021, 1022, 1023, 1024, 1025 },
			new int[] { 5520, 5501, 5502, 5503, 5504, 5505, 5506, 5530, 5531, 5542, 5543, 5544, 5545, 5546, 5547, 5548, 5549, 5550 },
			new int[] { 5530, 5510, 5511, 5512 },
			new int[] { 5521, 5540, 5541 },
			new int[] { 97200, 4520, 4521, 4522, 4523 },
			new int[] { 5300, (int)CustomUIDIndex.ChangeNickName_ChangeNameBtn, 5303 },
			new int[] { 6700, 6720, 6740, 6770, 6790 },
			new int[] { 10230, 10220, 10221, 10222, 10223, 10224 },
			new int[] { 2710, 2711, 2712, 2713, 2714, 2715, 2716, 2720, 2721, 2722, 2723, 2724, 2725, 2726, 2727, 2730, 2731, 2740, 2741, 2742, 2743, 2744 },
			new int[] { 90000, 90092 },
			new int[] { 2505, 2506 },
			new int[] { 2080, 2081 },
			new int[] { 2001, 2015 },
			new int[] { 2002, 2098 },
			new int[] { 9001, 9015 },
			new int[] { 9002, 9098 },
			new int[] { 97201, 97202 },
			new int[] { 97206, 97207, 97208 },
			new int[] { 97209, 97210 },
			new int[] { 9307, 9306 },
			new int[] { 9299, 1580, 1581, 1582, 1583, 1584 },
			new int[] { 9296, 9295 },
			new int[] { 9298, 9210 },
			new int[] { 14578, 14504 },
			new int[] { 14529, 14532 },
			new int[] { 14525, 14531 },
			new int[] { 6765, 6763, 6766 },
			new int[] { 6758, 6750, 6751, 6752, 6753, 6754, 6755, 6756, 6757, 6759, 6769 },
			new int[] { 9925, 9926, 9927, 9928, 9929, 9930, 9933 },
			new int[] { 9930, 9932 },
			new int[] { 9933, 9934 },
			new int[] { 15508, 15503 },
			new int[] { 3110, 3111 },
			new int[] { 4830, 4850, 4851, 4852, 4853, 4854, 4855, 4856, 4857, 4858, 4859, 4860, 4861, 4862, 4863, 4864, 4865 },
		};
		foreach (int[] place in places)
		{
			for (int i = 1; i < place.Length; ++i)
			{
				// The parent is looked up again for each child, and setting Transform.parent keeps
				// world positions.
				NGUI_IDManager.FindObject(place[i]).transform.parent = NGUI_IDManager.FindObject(place[0]).transform;
			}
		}
		// 2710 is the parent of the long row above, so hiding it also hides all 21 widgets moved
		// under it.
		NGUI_IDManager.FindObject(2710).SetActive(false);
		// Ids 2510 through 2525: sixteen farm slots.
		for (int i = 2510; i < 2526; ++i)
		{
			NGUI_IDManager.FindInID<FarmSlot>(i).m_CompleteBtnObj.SetActive(false);
		}
		// A stage slot shows one drop; the scene hides its other drop slots.
		for (int i = 1; i < 3; ++i)
		{
			NGUI_IDManager.FindInID<StageListSlot_Boss>(9306).m_DropItemsSlot[i].gameObject.SetActive(false);
			for (int s = 9310; s < 9320; ++s)
			{
				NGUI_IDManager.FindInID<StageListSlot>(s).m_DropItemsSlot[i].gameObject.SetActive(false);
			}
		}
		// The deck's links to the picked PvP and log bridge opponents are empty in the scene until a slot is picked.
		m_DeckWindowManager.m_pNewPVPCharSlot = null;
		m_DeckWindowManager.m_pLogBridgeCharSlot = null;
		NGUI_IDManager.SetButtonEvent(5303, m_SelectLanguage.gameObject, "OpenWindow");
		NGUI_IDManager.SetButtonEvent(6145, m_TicketMakerWindow.gameObject, "OpenWindow");
		NGUI_IDManager.SetButtonEvent(90092, m_CharCardWindow.gameObject, "ClickGetCharByPiece");
		// Ids 6742 through 6745, four buttons, all open the same window.
		for (int i = 6742; i <= 6745; ++i)
		{
			NGUI_IDManager.SetButtonEvent(i, m_SkillLevelUpWindow.gameObject, "OpenWindow");
		}
	}

	// Each InitGUI finds its window's widgets. Those a window is the first to ask for, other than the windows' main panels,
	// and the widgets linked to its fields go under its main panel, as the scene held them; every main panel starts hidden.
	void InitWindows()
	{
		// created maps each window that has an InitGUI to the half-open range [start, end) of
		// NGUI_IDManager.m_CreatedObjects added during that call. panels maps a window to its main
		// panel object when it has one.
		Dictionary<MonoBehaviour, int[]> created = new Dictionary<MonoBehaviour, int[]>();
		Dictionary<MonoBehaviour, GameObject> panels = new Dictionary<MonoBehaviour, GameObject>();
		foreach (MonoBehaviour window in m_Managers)
		{
			// Looks only for instance methods, public or not, with no parameters; a manager
			// without one is skipped and gets no range or panel. An exception thrown inside it
			// arrives wrapped in TargetInvocationException.
			MethodInfo initGUI = window.GetType().GetMethod("InitGUI", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (initGUI == null)
			{
				continue;
			}
			// Example: 120 objects before the call and 135 after give the range {120, 135}, the 15
			// objects at indexes 120 to 134.
			int iFirst = NGUI_IDManager.m_CreatedObjects.Count;
			initGUI.Invoke(window, null);
			created[window] = new int[] { iFirst, NGUI_IDManager.m_CreatedObjects.Count };

			// m_MainPanel is tried before m_MainPanelObj. Either may hold a component or a
			// GameObject; WidgetObject turns both into the object and anything else into null.
			FieldInfo field = window.GetType().GetField("m_MainPanel", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?? window.GetType().GetField("m_MainPanelObj", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			object mainPanel = field == null ? null : field.GetValue(window);
			GameObject panelObj = WidgetObject(mainPanel);
			// A window whose field is missing or holds null gets no entry, so its widgets stay
			// where they are and nothing of it is hidden below.
			if (panelObj != null)
			{
				panels[window] = panelObj;
			}
		}

		// Panels are excluded from the moves below, so no panel ends up under another window's
		// panel even when that window's InitGUI created it.
		HashSet<GameObject> allPanels = new HashSet<GameObject>(panels.Values);
		// This pass starts only after every InitGUI has run, so the parent == null test sees the
		// final layout: a created object that any InitGUI placed under a parent is left there.
		foreach (KeyValuePair<MonoBehaviour, GameObject> pair in panels)
		{
			List<Transform> widgets = new List<Transform>();
			// The window's own direct children are listed before any move, since reparenting while
			// indexing childCount would shift the indexes and skip children.
			for (int i = 0; i < pair.Key.transform.childCount; ++i)
			{
				widgets.Add(pair.Key.transform.GetChild(i));
			}
			int[] range = created[pair.Key];
			for (int i = range[0]; i < range[1]; ++i)
			{
				GameObject obj = NGUI_IDManager.m_CreatedObjects[i];
				// Only root objects from this window's range that are no panel are taken.
				if (!allPanels.Contains(obj) && obj.transform.parent == null)
				{
					widgets.Add(obj.transform);
				}
			}
			foreach (Transform widget in widgets)
			{
				widget.parent = pair.Value.transform;
			}
		}
		// Hiding comes after every move, so each widget gathered under a panel is hidden with it,
		// while the manager objects themselves stay active.
		foreach (GameObject panelObj in allPanels)
		{
			panelObj.SetActive(false);
		}
	}
}
