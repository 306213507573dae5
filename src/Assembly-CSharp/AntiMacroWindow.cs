/*
 * Shows, by chance, a panel with a random two-digit code and a random face sprite, and closes it
 * only when the two number pickers spell that code. InitGUI must run before OpenWindow, because
 * OpenWindow writes to the label, sprite and panel that InitGUI looks up.
 */
using System.Collections.Generic;
using UnityEngine;

public class AntiMacroWindow : MonoBehaviour
{
	private NGUI_MyPanelManager m_MainPanel;

	public bool m_isVisible;

	private UILabel m_PassWdLabel;

	private bool m_InitGUI;

	private UISprite m_SpriteImage;

	private bool m_Clear;

	private int m_OpenCnt;

	private int m_LastCheckStageStartCnt;

	private List<string> m_PlayResultList = new List<string>();

	/// <summary>
	/// These are two digit pickers. Index 0 supplies the first character of the entry and index 1
	/// the second.
	/// </summary>
	public PasswardChestPlayingbtn[] m_PasswardChestPlayingbtns = new PasswardChestPlayingbtn[2];

	/// <summary>
	/// This is the code the player must enter. It is replaced each time the window is actually
	/// shown.
	/// </summary>
	private string PassWd = string.Empty;

	public void InitGUI()
	{
		if (!m_InitGUI)
		{
			m_InitGUI = true;
			m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(2050);
			m_PassWdLabel = NGUI_IDManager.FindInID<UILabel>(2052);
			m_SpriteImage = NGUI_IDManager.FindInID<UISprite>(2053);
			for (int i = 0; i < 2; i++)
			{
				m_PasswardChestPlayingbtns[i] = NGUI_IDManager.FindInID<PasswardChestPlayingbtn>(2060 + i);
			}
			NGUI_IDManager.SetButtonEvent(2064, base.gameObject, "ClickTryBtn");
		}
	}

	private void ClickTryBtn()
	{
		// Builds the entry from both pickers in order, so pickers showing 0 and 7 give "07". A
		// wrong entry leaves the window open without any message.
		string text = string.Empty;
		for (int i = 0; i < 2; i++)
		{
			text += m_PasswardChestPlayingbtns[i].m_CurNum;
		}
		if (text == PassWd)
		{
			CloseWindow();
		}
	}

	public bool OpenWindow()
	{
		m_OpenCnt++;
		// Random.Range(0, 300) yields 0 to 299 and only 0 to 10 pass, so about 11 calls in 300
		// show the window. All other calls return false without touching the UI.
		int num = Random.Range(0, 300);
		if (num > 10)
		{
			return false;
		}
		if (Random.Range(0, 2) == 0)
		{
			m_PassWdLabel.fontStyle = FontStyle.Normal;
		}
		else
		{
			m_PassWdLabel.fontStyle = FontStyle.Italic;
		}
		m_PassWdLabel.gradientTop = new Color32((byte)Random.Range(0, 255), (byte)Random.Range(0, 255), (byte)Random.Range(0, 255), byte.MaxValue);
		m_PassWdLabel.gradientBottom = new Color32((byte)Random.Range(0, 255), (byte)Random.Range(0, 255), (byte)Random.Range(0, 255), byte.MaxValue);
		// m_OpenCnt counts calls since the window was last shown.
		m_OpenCnt = 0;
		int num2 = Random.Range(0, 99);
		// Random.Range(0, 99) yields 0 to 98. The 00 format pads it to two digits, so 7 becomes
		// "07" to match the two pickers.
		PassWd = $"{num2:00}";
		m_PassWdLabel.text = PassWd;
		int num3 = Random.Range(26, 116);
		m_SpriteImage.spriteName = Main.m_GameTableManager.m_CHT[num3].m_FaceSpriteName;
		m_MainPanel.BringIn();
		m_isVisible = true;
		return true;
	}

	public void CloseWindow()
	{
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}
}
