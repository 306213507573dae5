/*
 * Holds the per-stage values from the server. Most counters use the anti-cheat obscured int and
 * long types.
 */
using UnityEngine;


public class ServerStageStartInfo
{
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_DropCoinCnt;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_UsePotionPrice;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_ExpValue;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_isClear;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_StageIndex;

	public int DropSummmonStoneGrade;
	public int DropSummmonStoneCnt;
	public int[] m_ItemDropCnt = new int[4];

	public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong m_TotalAttackValue;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong m_TotalAttackValueForCheck;

	public float m_PlayStartTime;

	public long m_RaidBossMaxHP;
	public long m_ReportAttackValue;
	public long m_ReportAttackValueForCheck;

	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt iLevelIndex;

	/// <summary>
	/// Only the summon stone grade and count are reset, to -1 and 0. Other fields keep their
	/// values.
	/// </summary>
	public void Reset()
	{
		DropSummmonStoneGrade = -1;
		DropSummmonStoneCnt   = 0;
	}



	/// <summary>
	/// Joins the four drop counts with commas and no trailing comma, so {1,0,2,0} gives "1,0,2,0".
	/// </summary>
	public string CreateItemDropCntStr()
	{
		string DataStr = string.Empty;
		
		// 유저의 아이템 드롭갯수 값을 스트링에 넣어놈~
		for( int i=0; i<m_ItemDropCnt.Length; ++i )
		{
			DataStr += m_ItemDropCnt[i].ToString();
			if( i != m_ItemDropCnt.Length-1 )
				DataStr += ",";
		}
		
		return DataStr;
	}

}
