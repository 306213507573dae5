using UnityEngine;

/// <summary>
/// One digit of a password: a press turns it to the next number (0-9); after a try it shows that try's digit in the colour of its match.
/// </summary>
public class PasswardChestPlayingbtn : MonoBehaviour
{
	public int m_CurNum;
	public UISprite m_ColorBG;
	public UILabel m_NumLabel;

	void Awake()
	{
		EventDelegate.Add(GetComponent<UIButton>().onClick, ClickBtn);
		m_NumLabel.text = string.Format("{0}", m_CurNum);
	}

	void ClickBtn()
	{
		m_CurNum = (m_CurNum + 1) % 10;
		m_NumLabel.text = string.Format("{0}", m_CurNum);
	}

	// _State: 0 not in the password, 1 in another place, 2 right (as PasswordChestPalySlotNumber shows it).
	public void SetLastState(int _Num, int _State)
	{
		m_CurNum = _Num;
		m_NumLabel.text = string.Format("{0}", m_CurNum);
		switch (_State)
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
