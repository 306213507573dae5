/*
 * Shows the match result panel. InitGUI caches the panel, the success and fail roots and two
 * labels by numeric UI id, and must run before OpenWindow or CloseWindow, which use those
 * references. OpenWindow picks the root and sound from the win flag and fills in ranking and
 * points; the lobby button closes the panel and goes back through the pause window.
 */
using UnityEngine;

public class LogbridgeResultWindow : MonoBehaviour
{
    bool m_InitGUI;
	public bool m_isVisible;

    NGUI_MyPanelManager m_MainPanel;
	
	GameObject m_SuccessRoot;
	GameObject m_FailRoot;
	
	UILabel m_RankingLabel;
	UILabel m_PointLabel;

    public void InitGUI()
    {
        // Returns early on repeat calls, so the lookups and the button hookup happen only once.
        if (m_InitGUI)
            return;

        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(7500);

		m_SuccessRoot = NGUI_IDManager.FindInID<Transform>(7501).gameObject;
		m_FailRoot = NGUI_IDManager.FindInID<Transform>(7502).gameObject;
		
		
		// The handler is passed as a string, so it must keep matching ClickLobbyBtn's name.
		NGUI_IDManager.SetButtonEvent( 7509, gameObject, "ClickLobbyBtn" );

		
		
		m_RankingLabel = NGUI_IDManager.FindInID<UILabel>(7510);
		m_PointLabel = NGUI_IDManager.FindInID<UILabel>(7511);
    }

	void ClickLobbyBtn()
	{
		CloseWindow();
		Main.m_PauseWindow.ClickGoBack();
	}
	
	public void OpenWindow( LogbridgeWindowData _pLogbridgeWindowData )
    {
		m_isVisible = true;
        m_MainPanel.BringIn();
		
		
		// Only exactly 1 counts as a win; 0 or any other value shows the fail root.
		if (_pLogbridgeWindowData.m_isWin == 1)
		{
	        Main.m_SFXManager.PlaySound("victory_2", false, 1.0f);
			m_SuccessRoot.SetActive(true);
			m_FailRoot.SetActive(false);
		}
		else
		{
	        Main.m_SFXManager.PlaySound("stagefail_2", false, 1.0f);
			m_SuccessRoot.SetActive(false);
			m_FailRoot.SetActive(true);
		}
		
		m_RankingLabel.text = string.Format("{0}", _pLogbridgeWindowData.m_CurRanking);
		m_PointLabel.text = string.Format("{0}", _pLogbridgeWindowData.m_CurPoint);
    }

    public void CloseWindow()
    {
		m_isVisible = false;
        m_MainPanel.Dismiss();
    }
}
