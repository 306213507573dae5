using UnityEngine;

public class FarmDropItemManager : MonoBehaviour
{
	public void CreateEnemyDieDropItem(DropItemType _Type, int _MITIndex, Vector3 _Position) { throw new System.NotImplementedException("SKELETON"); }
}
