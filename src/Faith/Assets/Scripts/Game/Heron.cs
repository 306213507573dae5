using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One fighting unit: a hero, a monster, a boss, the princess or a pet.
/// </summary>
public class Heron : MonoBehaviour
{
	public CharInvenData m_pCharInvenData;
	public CharStateValue m_CharStateValue = new CharStateValue();
	public ArmyType m_ArmyType;
	public int m_iGroup;
	public bool m_isAlly;
	public bool m_isSample;
	public EffectPack m_PrincessEffectPack;

	public void InitSimple(CharInvenData _CharInvenData, bool _isAlly, int _Group, bool _isSample) { throw new System.NotImplementedException("SKELETON"); }
	public void AddDamage(AttackData _AttackData, Heron _Target, int _AttackCnt) { throw new System.NotImplementedException("SKELETON"); }
	public void AddHP(ObscuredInt _HP) { throw new System.NotImplementedException("SKELETON"); }
	public bool isDie() { throw new System.NotImplementedException("SKELETON"); }
	public void AttackEvent() { throw new System.NotImplementedException("SKELETON"); }
	public void UpdateHPBarHeight() { throw new System.NotImplementedException("SKELETON"); }
	public void AttackEndEvent() { throw new System.NotImplementedException("SKELETON"); }
}
