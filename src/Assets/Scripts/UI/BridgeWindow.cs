using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;												// IEnumerator형 사용.	//IEnumerator 함수를 쓰면 StartCoroutine으로 실행시킬 수 있다.
using System.Collections.Generic;

public class LogbridgeWindowData
{
	public int	m_isWin;				// 기존보상 안받음	0	1	9	보상안받음 - 승리한 케이스 (네트워크 통신)
	public int	m_CurRanking;
	public int	m_CurPoint;
}

public class LogbridgeWindow : MonoBehaviour
{
	NGUI_MyPanelManager	m_MainPanel;
	public bool			m_isVisible = false;

	/// <summary>
	/// Seconds counted toward the one-hour limit. It is set from the first response row and then
	/// grown in Update. While it is exactly 0, Update does nothing.
	/// </summary>
	public double 	m_BridgeElapsedTime = 0.0;
	/// <summary>
	/// Wall-clock moment up to which m_BridgeElapsedTime has already been advanced. It is reset on
	/// every response and every frame, so no span is added twice.
	/// </summary>
	public DateTime m_LastCheckTime;

	public int 		m_LeftAttackCnt;
	public int		m_iCurGoldReward;
	[HideInInspector]
	public int		m_CurRanking;
	[HideInInspector]
	public int		m_CurPoint;
	/// <summary>
	/// Starts at 0, so the first Update after data arrives refreshes the time label at once.
	/// </summary>
	float			m_fMiningInterval;
	public string	m_LogBridgeEnemyisDie = string.Empty;
	bool			m_InitGUI = false;
	UILabel 		m_LeftBattleTimeLabel;		//LeftTimeLabel
	UILabel 		m_LeftAttackCntLabel;		
	/// <summary>
	/// Server-given order of the five enemy user IDs. A slot index is the position of an ID here,
	/// so enemy rows can arrive in any order.
	/// </summary>
	string[] m_SortLogBridgeEnemyUserIDList = new string[5];

	StageStateTable	m_CurSST;
	UIButton 		m_RewardBtn;					//보상버튼
	UIButton 		m_ResetAttackCntBtn;			//공격횟수 초기화버튼
	UILabel 		m_iCurGoldRewardLabel;			//획득한 골드
	UILabel 		m_RankingLabel;					//랭킹
	UILabel			m_PointLabel;
	float			m_fUpdateTime;

	LogbridgeWindowData 	m_pLogbridgeWindowData = new LogbridgeWindowData();		// 나의 로그브릿지 기본 정보
	LogBridgeCharSlot 		m_LogBridgeMyCharSlot  = new LogBridgeCharSlot();		// 나의 로그브릿지 캐릭터 슬롯		
	LogBridgeCharSlot[] 	m_LogBridgeEnemyCharSlot = new LogBridgeCharSlot[5];	// 상대방 로그브릿지 캐릭터 슬롯
	/// <summary>
	/// Starts true so the first OpenWindow fetches info. It is re-armed after an hour of elapsed
	/// time and after a successful reward.
	/// </summary>
	bool 				m_ReqOnce = true;

	
	/// <summary>
	/// Runs its body only once. Later calls return early, so widget lookups are not repeated.
	/// </summary>
	public void InitGUI()
	{
		if( m_InitGUI )
			return;
		
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(7100);
		
		m_LeftBattleTimeLabel = NGUI_IDManager.FindInID<UILabel>(7102);			
		m_LeftBattleTimeLabel.text = string.Empty;								
		
		m_LogBridgeMyCharSlot = NGUI_IDManager.FindInID<LogBridgeCharSlot>(7110);
		
		for( int i =0; i < 5; ++i )
		{
			// Enemy slots use consecutive IDs 7120 to 7124, and each slot is told its own index 0
			// to 4.
			m_LogBridgeEnemyCharSlot[i] = NGUI_IDManager.FindInID<LogBridgeCharSlot>(7120 + i);
			m_LogBridgeEnemyCharSlot[i].m_SlotIndex = i;
		}
		
		NGUI_IDManager.SetButtonEvent(7101, this.gameObject, "CloseWindow");		
		
		//보상 버튼
		m_RewardBtn	= NGUI_IDManager.FindInID<UIButton>(7103);						
		NGUI_IDManager.SetButtonEvent(7103, this.gameObject, "ClickRewardBtn");		
		
		m_LeftAttackCntLabel = NGUI_IDManager.FindInID<UILabel>(7104);
		//공격횟수 초기화 버튼
		m_ResetAttackCntBtn = NGUI_IDManager.FindInID<UIButton>(7105);				
		NGUI_IDManager.SetButtonEvent(7105, this.gameObject, "ClickResetAttackCntBtn");

		m_iCurGoldRewardLabel = NGUI_IDManager.FindInID<UILabel>(7106);
		m_RankingLabel        = NGUI_IDManager.FindInID<UILabel>(7107);
		m_PointLabel          = NGUI_IDManager.FindInID<UILabel>(7108);
	}

