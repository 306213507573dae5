/*
 * A slot whose ClickBtn forwards to the auto window's ClickSaveBtn; Start and Update are empty.
 */
using UnityEngine;

public class StageAutoRepeatSlot : MonoBehaviour {
	public UIToggle m_AutoToggle;
	public UILabel m_Label;
	public UISlider m_AutoRepeatProgress;

	public void ClickBtn(){
		Main.m_AutoWindow.ClickSaveBtn ();
	}

	void Start () {
		
	}
	
	void Update () {
		
	}
}
