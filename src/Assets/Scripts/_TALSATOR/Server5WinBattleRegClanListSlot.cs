/*
 * Fills one row of a clan list from a ClanData record. It shows the server, clan and master names,
 * the member count and the attack progress against a base's HP. A name matching the player's clan
 * or nickname is shown in yellow, and other names in white.
 */
using UnityEngine;

public class Server5WinBattleRegClanListSlot : MonoBehaviour 
{
	[HideInInspector] public bool m_isUse = false;

	public UILabel m_RankingLabel;
	public UILabel m_ClanLevel;
	public UILabel m_ClanNameLabel;
	public UILabel m_ClanMasterNickName;
	public UILabel m_ClanMemberCntLabel;
	public UISlider m_ConquerGauge;
	public UILabel m_ConquerPercentLabel;

	public UILabel m_CurRegAzitAttackMemberCntLabel;
	public UILabel m_LeftHPLabel;

	ClanData m_pClanData;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetData(ClanData _pClanData, int _iRanking)
	{
		m_pClanData = _pClanData;

		m_RankingLabel.text = string.Format("");
		// The level label shows the server name through message text 363.
		m_ClanLevel.text = string.Format(ErrorList.GetErrorText(363), CommonFuctions.GetServerName(_pClanData.m_ServerIndex));
		m_ClanNameLabel.text = string.Format("{0}", _pClanData.m_UserName);
		if(_pClanData.m_UserName == Main.m_UserData.m_UserInfo.m_MyClanName)
		{
			m_ClanNameLabel.color = new Color32(255, 255, 0, 255);
		}
		else
		{
			m_ClanNameLabel.color = new Color32(255, 255, 255, 255);
		}

		m_ClanMasterNickName.text = string.Format("{0}", _pClanData.m_MasterUserNickName);
		if(_pClanData.m_MasterUserNickName == Main.m_UserData.m_UserInfo.m_NickName)
		{
			m_ClanMasterNickName.color = new Color32(255, 255, 0, 255);
		}
		else
		{
			m_ClanMasterNickName.color = new Color32(255, 255, 255, 255);
		}

		// Capacity is five members per clan level, so a level-4 clan with 12 members shows 12 /
		// 20.
		m_ClanMemberCntLabel.text = string.Format("{0} / {1}", _pClanData.m_MemberCnt, _pClanData.m_ClanLevel*5);

		// Progress is the share of HP removed: 3000 left of 12000 gives 0.75, shown as 75%. A max
		// HP of 0 yields a non-finite float rather than an exception.
		float fAttackPercent = 1.0f - (float)_pClanData.m_CurRegAttackAzitLeftHP / (float)_pClanData.m_CurRegAttackAzitMaxHP;
		m_ConquerGauge.value =  fAttackPercent;
		m_ConquerPercentLabel.text = string.Format("{0:N0}%", fAttackPercent*100);

		m_CurRegAzitAttackMemberCntLabel.text = string.Format(ErrorList.GetErrorText(212), _pClanData.m_CurRegAzitAttackMemberCnt);
		// Shows damage dealt (max minus left) over max, for example 9,000 / 12,000.
		m_LeftHPLabel.text = string.Format("{0:N0} / {1:N0}", _pClanData.m_CurRegAttackAzitMaxHP-_pClanData.m_CurRegAttackAzitLeftHP, _pClanData.m_CurRegAttackAzitMaxHP);
	}
}
