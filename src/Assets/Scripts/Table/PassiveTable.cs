/*
 * Describes one passive entry, mixing plain ints with ObscuredInt and ObscuredFloat fields that
 * the anti-cheat library keeps encrypted in memory, plus fixed-size name and text arrays.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PassiveTable {

    public int m_iIndex;
    public ObscuredInt m_iArmyType;
    public ObscuredInt m_iCharDefaultGrade;
    public ObscuredInt m_iElement;
    public int[] m_iPSVType = new int[2];
    public ObscuredFloat[] m_iPSVValue = new ObscuredFloat[2];
    public string[] m_Name = new string[4];
    public string[] m_Explain = new string[4];
    public string m_IconFileName;
    public ObscuredInt m_isEx;
}
