/*
 * Holds the player's account, progress, clan, profit and private base data as public fields that
 * other code reads and writes directly. The rating and HP values use the anti-cheat library's
 * ObscuredInt and ObscuredLong types, so they are stored obscured in memory. ResetClanInfo returns
 * the clan fields here to their defaults and then resets the shared clan record in
 * Main.m_UserData.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UserInfo
{
	/// <summary>
	/// -1 is the no-clan value that ResetClanInfo restores.
	/// </summary>
	public int m_MyClanIndex = -1;
	public int server_id;
	public string m_NickName;
	public string m_ID;
	public string m_Email;
	public bool m_Admin = false;
	public string m_SecurityCode;
	public float m_Exp;
	public int m_CurExpCharTableIndex;
	public int m_CurExpCharCurGrade = 0;
	public ObscuredInt m_MaxBattleRating;                            //максимальный рейтинг
	public ObscuredInt m_BattleRating;                               //рейтинг рыцаря
	public int m_StageStartCnt = 0;
	public int m_iMaxClearNormalStageIndex;
	public int m_iMaxClearEliteStageIndex;

	public int m_iMaxClearStageIndex;

	//Cross_Sevice_System For Invite Friend
	public string m_FriendMessage;

	public string m_strChar4Infos;

	// 클랜 정보
	public int m_IamClanMaster = 0;
	public string m_MyClanName;
	public string m_ClanJoinDay;

	// 기여도
	public long m_AzitBattlePoint;	
	public int m_LastEnterAzitBattleUniqueIndex = 0;
	public int m_AzitBattleEnterCnt = 0;
	// Profit
	public long FarmProfit = 0;
	public long LogBridgeProfit = 0;
	public long RaidProfit;
	public long PvPProfit;
	public long PasswordChestProfit;
	public long TotalProfit;
	public long AzitBattleProfit;
	public long StageProfit;
	public long AchieveProfit;
	public long SellMITProfit;
	public long OnlineRewardProfit;
	public long ClanDayRewardProfit;
	public long CashProfit;
	
	public int m_RecomCode;
	
	// 6월 수정 사항
	public int m_CurRegPrivateAzitBattleUniqueIndex = 0;
	public int m_CurRegAttackPrivateAzitIndex = 0;
	public ObscuredLong m_CurRegAttackPrivateAzitLeftHP = 0;
	public ObscuredLong m_CurRegAttackPrivateAzitMaxHP = 0;
	public int m_HavePrivateAzitIndex;
	
	public int m_PrivateAzitAttackCnt = 0;
	public int m_PrivateAzitWinCnt = 0;
	
	/// <summary>
	/// Profits and the private base fields are left unchanged.
	/// </summary>
	public void ResetClanInfo()
	{
		m_MyClanIndex = -1;
		m_IamClanMaster = 0;
		m_MyClanName = string.Empty;
		m_ClanJoinDay = string.Empty;
		
		m_AzitBattlePoint = 0;
		m_LastEnterAzitBattleUniqueIndex = 0;
		m_AzitBattleEnterCnt = 0;

		// The shared ClanData is reset as well, so both records report no clan.
		Main.m_UserData.m_MyClanData.ResetClanInfo();
	}	
}
