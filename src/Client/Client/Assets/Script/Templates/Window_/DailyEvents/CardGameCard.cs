/*
 * Animates one card in a card-pick game. ShowCard turns m_Root edge-on with iTween. When that
 * tween ends, ShowEndEvent shows the result face and turns the card back. When the second tween
 * ends, TryEnd posts the result message.
 */
using UnityEngine;
using System.Collections;

public class CardGameCard : MonoBehaviour 
{
	public GameObject m_Root;
	public UISprite m_CardImage;
	public int m_iIndex = 0;
	private int m_iSuccess = 0;
	public void ClickBtn()
	{
		Main.m_CardGameWindow.SetSelectedCard(this);
	}
	
	/// <summary>
	/// Restores the face-down sprite and resets the rotation on this object's transform, not on
	/// m_Root.
	/// </summary>
	public void Reset()
	{
		m_CardImage.spriteName = "ui_yabawi00";
		gameObject.transform.localRotation = Quaternion.identity;
	}
	
	void TryEnd()
	{
		if(m_iSuccess == 1)
		{
			// A win shows the fixed amount 10000, and a loss shows the window's m_TryGold.
			string str = string.Format(ErrorList.GetErrorText(213), 10000);
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, str);
		}
		else
		{
			string str = string.Format(ErrorList.GetErrorText(214), Main.m_CardGameWindow.m_TryGold);
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, str);	
		}
	}
	
	/// <summary>
	/// iTween calls this by name once the card is at 90 degrees, so the face changes while the card
	/// is edge-on.
	/// </summary>
	void ShowEndEvent()
	{
		if(m_iSuccess == 1)
		{
			m_CardImage.spriteName = "ui_yabawi01";
		}
		else
		{
			m_CardImage.spriteName = "ui_yabawi02";
		}
		
		Hashtable RotateTabel = new Hashtable();
		RotateTabel.Add("y", 0.0f);
		RotateTabel.Add("time", 0.15f);
		RotateTabel.Add("delay", 0.15f);
		RotateTabel.Add("islocal", true);
		RotateTabel.Add("onComplete", "TryEnd");
		RotateTabel.Add("onCompleteTarget", this.gameObject);
		RotateTabel.Add("easetype", iTween.EaseType.easeInOutCirc);
		iTween.RotateTo(m_Root, RotateTabel);
	}
	
	public void ShowCard(int iSuccess)
	{
		m_iSuccess = iSuccess;
		
		Hashtable RotateTabel = new Hashtable();
		RotateTabel.Add("y", 90.0f);
		RotateTabel.Add("time", 0.15f);
		RotateTabel.Add("delay", 0.15f);
		RotateTabel.Add("islocal", true);
		RotateTabel.Add("onComplete", "ShowEndEvent");
		RotateTabel.Add("onCompleteTarget", this.gameObject);
		RotateTabel.Add("easetype", iTween.EaseType.easeInOutCirc);
		iTween.RotateTo(m_Root, RotateTabel);
	}
}
