/*
 * A slot whose ClickBtn calls the auto window's ClickSaveBtn.
 */
using UnityEngine;

public class StageAutoSlot : MonoBehaviour {
	public UIToggle m_AutoToggle;
	public UILabel m_Label;

	public void ClickBtn(){
		Main.m_AutoWindow.ClickSaveBtn ();
	}

	void Start () {
		
	}
	
	void Update () {
		
	}
}
