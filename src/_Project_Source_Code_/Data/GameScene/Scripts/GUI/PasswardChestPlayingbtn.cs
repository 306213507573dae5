using UnityEngine;

/// <summary>
/// One digit of a password: a press turns it to the next number (0-9); after a try it shows that try's digit in the colour of its match.
/// </summary>
public class PasswardChestPlayingbtn : MonoBehaviour
{
	public int m_CurNum;
	public PasswordChestPalySlotNumber m_Number;

	void Awake()
	{
		EventDelegate.Add(GetComponent<UIButton>().onClick, ClickBtn);
		m_Number.m_NumLabel.text = string.Format("{0}", m_CurNum);
	}

	void ClickBtn()
	{
		m_CurNum = (m_CurNum + 1) % 10;
		m_Number.m_NumLabel.text = string.Format("{0}", m_CurNum);
	}

	// _State: 0 not in the password, 1 in another place, 2 right.
	public void SetLastState(int _Num, int _State)
	{
		m_CurNum = _Num;
		m_Number.Init(_Num, _State);
	}
}
