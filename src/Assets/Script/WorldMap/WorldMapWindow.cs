/*
 * Runs the world map screen. InitGUI looks up every widget by numeric ID once and wires the button
 * callbacks. OpenWindow refreshes the lock state through UpdateWindow and preselects a difficulty
 * tab from the player's highest cleared stage. The five difficulty handlers each record their tab
 * index in m_EliteClearRewardLevel, which REQ_eliteclearreward sends to the server.
 * RES_eliteclearreward reacts to the server's result code. InitGUI must run before OpenWindow,
 * because every widget field stays null until it does.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class WorldMapWindow : MonoBehaviour
{
	NGUI_MyPanelManager	m_MainPanel;
	public bool m_isVisible = false;
	bool m_InitGUI = false;

	MapIcon	m_CurSelectedMapIcon;
	/// <summary>
	/// Filled from consecutive IDs 9220 to 9289. UpdateWindow pairs table row i with icon i, so the
	/// table order decides which icon shows which row.
	/// </summary>
	MapIcon[] m_WorldMapIcons = new MapIcon[70];

	/// <summary>
	/// Index 0 to 4 follows one order across every per-difficulty array here: Easy, Normal, Hard,
	/// Hell, Hell2.
	/// </summary>
	UIButton[] m_DiffBtns = new UIButton[5];
	UIToggle[] m_DiffBtnsToggle = new UIToggle[5];

	public GameObject m_DiffRoot;
	public GameObject m_OtherDungeonBtnRoot;
	public GameObject m_EliteEffectObj;
	
	UILabel m_EliteClearRewardBtnLabel;
	GameObject m_EliteClearRewardBtnObj;
	/// <summary>
	/// Set by the difficulty click handlers to the selected tab index and sent as the "level" field
	/// of the reward request.
	/// </summary>
	int m_EliteClearRewardLevel = 0;

	GameObject[] m_DiffBtnsRoot = new GameObject[5];

	GameObject[] m_DiffBtnsLockObj = new GameObject[5];

	GameObject[] m_NormalMapBG = new GameObject[5];
	GameObject[] m_EliteMapBG = new GameObject[5];
	
	public void InitGUI()
	{
		// Without this guard, a second call would register the button events again and repeat all
		// the lookups.
		if( m_InitGUI == true )
			return;
		
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID< NGUI_MyPanelManager >( 9200 );
		
		for(int i = 0; i < m_WorldMapIcons.Length; ++i)
			m_WorldMapIcons[i] = NGUI_IDManager.FindInID< MapIcon >( 9220 + i );

		NGUI_IDManager.SetButtonEvent( 9203, gameObject, "ClickCloseBtn" );
		NGUI_IDManager.SetButtonEvent( 9210, gameObject, "ClickArenaBtn" );
		
		for(int i = 0; i < m_DiffBtns.Length; ++i)
		{
			// The button and its toggle come from the same ID, 1580+i. SetButtonEvent below binds
			// those same IDs to the handlers in index order.
			m_DiffBtns[i] = NGUI_IDManager.FindInID< UIButton >( 1580 + i );
			
			// Content roots (1570+i) and lock overlays (1560+i) share the button index, so slot i
			// always belongs to difficulty i.
			m_DiffBtnsRoot[i] = NGUI_IDManager.FindInID< Transform >( 1570 + i ).gameObject;
			
			m_DiffBtnsLockObj[i] = NGUI_IDManager.FindInID< Transform >( 1560 + i ).gameObject;

			m_DiffBtnsToggle[i] = NGUI_IDManager.FindInID< UIToggle >( 1580 + i );
		}
		
		NGUI_IDManager.SetButtonEvent( 1580, gameObject, "ClickEasy" );
		NGUI_IDManager.SetButtonEvent( 1581, gameObject, "ClickNormal" );
		NGUI_IDManager.SetButtonEvent( 1582, gameObject, "ClickHard" );
		NGUI_IDManager.SetButtonEvent( 1583, gameObject, "ClickHell" );
		NGUI_IDManager.SetButtonEvent( 1584, gameObject, "ClickHell2" );

		m_DiffRoot = NGUI_IDManager.FindInID< Transform >( 9299 ).gameObject;
		m_OtherDungeonBtnRoot = NGUI_IDManager.FindInID< Transform >( 9298 ).gameObject;
		m_EliteEffectObj = NGUI_IDManager.FindInID< Transform >( 9297 ).gameObject;
		m_EliteClearRewardBtnLabel = NGUI_IDManager.FindInID< UILabel >( 9295 );
		
		m_EliteClearRewardBtnObj = NGUI_IDManager.FindInID< Transform >( 9296 ).gameObject;
		
		for(int i = 0; i < 5; ++i)
		{
			// Normal backgrounds use IDs 1520 to 1524 and elite ones 1525 to 1529. OpenWindow
			// shows one set and hides the other.
			m_NormalMapBG[i] = NGUI_IDManager.FindInID< Transform >( 1520 + i ).gameObject;
			m_EliteMapBG[i] = NGUI_IDManager.FindInID< Transform >( 1525 + i ).gameObject;
		}
		
		NGUI_IDManager.SetButtonEvent( 9296, gameObject, "ClickGetEliteClearBtn" );
	}

	void ClickArenaBtn()
	{
		Main.m_ArenaWindow.OpenWindow( ArenaWindowOpenType.None );
	}

	void ClickEasy()
	{
		// Shows only tab 0's content, checks its toggle and makes 0 the reward level. The other
		// four handlers repeat this with their own index.
		m_DiffBtnsRoot[ 0 ].SetActive( true );		
		m_DiffBtnsRoot[ 1 ].SetActive( false );
		m_DiffBtnsRoot[ 2 ].SetActive( false );
		m_DiffBtnsRoot[ 3 ].SetActive( false );
		m_DiffBtnsRoot[ 4 ].SetActive( false );
		m_DiffBtnsToggle[ 0 ].value = true;
		
		m_EliteClearRewardLevel = 0;
		m_EliteClearRewardBtnLabel.text = string.Format( ErrorList.GetErrorText( 20432 ) );
	}
	void ClickNormal()
	{
		m_DiffBtnsRoot[ 0 ].SetActive( false );		
		m_DiffBtnsRoot[ 1 ].SetActive( true );
		m_DiffBtnsRoot[ 2 ].SetActive( false );	
		m_DiffBtnsRoot[ 3 ].SetActive( false );	
		m_DiffBtnsRoot[ 4 ].SetActive( false );
		m_DiffBtnsToggle[ 1 ].value = true;
		
		m_EliteClearRewardLevel = 1;
		m_EliteClearRewardBtnLabel.text = string.Format( ErrorList.GetErrorText( 20432 ) );		
	}
	void ClickHard()
	{
		m_DiffBtnsRoot[ 0 ].SetActive( false );		
		m_DiffBtnsRoot[ 1 ].SetActive( false );
		m_DiffBtnsRoot[ 2 ].SetActive( true );
		m_DiffBtnsRoot[ 3 ].SetActive( false );
		m_DiffBtnsRoot[ 4 ].SetActive( false );
		m_DiffBtnsToggle[ 2 ].value = true;
		
		m_EliteClearRewardLevel = 2;
		m_EliteClearRewardBtnLabel.text = string.Format( ErrorList.GetErrorText( 20432 ) );			
	}
	
	void ClickHell()
	{
		m_DiffBtnsRoot[ 0 ].SetActive( false );		
		m_DiffBtnsRoot[ 1 ].SetActive( false );
		m_DiffBtnsRoot[ 2 ].SetActive( false );
		m_DiffBtnsRoot[ 3 ].SetActive( true );
		m_DiffBtnsRoot[ 4 ].SetActive( false );
		m_DiffBtnsToggle[ 3 ].value = true;
		
		m_EliteClearRewardLevel = 3;
		m_EliteClearRewardBtnLabel.text = string.Format( ErrorList.GetErrorText( 20432 ) );			
	}
	
	void ClickHell2()
	{
		m_DiffBtnsRoot[ 0 ].SetActive( false );		
		m_DiffBtnsRoot[ 1 ].SetActive( false );
		m_DiffBtnsRoot[ 2 ].SetActive( false );
		m_DiffBtnsRoot[ 3 ].SetActive( false );
		m_DiffBtnsRoot[ 4 ].SetActive( true );
		m_DiffBtnsToggle[ 4 ].value = true;
		
		m_EliteClearRewardLevel = 4;
		m_EliteClearRewardBtnLabel.text = string.Format( ErrorList.GetErrorText( 20432 ) );			
	}

	/// <summary>
	/// Starts from a default where only Easy is unlocked. The threshold checks that follow are
	/// separate ifs in ascending order, so the last one that passes decides the state. For example,
	/// a max cleared index of 300 gives 301, which passes &gt;139 and &gt;279 but not &gt;419:
	/// Easy, Normal and Hard are enabled, and Hell and Hell2 stay locked.
	/// </summary>
	void UpdateWindow()
	{
		// Default
		m_DiffBtnsLockObj[ 0 ].SetActive( false );		
		m_DiffBtnsLockObj[ 1 ].SetActive( true );
		m_DiffBtnsLockObj[ 2 ].SetActive( true );
		m_DiffBtnsLockObj[ 3 ].SetActive( true );
		m_DiffBtnsLockObj[ 4 ].SetActive( true );
		
		m_DiffBtns[ 0 ].isEnabled = true;		
		m_DiffBtns[ 1 ].isEnabled = false;
		m_DiffBtns[ 2 ].isEnabled = false;
		m_DiffBtns[ 3 ].isEnabled = false;
		m_DiffBtns[ 4 ].isEnabled = false;
		
		if( Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex + 1 > 139 )
		{
			m_DiffBtns[ 1 ].isEnabled = true;		
			m_DiffBtns[ 2 ].isEnabled = false;
			m_DiffBtns[ 3 ].isEnabled = false;
			m_DiffBtns[ 4 ].isEnabled = false;
			
			m_DiffBtnsLockObj[ 1 ].SetActive( false );		
			m_DiffBtnsLockObj[ 2 ].SetActive( true );
			m_DiffBtnsLockObj[ 3 ].SetActive( true );
			m_DiffBtnsLockObj[ 4 ].SetActive( true );
		}
		
		if( Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex + 1 > 279 )
		{
			m_DiffBtns[ 1 ].isEnabled = true;
			m_DiffBtns[ 2 ].isEnabled = true;
			m_DiffBtns[ 3 ].isEnabled = false;
			m_DiffBtns[ 4 ].isEnabled = false;
			
			m_DiffBtnsLockObj[ 1 ].SetActive( false );		
			m_DiffBtnsLockObj[ 2 ].SetActive( false );
			m_DiffBtnsLockObj[ 3 ].SetActive( true );
			m_DiffBtnsLockObj[ 4 ].SetActive( true );
		}
		
		if( Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex + 1 > 419 )
		{
			m_DiffBtns[ 1 ].isEnabled = true;
			m_DiffBtns[ 2 ].isEnabled = true;
			m_DiffBtns[ 3 ].isEnabled = true;
			m_DiffBtns[ 4 ].isEnabled = false;
			
			m_DiffBtnsLockObj[ 1 ].SetActive( false );		
			m_DiffBtnsLockObj[ 2 ].SetActive( false );
			m_DiffBtnsLockObj[ 3 ].SetActive( false );
			m_DiffBtnsLockObj[ 4 ].SetActive( true );
		}
		
		if( Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex + 1 > 559 )
		{
			m_DiffBtns[ 1 ].isEnabled = true;
			m_DiffBtns[ 2 ].isEnabled = true;
			m_DiffBtns[ 3 ].isEnabled = true;
			m_DiffBtns[ 4 ].isEnabled = true;
			
			m_DiffBtnsLockObj[ 1 ].SetActive( false );		
			m_DiffBtnsLockObj[ 2 ].SetActive( false );
			m_DiffBtnsLockObj[ 3 ].SetActive( false );
			m_DiffBtnsLockObj[ 4 ].SetActive( false );
		}
		
		// Runs after every isEnabled change so each button's visual state matches its new enabled
		// flag.
		CommonFuctions.ActiveSubBtnState( m_DiffBtns[ 0 ] );
		CommonFuctions.ActiveSubBtnState( m_DiffBtns[ 1 ] );
		CommonFuctions.ActiveSubBtnState( m_DiffBtns[ 2 ] );
		CommonFuctions.ActiveSubBtnState( m_DiffBtns[ 3 ] );
		CommonFuctions.ActiveSubBtnState( m_DiffBtns[ 4 ] );
		
		// The bound is the table length, not the 70-slot icon array.
		for(int i = 0; i < Main.m_GameTableManager.m_WMT.Length; ++i)
		{
			m_WorldMapIcons[ i ].SetData( Main.m_GameTableManager.m_WMT[ i ] );
		}
	}

	public void OpenWindow()
	{
		Main.m_LobbyWindowManager.ShowGoldPanel( false );
		
		// Runs before BringIn so the panel appears with the current lock state.
		UpdateWindow();

		m_MainPanel.BringIn();
		m_isVisible = true;

		Main.m_WorldMapWindow.m_DiffRoot.SetActive( true );
		
		
		Main.m_OptionWindow.ShowTutorialTalk( TutorialType.WORLDMAP, false );
		
		m_EliteEffectObj.gameObject.SetActive( false );
		
		// 유저의 레벨에 맞춰서 Diff 버튼을 활성화 시켜준다.
		int CurFloor = Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex + 1;
		// The ranges do not overlap, and each one lies above the matching UpdateWindow threshold,
		// so the preselected tab is an unlocked one. For example, CurFloor 300 falls in 280 to 419
		// and calls ClickHard, whose button the >279 check enabled.
		if( CurFloor <= 139 && CurFloor >= -1 )
			ClickEasy();
		if( CurFloor <= 279 && CurFloor >= 140 )
			ClickNormal();
		if( CurFloor <= 419 && CurFloor >= 280 )
			ClickHard();
		if( CurFloor <= 559 && CurFloor >= 420 )
			ClickHell();
		if( CurFloor <= 1000 && CurFloor >= 560 )
			ClickHell2();

		// In elite mode all five backgrounds switch to the elite set and the reward button
		// appears. Otherwise the normal set shows and the button is hidden.
		if( Main.m_Stage.m_isEliteNormalDungeon == true )
		{
			for(int i = 0; i < 5; ++i)
			{
				m_NormalMapBG[ i ].SetActive( false );
				m_EliteMapBG[ i ].SetActive( true );
			}

			m_EliteClearRewardBtnObj.SetActive( true );
		}
		else
		{
			for(int i = 0; i < 5; ++i)
			{
				m_NormalMapBG[ i ].SetActive( true );
				m_EliteMapBG[ i ].SetActive( false );
			}
		
			m_EliteClearRewardBtnObj.SetActive( false );
		}
	}
	
	public void SetMapFocus( MapIcon _MapIcon )
	{
		m_CurSelectedMapIcon = _MapIcon;
		
		// Passes the clicked icon's table row to the stage list window. m_CurSelectedMapIcon keeps
		// the most recently clicked icon.
		Main.m_StageListWindow.OpenWindow( m_CurSelectedMapIcon.m_pWMT );
	}
	
	public void SetResetFocus()
	{
		
	}

	/// <summary>
	/// Unlike a bare CloseWindow call, this also moves the lobby back to its LOBBY state.
	/// </summary>
	public void ClickCloseBtn()
	{
		CloseWindow();
		Main.m_Lobby.SetState( LOBBYSTATE.LOBBY );
	}
	
	public void CloseWindow()
	{
		Main.m_LobbyWindowManager.ShowGoldPanel( true );
		
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}
	
	void Update()
	{
	}
	
	void ClickGetEliteClearBtn()
	{
		// Started by name, so the string must match the coroutine method's name exactly.
		StartCoroutine( "REQ_eliteclearreward" );
	}	
	
	public IEnumerator REQ_eliteclearreward()
	{
		// Waits in 0.1-second steps until the shared server layer is idle, because this request
		// replaces its single www field.
		while( Main.m_PHPServerLayer.isSending() )
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();

		Dictionary< string, string > dic = new Dictionary<string, string>();
		// All three fields are encrypted together into one "data" form field. The level is
		// whichever difficulty tab was selected last.
		dic.Add( "select", "eliteclearreward" );
		dic.Add( "UserID", Main.m_UserData.m_UserInfo.m_ID );
		dic.Add( "level", m_EliteClearRewardLevel.ToString() );
		
		form.AddField( "data", AES256.GetEncryptString( dic ) );
		Main.m_PHPServerLayer.www = new WWW( Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();

		//===========================================================
		// 날라간쿼리에 대한 응답을 기다린다.
		yield return Main.m_PHPServerLayer.www;
		// Runs only after the yield above has waited for the WWW request to complete.
		Main.m_PHPServerLayer.ReceivePacket();
		//===========================================================

		string response = Main.m_PHPServerLayer.ParseDownloadData();

		if( response == "1" )
		{
			
		}
	}
	
	/// <summary>
	/// Codes "3" and "5" only show a message, and "1" parses the payload and refreshes the window.
	/// Any other code does nothing, and the code is returned unchanged in every case.
	/// </summary>
	public string RES_eliteclearreward( string _Result, string _text )
	{
		switch( _Result )
		{
		case "3":
			{
				Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, "현재맵을 모두 클리어 하셔야 합니다." );
			}
			break;		
		case "5":
			{
				Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, "이미 받았습니다." );
			}
			break;
		case "1":
			{
				// Records are split on '&' and fields on '`'. For example, "a`4&" splits into
				// "a`4" and "", so the loop runs once and sets the count to 4.
				string[] txt = _text.Split( new char[1] {'&'} );

				string[][] data = new string[txt.Length][];

				// 데이터 변환
				for( int i = 0 ; i < txt.Length; ++i )
				{
					data[ i ] = txt[ i ].Split( new char[ 1 ]{ '`' } );
				}

				// Stops one short of the last split piece, so that piece is never read. int.Parse
				// throws if field 1 of any record it does read is not a number.
				for( int i = 0 ; i < data.Length -1; ++i )
				{
					Main.m_UserData.m_iLevelBonusResetCnt = int.Parse( data[i][1] );
	                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "선물함 초기화 횟수가 +1 되었습니다.");
				}
				
				// Re-reads the unlock thresholds and icon data so the window reflects the state
				// after the reward.
				UpdateWindow();
			}
			break;
		}
		
		return _Result;
	}
}
