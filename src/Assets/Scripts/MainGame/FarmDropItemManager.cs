using UnityEngine;
using System.Collections;

/// <summary>
/// The gold and items dropped where an enemy died or a farm plant was harvested; each shows for a second.
/// </summary>
public class FarmDropItemManager : MonoBehaviour
{
	public void CreateEnemyDieDropItem(DropItemType _Type, int _MITIndex, Vector3 _Position)
	{
		GameObject pObj = new GameObject(string.Format("{0}_{1}", _Type, _MITIndex));
		pObj.transform.parent = transform;
		pObj.transform.position = _Position;

		StartCoroutine(RemoveDropItem(pObj));
	}

	IEnumerator RemoveDropItem(GameObject _Obj)
	{
		yield return new WaitForSeconds(1f);
		Destroy(_Obj);
	}
}