	void ClickRewardBtn()	//사용자에게 보상
	{
		// The reward request is sent only when isClear reports all five enemies dead. Otherwise
		// the click is ignored.
		if( !isClear() )
		{
			return;
		}
		
		StartCoroutine( REQ_getlogbridgereward());
		//스테이지 보상 처리
	}	

	void ClickResetAttackCntBtn()	//공격횟수 초기화 버튼
	{
		// Only queues a message box of type LogBridgeAttackCntReset with the formatted text. No
		// server request is sent from here.
		string msg = string.Format( ErrorList.GetErrorText(183), 100 );
		Main.m_MessageBoxManager.Add_Message( GameMessageType.LogBridgeAttackCntReset, msg );
	}	
    
    void MakeEnemySortIndex(string _SortLogBridgeEnemyUserIDList)
    {
		// Needs at least five comma-separated entries, or buffer[i] throws. Entries after the
		// fifth are ignored.
		string[] buffer = _SortLogBridgeEnemyUserIDList.Split(',');
		for( int i = 0; i < 5; ++i )
		{
			m_SortLogBridgeEnemyUserIDList[i] = buffer[i];
		}
    }

	/// <summary>
	/// Linear search over the five stored IDs. Returns the position 0 to 4, or -1 when the ID is
	/// absent.
	/// </summary>
	int GetEnemySortIndex( string _EnemyID )
	{
		for( int i = 0; i < 5; ++i )
		{
			if( m_SortLogBridgeEnemyUserIDList[i] == _EnemyID )
			{
				return i;
			}
		}
		return -1;
	}

	bool isClear()
	{
		for( int i = 0; i < 5; ++i )
		{ //적의 상태 체크
			// One living enemy is enough to return false.
			if( !m_LogBridgeEnemyCharSlot[i].m_isDie )
			{
				return false;
			}
		}
		return true;
	}

	public void ClickEnterBattle(int _iSlotIndex, FriendData _EnemyData)
	{ 		
		Main.m_LogBridgeManager.GetLogbridgeEnemyInfo(_iSlotIndex, _EnemyData );		
	}
	IEnumerator Req_Info()
	{ //열은 시간 계산기
		// Once more than 3600 elapsed seconds have passed, the one-time flag is re-armed so the
		// next open fetches fresh info.
		if( m_BridgeElapsedTime > 3600*1 )
		{
			m_ReqOnce = true;
		}
		if( m_ReqOnce )
		{ //한번만 할 수 있다. bool 값으로 체크하는 (초기 정보를 가져올때만 한번만 사용)
			m_ReqOnce = false;
			for( int i = 0; i < 5; ++i )
			{
				// Slots stay hidden until RES_getlogbridgeinfo fills them and turns them back on.
				m_LogBridgeEnemyCharSlot[i].gameObject.SetActive(false);
			}
			yield return StartCoroutine( "REQ_getlogbridgeinfo" );
		}	
	}

	public void OpenWindow()
	{
		// Req_Info runs synchronously up to its first yield, so slots are already hidden when
		// UpdateWindow draws the cached values.
		StartCoroutine("Req_Info");		
		UpdateWindow();
		Main.m_LogbridgeSimpleRankingWindow.OpenWindow();
		m_MainPanel.BringIn();
		m_isVisible = true;		
		Main.m_OptionWindow.ShowTutorialTalk( TutorialType.LOGBRIDGE, false );
	}

