/*
 * Shows one member of the player's clan: rank, name, join day, last connection, battle rating,
 * per-content stats and up to four characters. SetData picks the visible stats panel from the
 * current sort type and decides which management buttons the viewer may use, depending on whether
 * they are clan master or co-master. It also rebuilds the character slots from the member's packed
 * character string. The click handlers use the stored FriendData to queue confirmation popups or
 * open the clan message window, and ClickMenuBtn swaps between the menu buttons and the character
 * row.
 */
using UnityEngine;

public class ClanMemberListSlot : MonoBehaviour
{
    [HideInInspector]
    public bool m_isUse = false;

    public UILabel m_RankingLabel;
    public UILabel m_MemberNameLabel;
    public UIButton OutMemberBtn;
    public UIButton ChangeMasterBtn;
    public UIButton ChangeCoMasterBtn;
    public UILabel m_ClanJoinDayLabel;
    public UILabel m_BattleRatingLabel;
    public UILabel m_LastConnectDayLabel;
    /// <summary>
    /// Set by SetData. Every click handler reads it, so SetData must have run first.
    /// </summary>
    private FriendData m_pFriendData = null;

    public GameObject m_InfoRoot;
    public GameObject m_AzitBattleInfoRoot;
    public GameObject m_ServerBattleInfoRoot;
    public GameObject m_GuildBossBattleInfoRoot;
    public GameObject m_RubyDungeonRoot;

    public UILabel m_AzitBattlePointLabel;
    public UILabel m_AzitBattleWeekEndterCntLabel;
    public UILabel m_AzitBattleEnterCntLabel;

    public UILabel m_ServerBattlePointLabel;
    public UILabel m_ServerBattleWeekEndterCntLabel;
    public UILabel m_ServerBattleEnterCntLabel;

    public UILabel m_GuildBosPointLabel;
    public UILabel m_GuildBosWeekEndterCntLabel;
    public UILabel m_GuildBosEnterCntLabel;


    public UILabel m_RubyDungeonGibuPointLabel;
    public UILabel m_RubyDungeonGetRubyCntLabel;
    
    public GameObject m_MenuBtnRoot;
    public GameObject m_CharRoot;
    /// <summary>
    /// Records whether the menu or the character row is showing. ClickMenuBtn flips it and SetData
    /// resets it to false.
    /// </summary>
    bool m_isShowMenu = false;

    public UILabel m_CoMasterBtnLabel;


    /// <summary>
    /// Four character display slots, addressed by the sort index the battle manager returns for
    /// each parsed character.
    /// </summary>
    public InnCharListSlot[] m_FriendMasterCharSlot = new InnCharListSlot[4];

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Toggles between the menu buttons and the character row, so exactly one of the two roots is
    /// active after each call.
    /// </summary>
    public void ClickMenuBtn() {
        if (m_isShowMenu == false)
        {
            m_isShowMenu = true;
            m_MenuBtnRoot.SetActive(true);
            m_CharRoot.SetActive(false);
        }
        else {
            m_isShowMenu = false;
            m_MenuBtnRoot.SetActive(false);
            m_CharRoot.SetActive(true);
        }
    }

    public void ClickOutMemberBtn() {
        // Popup text comes from an ErrorList format template with the member's name inserted; the
        // same pattern is used by the master and co-master handlers.
        string sPopupTxt = string.Format(ErrorList.GetErrorText(107), m_pFriendData.m_UserName);
        Main.m_MessageBoxManager.Add_Message(GameMessageType.DeleteMember, sPopupTxt);
        // The member's ID is stored on the message box manager after the popup is queued.
        Main.m_MessageBoxManager.m_OutMemberUserID = m_pFriendData.m_UserID;
    }

    public void ClickMessageBtn()
    {
        Main.m_ClanMessageWindow.OpenWindow(m_pFriendData);
    }

