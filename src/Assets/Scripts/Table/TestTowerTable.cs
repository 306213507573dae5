/*
 * Holds one test-tower row of rewards, monster level and map references, with every field an
 * ObscuredInt kept encrypted in memory.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class TestTowerTable {

    public ObscuredInt m_iIndex;
    public ObscuredInt m_iRewardEnchantStone;
    public ObscuredInt m_iRewardGold;
    public ObscuredInt m_iRewardRuneStone;
    public ObscuredInt m_iMonsterLevel;
    public ObscuredInt m_iMGT_Index;
    public ObscuredInt m_iMapIndex;
    public ObscuredInt m_iCode;
}
