/*
 * Holds current and maximum HP. Init sets both to the maximum.
 */
using UnityEngine;


public class TotalHPManager
{
	
	public float m_CurHP;
	public float m_MaxHP;
	
	
	public TotalHPManager(){
		
	}
	
	public void Init(int _MaxHP){
		
		m_MaxHP = _MaxHP;
		m_CurHP = m_MaxHP;
		
	}
}
