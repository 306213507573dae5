/*
 * Shows the outcome of a private azit attack as a conquest gauge and percent, the player's share
 * and damage, and the remaining HP. Its back button returns to the lobby and reopens the private
 * azit map and the info window for the current azit.
 */
using UnityEngine;

public class PrivateAzitResultWindow : MonoBehaviour 
{
	bool m_InitGUI = false;
	public bool m_isVisible = false;
	
	NGUI_MyPanelManager		m_MainPanel;		// 결과창
	
	UISlider m_ConquerProgressGauge;	
	UILabel m_ConquerPercentLabel;	
	
	UILabel m_MyConquerPercentageLabel;
	UILabel m_MyAttackDamageLabel;
	
	UILabel m_HPLabel;
	
	public void InitGUI()
	{
		if( m_InitGUI == true )
			return;
		
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID< NGUI_MyPanelManager >( 12400 ); 
		
		m_MyConquerPercentageLabel = NGUI_IDManager.FindInID< UILabel >( 12402 );
		m_MyAttackDamageLabel = NGUI_IDManager.FindInID< UILabel >( 12403 );
		
		m_ConquerProgressGauge = NGUI_IDManager.FindInID< UISlider >( 12420 );
		m_ConquerPercentLabel = NGUI_IDManager.FindInID< UILabel >( 12421 );
		
		m_HPLabel = NGUI_IDManager.FindInID< UILabel >( 12422 );
		
		NGUI_IDManager.SetButtonEvent( 12411, gameObject, "GoBack" );
	}
	
	/// <summary>
	/// Closes first, then sets the lobby state before reopening the map and the info window for the
	/// azit stored in that info window.
	/// </summary>
	void GoBack()
	{
		CloseWindow();
		
		Main.m_Lobby.SetState( LOBBYSTATE.LOBBY );
		Main.m_PrivateAzitMapWindow.OpenWindow();
		Main.m_PrivateAzitInfoWindow.OpenWindow( Main.m_PrivateAzitInfoWindow.m_pCurAZT );
	}
	
	/// <summary>
	/// The player's share is attack points over max HP, so 120 of 1000 shows "12", with no percent
	/// sign.
	/// </summary>
	public void OpenWindow( AzitResultInfo _pAzitResultInfo )
	{
		m_isVisible = true;
		
		m_MainPanel.BringIn();
		
		// 진행도를 계산한다.
		float Conquer = 1.0f - ( float )_pAzitResultInfo.iLeftHP / ( float )_pAzitResultInfo.iMaxHP;
		
		// 정복률
		m_ConquerProgressGauge.value = Conquer;
		// Conquest is the fraction of max HP removed. Left 250 of 1000 gives 0.75 on the gauge and
		// "75%" here, because N0 rounds to a whole number.
		m_ConquerPercentLabel.text = string.Format( "{0:N0}%", ( Conquer * 100.0f ) );

		// 나의 가치
		float MyValue = ( float )_pAzitResultInfo.iAttackPoint / ( float )_pAzitResultInfo.iMaxHP;
		
		// 단순 비중 표시
		m_MyConquerPercentageLabel.text = string.Format( "{0:N0}", MyValue * 100.0f );
		
		// 순수 딜량 표시
		m_MyAttackDamageLabel.text = string.Format( "{0:N0}", _pAzitResultInfo.iAttackPoint );
		
		// 체력 표시
		m_HPLabel.text = string.Format( "{0:N0} / {1:N0}", _pAzitResultInfo.iLeftHP, _pAzitResultInfo.iMaxHP );
	}
	
	public void CloseWindow()
	{
		m_isVisible = false;

		m_MainPanel.Dismiss();
	}
}
