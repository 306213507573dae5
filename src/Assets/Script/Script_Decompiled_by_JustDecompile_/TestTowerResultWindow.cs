using UnityEngine;

public class TestTowerResultWindow : MonoBehaviour
{
	public void OpenWindow(TestTowerBossData _TestTowerBossData) { throw new System.NotImplementedException("SKELETON"); }
}
