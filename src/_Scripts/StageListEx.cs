/*
 * Holds a single monster index as a plain data class.
 */
using UnityEngine;

public class StageListExSlotEnemyIndex
{
	public int m_MonsterIndex;
}
