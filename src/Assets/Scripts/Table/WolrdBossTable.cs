/*
 * Plain world-boss row; m_MaxHP is a long, so values beyond int range fit.
 */
using UnityEngine;

public class WorldBossTable {

    public int m_Index;
    public int m_RewardJewel;
    public long m_MaxHP;
    public int m_BossIndex;
}
