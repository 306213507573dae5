/*
 * Shows a number on a slot and colors its background and digit by the state code passed to Init.
 */
using UnityEngine;

public class PasswordChestPalySlotNumber : MonoBehaviour 
{
	public UISprite 	m_ColorBG;
	public UILabel 		m_NumLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Init(int _Num, int _State )
	{
		m_NumLabel.text = string.Format("{0}", _Num);
		// A state other than 0, 1 or 2 leaves both colors unchanged. State 2 makes the background
		// fully transparent (alpha 0) and the digit green.
		switch( _State )
		{
		case 0:
			m_ColorBG.color = new Color32(255, 0, 0, 255);
			m_NumLabel.color = new Color32(0, 0, 0, 255);
			break;
		case 1:
			m_ColorBG.color = new Color32(247, 148, 29, 255);
			m_NumLabel.color = new Color32(0, 0, 0, 255);
			break;
		case 2:
			m_ColorBG.color = new Color32(0, 0, 0, 0);
			m_NumLabel.color = Color.green;
			break;
		}
	}
}
