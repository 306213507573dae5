/*
 * Shows a guild boss attack result: map name, the boss's overall conquer gauge, the player's share
 * and damage, and remaining HP. InitGUI looks up every widget by ID once and must run before
 * OpenWindow. The back button closes the panel, returns the lobby to its LOBBY state and reopens
 * the arena window with the GuildBoss open type.
 */
using UnityEngine;

public class GuildBossResultWindow : MonoBehaviour 
{
	bool						m_InitGUI;
	public bool					m_isVisible;
	
	NGUI_MyPanelManager			m_MainPanel;
	
	UISlider					m_ConquerProgressGauge;			//굴복게이지
	UILabel						m_ConquerPercentLabel;			//굴복게이지 %표시 레이블
	
	UILabel						m_MyConquerPercentageLabel;
	UILabel						m_MyAttackDamageLabel;
	UILabel						m_HPLabel;
	
	UILabel						m_MapNameLabel;
	
	public void InitGUI()
	{
		if( m_InitGUI == true )
		{
			return;
		}
		m_InitGUI = true;
		
		m_MainPanel =   NGUI_IDManager.FindInID< NGUI_MyPanelManager> (15100);
		
		m_MapNameLabel = NGUI_IDManager.FindInID< UILabel >(15101);
		m_MyConquerPercentageLabel = NGUI_IDManager.FindInID< UILabel >(15102);
		m_MyAttackDamageLabel = NGUI_IDManager.FindInID< UILabel >(15103);
		
		
		
		m_ConquerProgressGauge = NGUI_IDManager.FindInID< UISlider >(15120);
		m_ConquerPercentLabel =  NGUI_IDManager.FindInID <  UILabel >(15121);
		m_HPLabel =  NGUI_IDManager.FindInID <  UILabel >(15122);
		
		
		NGUI_IDManager.SetButtonEvent( 15111 , gameObject  , "GoBack" );
				
	}
	
	void GoBack()
	{
		CloseWindow();
		Main.m_Lobby.SetState( LOBBYSTATE.LOBBY );
		Main.m_ArenaWindow.OpenWindow( ArenaWindowOpenType.GuildBoss );
	}
	
	public void OpenWindow( AzitResultInfo _pAzitResultInfo )
	{
		m_isVisible = true;
		m_MainPanel.BringIn();
		
		// The map name is picked by the user's selected language index; if no table row matches
		// the azit index, the label keeps its previous text.
		GuildBossTable pTable = Main.m_GameTableManager.Find_GBT_Table( _pAzitResultInfo.iAttackAzitIndex );
		if( pTable != null )
		{
			m_MapNameLabel.text = pTable.m_Name[ Main.m_UserData.m_SelectedLanguageIndex ];
		}
		

		// The conquer share is the fraction of HP removed: with MaxHP 1000 and LeftHP 250 it is
		// 0.75, so the gauge sits at 0.75 and the label reads 75%.
		float fConquerPercent = 1.0f - ( (float) _pAzitResultInfo.iLeftHP / (float) _pAzitResultInfo.iMaxHP );
		m_ConquerProgressGauge.value = fConquerPercent;
		m_ConquerPercentLabel.text = string.Format( "{0:N0}%", fConquerPercent * 100.0f );
		
		float fMyConquerPercent = ( (float) _pAzitResultInfo.iAttackPoint / (float) _pAzitResultInfo.iMaxHP );
		m_MyConquerPercentageLabel.text = string.Format( "{0:N0}", fMyConquerPercent * 100.0f );
		m_MyAttackDamageLabel.text = string.Format( "{0:N0}", _pAzitResultInfo.iAttackPoint );
		m_HPLabel.text = string.Format( "{0:N0} / {1:N0}", _pAzitResultInfo.iLeftHP, _pAzitResultInfo.iMaxHP );
		
	}
	
	public void CloseWindow ()
	{
		m_isVisible = false;
		m_MainPanel.Dismiss();
	}
}
