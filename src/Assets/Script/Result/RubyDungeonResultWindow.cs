/*
 * Shows a ruby dungeon result with the gained and remaining ruby counts and a win or fail view,
 * and it can retry on its own. OpenWindow resets the auto-repeat bar and schedules ProgressAuto.
 * That method's three-second tween fills the bar, and if the auto toggle is still on and the
 * window is still open, it reenters the stage through ClickRetryBtn.
 */
using UnityEngine;

public class RubyDungeonResultWindow : MonoBehaviour 
{
	bool m_InitGUI = false;
	public bool m_isVisible = false;
	
	NGUI_MyPanelManager m_MainPanel;
	
	GameObject m_SuccessRoot;
	GameObject m_FailRoot;
	GameObject m_GetRubyRoot;

	UILabel m_GetRubyLabel;
	
	UILabel m_LeftRubyLabel;

	StageAutoRepeatSlot	m_StageAutoRepeatSlot;
	
	public void InitGUI()
	{
		if( m_InitGUI == true )
			return;
		
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID< NGUI_MyPanelManager >( 15500 );
		
		m_SuccessRoot = NGUI_IDManager.FindInID< Transform >( 15501 ).gameObject;
		
		m_FailRoot = NGUI_IDManager.FindInID< Transform >( 15502 ).gameObject;
		
		m_GetRubyLabel = NGUI_IDManager.FindInID< UILabel >( 15503 );

		m_LeftRubyLabel = NGUI_IDManager.FindInID< UILabel >( 15504 );
		
		NGUI_IDManager.SetButtonEvent( 15505, gameObject, "ClickLobbyBtn" );		
		
		NGUI_IDManager.SetButtonEvent( 15506, gameObject, "ClickRetryBtn" );
		
		m_StageAutoRepeatSlot = NGUI_IDManager.FindInID< StageAutoRepeatSlot >( 15507 );
		
		m_GetRubyRoot = NGUI_IDManager.FindInID< Transform >( 15508 ).gameObject;
	}
	
	void ClickLobbyBtn()
	{
		CloseWindow();
			
		Main.m_PauseWindow.ClickGoBack();
	}
	
	void ClickRetryBtn()
	{
		CloseWindow();
			
		// Enters the stage through the deck window manager, which is the same path an automatic
		// retry takes.
		Main.m_DeckWindowManager.ClickEnterStage();
	}
	
	void ProgressAuto()
	{
		// The bar moves only while the toggle is on, so turning the toggle off leaves the bar at
		// its last value. easeInSine makes the bar start slowly.
		LeanTween.value( gameObject, 0.0f, 1.0f, 3.0f ).setOnUpdate( 	( float val )=>{
			                                                        if( m_StageAutoRepeatSlot.m_AutoToggle.value == true )
			 															m_StageAutoRepeatSlot.m_AutoRepeatProgress.value = val;						                                                                
			                                                        } ).setEase( LeanTweenType.easeInSine ).setOnComplete( ()=>{
			                                                        	// Checking m_isVisible stops a retry when the player
			                                                        	// has already left through the lobby or retry button
			                                                        	// during the three seconds.
			                                                        	if( m_isVisible == true && m_StageAutoRepeatSlot.m_AutoToggle.value == true )
				                                                        	ClickRetryBtn(); } );
	}
	
	public void OpenWindow( int				_iGetRubyCnt,
							int				_LeftRuby,
							int				_isClear
							 )
	{
		m_isVisible = true;

		m_MainPanel.BringIn();

		LeanTween.delayedCall( gameObject, 0.0f, ProgressAuto );
		
		// Clears any progress left on the bar from an earlier opening.
		m_StageAutoRepeatSlot.m_AutoRepeatProgress.value = 0.0f;
		
		m_GetRubyLabel.text = string.Format( "{0:N0}", _iGetRubyCnt );
		m_LeftRubyLabel.text = string.Format( "{0:N0}", _LeftRuby );
		
		if( _isClear == 1 )
		{
			Main.m_SFXManager.PlaySound( "victory_2", false, 1.0f );
			
			m_SuccessRoot.SetActive( true );
			m_FailRoot.SetActive( false );
			
			// A clear with zero rubies hides the gained-ruby section. The count labels above are
			// filled in either way.
			if( _iGetRubyCnt > 0 )
				m_GetRubyRoot.SetActive( true );
			else
				m_GetRubyRoot.SetActive( false );			
		}
		else
		{
			Main.m_SFXManager.PlaySound( "stagefail_2", false, 1.0f );
			
			m_GetRubyRoot.SetActive( false );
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
