/*
 * Moves this object onto the BattleGround layer every time it is enabled.
 */
using UnityEngine;

public class ChangeLayerEx : MonoBehaviour {

	void Start () {
	
	}
	
	/// <summary>
	/// Runs on every enable, not just the first, so the layer is set again each time the object is
	/// reactivated.
	/// </summary>
	void OnEnable() {
		this.gameObject.layer = LayerMask.NameToLayer("BattleGround");
	}
	

	void Update () {
	}
}
