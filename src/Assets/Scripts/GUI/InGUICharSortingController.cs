using UnityEngine;

public class InGUICharSortingController : MonoBehaviour
{
	public void Init() { throw new System.NotImplementedException("SKELETON"); }
	public void Stop() { throw new System.NotImplementedException("SKELETON"); }
	public void ChangeMaterial(Material _Material) { throw new System.NotImplementedException("SKELETON"); }
	public void ResetMaterial() { throw new System.NotImplementedException("SKELETON"); }
}
