/*
 * Shows a world boss result. InitGUI runs once and must come before OpenWindow or CloseWindow: it
 * finds the panel and the two labels and wires button 98011 to ClickLobbyBtn. OpenWindow brings
 * the panel in and fills rank and points. The lobby button closes it and calls the pause window's
 * go-back.
 */
using UnityEngine;

public class WorldBossResultWindow : MonoBehaviour
{
	bool m_InitGUI = false;
	/// <summary>
	/// Set by OpenWindow and cleared by CloseWindow.
	/// </summary>
	public bool m_isVisible = false;

	NGUI_MyPanelManager m_MainPanel = null;
	UILabel m_RankingLabel = null;
	UILabel m_PointLabel = null;

	public void InitGUI()
	{
		if (m_InitGUI == true)
			return;
		m_InitGUI = true;

		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(98010);
		NGUI_IDManager.SetButtonEvent(98011, gameObject, "ClickLobbyBtn");
		m_RankingLabel = NGUI_IDManager.FindInID<UILabel>(98012);
		m_PointLabel = NGUI_IDManager.FindInID<UILabel>(98013);
	}

	void ClickLobbyBtn()
	{
		CloseWindow();
		Main.m_PauseWindow.ClickGoBack();
	}

	public void OpenWindow(WorldBossData _WorldBossData)
	{
		m_isVisible = true;
		m_MainPanel.BringIn();

		m_RankingLabel.text = string.Format("{0}", _WorldBossData.m_iCurRanking);
		// Points show with thousands grouped, so 12345 reads "12,345" under English.
		m_PointLabel.text = string.Format("{0:N0}", _WorldBossData.m_AttackPoint);
	}

	public void CloseWindow()
	{
		m_isVisible = false;
		m_MainPanel.Dismiss();
	}
}
