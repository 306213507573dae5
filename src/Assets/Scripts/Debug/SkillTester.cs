/*
 * Debug helper that puts hand-placed units into a battle and fires one skill on demand. Start adds
 * every master unit and then every target unit to the battle manager's unit list. Each frame,
 * pressing F builds an attack from the first master to the first target using skill table entry 9
 * and passes it to the arrow manager.
 */
using UnityEngine;

public class SkillTester : MonoBehaviour
{
    public Heron[]  m_TestMasterHeron;
	public Heron[]  m_TestTargetHeron;

	// Use this for initialization
	void Start ()
	{
		for ( int i = 0; i < m_TestMasterHeron.Length; ++i )
		{
			Main.m_BattleManager.m_UnitList.Add( m_TestMasterHeron[i] );
		}		
		
		for ( int i = 0; i < m_TestTargetHeron.Length; ++i )
		{
			// Masters are added before targets, so the unit list keeps the inspector order for
			// both arrays.
			Main.m_BattleManager.m_UnitList.Add( m_TestTargetHeron[i] );
		}	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( Input.GetKeyDown ( KeyCode.F ) )
		{
			AttackData  m_AttackData = new AttackData();
			// Only element 0 of each array is used, so both arrays need at least one unit or
			// pressing F throws an index error.
			m_AttackData.m_MasterHeron = m_TestMasterHeron[0];
			m_AttackData.m_TargetHeron = m_TestTargetHeron[0];
			
			m_AttackData.m_pSKT = new SkillTable();
			m_AttackData.m_pSKT = Main.m_GameTableManager.Find_SKT_Table( 9 );
			
			Main.m_ArrowManager.CreateArrow( m_AttackData );
		}
	}
}
