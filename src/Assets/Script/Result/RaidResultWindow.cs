/*
 * Shows a raid result as a win or fail view. On a win it also shows a slot for a dropped special
 * weapon when there is one. The lobby button closes the window and goes back through
 * PauseWindow.ClickGoBack.
 */
using UnityEngine;

public class RaidResultWindow : MonoBehaviour 
{
	bool m_InitGUI = false;
	public bool m_isVisible = false;
	
	NGUI_MyPanelManager m_MainPanel;
	
	GameObject m_SuccessRoot;
	GameObject m_FailRoot;
	
	GameObject m_SpecialWeaponRoot;
	SpecialWeaponSlot 	m_SpecialWeaponSlot;
	
	public void InitGUI()
	{
		if( m_InitGUI == true )
			return;
		
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID< NGUI_MyPanelManager >( 3100 );
		
		m_SuccessRoot = NGUI_IDManager.FindInID< Transform >( 3101 ).gameObject;
		
		m_FailRoot = NGUI_IDManager.FindInID< Transform >( 3102 ).gameObject;
		
		NGUI_IDManager.SetButtonEvent( 3109, gameObject, "ClickLobbyBtn" );
	
		// 레이드 결과창의 전설무기쪽
		m_SpecialWeaponRoot = NGUI_IDManager.FindInID< Transform >( 3110 ).gameObject;
		
		m_SpecialWeaponSlot = NGUI_IDManager.FindInID< SpecialWeaponSlot >( 3111 );		
	}
	
	void ClickLobbyBtn()
	{
		CloseWindow();
		
		Main.m_PauseWindow.ClickGoBack();
	}
	
	public void OpenWindow( DefenseTowerBossData		_pDefenseTowerBossData )
	{
		m_isVisible = true;
		
		m_MainPanel.BringIn();
		
		if( _pDefenseTowerBossData.m_isWin == 1 )
		{
			Main.m_SFXManager.PlaySound( "victory_2", false, 1.0f );
			
			m_SuccessRoot.SetActive( true );
			m_FailRoot.SetActive( false );
			
			// 전설무기 열린게 있으면 출력한다.
			if( _pDefenseTowerBossData.m_DropSpecialWeaponIndex != -1 )
			{
				// An index of -1 means no drop. Any other index is looked up in the special weapon
				// table, and the slot appears only when a row is found.
				SpecialWeaponTable		pSWT 	= Main.m_GameTableManager.Find_SWT_Table( _pDefenseTowerBossData.m_DropSpecialWeaponIndex );
				if( pSWT != null )
				{
					m_SpecialWeaponSlot.SetData( pSWT );
					
					m_SpecialWeaponRoot.SetActive( true );
				}
				else
				{
					m_SpecialWeaponRoot.SetActive( false );
				}
			}
			else
			{
				m_SpecialWeaponRoot.SetActive( false );
			}
		}
		else
		{
			Main.m_SFXManager.PlaySound( "stagefail_2", false, 1.0f );
			
			// Every branch sets the weapon root's visibility, so a slot shown on an earlier win
			// never carries over into a later result.
			m_SpecialWeaponRoot.SetActive( false );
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
