/*
 * Keeps the material inventory's drop percentages, capacity and item total. Drop percentages
 * arrive from the server as a comma list, one value per grade. LoadMaterialItemStateString writes
 * a comma list of counts into the game table's material entries and then recomputes the total that
 * GetTotalMITCnt returns.
 */
using UnityEngine;
using System;

public class MaterialItemManager : MonoBehaviour
{
    int                 m_MaterialInvenLevel;
    int                 m_CurMITCnt;
    int                 m_MaxMitCnt;
    /// <summary>
    /// Holds one slot per grade, filled by position from the server string.
    /// </summary>
    int[]               m_GradeDropPercent = new int[11];

    public void SetServerDropPercentString(string _ServerRewardCntString)
    {
        string[] _ServerDropPercentStrings = _ServerRewardCntString.Split(',');

        for (int i = 0; i < _ServerDropPercentStrings.Length; ++i)
        {
            m_GradeDropPercent[i] = int.Parse(_ServerDropPercentStrings[i]);
        }
    }
	// Use this for initialization
	void Start () 
    {
	}
    
	// Update is called once per frame
	void Update () 
    {
	}

    /// <summary>
    /// Grades start at 1, so grade 1 reads slot 0 and grade 11 reads slot 10.
    /// </summary>
    public float GetMITGradeDropPercent(int _Grade)
    {
        return m_GradeDropPercent[_Grade-1];
    }
    /// <summary>
    /// 아이템 인벤창에 자리 있는지 확인해주는 용도
    /// </summary>
    /// <returns>인벤에 넣을 수 있는 카운터</returns>
    public int GetiEmptySpace()
    {
        return 100;
    }
    public void SetMaterialInvenLevel(int _MaterialInvenLevel)
    {
        m_MaterialInvenLevel = _MaterialInvenLevel;
        // Capacity is 100 per level, so level 3 allows 300.
        m_MaxMitCnt = m_MaterialInvenLevel * 100;
    }
    public int GetTotalMITCnt()
    {
        return m_CurMITCnt;
    }

    public int GetMaxMITCnt()
    {
        return m_MaxMitCnt;
    }
    //인벤에 있는 전체 마티리얼 아이템 갯수
    public void UpdateTotalMITCnt()
    {
        // The total is recounted from zero by summing every table entry's current count.
        m_CurMITCnt = 0;
        for (int i = 0; i < Main.m_GameTableManager.m_MIT.Length; ++i)
        {
            MaterialItemTable mit = Main.m_GameTableManager.m_MIT[i];
            m_CurMITCnt += (int)mit.m_CurCnt;
        }
    }
    public void LoadMaterialItemStateString(string _ServerStatString)
    {
        // An empty string leaves all counts and the total as they were.
        if (_ServerStatString == string.Empty) return;
        string[] MaterialItemStatStrings = _ServerStatString.Split(',');
        for (int i = 0; i < Main.m_GameTableManager.m_MIT.Length; ++i)
        {
            MaterialItemTable mit = Main.m_GameTableManager.m_MIT[i];
            if (mit != null)
            {
                // Positions with no value or an empty value keep their old count. For example,
                // "5,,2" sets entries 0 and 2 and leaves entry 1 unchanged.
                if (i < MaterialItemStatStrings.Length && MaterialItemStatStrings[i] != string.Empty)
                    mit.m_CurCnt = int.Parse(MaterialItemStatStrings[i]);
            }
        }
        UpdateTotalMITCnt();
    }
}
