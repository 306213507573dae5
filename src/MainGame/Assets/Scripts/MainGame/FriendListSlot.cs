/*
 * Fills one row of the friend list on the reusable scroll view from a FriendData, showing the
 * message, name, clan, battle rating, last-connect text and up to four characters. The local
 * player's own row swaps the remove controls for a message edit control and leaves the
 * last-connect label empty. Character data is parsed from the same '|' and ',' separated layout
 * used for recommended decks and placed by battle-manager sort index. Buttons start friend-manager
 * request coroutines or open windows using the stored user data, so SetData must have run first.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 친구 리스트 정보 갱신 처리
/// </summary>
public class FriendListSlot : UIReuseScrollViewCell
{
    [HideInInspector]
    public bool m_isUse = false;

    public UILabel m_FriendNameLabel;

    public UILabel m_ClanNameLabel;
    public UILabel m_HeroCnt;
    public UILabel m_LastConnectDayLabel;
    FriendData m_pFriendData;

    public UILabel m_BattleRatingLabel;
    public UILabel m_MessageLabel;

    public GameObject m_MessageEditObjRoot;
    public GameObject m_FriendOutObjRoot;

    public InnCharListSlot[] m_FriendMasterCharSlot = new InnCharListSlot[4];
    /// <summary>
    /// Input that is not ItemCellData is ignored, and the row keeps its previous contents.
    /// </summary>
    public override void UpdateData(IReuseCellData CellData)
    {
        ItemCellData cData = CellData as ItemCellData;
        if (cData == null)
            return;

        m_pFriendData = cData.m_pFriendData;
        SetData(m_pFriendData);
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void ClickMessageEdit()
    {
        Main.m_ChangeFriendMessageWindow.OpenWindow();
    }

    void ClickVisitBtn()
    {
    }
    void ClickGiftBtn()
    {
    }

    /// <summary>
    /// Removal goes through a confirmation message, and the friend's user ID is stored on the
    /// message box manager for that message to use.
    /// </summary>
    void ClickAbandonBtn()
    {
        string StrText = string.Format(ErrorList.GetErrorText(110), m_pFriendData.m_UserName);
        Main.m_MessageBoxManager.Add_Message(GameMessageType.DeleteFriend, StrText);
        Main.m_MessageBoxManager.m_DeleteFriendUserID = m_pFriendData.m_UserID;
    }

    void ClickAddFriendBtn()
    {
        StartCoroutine(Main.m_FriendManager.REQ_AddFriend(m_pFriendData.m_UserID));
    }

    void ClickRequestFriendBtn()
    {
        StartCoroutine(Main.m_FriendManager.REQ_RequestFriend(m_pFriendData.m_UserID));
    }

    public void SetData(FriendData _pFriendData)
    {
        m_pFriendData = _pFriendData;

        // The player's own row is detected by comparing user IDs.
        if (m_pFriendData.m_UserID == Main.m_UserData.m_UserInfo.m_ID)
        {
            m_MessageEditObjRoot.SetActive(true);
            m_FriendOutObjRoot.SetActive(false);
            m_LastConnectDayLabel.text = string.Empty;
        }
        else
        {
            m_MessageEditObjRoot.SetActive(false);
            m_FriendOutObjRoot.SetActive(true);
            m_LastConnectDayLabel.text = Main.m_FriendManager.GetLastConnectTimeString(m_pFriendData.m_iLastConnectTime);
        }

        m_MessageLabel.text = string.Format("{0}", m_pFriendData.m_FriendMessage);

        m_FriendNameLabel.text = string.Format("{0}", m_pFriendData.m_UserName);

        m_ClanNameLabel.text = string.Format("{0}", m_pFriendData.m_ClanName);
        // Clan names equal to the player's own clan are shown in yellow, and all others in white.
        if (m_pFriendData.m_ClanName == Main.m_UserData.m_UserInfo.m_MyClanName)
            m_ClanNameLabel.color = new Color32(255, 255, 0, 255);
        else
            m_ClanNameLabel.color = new Color32(255, 255, 255, 255);

        // Text entry 221 serves as the format string for the rating.
        m_BattleRatingLabel.text = string.Format(ErrorList.GetErrorText(221), m_pFriendData.m_CurBattleRating);

        // Clearing all four slots first keeps characters from a previously shown friend from
        // lingering in this row.
        for (int i = 0; i < 4; i++)
            m_FriendMasterCharSlot[i].SetData(null);

        string[] charArr = m_pFriendData.m_strChar4Infos.Split('|');
        for (int i = 0; i < charArr.Length; i++)
        {
            // Entries of length 0 or 1, such as the empty text after a trailing '|', are skipped.
            if (charArr[i].Length > 1)
            {
                string[] split = charArr[i].Split(',');
                CharInvenData pData = new CharInvenData();
                pData.m_UniqueIndex = int.Parse(split[0]);
                pData.m_CharIndex = int.Parse(split[1]);
                pData.m_CurExp = int.Parse(split[2]);
                pData.m_CurGrade = int.Parse(split[3]);

                // Fields 0 to 3 are always read. Buffs (fields 4 to 11), runes (12 to 16), skill
                // level, special weapon, passive and enchant level are read only when the entry
                // has enough fields.
                if (split.Length > 4)
                {
                    pData.m_BuffIndex[0] = int.Parse(split[4]);
                    pData.m_BuffIndex[1] = int.Parse(split[5]);
                    pData.m_BuffIndex[2] = int.Parse(split[6]);
                    pData.m_BuffIndex[3] = int.Parse(split[7]);

                    pData.m_BuffValue[0] = int.Parse(split[8]);
                    pData.m_BuffValue[1] = int.Parse(split[9]);
                    pData.m_BuffValue[2] = int.Parse(split[10]);
                    pData.m_BuffValue[3] = int.Parse(split[11]);
                }
                if (split.Length > 12)
                {
                    pData.m_RuneIndexes[0] = int.Parse(split[12]);
                    pData.m_RuneIndexes[1] = int.Parse(split[13]);
                    pData.m_RuneIndexes[2] = int.Parse(split[14]);
                    pData.m_RuneIndexes[3] = int.Parse(split[15]);
                    pData.m_RuneIndexes[4] = int.Parse(split[16]);
                }

                if (split.Length > 17)
                    pData.m_SkillLevel = int.Parse(split[17]);

                if (split.Length > 18)
                    pData.m_SpecialWeaponIndex = int.Parse(split[18]);

                if (split.Length > 19)
                    pData.m_PassiveIndex = int.Parse(split[19]);
                if (split.Length > 20)
                    pData.m_EnchantLevel = int.Parse(split[20]);

                pData.pCHT = Main.m_GameTableManager.Find_CHT_Table(pData.m_CharIndex);

                int sortindex = Main.m_BattleManager.GetSelectCurCharSortIndex(pData.m_UniqueIndex, _pFriendData.m_CurSelectedChar);
                // Characters whose sort index falls outside 0 to 3 are not shown. Unlike
                // recommended-deck lines, no open type is set on the slot.
                if (sortindex >= 0 && sortindex < 4)
                    m_FriendMasterCharSlot[sortindex].SetData(pData);
            }
        }
    }

    /// <summary>
    /// Opens the clan message window for this row's user.
    /// </summary>
    public void ClickMessageBtn()
    {
        Main.m_ClanMessageWindow.OpenWindow(m_pFriendData);
    }
}
