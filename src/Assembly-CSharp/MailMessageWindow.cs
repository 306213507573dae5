/*
 * Shows one mail item's sender, message and value on a plain GameObject panel that is toggled with
 * SetActive. It keeps the item so the delete button can pass it to
 * Main.m_MailBoxWindow.ClickGetRewardBtn before closing. InitGUI must run first to find the
 * labels.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class MailMessageWindow : MonoBehaviour
{
	private GameObject m_MainPanel;

	public bool m_isVisible;

	private bool m_InitGUI;

	private UILabel m_SenderNameLabel;

	private UILabel m_MessageLabel;

	private UILabel m_PresentJewelCntLabel;

	/// <summary>
	/// Holds the item last passed to OpenWindow. ClickDeleteBtn hands this same object back, so it
	/// refers to the item currently on screen only while the window is open.
	/// </summary>
	private MailBoxData m_pMailBoxData;

	private int m_LevelSlotIndex;

	public void InitGUI()
	{
		if (!m_InitGUI)
		{
			m_InitGUI = true;
			m_MainPanel = NGUI_IDManager.FindInID<Transform>(3250).gameObject;
			m_SenderNameLabel = NGUI_IDManager.FindInID<UILabel>(3251);
			m_MessageLabel = NGUI_IDManager.FindInID<UILabel>(3252);
			m_PresentJewelCntLabel = NGUI_IDManager.FindInID<UILabel>(3253);
			NGUI_IDManager.SetButtonEvent(3254, base.gameObject, "ClickDeleteBtn");
			// The close button is wired by name directly to CloseWindow.
			NGUI_IDManager.SetButtonEvent(3255, base.gameObject, "CloseWindow");
		}
	}

	private void ClickDeleteBtn()
	{
		// Claims the reward for the held item through the mail box window, and only then closes
		// this window.
		Main.m_MailBoxWindow.ClickGetRewardBtn(m_pMailBoxData);
		CloseWindow();
	}

	public void OpenWindow(MailBoxData _pMailBoxData)
	{
		m_SenderNameLabel.text = string.Format("{0}", _pMailBoxData.m_From);
		m_MessageLabel.text = string.Format("{0}", _pMailBoxData.m_Message);
		m_PresentJewelCntLabel.text = string.Format("{0}", _pMailBoxData.m_Value);
		m_pMailBoxData = _pMailBoxData;
		m_MainPanel.SetActive(true);
		m_isVisible = true;
	}

	public void CloseWindow()
	{
		m_MainPanel.SetActive(false);
		m_isVisible = false;
	}

	public void UpdateWindow()
	{
	}

	private void Update()
	{
	}
}
