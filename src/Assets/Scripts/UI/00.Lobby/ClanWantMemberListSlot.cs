/*
 * Shows one player who has applied to join the clan, with name, clan name, last connection, battle
 * rating and up to four characters, and lets the clan master accept or reject them. Both choices
 * start a coroutine on the clan master window, using the applicant's user ID stored by SetData.
 */
using UnityEngine;

public class ClanWantMemberListSlot : MonoBehaviour
{
    [HideInInspector]
    public bool m_isUse = false;
    public UILabel m_ClanNameLabel;
    public UILabel m_WantMemberNameLabel;
    public UILabel m_BattleRatingLabel;
    public UILabel m_AzitBattleMaxPointLabel;
    public UILabel m_AzitBattleCntLabel;
    public UILabel m_LastConnectDayLabel;
    /// <summary>
    /// Set by SetData and read by both click handlers, so SetData must have run before a click.
    /// </summary>
    private FriendData m_pFriendData = null;

    /// <summary>
    /// Filled by the sort index the battle manager returns for each parsed character; indexes
    /// outside 0 to 3 are dropped.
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

    void ClickJoinOK() {
        // Accepting and rejecting both pass only the applicant's user ID.
        StartCoroutine(Main.m_Clan_ClanMaster_Window.REQ_addclanmember(m_pFriendData.m_UserID));
    }

    void ClickJoinNo()
    {
        StartCoroutine(Main.m_Clan_ClanMaster_Window.REQ_removewantclanmember(m_pFriendData.m_UserID));
    }
    
    public void SetData(FriendData _pFriendData) {
        m_pFriendData = _pFriendData;
        m_ClanNameLabel.text = string.Format("{0}", m_pFriendData.m_ClanName);
        // Yellow when the applicant's clan name equals the player's own clan name, white
        // otherwise.
        if (m_pFriendData.m_ClanName == Main.m_UserData.m_UserInfo.m_MyClanName)
        {
            m_ClanNameLabel.color = new Color32(255, 255, 0, 255);
        }
        else
        {
            m_ClanNameLabel.color = new Color32(255, 255, 255, 255);
        }

        m_WantMemberNameLabel.text = string.Format("{0}", m_pFriendData.m_UserName);
        
        m_LastConnectDayLabel.text = Main.m_FriendManager.GetLastConnectTimeString(m_pFriendData.m_iLastConnectTime);

        // Battle rating is shown through an ErrorList format template.
        m_BattleRatingLabel.text = string.Format(ErrorList.GetErrorText(221), m_pFriendData.m_CurBattleRating);

        // Clearing all four slots first keeps characters from the previously shown applicant off
        // this row.
        for (int i = 0; i < 4; ++i)
        {
            m_FriendMasterCharSlot[i].SetData(null);
        }

        // Same packed format as the clan member row: '|' between characters, ',' between integer
        // fields, and entries of one character or less skipped.
        string[] strChar4Infos = m_pFriendData.m_strChar4Infos.Split('|');
        for (int i = 0; i < strChar4Infos.Length; ++i)
        {
            if (strChar4Infos[i].Length > 1)
            {
                string[] infoArray = strChar4Infos[i].Split(',');
                CharInvenData pCharInvenData = new CharInvenData();

                // Fields 0 to 3 are required. Each later group is read only when the entry is long
                // enough, so an entry of 21 fields fills everything up to enchant level.
                pCharInvenData.m_UniqueIndex = int.Parse(infoArray[0]);
                pCharInvenData.m_CharIndex = int.Parse(infoArray[1]);
                pCharInvenData.m_CurExp = int.Parse(infoArray[2]);
                pCharInvenData.m_CurGrade = int.Parse(infoArray[3]);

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

                pCharInvenData.pCHT = Main.m_GameTableManager.Find_CHT_Table(pCharInvenData.m_CharIndex);

                // The slot position comes from matching the unique index against the applicant's
                // selected-character string.
                int iSortIndex = Main.m_BattleManager.GetSelectCurCharSortIndex(pCharInvenData.m_UniqueIndex, _pFriendData.m_CurSelectedChar);

                if (iSortIndex >= 0 && iSortIndex < 4)
                {
                    m_FriendMasterCharSlot[iSortIndex].SetData(pCharInvenData);
                }
            }
        }
        
    }
}