	public void UpdateWindow()
	{
		// 나의 로그브릿지 캐릭터 정보	
		ShowMyMasterChar();

		//같은 로그브릿지 캐릭터 정보
		SetCurDieState( m_LogBridgeEnemyisDie );

		//공격 횟수에 따른 보상버튼
		m_LeftAttackCntLabel.text = string.Format("{0} / {1}", m_LeftAttackCnt, 7); //string.format으로 숫자를 문자열로 변환
		// The reset button appears only when no attacks are left, meaning zero or a negative
		// count.
		if( m_LeftAttackCnt <= 0 )
		{
			m_ResetAttackCntBtn.gameObject.SetActive(true);
		}
		else
		{
			m_ResetAttackCntBtn.gameObject.SetActive(false);
		}
		//보상버튼의 색상은 상대의 정보 업데이트를 진행함으로써 변화한다.
		if( isClear() )
		{
			m_RewardBtn.isEnabled = true;
		}
		else
		{
			m_RewardBtn.isEnabled = false;			
		}
		CommonFuctions.ActiveSubBtnState( m_RewardBtn );
		
		for( int i = 0; i < 5; ++i )
		{
			m_LogBridgeEnemyCharSlot[i].UpdateWindow();
		}
		
		// N0 adds group separators and no decimals. For example, 12345 shows as "12,345" under an
		// English culture.
		m_iCurGoldRewardLabel.text = string.Format("{0:N0}", m_iCurGoldReward );	//현재랭킹 포인트와 현재 리워드 정보는 최상단의 정보를 받아왔을때 그때그때 저장하게 된다.
		// A zero ranking or point is shown as "-" instead of the number.
		if( m_CurRanking == 0 )
		{
			m_RankingLabel.text = "-";
		}
		else
		{
			m_RankingLabel.text = string.Format("{0}", m_CurRanking);
		}

		if( m_CurPoint == 0 )
		{
			m_PointLabel.text = "-";
		}
		else
		{
			m_PointLabel.text = string.Format("{0}", m_CurPoint);
		}

	}

	public void CloseWindow()
	{
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}

	void ShowMyMasterChar() //내 정보를 가져와서 슬롯에 넣어준다.
	{
		// Fresh data objects are built on every call from the local user record, so the own slot
		// always mirrors current user info.
		FriendData pFriendData = new FriendData();
		CharInvenData pCharInvenData = new CharInvenData();
		pFriendData.m_UserID			= Main.m_UserData.m_UserInfo.m_ID;
		pFriendData.m_UserName          = Main.m_UserData.m_UserInfo.m_NickName;
		pFriendData.m_ClanLevel         = Main.m_UserData.m_MyClanData.m_ClanLevel;
		pFriendData.m_ClanName          = Main.m_UserData.m_MyClanData.m_ClanName;
		pFriendData.m_MaxBattleRating   = (ObscuredInt)(Main.m_UserData.m_UserInfo.m_BattleRating ); 
		pCharInvenData.m_CurExp         = (ObscuredInt)Main.m_UserData.m_UserInfo.m_Exp;
		pCharInvenData.m_CharIndex      = Main.m_UserData.m_UserInfo.m_CurExpCharTableIndex;
		pCharInvenData.pCHT             = Main.m_GameTableManager.Find_CHT_Table((int)pCharInvenData.m_CharIndex);
		m_LogBridgeMyCharSlot.SetData( pFriendData, pCharInvenData );	
	}

//==============================================================================================================
// BEGIN 서버 통신 관련
//==============================================================================================================
	void SetCurDieState( string _strDieState)  
	{	
		// Guards on the stored field rather than the parameter. Until a die-state string has been
		// received, nothing is parsed.
		if( m_LogBridgeEnemyisDie == string.Empty )
			return;
			
		string[] Split = _strDieState.Split(',');
		for( int i = 0; i < 5; ++i )
		{ //죽은 건지 살았는지 판단하는 체크 이다.
			// Each of the first five comma-separated values is parsed as an integer. A missing or
			// non-numeric value throws.
			m_LogBridgeEnemyCharSlot[i].SetDie(int.Parse(Split[i]));
		}
	}

	IEnumerator REQ_getlogbridgeinfo()
	{
		// Polls every 0.1 s until the shared server layer is not sending, because all requests
		// share its single www field.
		while( Main.m_PHPServerLayer.isSending() ) { yield return new WaitForSeconds( 0.1f ); }
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>(); 
		dic.Add( "select", "getlogbridgeinfo" ); //php서버에서 getlogbridgeinfo 일을 찾으면,
		dic.Add( "UserID", Main.m_UserData.m_UserInfo.m_ID ); //유저의 아이디 정보도 보낸다.
        
		// The level is derived from the user's experience and sent with the request as MyMaxLevel.
		int iMaxLevel = Main.m_CharacterManager.GetLevel((int)Main.m_UserData.m_UserInfo.m_Exp);
		dic.Add( "MyMaxLevel", iMaxLevel.ToString());
		
		form.AddField( "data", AES256.GetEncryptString(dic) );
		Main.m_PHPServerLayer.www = new WWW( Main.m_PHPServerLayer.url, form );
		
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{

		}
	}
	
