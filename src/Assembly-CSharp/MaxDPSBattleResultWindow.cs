/*
 * Shows the outcome of a boss damage battle as the player's ranking and points. Its lobby button
 * dismisses the panel and then leaves through Main.m_PauseWindow.ClickGoBack.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class MaxDPSBattleResultWindow : MonoBehaviour
{
	private bool m_InitGUI;

	public bool m_isVisible;

	private NGUI_MyPanelManager m_MainPanel;

	private GameObject m_SuccessRoot;

	private GameObject m_FailRoot;

	private UILabel m_RankingLabel;

	private UILabel m_PointLabel;

	public void InitGUI()
	{
		if (!m_InitGUI)
		{
			m_InitGUI = true;
			m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(15750);
			NGUI_IDManager.SetButtonEvent(15751, base.gameObject, "ClickLobbyBtn");
			m_RankingLabel = NGUI_IDManager.FindInID<UILabel>(15752);
			m_PointLabel = NGUI_IDManager.FindInID<UILabel>(15753);
		}
	}

	private void ClickLobbyBtn()
	{
		CloseWindow();
		// This panel is dismissed first, then the code takes the pause window's back path.
		Main.m_PauseWindow.ClickGoBack();
	}

	public void OpenWindow(DPSBattleBossData _pDPSBattleBossData)
	{
		m_isVisible = true;
		m_MainPanel.BringIn();
		m_RankingLabel.text = string.Format("{0}", _pDPSBattleBossData.m_iCurRanking);
		// The N0 format adds group separators and no decimals, so 1234567 shows as 1,234,567, with
		// the separator depending on culture.
		m_PointLabel.text = string.Format("{0:N0}", _pDPSBattleBossData.m_DPS);
	}

	public void CloseWindow()
	{
		m_isVisible = false;
		m_MainPanel.Dismiss();
	}
}