    public void ClickChangeMasterBtn()
    {
        string sPopupTxt = string.Format(ErrorList.GetErrorText(301), m_pFriendData.m_UserName);
        Main.m_MessageBoxManager.Add_Message(GameMessageType.ChangeClanMaster, sPopupTxt);
        // The whole FriendData is stored for the change, not just the user ID.
        Main.m_MessageBoxManager.m_ChangeNewMasterInfo = m_pFriendData;
    }

    public void ClickChangeCoMasterBtn()
    {
        string sPopupTxt = string.Format(ErrorList.GetErrorText(329), m_pFriendData.m_UserName);
        Main.m_MessageBoxManager.Add_Message(GameMessageType.ChangeClanCoMaster, sPopupTxt);
        Main.m_MessageBoxManager.m_ChangeNewCoMasterInfo = m_pFriendData;
    }

    public void SetData(FriendData _pFriendData, int _iRanking, ClanMemberSortType _ClanMemberSortType) {
        // Each fill starts on the character view, whatever the menu state was before.
        m_isShowMenu = false;
        m_MenuBtnRoot.SetActive(false);
        m_CharRoot.SetActive(true);

        // Each listed sort type activates exactly one of the five stats roots. A sort type not
        // listed here leaves the roots as they were.
        switch (_ClanMemberSortType) {
            case ClanMemberSortType.ClanPoint:
                {
                    m_InfoRoot.SetActive(true);
                    m_AzitBattleInfoRoot.SetActive(false);
                    m_ServerBattleInfoRoot.SetActive(false);
                    m_GuildBossBattleInfoRoot.SetActive(false);
                    m_RubyDungeonRoot.SetActive(false);
                }
                break;
            case ClanMemberSortType.AzitPoint:
                {
                    m_InfoRoot.SetActive(false);
                    m_AzitBattleInfoRoot.SetActive(true);
                    m_ServerBattleInfoRoot.SetActive(false);
                    m_GuildBossBattleInfoRoot.SetActive(false);
                    m_RubyDungeonRoot.SetActive(false);
                }
                break;
            case ClanMemberSortType.ServerPoint:
                {
                    m_InfoRoot.SetActive(false);
                    m_AzitBattleInfoRoot.SetActive(false);
                    m_ServerBattleInfoRoot.SetActive(true);
                    m_GuildBossBattleInfoRoot.SetActive(false);
                    m_RubyDungeonRoot.SetActive(false);
                }
                break;
            case ClanMemberSortType.GuildBossPoint: {
                    m_InfoRoot.SetActive(false);
                    m_AzitBattleInfoRoot.SetActive(false);
                    m_ServerBattleInfoRoot.SetActive(false);
                    m_GuildBossBattleInfoRoot.SetActive(true);
                    m_RubyDungeonRoot.SetActive(false);
                }
                break;
            case ClanMemberSortType.RubyDungeonPoint:
                {
                    m_InfoRoot.SetActive(false);
                    m_AzitBattleInfoRoot.SetActive(false);
                    m_ServerBattleInfoRoot.SetActive(false);
                    m_GuildBossBattleInfoRoot.SetActive(false);
                    m_RubyDungeonRoot.SetActive(true);
                }
                break;
        }

        m_pFriendData = _pFriendData;
        m_RankingLabel.text = string.Format("{0}", _iRanking + 1);
        m_MemberNameLabel.text = string.Format("{0}", m_pFriendData.m_UserName);

        // The viewer's own row is yellow and all other rows are white.
        if (m_pFriendData.m_UserID == Main.m_UserData.m_UserInfo.m_ID)
        {
            m_MemberNameLabel.color = new Color32(255, 255, 0, 255);
        }
        else {
            m_MemberNameLabel.color = new Color32(255, 255, 255, 255);
        }

        // All three management buttons start hidden and are turned on only by the role checks
        // below.
        OutMemberBtn.gameObject.SetActive(false);
        ChangeMasterBtn.gameObject.SetActive(false);
        ChangeCoMasterBtn.gameObject.SetActive(false);

        // As master, the viewer gets change-master, change-co-master and remove buttons on every
        // row except their own. The co-master button's label text is set by role.
        if (Main.m_UserData.m_MyClanData.m_MasterUserID == Main.m_UserData.m_UserInfo.m_ID)
        {
            m_CoMasterBtnLabel.text = ErrorList.GetErrorText(20394);
            if (_pFriendData.m_UserID != Main.m_UserData.m_UserInfo.m_ID)
            {
                ChangeMasterBtn.gameObject.SetActive(true);
                ChangeCoMasterBtn.gameObject.SetActive(true);
                OutMemberBtn.gameObject.SetActive(true);
            }
        }
        // As co-master, the viewer gets change-co-master and remove on other rows, but remove is
        // hidden again on the master's row. If the viewer matched both master and co-master, this
        // block runs second and its label text wins.
        if (Main.m_UserData.m_MyClanData.m_CoMasterUserID == Main.m_UserData.m_UserInfo.m_ID)
        {
            m_CoMasterBtnLabel.text = ErrorList.GetErrorText(20395);
            if (_pFriendData.m_UserID != Main.m_UserData.m_UserInfo.m_ID)
            {
                ChangeCoMasterBtn.gameObject.SetActive(true);
                OutMemberBtn.gameObject.SetActive(true);
            }
            if (_pFriendData.m_UserID == Main.m_UserData.m_MyClanData.m_MasterUserID)
            {
                OutMemberBtn.gameObject.SetActive(false);
            }
        }

        m_AzitBattlePointLabel.text = "0";
        // The azit attack point counts only when the member's last entered azit battle is the one
        // the clan is currently registered for; otherwise it shows 0.
        if (Main.m_UserData.m_MyClanData.m_CurRegAzitBattleUniqueIndex == m_pFriendData.m_LastEnterAzitBattleUniqueIndex)
        {
            m_AzitBattlePointLabel.text = string.Format("{0:N0}", m_pFriendData.m_AzitBattleAttackPoint);
        }
        m_AzitBattleWeekEndterCntLabel.text = string.Format("{0:N0}", m_pFriendData.m_AzitBattleWeekEnterCnt);
        m_AzitBattleEnterCntLabel.text = string.Format("{0:N0}", m_pFriendData.m_AzitBattleEnterCnt);

        
        // Server battle and guild boss points are always taken from the member data, with no
        // battle-match check like the azit one.
        m_ServerBattlePointLabel.text = "0";
        
            m_ServerBattlePointLabel.text = string.Format("{0:N0}", m_pFriendData.m_ServerBattleAttackPoint);
        
        m_ServerBattleWeekEndterCntLabel.text = string.Format("{0:N0}", m_pFriendData.m_ServerBattleWeekEnterCnt);
        m_ServerBattleEnterCntLabel.text = string.Format("{0:N0}", m_pFriendData.m_ServerBattleEnterCnt);

        m_GuildBosPointLabel.text = "0";
        {
            m_GuildBosPointLabel.text = string.Format("{0:N0}", m_pFriendData.m_GuildBossPoint);
        }
        m_GuildBosWeekEndterCntLabel.text = string.Format("{0:N0}", m_pFriendData.m_GuildBossWeekEnterCnt);
        m_GuildBosEnterCntLabel.text = string.Format("{0:N0}", m_pFriendData.m_GuildBossEnterCnt);
        
        m_RubyDungeonGibuPointLabel.text = string.Format("{0:N0}", m_pFriendData.m_iRubyDungeonGibuPoint);
        m_RubyDungeonGetRubyCntLabel.text = string.Format("{0:N0}", m_pFriendData.m_iRubyDungeonGetRubyCnt);

        m_ClanJoinDayLabel.text = m_pFriendData.m_ClanJoinDay;

        // Last connection text is built by the friend manager from the stored connect time.
        m_LastConnectDayLabel.text = Main.m_FriendManager.GetLastConnectTimeString(m_pFriendData.m_iLastConnectTime);

        m_BattleRatingLabel.text = string.Format(ErrorList.GetErrorText(221), m_pFriendData.m_CurBattleRating);

        // All four slots are cleared first, so characters from a previously shown member never
        // remain.
        for (int i = 0; i < 4; ++i) {
            m_FriendMasterCharSlot[i].SetData(null);
        }

        // Characters are packed as '|'-separated entries of ','-separated integer fields. Entries
        // of zero or one character are skipped, so an empty string or a trailing '|' adds nothing.
        string [] strChar4Infos = m_pFriendData.m_strChar4Infos.Split('|');
        for (int i = 0; i < strChar4Infos.Length; ++i) {
            if (strChar4Infos[i].Length > 1) {
                string[] infoArray = strChar4Infos[i].Split(',');
                CharInvenData pCharInvenData = new CharInvenData();

                // The first four fields are unique index, character index, exp and grade, and they
                // must be present. For example, "101,7,3500,2" fills only these and leaves the
                // rest at CharInvenData's defaults.
                pCharInvenData.m_UniqueIndex = int.Parse(infoArray[0]);
                pCharInvenData.m_CharIndex = int.Parse(infoArray[1]);
                pCharInvenData.m_CurExp = int.Parse(infoArray[2]);
                pCharInvenData.m_CurGrade = int.Parse(infoArray[3]);

                // More than four fields means fields 4 to 7 are the four buff indexes and fields 8
                // to 11 the matching buff values.
                if (infoArray.Length > 4)
                {
                    pCharInvenData.m_BuffIndex[0] = int.Parse(infoArray[4]);
                    pCharInvenData.m_BuffIndex[1] = int.Parse(infoArray[5]);
                    pCharInvenData.m_BuffIndex[2] = int.Parse(infoArray[6]);
                    pCharInvenData.m_BuffIndex[3] = int.Parse(infoArray[7]);
                    pCharInvenData.m_BuffValue[0] = int.Parse(infoArray[8]);
                    pCharInvenData.m_BuffValue[1] = int.Parse(infoArray[9]); 
                    pCharInvenData.m_BuffValue[2] = int.Parse(infoArray[10]);
                    pCharInvenData.m_BuffValue[3] = int.Parse(infoArray[11]);
                }

                // Fields 12 to 16 are the five rune indexes. Fields 17 to 20 are skill level,
                // special weapon, passive and enchant level, each read only when the entry is long
                // enough to hold it.
                if (infoArray.Length > 12)
                {
                    pCharInvenData.m_RuneIndexes[0] = int.Parse(infoArray[12]);
                    pCharInvenData.m_RuneIndexes[1] = int.Parse(infoArray[13]);
                    pCharInvenData.m_RuneIndexes[2] = int.Parse(infoArray[14]);
                    pCharInvenData.m_RuneIndexes[3] = int.Parse(infoArray[15]);
                    pCharInvenData.m_RuneIndexes[4] = int.Parse(infoArray[16]);
                }

                if (infoArray.Length > 17)
                {
                    pCharInvenData.m_SkillLevel = int.Parse(infoArray[17]);
                }

                if (infoArray.Length > 18)
                {
                    pCharInvenData.m_SpecialWeaponIndex = int.Parse(infoArray[18]);
                }

                if (infoArray.Length > 19)
                {
                    pCharInvenData.m_PassiveIndex = int.Parse(infoArray[19]);
                }

                if (infoArray.Length > 20)
                {
                    pCharInvenData.m_EnchantLevel = int.Parse(infoArray[20]);
                }
                
                // The character table row is looked up from the parsed character index.
                pCharInvenData.pCHT = Main.m_GameTableManager.Find_CHT_Table(pCharInvenData.m_CharIndex);

                // The battle manager places this character by its unique index within the member's
                // selected-character string. Only results 0 to 3 fill a slot, and any other result
                // drops the character.
                int iSortIndex = Main.m_BattleManager.GetSelectCurCharSortIndex(pCharInvenData.m_UniqueIndex, _pFriendData.m_CurSelectedChar);

                if (iSortIndex >= 0 && iSortIndex < 4) {
                    m_FriendMasterCharSlot[iSortIndex].SetData(pCharInvenData);
                }
            }
        }
    }
}
