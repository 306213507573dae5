/*
 * Fills one row of a list of registered attackers from a UserInfo. The nickname is yellow for the
 * local player and white for others. The gauge and labels show how much of the attacked azit's HP
 * has been removed.
 */
using UnityEngine;

public class AzitBattleRegUserListSlot : MonoBehaviour 
{
	[HideInInspector]
	public bool m_isUse = false;
	public UILabel m_RankingLabel;
	public UILabel m_ClanLevel;
	public UILabel m_ClanNameLabel;
	public UILabel m_ClanMasterNickName;
	public UILabel m_ClanMemberCntLabel;
	public UISlider m_ConquerGauge;
	public UILabel m_ConquerPercentLabel;
	public UILabel m_CurRegAzitAttackMemberCntLabel;
	public UILabel m_LeftHPLabel;
	
	private UserInfo m_pUserInfo = null;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	public void SetData(UserInfo _pUserInfo, int _iRanking)
	{
		m_pUserInfo = _pUserInfo;
		
		// The ranking and clan level labels are left empty.
		m_RankingLabel.text = string.Format("");
		m_ClanLevel.text = string.Format("");
		m_ClanNameLabel.text = string.Format("{0}", _pUserInfo.m_NickName);
		
		if(_pUserInfo.m_ID == Main.m_UserData.m_UserInfo.m_ID)
		{
			m_ClanNameLabel.color = new Color32(255, 255, 0, 255);
		}
		else
		{
			m_ClanNameLabel.color = new Color32(255, 255, 255, 255);
		}
		
		// These labels show the user's private azit win and attack counts, whatever their names
		// say.
		m_ClanMasterNickName.text = string.Format("{0}", _pUserInfo.m_PrivateAzitWinCnt);
		m_ClanMemberCntLabel.text = string.Format("{0}", _pUserInfo.m_PrivateAzitAttackCnt);
		// Fraction of HP removed: 300 left of 1000 max gives 1 - 0.3 = 0.7, shown as 70%.
		float fConquerPercent = (1.0f - (float)(long)_pUserInfo.m_CurRegAttackPrivateAzitLeftHP / (float)(long)_pUserInfo.m_CurRegAttackPrivateAzitMaxHP);
		
		m_ConquerGauge.value =  fConquerPercent;
		m_ConquerPercentLabel.text = string.Format("{0:N0}%", fConquerPercent * 100);
		
		// Shows damage done over max HP, for example 700 / 1,000.
		m_LeftHPLabel.text = string.Format("{0:N0} / {1:N0}", (long)_pUserInfo.m_CurRegAttackPrivateAzitMaxHP - (long)_pUserInfo.m_CurRegAttackPrivateAzitLeftHP,
																_pUserInfo.m_CurRegAttackPrivateAzitMaxHP);
	}
}
