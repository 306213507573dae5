/*
 * Holds one daily-quest row: rewards, request count and state flags stored as ObscuredInt, which
 * keeps the numbers encrypted in memory.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DayQuestTable {

    public ObscuredInt m_iIndex;
    public ObscuredInt m_iRewardType;
    public ObscuredInt m_iRewardCnt;
    public ObscuredInt m_iRequestCnt;
    public ObscuredInt m_isUse;
    /// <summary>
    /// Allocated with four empty slots for callers to fill.
    /// </summary>
    public string[] m_QuestName = new string[4];
    public string m_iIconImageFileName;
    public ObscuredInt m_CurState;
    public ObscuredInt m_CurGetState;
}
