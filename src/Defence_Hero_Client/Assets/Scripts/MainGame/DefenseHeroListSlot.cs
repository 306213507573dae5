/*
 * Fills one row of a hero ranking list from a FriendData. The row shows a character portrait built
 * from the user's exp character index and experience, the 1-based rank, the user and clan names,
 * and total and maximum raid damage. The name and clan are tinted yellow when they match the local
 * player's ID and clan name. The remove and add buttons start friend-manager request coroutines
 * with the stored user ID, so SetData must run before either is clicked.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 출전 영웅 랭킹정보 갱신 처리
/// </summary>
public class DefenseHeroListSlot : MonoBehaviour
{
    [HideInInspector]
    public bool m_isUse = false;

    public InnCharListSlot m_FriendMasterCharSlot;

    public UILabel m_FriendNameLabel;
    public UILabel m_ClanNameLabel;
    public UILabel m_HeroCnt;
    public UILabel m_LastConnectDayLabel;

    public UILabel m_TotalRaidDamageLabel;
    public UILabel m_MaxRaidDamageLabel;

    public UILabel m_RankingLabel;

    FriendData m_pFriendData;

    void Start()
    {
    }

    void Update()
    {
    }

    void ClickVisitBtn()
    {
    }
    void ClickGiftBtn()
    {
    }

    void ClickAbandonBtn()
    {
        StartCoroutine(Main.m_FriendManager.REQ_RemoveFriend(m_pFriendData.m_UserID));
    }

    void ClickAddFriendBtn()
    {
        StartCoroutine(Main.m_FriendManager.REQ_AddFriend(m_pFriendData.m_UserID));
    }

    public void SetData(FriendData _pFriendData, int _iRanking)
    {
        m_pFriendData = _pFriendData;

        CharInvenData MasterChar = new CharInvenData();
        MasterChar.m_CharIndex = m_pFriendData.m_ExpCharTableIndex;
        // -1 marks the portrait as not tied to an owned inventory character.
        MasterChar.m_UniqueIndex = -1;
        MasterChar.m_CurExp = (int)m_pFriendData.m_Exp;
        MasterChar.pCHT = Main.m_GameTableManager.Find_CHT_Table(MasterChar.m_CharIndex);

        m_FriendMasterCharSlot.SetData(MasterChar);

        // The rank arrives zero-based, so 0 is shown as "1".
        m_RankingLabel.text = string.Format("{0}", _iRanking + 1);

        m_FriendNameLabel.text = string.Format("{0}", m_pFriendData.m_UserName);
        if (m_pFriendData.m_UserID == Main.m_UserData.m_UserInfo.m_ID)
            m_FriendNameLabel.color = new Color32(255, 255, 0, 255);
        else
            m_FriendNameLabel.color = new Color32(255, 255, 255, 255);

        m_ClanNameLabel.text = string.Format("{0}", m_pFriendData.m_ClanName);
        if (m_pFriendData.m_ClanName == Main.m_UserData.m_UserInfo.m_MyClanName)
            m_ClanNameLabel.color = new Color32(255, 255, 0, 255);
        else
            m_ClanNameLabel.color = new Color32(255, 255, 255, 255);

        // N0 groups digits, so 1234567 damage shows as "1,234,567".
        m_TotalRaidDamageLabel.text = string.Format("{0:N0}", m_pFriendData.m_TotalRaidDamage);

        m_MaxRaidDamageLabel.text = string.Format("{0:N0}", m_pFriendData.m_MaxRaidDamage);
    }
}
