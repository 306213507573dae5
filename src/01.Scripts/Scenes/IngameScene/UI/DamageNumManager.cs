using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DamageNumManager : MonoBehaviour
{
	public void CreateDamageNum(AttackData _AttackData, ObscuredInt _Value, Heron _Target) { throw new System.NotImplementedException("SKELETON"); }
	public void SetLayerType() { throw new System.NotImplementedException("SKELETON"); }
}
