/*
 * Plain data row for a guild boss: medal rewards, maximum HP and four name strings.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class GuildBossTable {

    public int m_Index;
    public int m_TryRewardMedalCnt;
    public int m_ClearRewardMedalCnt;
    public long m_MaxHP;
    public string[] m_Name = new string[4];
}
