/*
 * Shows a stage buff's icon and a countdown label. The countdown is 30 minutes minus the value
 * passed in, formatted as hours : minutes : seconds.
 */
using UnityEngine;

public class StageBuffSlot : MonoBehaviour
{
	public GameObject m_Root;
	public UISprite m_BuffImageSprite;
	public UILabel m_LeftTimeLabel;

	public void SetData(MaterialItemTable _MIT, int _LeftTime)
	{
		m_BuffImageSprite.spriteName = _MIT.m_ItemImageFileName;
		UpdateLeftTimeLabel(_LeftTime);
	}

	private void UpdateLeftTimeLabel(int _LeftTime)
	{
		// The total is 1800 seconds. For example, passing 600 leaves 1200 seconds, which shows as
		// "00 : 20 : 00".
		int TimerSeconds = (30 * 60) - _LeftTime;

		int seconds = TimerSeconds;

		int minutes = seconds / 60;
		seconds %= 60;

		int hours = minutes / 60;
		minutes %= 60;


		m_LeftTimeLabel.text = string.Format("{0:00} : {1:00} : {2:00}", hours, minutes, seconds);
	}
}
