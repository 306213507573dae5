/*
 * Fills one row of the PvP ranking list with the rank, name, clan, PvP points and win streak, and
 * draws the player's main character through an inn character slot. The local player's name is
 * tinted yellow, and so is any row's clan name that matches the player's clan; all others are
 * white.
 */
using UnityEngine;


public class PVPHeroListSlot : MonoBehaviour
{
  [HideInInspector]
  public bool m_isUse = false;

  public InnCharListSlot m_FriendMasterCharSlot;

  public UILabel m_FriendNameLabel;
  public UILabel m_ClanNameLabel;
  public UILabel m_PVPPointLabel;
  public UILabel m_PvPStraightVictoriesLabel;
  public UILabel m_RankingLabel;

  FriendData m_pFriendData;

  // Use this for initialization
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {
  }


  void ClickFightBtn()
  {
  
  }

  public void SetData(FriendData _pFriendData, int _iRanking)
  {
    m_pFriendData = _pFriendData;

    // The ranking index is zero-based, so index 0 is shown as 1.
    m_RankingLabel.text = string.Format("{0}", _iRanking + 1);

    m_FriendNameLabel.text = string.Format("{0}", m_pFriendData.m_UserName);



    if (m_pFriendData.m_UserID == Main.m_UserData.m_UserInfo.m_ID)
      m_FriendNameLabel.color = new Color32(255, 255, 0,255);
    else
      m_FriendNameLabel.color = new Color32(255, 255, 255, 255);

    CharTable pCHT = Main.m_GameTableManager.Find_CHT_Table(m_pFriendData.m_ExpCharTableIndex);
    if (pCHT != null)
    {
      // A temporary inventory record with unique index -1 lets the inn slot draw another user's
      // character from only its table index and experience.
      CharInvenData pCID = new CharInvenData();
      pCID.m_CharIndex = m_pFriendData.m_ExpCharTableIndex;
      pCID.m_CurExp = (int)m_pFriendData.m_Exp;
      pCID.m_UniqueIndex = -1;
      pCID.pCHT = pCHT;

      m_FriendMasterCharSlot.SetOpenType(InnCharListSlotOpenType.OtherUserMasterChar);
      m_FriendMasterCharSlot.SetData(pCID);
    }
    else
    {
      // When no character table entry exists, the inn slot is given null.
      m_FriendMasterCharSlot.SetData(null);
    }


    m_ClanNameLabel.text = string.Format("{0}", m_pFriendData.m_ClanName);
    if (m_pFriendData.m_ClanName == Main.m_UserData.m_UserInfo.m_MyClanName)
      m_ClanNameLabel.color = new Color32(255, 255, 0, 255);
    else
      m_ClanNameLabel.color = new Color32(255, 255, 255, 255);


    m_PVPPointLabel.text = string.Format("{0:N0}", m_pFriendData.m_PvPPoint);
    // N0 adds group separators; for example, 1200 becomes "1,200" under an English culture.
    m_PvPStraightVictoriesLabel.text = string.Format("{0:N0}", m_pFriendData.m_PvPStraightVictoriesCnt);
  }
}
