/*
 * Drives the in-stage pause panel. InitGUI binds the panel and its buttons by ID once, and
 * OpenWindow shows the panel unless a result window is already up. Most button handlers end by
 * closing it. Game time is frozen only for a normal stage, and CloseWindow always puts
 * Time.timeScale back to the stage window manager's current boost value. Result windows also call
 * ClickGoBack to return to the lobby and reopen the window that matches the stage type.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.HOTween;

public class PauseWindow : MonoBehaviour
{
	GameObject	m_MainPanel;
	public bool m_isVisible = false;
	/// <summary>
	/// Guards InitGUI so the lookups and button bindings run only on the first call. OpenWindow and
	/// CloseWindow need that call to have happened, because m_MainPanel stays null until then.
	/// </summary>
	bool m_InitGUI = false;

	UIButton 		m_ContinueBtn;
	UIButton 		m_RetryBtn;
	
	public void InitGUI()
	{
		if( m_InitGUI == true )
			return;
		
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID< Transform >( 5900 ).gameObject;
	
		NGUI_IDManager.SetButtonEvent( 5901, gameObject, "ClickContinue" );
		NGUI_IDManager.SetButtonEvent( 5902, gameObject, "ClickRetry" );
		NGUI_IDManager.SetButtonEvent( 5903, gameObject, "ClickGoBack" );
		NGUI_IDManager.SetButtonEvent( 5904, gameObject, "ClickGoLobby" );

		m_ContinueBtn = NGUI_IDManager.FindInID< UIButton >( 5901 );
		m_RetryBtn = NGUI_IDManager.FindInID< UIButton >( 5902 );

        NGUI_IDManager.SetButtonEvent(5907, gameObject, "CloseWindow");
	}

	void ClickContinue()
	{
		Time.timeScale = Main.m_StageWindowManager.m_CurBoostTimeScale;
		CloseWindow();
	}
	
	void ClickRetry()
	{
		if( Main.m_Stage.m_isEliteDungeon == true )
        {
			// Integer division groups elite floors by tens, so floor 35 gives world map table 3,
			// whose daily elite entry count is then checked.
			int DungeonType = Main.m_Stage.GetCurStageTable().m_Floor / 10;
            WorldMapTable pWMT = Main.m_GameTableManager.Find_WMT_Table(DungeonType);
            // At 10 or more entries only a notice is queued and the window stays open. Otherwise
            // the stage restarts if the entry check passes, and the window closes either way.
            if (pWMT.m_TodayEliteDungeonEnterCnt >= 10)
            {
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, " 하루 10회 제한입니다.");
            }
            else
            {
                if (Main.m_Stage.CheckEnterStageEnable(Main.m_Stage.GetCurStageTable()))
                    Main.m_Stage.SetState(GAMEROOMSTATE.READY);
                CloseWindow();
            }
        }
        else
        {
            if (Main.m_Stage.CheckEnterStageEnable(Main.m_Stage.GetCurStageTable()))
                Main.m_Stage.SetState(GAMEROOMSTATE.READY);
            CloseWindow();
        }
			

	}
	
	public void ClickGoBack()
	{
		Main.m_Lobby.SetState( LOBBYSTATE.LOBBY );
		CloseWindow();

		// Reopens the window that matches the stage just left. Stage types with no case here only
		// get the lobby state set above.
		switch( Main.m_Stage.m_StageType )
		{
			case StageType.Normal:
                {
                    Main.m_WorldMapWindow.OpenWindow();
                    Main.m_StageListWindow.OpenWindow(null);
                }
			break;
			case StageType.Raid:
				Main.m_ArenaWindow.OpenWindow( ArenaWindowOpenType.Raid );
				break;
			case StageType.PVP:
				Main.m_ArenaWindow.OpenWindow( ArenaWindowOpenType.PVP );
				break;
			case StageType.Azit:
			case StageType.TestAzit:
				Main.m_ArenaWindow.OpenWindow( ArenaWindowOpenType.Azit );
				break;
			case StageType.PrivateAzit:
				Main.m_ArenaWindow.OpenWindow( ArenaWindowOpenType.PrivateAzit );
				break;
			case StageType.ServerBattle:
				Main.m_ArenaWindow.OpenWindow( ArenaWindowOpenType.ServerBattle );
				break;
			case StageType.Server5WinBattle:
				Main.m_ArenaWindow.OpenWindow( ArenaWindowOpenType.Server5WinBattle );
				break;
			case StageType.LogBridge:
				Main.m_ArenaWindow.OpenWindow( ArenaWindowOpenType.LogBridge );
				break;
			case StageType.InfinityDungeon:
				Main.m_ArenaWindow.OpenWindow( ArenaWindowOpenType.InfinityDungeon );
				break;
				
			case StageType.DayDungeon:
				Main.m_ArenaWindow.OpenWindow( ArenaWindowOpenType.DayDungeon );
				break;
				
			case StageType.TestTower:
				Main.m_ArenaWindow.OpenWindow( ArenaWindowOpenType.TestTower );
				break;

			case StageType.MaxDPSBattle:
				Main.m_ArenaWindow.OpenWindow( ArenaWindowOpenType.MaxDPSBattle );
				break;

			case StageType.AvgDPSBattle:
				Main.m_ArenaWindow.OpenWindow( ArenaWindowOpenType.AvgDPSBattle );
				break;

			case StageType.GuildBoss:
				Main.m_ArenaWindow.OpenWindow( ArenaWindowOpenType.GuildBoss );
				break;
			case StageType.RubyDungeon:
                Main.m_ArenaWindow.OpenWindow(ArenaWindowOpenType.RubyDungeon);
				break;
			case StageType.WorldBoss:
				Main.m_ArenaWindow.OpenWindow( ArenaWindowOpenType.WorldBoss );
				break;
		}
	}
	
	void ClickGoLobby()
	{
		Main.m_Lobby.SetState( LOBBYSTATE.LOBBY );
		CloseWindow();
	}
	
	public void OpenWindow()
	{
		// 마지막층에선 나타나지 않음.
		if( Main.m_Stage.GetCurStageTable().m_Floor == 10000 )
			return;

		// The pause panel never opens over a stage, day dungeon, max DPS or average DPS result
		// window.
		bool ResultVisible = false;
		if( Main.m_StageResultWindow.m_isVisible ||
			Main.m_DayDungeonResultWindow.m_isVisible ||
			Main.m_MaxDPSBattleResultWindow.m_isVisible ||
			Main.m_AvgDPSBattleResultWindow.m_isVisible )
			ResultVisible = true;

		if( ResultVisible == true )
			return;

		m_MainPanel.SetActive( true );
		m_isVisible = true;
		
		
		// Only normal stages stop time and allow continue or retry. Other stage types keep running
		// with both buttons disabled.
		if( Main.m_Stage.m_StageType == StageType.Normal )
		{
			m_ContinueBtn.isEnabled = true;
			m_RetryBtn.isEnabled = true;
			Time.timeScale = 0;
		}
		else
		{
			m_ContinueBtn.isEnabled = false;
			m_RetryBtn.isEnabled = false;
		}
		
		CommonFuctions.ActiveSubBtnState( m_ContinueBtn );
		CommonFuctions.ActiveSubBtnState( m_RetryBtn );
	}
	
	public void CloseWindow()
	{
		m_isVisible = false;
		
		// Restoring the boost scale undoes the zero time scale set by OpenWindow. This runs even
		// when no pause was applied, so it also resets the scale after non-normal stages.
		Time.timeScale = Main.m_StageWindowManager.m_CurBoostTimeScale;
		m_MainPanel.SetActive( false );
	}
}
