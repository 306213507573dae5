/*
 * Shows a PvP win or loss. OpenWindow plays a sound, switches between the success and fail roots,
 * and on a win shows the reward ruby count. The lobby button closes the window and routes through
 * PauseWindow.ClickGoBack.
 */
using UnityEngine;

public class PvPResultWindow : MonoBehaviour 
{
	bool m_InitGUI = false;
	public bool m_isVisible = false;
	
	NGUI_MyPanelManager m_MainPanel;
	GameObject m_SuccessRoot;
	GameObject m_FailRoot;
	
	UILabel m_RewardRubyCntLabel;

	public void InitGUI()
	{
		if( m_InitGUI == true )
			return;
		
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID< NGUI_MyPanelManager >( 3900 );
		
		m_SuccessRoot = NGUI_IDManager.FindInID< Transform >( 3901 ).gameObject;
		
		m_FailRoot = NGUI_IDManager.FindInID< Transform >( 3902 ).gameObject;

		m_RewardRubyCntLabel = NGUI_IDManager.FindInID< UILabel >( 3906 );
		
		NGUI_IDManager.SetButtonEvent( 3909, gameObject, "ClickLobbyBtn" );
	}
	
	void ClickLobbyBtn()
	{
		CloseWindow();

		// ClickGoBack also closes the pause panel and restores the time scale before reopening the
		// arena window.
		Main.m_PauseWindow.ClickGoBack();	
	}
		
	public void OpenWindow( PvPWindowData		_pPvPWindowData )
	{
		m_isVisible = true;

		m_MainPanel.BringIn();

		// Only a value of 1 counts as a win. Any other value takes the fail branch, which leaves
		// the ruby label as it was.
		if( _pPvPWindowData.m_isWin == 1 )
		{
			Main.m_SFXManager.PlaySound( "victory_2", false, 1.0f );
			
			m_SuccessRoot.SetActive( true );
			m_FailRoot.SetActive( false );
			
			m_RewardRubyCntLabel.text = string.Format( "{0:N0}", _pPvPWindowData.m_iRewardRubyCnt );
		}
		else
		{
			Main.m_SFXManager.PlaySound( "stagefail_2", false, 1.0f );
			
			m_SuccessRoot.SetActive( false );
			m_FailRoot.SetActive( true );
		}
	}
		
	public void CloseWindow()
	{
		m_isVisible = false;

		m_MainPanel.Dismiss();
	}
}
