/*
 * Fills one row of the clan list from a ClanData and a zero-based ranking, highlighting the
 * player's own clan and own master name in yellow. Clicking join sends a join request through the
 * clan list window, and the join button is shown only while the player has no clan.
 */
using UnityEngine;

public class ClanListSlot : MonoBehaviour
{
    [HideInInspector]
    public bool m_isUse = false;

    public UILabel m_RankingLabel;
    public UILabel m_ClanNameLabel;
    public UILabel m_ClanLevel;
    public UILabel m_HaveCastleNameLabel;
    public UILabel m_MemberCntLabel;
    public UILabel m_ClanMasterNameLabel;
    public UILabel m_ClanCreateDayLevel;

    private ClanData m_pClanData = null;

    public GameObject m_JoinBtnRoot;
    
    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    void ClickRegClan() {
        // Uses the ClanData stored by the last SetData call, so SetData must have run before this
        // click arrives.
        StartCoroutine(Main.m_Clan_ClanList_Window.REQ_addwantclanmember(m_pClanData.m_ClanIndex));
    }

    public void SetData(ClanData _pClanData, int _Ranking) {
        m_pClanData = _pClanData;
        // Ranking is zero-based, so 0 shows as 1.
        m_RankingLabel.text = string.Format("{0}", _Ranking + 1);
        m_ClanNameLabel.text = string.Format("{0}", _pClanData.m_ClanName);
        if (_pClanData.m_ClanName == Main.m_UserData.m_UserInfo.m_MyClanName)
        {
            m_ClanNameLabel.color = new Color32(255, 255, 0, 255);
        }
        else {
            m_ClanNameLabel.color = new Color32(255, 255, 255, 255);
        }
        m_ClanLevel.text = string.Format("Lv.{0}", _pClanData.m_ClanLevel);
        // An azit index of -1 clears the castle label. If the table lookup finds nothing, the
        // label keeps its previous text.
        if (_pClanData.m_HaveAzitIndex == -1)
        {
            m_HaveCastleNameLabel.text = string.Empty;
        }
        else
        {
            AzitTable pAZT = Main.m_GameTableManager.Find_AZT_Table(_pClanData.m_HaveAzitIndex);

            if (pAZT != null)
            {
                // The castle name is picked from the table's per-language name array by the
                // selected language index.
                m_HaveCastleNameLabel.text = string.Format("Lv.{0} {1}", pAZT.m_AzitMonsterLevel, pAZT.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
            }
        }
        
        // Capacity shown is five members per clan level, so a level 3 clan with 12 members shows
        // "12 / 15".
        m_MemberCntLabel.text = string.Format("{0} / {1}", _pClanData.m_MemberCnt, _pClanData.m_ClanLevel * 5);
        string sTime = Main.m_FriendManager.GetLastConnectTimeString(_pClanData.m_iLastConnectTime);
        m_ClanMasterNameLabel.text = string.Format("{0} ({1})", _pClanData.m_MasterUserNickName, sTime);
        if (_pClanData.m_MasterUserNickName == Main.m_UserData.m_UserInfo.m_NickName)
        {
            m_ClanMasterNameLabel.color = new Color32(255, 255, 0, 255);
        }
        else {
            m_ClanMasterNameLabel.color = new Color32(255, 255, 255, 255);
        }

        m_ClanCreateDayLevel.text = string.Format("{0}", _pClanData.m_ClanCreateDay);

        if (Main.m_UserData.m_UserInfo.m_MyClanIndex == -1)
        {
            m_JoinBtnRoot.SetActive(true);
        }
        else {
            m_JoinBtnRoot.SetActive(false);
        }
    }
}
