/*
 * Plain data record for DPS boss battles; ranking and last boss level use anti-cheat obscured
 * ints.
 */
using UnityEngine;

public class DPSBattleBossData
{
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt	m_iCurRanking;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt	m_iLastKillBossLevel;
	public long												m_DPS;
	public int												m_AttackCnt;
	public int												m_iTotalCnt;
}
