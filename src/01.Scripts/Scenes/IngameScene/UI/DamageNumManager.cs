using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The numbers over a unit hit or healed; each shows for a second.
/// </summary>
public class DamageNumManager : MonoBehaviour
{
	int m_Layer;

	public void CreateDamageNum(AttackData _AttackData, ObscuredInt _Value, Heron _Target)
	{
		GameObject pObj = new GameObject("DamageNum");
		pObj.layer = m_Layer;
		pObj.transform.parent = transform;
		pObj.transform.position = _Target.transform.position + new Vector3(0f, _Target.m_pCharInvenData.pCHT.m_HPBarHeight, 0f);

		UILabel pLabel = pObj.AddComponent<UILabel>();
		pLabel.text = _AttackData.m_isCritical ? string.Format("{0:N0}!", (int)_Value) : string.Format("{0:N0}", (int)_Value);

		StartCoroutine(RemoveDamageNum(pObj));
	}

	// The numbers are drawn over the battle by the GUI camera.
	public void SetLayerType()
	{
		m_Layer = LayerMask.NameToLayer("NGUI");
	}

	IEnumerator RemoveDamageNum(GameObject _Obj)
	{
		yield return new WaitForSeconds(1f);
		Destroy(_Obj);
	}
}
