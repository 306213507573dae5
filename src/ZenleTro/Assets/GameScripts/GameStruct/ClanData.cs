/*
 * Holds one clan's details, its base battle registration state and member-related fields as public
 * data. The HP values use the anti-cheat library's ObscuredLong type. ResetClanInfo returns the
 * identity, ranking and base battle fields to their defaults.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ClanData
{
	/// <summary>
	/// -1 is the unset value that ResetClanInfo restores, the same convention as UserInfo's clan
	/// index.
	/// </summary>
	public int m_ClanIndex = -1;
	public string m_ClanName;
	public int m_ClanRanking;
	public int m_ClanSecurityCode;
	public string m_ClanCreateDay;
	public int m_ClanLevel;
	public int m_ClanPoint;
	public int m_MemberCnt;
	public string m_MasterUserID;
	public string m_CoMasterUserID;	
	public int m_iLastConnectTime = 0;
	public string m_MasterUserNickName;
	public string m_CoMasterUserNickName;
	public int m_HaveAzitIndex = -1;
	
	public int 		m_CurRegAzitBattleUniqueIndex = 0;
	public int 		m_CurRegAttackAzitIndex = 0;
	public ObscuredLong 	m_CurRegAttackAzitLeftHP = 0;
	public ObscuredLong 	m_CurRegAttackAzitMaxHP = 0;
	public int 		m_CurRegAzitAttackMemberCnt = 0;
	public ObscuredLong	m_CurGuildBossLeftHP = 0;
	public ObscuredLong	m_CurGuildBossMaxHP = 0;		
	public string	m_ClanNotice;
	
	// 지하던전
	public int m_NewClanIndex = -1;
	public int	m_ServerIndex = 0;
	
	// 6월 수정 사항
	public int m_CurRegPrivateAzitBattleUniqueIndex = 0;
	public int m_CurRegAttackPrivateAzitIndex = 0;
	public ObscuredLong m_CurRegAttackPrivateAzitLeftHP = 0;
	public ObscuredLong m_CurRegAttackPrivateAzitMaxHP = 0;
	
	public int m_CurRegServer5WinBattleUniqueIndex = 0;
	public int m_CurRegAttackServer5WinAzitIndex = 0;
	
	public string	m_UserName;
	
	public int		m_iGuildBossAttackIndex;
	
	public int		m_iRubyDungeonGauge;
	public int		m_iRubyDungeonLeftRuby;
	public int		m_iSortValue = 0;
	public int m_NewUserIndex = -1;
	public int m_UserIndex = -1;

	/// <summary>
	/// The co-master, notice, guild boss HP, private base, server, sort and ruby dungeon fields are
	/// not cleared here and keep their old values.
	/// </summary>
	public void ResetClanInfo()
	{
		m_ClanIndex = -1;		
		m_ClanName = string.Empty;
		m_ClanRanking = 0;
		m_ClanSecurityCode = 0;
		m_ClanCreateDay = string.Empty;
		m_ClanLevel = 0;
		m_ClanPoint = 0;
		m_MemberCnt = 0;
		m_MasterUserID = string.Empty;
		m_MasterUserNickName = string.Empty;
		
		m_CurRegAzitBattleUniqueIndex = 0;
		m_CurRegAttackAzitIndex = 0;
		m_CurRegAttackAzitLeftHP = 0;
		m_CurRegAttackAzitMaxHP = 0;
		m_CurRegAzitAttackMemberCnt = 0;
		m_HaveAzitIndex = -1;
		m_NewUserIndex = -1;
		m_UserIndex = -1;
	}

}
