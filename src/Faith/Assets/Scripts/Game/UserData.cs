/*
 * Holds the player's currency displays and the raw state strings received from the server. Start
 * adds a ValueController per currency, initialises each one with a numeric id, and adds a
 * SummonStoneManager. InitServerData then hands each stored string to the window or manager that
 * parses it. Both the string fields and Start must be in place before InitServerData is called,
 * because it uses m_SummonStoneManager.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UserData : MonoBehaviour
{
    /// <summary>
    /// Start replaces these public fields with newly added components, so anything assigned in the
    /// inspector is overwritten.
    /// </summary>
    public ValueController m_JewelController;
    public ValueController m_GoldController;
    public ValueController m_MedalController;
    public ValueController m_KryptonController;
    public ValueController m_RaidTicketController;
    public ValueController m_PasswordChestController;
    public ValueController m_EnchantStoneController;

    public ValueController m_InGamePlusGoldController;
    public ValueController m_InGameTotalGoldController;
    public ValueController m_MPPotionItemController;
    public ValueController m_CriticalBuffItemController;

    /// <summary>
    /// These strings are only stored here; InitServerData passes them on for parsing.
    /// </summary>
    [HideInInspector]
    public string m_CharAlbumServerData;
    [HideInInspector]
    public string m_SummonStoneStateServerData;
    [HideInInspector]
    public int m_iSummonStartTimeServerData;
    [HideInInspector]
    public int m_iSummonStoneGradeServerData;
    [HideInInspector]
    public string m_CurSelectedCharServerData;
    [HideInInspector]
    public string m_FriendIDListServerData;
    [HideInInspector]
    public string m_TodaySendGiftFriendListServerData;
    [HideInInspector]
    public string m_OtherFriendListServerData;
    [HideInInspector]
    public string m_PrincessSkillLevelServerData;
    [HideInInspector]
    public string m_ArchievementStateServerData;
    [HideInInspector]
    public string m_ArchievementStarStateServerData;
    [HideInInspector]
    public string m_RuneValueServerData;
    [HideInInspector]
    public string m_WeaponValueServerData;
    [HideInInspector]
    public string m_ChickenCouponData;
    [HideInInspector]
    public string m_ItemStateServerData;
    [HideInInspector]
    public string m_RuneStateServerData;
    [HideInInspector]
    public string m_SpecialWeaponStateServerData;
    [HideInInspector]
    public string m_EliteDungeonEnterStateServerData;
    [HideInInspector]
    public string m_EliteDungeonResetStateServerData;
    [HideInInspector]
    public string m_CharCardStateServerData;
    [HideInInspector]
    public int m_FaceBookRubyEventState;
    [HideInInspector]
    public string m_EquipHaveStateServerData;
    [HideInInspector]
    public int m_SelectedLanguageIndex;
    [HideInInspector]
    public int m_SelectedServerIndex;

    [HideInInspector]
    public int m_CurDay;
    [HideInInspector]
    public float m_CurDayValue;
    public bool m_isRetryOrNext;
    public int m_isEventTime;

    public int m_7GradeFixGaugeValue;

    private float m_fGoldUpdateTime;

    [HideInInspector]
    public string m_PetUnLockStateServerData;
    
    public double iTimeRaidTicketLastGetTime;
    public bool GetiTimeRaidTicketLastGetTime;

    public MaintenanceStruct m_MaintenanceStruct = new MaintenanceStruct();
    public UserInfo m_UserInfo = new UserInfo();
    public ClanData m_MyClanData = new ClanData();

    /// <summary>
    /// ObscuredInt and ObscuredFloat come from the anti-cheat library and keep their values encoded
    /// in memory while acting like plain numbers.
    /// </summary>
    public ObscuredInt m_iLevelBonusResetCnt;
    public ObscuredInt m_iLeftGuildBossAttackCnt;
    public ObscuredInt m_iRubyDungeonLevel;
    public ObscuredInt m_iRubyDungeonMyGibuPoint;
    public ObscuredInt m_iRubyDungeonMyGetRubyCnt; 
    public UserItemBonusState m_UserItemBonusState = new UserItemBonusState();

    [HideInInspector]
    public ObscuredInt m_AddInnSlot = 0;

    /// <summary>
    /// Defaults are 20 for the attack-strength multipliers and 1 for the HP multipliers.
    /// </summary>
    [HideInInspector]
    public float m_CurDayDungeonDefaultAttackStrMulti = 20f;

    [HideInInspector]
    public float m_CurAzitDefaultAttackStrMulti = 20f;


    [HideInInspector]
    public float m_CurDayDungeonDefaultHPMulti = 1f;
    [HideInInspector]
    public float m_CurDayDungeonAttackStrMulti = 20f;
    [HideInInspector]
    public float m_CurDayDungeonHPMulti = 1f;

    /// <summary>
    /// Starts at -1, which is outside any array index.
    /// </summary>
    [HideInInspector]
    public int iGetDayRewardArrayIndex = -1;

    [HideInInspector]
    public int iLoginKey = -1;

    [HideInInspector]
    public ObscuredFloat fPetExp = 0;

    [HideInInspector]
    public int iSelectedPetIndex = -1;

    public SummonStoneManager m_SummonStoneManager;

    [HideInInspector]
    public int m_CharServiceOpenStep;
    /// <summary>
    /// One level per princess skill, four slots.
    /// </summary>
    public int[] m_PrincessSkillLevel = new int[4];

    /// <summary>
    /// Every controller must exist before any InitGUI call, so all components are added first; each
    /// then gets its own numeric id with the flag off.
    /// </summary>
    void Start()
    {
        m_JewelController = gameObject.AddComponent<ValueController>();
        m_EnchantStoneController = gameObject.AddComponent<ValueController>();
        m_GoldController = gameObject.AddComponent<ValueController>();
        m_MedalController = gameObject.AddComponent<ValueController>();
        m_KryptonController = gameObject.AddComponent<ValueController>();
        m_RaidTicketController = gameObject.AddComponent<ValueController>();
        m_PasswordChestController = gameObject.AddComponent<ValueController>();

        m_InGamePlusGoldController = gameObject.AddComponent<ValueController>();
        m_InGameTotalGoldController = gameObject.AddComponent<ValueController>();
        m_MPPotionItemController = gameObject.AddComponent<ValueController>();
        m_CriticalBuffItemController = gameObject.AddComponent<ValueController>();

        m_GoldController.InitGUI(6140, false);
        m_MedalController.InitGUI(6143, false);
        m_JewelController.InitGUI(6141, false);

        m_KryptonController.InitGUI(6144, false);
        m_RaidTicketController.InitGUI(6145, false);
        m_PasswordChestController.InitGUI(6146, false);
        m_EnchantStoneController.InitGUI(6147, false);

        m_InGameTotalGoldController.InitGUI(8501, false);
        m_InGamePlusGoldController.InitGUI(8502, false);
        m_MPPotionItemController.InitGUI(1808, false);
        m_CriticalBuffItemController.InitGUI(1809, false);

        m_SummonStoneManager = gameObject.AddComponent<SummonStoneManager>();
    }

    /// <summary>
    /// Writes through Main.m_UserData rather than this instance.
    /// </summary>
    public void SetUserNickName(string _strUserNickName)
    {
        Main.m_UserData.m_UserInfo.m_NickName = _strUserNickName;
    }

    /// <summary>
    /// Achievement state and reward state load before UpdateNoticeOnly, so the notice reflects
    /// both. The summon-stone string goes to the manager created in Start, and the grade and start
    /// time go to the global summon manager.
    /// </summary>
    public void InitServerData()
    {
        Main.m_AchievementListWindow.LoadDBAchievementState(m_ArchievementStateServerData);
        Main.m_AchievementListWindow.LoadDBAchievementGetRewardState(m_ArchievementStarStateServerData);
        Main.m_AchievementListWindow.UpdateNoticeOnly();
        Main.m_BattleManager.SetArtifactState(true, 0, m_EquipHaveStateServerData);

        Main.m_MaterialItemManager.LoadMaterialItemStateString(m_ItemStateServerData);
        Main.m_RuneMakeWindow.LoadRuneStateString(m_RuneStateServerData);
        Main.m_SpecialWeaponSettingWindow.LoadSpecialWeaponStateString(m_SpecialWeaponStateServerData);
        Main.m_GameTableManager.LoadEliteDungeonEnterStateServerData(m_EliteDungeonEnterStateServerData);
        Main.m_GameTableManager.LoadEliteDungeonResetStateServerData(m_EliteDungeonResetStateServerData);
        Main.m_GameTableManager.LoadCharCardStateServerData(m_CharCardStateServerData);
        Main.m_PetWindow.LoadPetUnlockStateString(m_PetUnLockStateServerData);

        Main.m_CharacterManager.LoadCharAlbumString(m_CharAlbumServerData);
        Main.m_CharacterManager.LoadCurSelectedCharStateString(m_CurSelectedCharServerData);

        m_SummonStoneManager.LoadStatString(m_SummonStoneStateServerData);
        Main.m_SummonManager.InitServerData(m_iSummonStoneGradeServerData, m_iSummonStartTimeServerData);

        Main.m_SkillLevelUpWindow.LoadPrincessSkillLevelState(m_PrincessSkillLevelServerData);
    }

    /// <summary>
    /// Reports the admin flag held in the user info.
    /// </summary>
    public bool isAdmin()
    {
        return m_UserInfo.m_Admin;
    }
}
