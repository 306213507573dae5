/*
 * Plain row pairing an index with four tip strings.
 */
using UnityEngine;

public class TipTable {

    public int m_Index;
    public string[] m_Tip = new string[4];
}
