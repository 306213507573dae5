using UnityEngine;

public class WorldBossResultWindow : MonoBehaviour
{
	public void OpenWindow(WorldBossData _WorldBossData) { throw new System.NotImplementedException("SKELETON"); }
}
