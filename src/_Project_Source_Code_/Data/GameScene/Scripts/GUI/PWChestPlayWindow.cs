/*
 * A Unity NGUI window that shows a scrolling list of past tries, plus a label and a try button
 * whose text and enabled state depend on tries left and a cleared flag. InitGUI binds widgets by
 * numeric ID once and must run before init, which fills the four entries of
 * m_PasswardChestPlayingbtns that init then resets. The try button starts a coroutine that posts
 * the four buttons' numbers through the shared server layer. RES_TryPasswordChest parses the
 * reply, appends tries, updates counts and flags, and rebuilds the list with pooled slots. After
 * every rebuild, Update waits 0.1 s before resetting the scroll view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PWChestPlayWindow : MonoBehaviour
{
	NGUI_MyPanelManager 		m_MainPanel;
	
	public bool					m_isVisible						= false;

	UIPanel						m_UIScrollViewPanel;
	UIScrollView				m_UIScrollView;

	UIGrid						m_Grid;
	GameObject					m_SlotPrefab;
	
	bool						m_InitGUI						= false;
	
	List<PasswordChestPalySlot>	m_SlotList						= new List<PasswordChestPalySlot>();
	List<string>				m_PlayResultList				= new List<string>();
	
	public PasswardChestPlayingbtn[]	m_PasswardChestPlayingbtns	= new PasswardChestPlayingbtn[4];

	public int		m_LeftTryCnt										= 0;
	public int		m_MaxTryCnt											= 0;
	
	/// <summary>
	/// A huge value acts as "idle", so Update's countdown only fires after UpdateWindow sets it to
	/// 0.1 and then resets to idle.
	/// </summary>
	float			m_UpdateInvenLefeTime								= 1000000000.0f;
		
	UILabel			m_LeftTryCntLabel;
	UIButton		m_TryBtn;
	UIButton		m_CloseBtn;

	public string	m_ServerTryString									= string.Empty;
	public string	m_ServerRewardRubyString							= string.Empty;
	
	bool			m_Clear												= false;

	public void			init( int _LeftTryCnt, int _MaxTryCnt, string _Log )
	{
		m_LeftTryCnt	= _LeftTryCnt;
		m_MaxTryCnt		= _MaxTryCnt;

		m_PlayResultList.Clear();	
		
		if( _Log != string.Empty )
		{
			// Index 0 is skipped, so "x^a^b" yields the entries "a" and "b"; a log without '^'
			// adds nothing.
			string[] strop		= _Log.Split('^');	
			for( int i=1; i<strop.Length; ++i )
			{
				m_PlayResultList.Add( strop[i] );
			}

		}

		m_Clear	= false;
		// Fails if InitGUI has not filled the array yet, since the entries are still null.
		m_PasswardChestPlayingbtns[0].SetLastState(0,0);
		m_PasswardChestPlayingbtns[1].SetLastState(1,0);
		m_PasswardChestPlayingbtns[2].SetLastState(2,0);
		m_PasswardChestPlayingbtns[3].SetLastState(3,0);
		
	}
	
		public void			InitGUI()
	{
		// Guard keeps button events from being registered twice on repeated calls.
		if( m_InitGUI == true )	return;
		m_InitGUI	= true;
		
		m_MainPanel					= NGUI_IDManager.FindInID< NGUI_MyPanelManager >( 4300 );
		m_UIScrollView				= NGUI_IDManager.FindInID< UIScrollView >( 4302 );
		m_UIScrollViewPanel			= NGUI_IDManager.FindInID< UIPanel >( 4302 );

		m_Grid						= NGUI_IDManager.FindInID< UIGrid >( 4303 );
		m_SlotPrefab				= NGUI_IDManager.FindInID< Transform >( 4399 ).gameObject;
		// The template stays hidden; GetEmptySlot clones it into the grid.
		m_SlotPrefab.SetActive( false );
		
		for( int i=0; i<4; ++i )
		{
			// Buttons come from consecutive IDs 4304 through 4307.
			m_PasswardChestPlayingbtns[i]	= NGUI_IDManager.FindInID< PasswardChestPlayingbtn >( 4304 + i );
		}

		NGUI_IDManager.SetButtonEvent( 4312, gameObject, "ClickTryBtn" );
		NGUI_IDManager.SetButtonEvent( 4314, gameObject, "CloseWindow" );

		m_TryBtn					= NGUI_IDManager.FindInID< UIButton >( 4312 );
		m_LeftTryCntLabel			= NGUI_IDManager.FindInID< UILabel >( 4313 );
		m_CloseBtn					= NGUI_IDManager.FindInID< UIButton >( 4314 );
	}

	void		ClickTryBtn()
	{
		StartCoroutine( "REQ_TryPasswordChest" );
	}
	
	public void		OpenWindow()
	{
		UpdateWindow();
		m_MainPanel.BringIn();
		m_isVisible			= true;
	}
	
	public void		CloseWindow()
	{
		m_MainPanel.Dismiss();
		m_isVisible			= false;		
	}
	
	/// <summary>
	/// Slots are hidden and flagged free rather than destroyed, so later rebuilds reuse them.
	/// </summary>
	void		ClearList()
	{
		for( int i=0; i<m_SlotList.Count; ++i )
		{
			if( m_SlotList[i].m_isUse == true )
			{
				m_SlotList[i].m_isUse	= false;
				m_SlotList[i].gameObject.SetActive( false );
			}
		}
	}
	
	/// <summary>
	/// Returns the first free slot, marking it used and active; if none is free, clones the
	/// template, strips any UIPanel from the clone and adds it to the pool. Returns null if the
	/// clone has no slot component, which callers check.
	/// </summary>
	PasswordChestPalySlot	GetEmptySlot()
	{
		for( int i=0; i<m_SlotList.Count; ++i )
		{
			if( m_SlotList[i].m_isUse == false )
			{
				m_SlotList[i].m_isUse	= true;
				m_SlotList[i].gameObject.SetActive( true );
				return m_SlotList[i];
			}
		}
		
		// 슬롯이 없가나 다 차 있다면 새로 만들어 넣어준다.
		GameObject CreateSlot				= NGUITools.AddChild( m_Grid.gameObject, m_SlotPrefab );
		UIPanel CreateSlotPanel				= CreateSlot.GetComponent< UIPanel >();
		
		if( (bool)CreateSlotPanel )
			DestroyObject(CreateSlotPanel);

		PasswordChestPalySlot ReturnSlot	= CreateSlot.GetComponent< PasswordChestPalySlot >();
		if( ReturnSlot != null )
		{
			ReturnSlot.m_isUse				= true;
			ReturnSlot.gameObject.SetActive( true );
			m_SlotList.Add( ReturnSlot );
		}
				
		return ReturnSlot;	
	}
	
	public void		UpdateWindow()
	{
		ClearList();
		
		for( int i=0; i<m_PlayResultList.Count; ++i )
		{
			string LogString								= m_PlayResultList[i];
			PasswordChestPalySlot CreateSlot				= GetEmptySlot();
			if( CreateSlot != null )
			{
				CreateSlot.gameObject.SetActive( true );
				// Entries are numbered from 1 in list order.
				CreateSlot.SetData( i+1, LogString );
			}
		}

		// A cleared chest takes precedence: the button stays disabled regardless of tries left.
		if( m_Clear == false )
		{
			if( m_LeftTryCnt <= 0 )
			{
				m_LeftTryCntLabel.text					= string.Format( ErrorList.GetErrorText(292)  );
				m_TryBtn.isEnabled						= false;
			}
			else
			{
				m_LeftTryCntLabel.text					= string.Format( ErrorList.GetErrorText(293) );
				m_TryBtn.isEnabled						= true;
			}
		}
		else
		{
			m_LeftTryCntLabel.text					= string.Format( ErrorList.GetErrorText(294) );
			m_TryBtn.isEnabled						= false;
		}

		CommonFuctions.ActiveSubBtnState( m_TryBtn );

		m_Grid.repositionNow													= true;
		m_UpdateInvenLefeTime													= 0.1f;	// 0.1초 뒤에 퍼널을 리포지션 해줘야 한다.
	}
	
	void	Update()
	{		
		// 인벤토리 패널 갱신을 위해 0.1초 기다린다
		m_UpdateInvenLefeTime												-= Time.deltaTime;
		if( m_UpdateInvenLefeTime < 0.0f )
		{
			m_UpdateInvenLefeTime											= 1000000000.0f;

			// Alpha and scrollbar are changed and then restored, and the bar ends at 0 after
			// UpdatePosition.
			m_UIScrollViewPanel.alpha										= 0.999f;
			m_UIScrollViewPanel.alpha										= 1.0f;
			if( m_UIScrollView.verticalScrollBar != null )					m_UIScrollView.verticalScrollBar.value = 0.01f;
			if( m_UIScrollView.verticalScrollBar != null )					m_UIScrollView.verticalScrollBar.value = 0.0f;
			m_UIScrollView.UpdateScrollbars(true);
			m_UIScrollView.UpdatePosition();
			if( m_UIScrollView.verticalScrollBar != null )					m_UIScrollView.verticalScrollBar.value = 0.0f;
		}
	}
	
	/// <summary>
	/// Joins every button's number with commas; numbers 1,2,3,4 give "1,2,3,4".
	/// </summary>
	string	GetCurTryPasswordString()
	{
		string ReturnValue								= string.Empty;
		for( int i=0; i<m_PasswardChestPlayingbtns.Length; ++i )
		{
			ReturnValue									+= m_PasswardChestPlayingbtns[i].m_CurNum.ToString();
			if( i != m_PasswardChestPlayingbtns.Length-1 )
				ReturnValue								+= ",";
		}
		return ReturnValue;
	}

		IEnumerator			REQ_TryPasswordChest()
	{
		// The server layer holds one shared request, so this polls every 0.1 s until it is free
		// before overwriting it.
		while( Main.m_PHPServerLayer.isSending() == true )
		{
			yield return new WaitForSeconds(0.1f);
		}

		WWWForm www_form					= new WWWForm();
		Dictionary<string, string> Packet	= new Dictionary<string, string>();
		Packet.Add( "select",				"trypasswordchest" );
		Packet.Add( "UserID",				Main.m_UserData.m_UserInfo.m_ID );
		Packet.Add( "ClientPassword",		GetCurTryPasswordString() );
		www_form.AddField( "data", 			AES256.GetEncryptString( Packet ) );

		Main.m_PHPServerLayer.www			= new WWW( Main.m_PHPServerLayer.url, www_form );
		Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" ) { }
	}


	/// <summary>
	/// "0" shows a message with empty text, "2" does nothing, "1" parses the tries; any result is
	/// returned unchanged.
	/// </summary>
	public string		RES_TryPasswordChest( string _Result, string _text )
	{
		switch( _Result )
		{
		case	"0":			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, string.Empty );	break;
		case	"2":			/* 동시요청 */																break;
		case	"1":
			// Records are split on '&' and fields on '`'. Field 0 is not read; fields 1–4 are
			// tries left, log text, clear flag and reward.
			string[] sToken0			= _text.Split('&');
			string[][] sToken1			= new string[ sToken0.Length ][];
			for( int i=0; i<sToken0.Length; ++i )
			{
				sToken1[i]				= sToken0[i].Split('`');
			}
			
			// The last record is skipped, so "x`3`L`0`0&" is one record: 3 tries left, log "L",
			// not cleared.
			for( int i=0; i<sToken1.Length-1; ++i )
			{
				// Each record overwrites the count, so the last parsed record's value is kept.
				m_LeftTryCnt								= int.Parse( sToken1[i][1] );
				string	TryLog										= sToken1[i][2];
				int		ClearCheck									= int.Parse( sToken1[i][3] );
				int		Reward_Ruby									= int.Parse( sToken1[i][4] );
				m_PlayResultList.Add( TryLog );

				if( ClearCheck == 1 )
				{
					// The reward amount is formatted into text 191; otherwise a message appears
					// only once no tries remain.
					string	Message1								= string.Format( ErrorList.GetErrorText(191), Reward_Ruby );
					Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, Message1	 );
					m_Clear												= true;
				}
				else
				{
					if( m_LeftTryCnt <= 0 )
						Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(190) );
				}
			}
			
			// Rebuilds the list and button state from the appended results.
			UpdateWindow();
			break;
		}
		
		return _Result;
	}
}
