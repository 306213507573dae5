/*
 * Shows the game-over panel with the stage's gold. InitGUI must run before OpenWindow to look up
 * the panel and labels by ID; both buttons close the panel, the lobby one after switching lobby
 * state.
 */
using UnityEngine;

public class GameOverWindow : MonoBehaviour 
{
	NGUI_MyPanelManager			m_MainPanel;
	UILabel						m_GoldLabel;
	UILabel						m_BossCallPriceLabel;
	bool						m_InitGUI;

	public void InitGUI()
	{
		if( m_InitGUI == true )
		{
			return;
		}
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(2100);

		NGUI_IDManager.SetButtonEvent( 2101, gameObject, "ClickRetryThisStage" );
		NGUI_IDManager.SetButtonEvent( 2102, gameObject, "ClickGoLobby" );
		
		
		m_GoldLabel = NGUI_IDManager.FindInID<UILabel>(2103);
		m_BossCallPriceLabel = NGUI_IDManager.FindInID<UILabel>(2104);
	}

	void ClickGoLobby()
	{
		Main.m_Lobby.SetState( LOBBYSTATE.LOBBY );
		CloseWindow();
	}

	void ClickRetryThisStage()
	{
		CloseWindow();
	}

	public void OpenWindow( StageClearData _pData )
	{
		// N0 groups digits and drops decimals, so 12345 shows as 12,345.
		m_GoldLabel.text = string.Format( "{0:N0}", _pData.m_iObtainedGold );

		m_MainPanel.BringIn();
	}

	public void CloseWindow ()
	{
		m_MainPanel.Dismiss();
	}
}