	public string RES_getlogbridgeinfo( string _Result, string _text )
	{
		switch( _Result )
		{
		case "0":				
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, string.Empty );								
			break;
		case "2":				
			break;
		case "1":
			{		
				// Rows are split on '&' and columns on '`'. The loop below stops before the last
				// row, so the text is expected to end with '&'. For example, "r0&r1&" gives rows
				// r0, r1 and "", and only r0 and r1 are processed.
				string[] row = _text.Split( '&' );
				string[][] col = new string[ row.Length ][];
				
				for( int i = 0; i < row.Length; ++i )
					col[i] = row[i].Split( '`' );
				//로그브릿지 기초정보

				for( int i = 0; i < (col.Length - 1); ++i )
				{
					// Row 0 must be handled before any enemy row, because it fills the order list
					// that GetEnemySortIndex searches.
					if( i == 0 )
					{	//서버에서 줄때 순서대로 저장해야한다. <--- String 값
						// Columns of row 0, in order: elapsed seconds (parsed with invariant
						// culture), enemy ID order, die-state string, attacks left, gold reward,
						// ranking, points.
						m_BridgeElapsedTime = float.Parse( col[i][0], System.Globalization.CultureInfo.InvariantCulture );//경과시간					
						m_LastCheckTime = DateTime.Now;
						MakeEnemySortIndex( col[i][1] );
						m_LogBridgeEnemyisDie =  col[i][2];//죽었는지 살았는지 정보					
						m_LeftAttackCnt = int.Parse( col[i][3] );	
						m_iCurGoldReward = int.Parse( col[i][4] );
						m_CurRanking = int.Parse( col[i][5] );
						m_CurPoint = int.Parse( col[i][6] );
						SetCurDieState( m_LogBridgeEnemyisDie );
					}
					else
					{ //상대방의 정보에 따른 초기 세팅 정보다.
						// Enemy row columns, in order: user ID, name, clan level, clan name, max
						// battle rating, experience, character index, unique index.
						int col_offSet1 = 0;
						FriendData _FriendData = new FriendData();	
						_FriendData.m_UserID= col[i][col_offSet1++];	//유저아이디	
						_FriendData.m_UserName = col[i][col_offSet1++];	//유저이름
						_FriendData.m_ClanLevel = int.Parse( col[i][col_offSet1++] );
						_FriendData.m_ClanName = col[i][col_offSet1++];
						_FriendData.m_MaxBattleRating = (ObscuredInt)(int.Parse(col[i][col_offSet1++]));
						
						CharInvenData _CharInvenData = new CharInvenData();
						_CharInvenData.m_CurExp = (ObscuredInt)(int.Parse(col[i][col_offSet1++]));
						_CharInvenData.m_CharIndex = (ObscuredInt)(int.Parse(col[i][col_offSet1++]));
						int _UniqueIndex = int.Parse( col[i][col_offSet1++] );

						_CharInvenData.pCHT = Main.m_GameTableManager.Find_CHT_Table((int)_CharInvenData.m_CharIndex);

						int enemyIndex = GetEnemySortIndex( _FriendData.m_UserID );
						// The slot is chosen by the enemy's position in the row-0 order list, not
						// by the row number.
						m_LogBridgeEnemyCharSlot[enemyIndex].SetData(_FriendData,_CharInvenData);
					}
				}				
				// All five slots are reactivated, including any that no enemy row filled.
				for( int i = 0; i < 5; ++i )
				{
					m_LogBridgeEnemyCharSlot[i].gameObject.SetActive(true);
				}

				UpdateWindow();
				break;
			}
		}
		return _Result;
	}

	public IEnumerator REQ_resetlogbridgeattackcnt()	//공격횟수 초기화 버튼 전송
	{
		while( Main.m_PHPServerLayer.isSending() ) { yield return new WaitForSeconds( 0.1f ); }
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>(); 
		dic.Add( "select", "resetlogbridgeattackcnt" );
		dic.Add( "UserID", Main.m_UserData.m_UserInfo.m_ID );
		
		form.AddField( "data", AES256.GetEncryptString(dic) );
		Main.m_PHPServerLayer.www = new WWW( Main.m_PHPServerLayer.url, form );
		
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{
		}
	}
	
	public string RES_resetlogbridgeattackcnt( string _Result, string _text )
	{
		switch( _Result )
		{
		case "0":				
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, string.Empty );								
			break;
		case "2":				
			break;
		case "1":
			{		
				string[] row = _text.Split( '&' );
				string[][] col = new string[ row.Length ][];
				
				for( int i = 0; i < row.Length; ++i )
					col[i] = row[i].Split( '`' );
							
				// Reset rows skip column 0. Column 1 goes to the jewel controller and column 2
				// becomes the attack count. Each row redraws and shows message 186.
				for( int i = 0; i < (col.Length - 1); ++i )
				{
					int col_offSet1 = 1;
					long 	_Gold = long.Parse( col[i][col_offSet1++] );
					m_LeftAttackCnt	= int.Parse( col[i][col_offSet1++] );					
					
					Main.m_UserData.m_JewelController.SetValue( _Gold );

					UpdateWindow();					
					Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(186) );
					
				}
				break;
			}
		}
		return _Result;
	}		
	
	IEnumerator REQ_getlogbridgereward()	//보상버튼 눌렀을 때 
	{
		while( Main.m_PHPServerLayer.isSending() ) { yield return new WaitForSeconds( 0.1f ); }
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>(); 
		dic.Add( "select", "getlogbridgereward" );
		dic.Add( "UserID", Main.m_UserData.m_UserInfo.m_ID );
		
		form.AddField( "data", AES256.GetEncryptString(dic) );
		Main.m_PHPServerLayer.www = new WWW( Main.m_PHPServerLayer.url, form );
		
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{
		}
	}
	
	public string RES_getlogbridgereward( string _Result, string _text )
	{
		switch( _Result )
		{
		case "0":				
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, string.Empty );								
			break;
		case "2":				
			break;
		case "1":
			{		
				string[] row = _text.Split( '&' );
				string[][] col = new string[ row.Length ][];
				
				for( int i = 0; i < row.Length; ++i )
					col[i] = row[i].Split( '`' );
							
				for( int i = 0; i < (col.Length - 1); ++i )
				{
					int col_offSet1 = 1;
					long _Gold = long.Parse( col[i][col_offSet1++] );
					// Ranking and points are written through Main.m_LogbridgeWindow, not this.
					// UpdateWindow is not called here, so the labels change on the next redraw.
					Main.m_LogbridgeWindow.m_CurRanking = int.Parse( col[i][col_offSet1++] );
					Main.m_LogbridgeWindow.m_CurPoint = int.Parse( col[i][col_offSet1++] );
					
					Main.m_UserData.m_GoldController.SetValue( _Gold );
					// Re-arms the info request so the next open reloads the enemies.
					m_ReqOnce = true;
					m_RewardBtn.isEnabled = false;
					CommonFuctions.ActiveSubBtnState( m_RewardBtn );
				}
				break;
			}
		}
		return _Result;
	}		
	
//==============================================================================================================
// END 서버 통신 관련
//==============================================================================================================	
	//로그브릿지의 데이터 수치
	void Update()
	{
		if( m_BridgeElapsedTime == 0.0 )
			return;
		
		// Wall-clock time is added every frame, so the count is independent of Time.deltaTime.
		// That value is used only to throttle label refreshes to once per second.
		TimeSpan TimeFromLastCheck  = DateTime.Now - m_LastCheckTime;
		double deltaTimeFromLastCheck = TimeFromLastCheck.TotalSeconds;		
		m_BridgeElapsedTime += TimeFromLastCheck.TotalSeconds;
		m_LastCheckTime = DateTime.Now;		
		m_fUpdateTime -= Time.deltaTime;
		if( m_fUpdateTime <= 0 )
		{
			m_fUpdateTime = 1;
			// From 3600 elapsed seconds onward, the label shows text 20426 instead of a countdown.
			if( m_BridgeElapsedTime >= 3600*1 )
			{
				m_LeftBattleTimeLabel.text = ErrorList.GetErrorText(20426);
			}
			else
			{
				UpdateLeftBattleTimeLabel();
			}			
		}
	}
	
	//로그브릿지 시간 업데이트
	void UpdateLeftBattleTimeLabel()
	{
		// Truncates the remaining time and shows it as mm:ss. For example, elapsed 1234.7 gives
		// 2365 seconds left, which is 39 minutes and 25 seconds, shown as "39:25". Hours are
		// computed but not shown.
		int iTotalLeftSec = (int)(3600*1 - m_BridgeElapsedTime);		
		int iTotalMin = iTotalLeftSec / 60;		
		int iLeftSec = iTotalLeftSec % 60;		
		int iTotalHour = iTotalMin / 60;		
		int iLeftMin = iTotalMin % 60;		
		m_LeftBattleTimeLabel.text = string.Format("{0:00}:{1:00}", iLeftMin, iLeftSec );
	}


	
}
