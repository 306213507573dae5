/*
 * Lists deck notices from the battle server in a grid, with paging, two sort orders and a like
 * button. Opening, changing the sort order and the load-more button all start REQ_getdecknotice,
 * which sends how many notices are already held; Clear resets that count to zero first.
 * RES_getdecknotice parses the reply, drops notices already held by ID and rebuilds the grid from
 * the whole list. Likes go through ClickRecom, which remembers the line so RES_decknoticerecom can
 * update its count and redraw it.
 */
using UnityEngine;
using GameDataEnum;
using System.Collections;
using System.Collections.Generic;
using ConsoleBravalia;

public class DeckNoticeWindow : MonoBehaviour
{	
	GameObject 					m_MainPanel;
	public bool 				m_isVisible;	
	UIPanel						m_UIScrollViewPanel;
	UIReuseScrollView			m_UIScrollView;	
	UIReuseGrid					m_Grid;
	GameObject					m_SlotPrefab;
	UIInput						m_NoticeInput;
	bool						m_InitGUI				= false;
	
	List<DeckNoticeLine>		m_DeckNoticeSlotList			= new List<DeckNoticeLine>();
	public List<DeckNoticeData> m_DeckNoticeDataList		= new List<DeckNoticeData>();
	
	float                   	m_UpdateInvenLefeTime	= 1000000000.0f;
	float 						m_ChatUpdateLeftTime	= 10.0f;
	float 						m_ChatUpdateTime		= 10.0f;
	float 						m_ChatUpdateTime2		= 0.5f;

	int							m_SortType				= 0;		//		0: 추천순 1: 최신순
	
	/// <summary>
	/// The line whose like request is pending; REQ_decknoticerecom reads it when building the
	/// request and RES_decknoticerecom writes the new count into it, so a second click before the
	/// reply replaces it.
	/// </summary>
	DeckNoticeLine				m_RecomDeckNoticeLine	= null;
	
	public void InitGUI()
	{
		if( m_InitGUI )
			return;
		
		m_InitGUI=true;	
		
		m_MainPanel			= NGUI_IDManager.FindInID<Transform>( 13700 ) .gameObject;
		m_UIScrollView		= NGUI_IDManager.FindInID<UIReuseScrollView>(13701);
		m_UIScrollViewPanel	= NGUI_IDManager.FindInID<UIPanel>(13701);
		m_Grid				= NGUI_IDManager.FindInID<UIReuseGrid>(13702);
		m_SlotPrefab		= NGUI_IDManager.FindInID<Transform>(13799).gameObject;
		m_SlotPrefab.SetActive(false);
		
		m_NoticeInput			= NGUI_IDManager.FindInID<UIInput>(13703);
		NGUI_IDManager.SetButtonEvent( 13704, gameObject, "CloseWindow" );

		NGUI_IDManager.SetButtonEvent( 13720, gameObject, "ClickSortTypeLike" );
		NGUI_IDManager.SetButtonEvent( 13721, gameObject, "ClickSortTypeLatest" );

		NGUI_IDManager.SetButtonEvent( 13716, gameObject, "ClickLoadMoreBtn" );


	}

	public void ClickRecom( DeckNoticeLine _DeckNoticeLine )
	{
		m_RecomDeckNoticeLine	= _DeckNoticeLine;
		StartCoroutine("REQ_decknoticerecom");
	}

	/// <summary>
	/// Asks for more without clearing, so new notices are appended after those already held.
	/// </summary>
	public void ClickLoadMoreBtn()
	{
		StartCoroutine("REQ_getdecknotice");
	}

	/// <summary>
	/// Changing the sort order discards held notices first, because LineCnt counts them and the new
	/// order must start from zero.
	/// </summary>
	void ClickSortTypeLike()
	{
		Clear();
		
		m_SortType		= 0;
		StartCoroutine("REQ_getdecknotice");
	}
	/// <summary>
	/// Empties the data list as well as the grid, so the next request sends LineCnt 0. Cells are
	/// hidden until UpdateWindow fills them, and a scroll refresh is scheduled 0.25 seconds later.
	/// </summary>
	void Clear()
	{
		m_DeckNoticeDataList.Clear();
		m_Grid.ClearItem();

		if( m_Grid.m_cellList != null )
		{
			for( int i=0 ; i< m_Grid.m_cellList.Length ; ++i )
			{
				m_Grid.m_cellList[i].gameObject.SetActive(false);
			}
		}

		m_UpdateInvenLefeTime	= 0.25f;
	}
	void ClickSortTypeLatest()
	{
		Clear();

		m_SortType	= 1;
		StartCoroutine("REQ_getdecknotice");
	}

	IEnumerator		REQ_getdecknotice()
	{
		// Uses the battle server layer rather than the chat layer, but waits the same way, in 0.1
		// second steps, until its single www field is free.
		while( Main.m_PHPServer5WinBattle.isSending() )
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();	
		
		Dictionary<string,string>	dic	= new Dictionary<string, string>();
		dic.Add ("select", "getdecknotice");
		dic.Add ("UserID", Main.m_UserData.m_UserInfo.m_ID);
		// The count of notices already held, for example "20" when twenty are loaded, and "0"
		// after Clear.
		dic.Add ("LineCnt", m_DeckNoticeDataList.Count.ToString() );
		dic.Add ("NoticeType", "0");
		dic.Add ("CharIndex", "0");
		dic.Add ("SortType", m_SortType.ToString());
		dic.Add ("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString() );
		form.AddField( "data", AES256.GetEncryptString(dic) );
		Main.m_PHPServer5WinBattle.www = new WWW( Main.m_PHPServer5WinBattle.url , form);
		Main.m_PHPServer5WinBattle.SentPacket();
		
		yield return Main.m_PHPServer5WinBattle.www;
		
		Main.m_PHPServer5WinBattle.ReceivePacket();		
		
		if( Main.m_PHPServer5WinBattle.ParseDownloadData() == "1" )
		{
		}
		
	}

	public string 		RES_getdecknotice( string _Result, string _text )
	{
		switch( _Result )
		{
		case		"0":
			Main.m_MessageBoxManager.Add_Message(global::GameMessageType.NorMessage,   string.Empty);		
			break;
		case		"1":
			string[] pstr1					= _text.Split('&');
			string[][] str					= new string[pstr1.Length][];
			
			for(int i=0 ; i< pstr1.Length ;i++)
				str[i]						= pstr1[i].Split('`');
			
			// Skips the piece after the trailing '&'. Each record must have nine fields in the
			// order read below; a shorter record makes the index run past the array and throw.
			for(int i=0 ; i< str.Length-1;i++)
			{				
				DeckNoticeData				pDeckNoticeData					= new DeckNoticeData();
				int j							= 0;
				pDeckNoticeData.m_ID			= int.Parse( str[i][j++] );
				pDeckNoticeData.m_UserNickName	= str[i][j++];
				pDeckNoticeData.m_BattleRating	= int.Parse( str[i][j++] );
				pDeckNoticeData.m_CreateTime	= long.Parse( str[i][j++] );
				pDeckNoticeData.m_Message		= str[i][j++];
				pDeckNoticeData.m_likeCnt		= int.Parse( str[i][j++] );
				pDeckNoticeData.m_ServerIndex	= int.Parse( str[i][j++] );
				
				pDeckNoticeData.m_CurSelectedChar	= str[i][j++];
				pDeckNoticeData.m_Char4Infos		= str[i][j++];

				// A notice whose ID is already held is dropped, so overlapping replies or a
				// repeated load-more add no duplicates; the held copy is not updated from the new
				// one.
				DeckNoticeData				pFindData		= m_DeckNoticeDataList.Find( rdm => rdm.m_ID == pDeckNoticeData.m_ID );
				if( pFindData == null )
					m_DeckNoticeDataList.Add( pDeckNoticeData );
			}			
			m_ChatUpdateLeftTime		= m_ChatUpdateTime;
			UpdateWindow();
			break;
		}
		return _Result;
	}

	IEnumerator		REQ_decknoticerecom()
	{
		while( Main.m_PHPServer5WinBattle.isSending() )
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();	
		
		Dictionary<string,string>	dic	= new Dictionary<string, string>();
		dic.Add ("select", "decknoticerecom");
		dic.Add ("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add ("NoticeID", m_RecomDeckNoticeLine.m_pDeckNoticeData.m_ID.ToString() );
		dic.Add ("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString() );
		dic.Add ("UserIndex", Main.m_UserData.m_UserInfo.m_RecomCode.ToString() );
		form.AddField( "data", AES256.GetEncryptString(dic) );

		Main.m_PHPServer5WinBattle.www = new WWW( Main.m_PHPServer5WinBattle.url , form);
		Main.m_PHPServer5WinBattle.SentPacket();
		
		yield return Main.m_PHPServer5WinBattle.www;
		
		Main.m_PHPServer5WinBattle.ReceivePacket();		
		
		if( Main.m_PHPServer5WinBattle.ParseDownloadData() == "1" )
		{
		}

	}

	public string 		RES_decknoticerecom( string _Result, string _text )
	{
		switch( _Result )
		{
		case		"0":
			Main.m_MessageBoxManager.Add_Message(global::GameMessageType.NorMessage,   string.Empty);		
			break;
		case		"1":
			string[] pstr1					= _text.Split('&');
			string[][] str					= new string[pstr1.Length][];
			
			for(int i=0 ; i< pstr1.Length ;i++)
				str[i]						= pstr1[i].Split('`');
			
			// For "7`12&" the split gives one record and an empty piece; field 1, here 12, becomes
			// the new like count and the line redraws.
			for(int i=0 ; i< str.Length-1;i++)
			{	
				m_RecomDeckNoticeLine.m_pDeckNoticeData.m_likeCnt			= int.Parse( str[i][1] );				
				m_RecomDeckNoticeLine.UpdateWindow();
			}			
			break;
		}
		return _Result;
	}
	/// <summary>
	/// The sort type is kept from earlier opens, so reopening lists notices in the order last
	/// chosen, starting again from zero.
	/// </summary>
	public void OpenWindow()
	{
		Clear();
		StartCoroutine("REQ_getdecknotice");

		m_MainPanel.SetActive(true);
		m_isVisible		=true;
	}

	public void CloseWindow()
	{
		m_MainPanel.SetActive(false);
		m_isVisible		=false;
	}
	
	/// <summary>
	/// Empties the grid and hides every existing cell object, skipping any whose object is gone, so
	/// UpdateWindow can refill from the start.
	/// </summary>
	void ClearList()
	{
		m_Grid.ClearItem(false);
		if( m_Grid.m_cellList != null )
		{
			for( int i=0 ; i< m_Grid.m_cellList.Length ;++i )
			{
				if( m_Grid.m_cellList[i].gameObject != null )
				{
					m_Grid.m_cellList[i].gameObject.SetActive(false);
				}
			}
		}
	}
	/// <summary>
	/// Rebuilds the whole grid from m_DeckNoticeDataList rather than appending, so after each call
	/// the grid matches the list, with null entries skipped.
	/// </summary>
	public void UpdateWindow()
	{
		ClearList();

		for(int i=0;i< m_DeckNoticeDataList.Count ;i++)
		{		
			DeckNoticeData			pDeckNoticeData	= m_DeckNoticeDataList[i];
			if( pDeckNoticeData==null)
				continue;			
			
			ItemCellData pCellData	= new ItemCellData();
			pCellData.m_Index			= m_Grid.MaxCellData;
			pCellData.m_pDeckNoticeData	= pDeckNoticeData;
			m_Grid.AddItem( pCellData );			
		}
		
		m_Grid.UpdateAllCellData();		
	}

	void Update()
	{
		if( m_isVisible == false )
			return;
		
		
		m_UpdateInvenLefeTime				-= Time.deltaTime;
		
		if( m_UpdateInvenLefeTime < 0 )
		{			
			// Resets to the no-refresh-pending value, so this block runs once for each Clear.
			m_UpdateInvenLefeTime			= 1000000000.0f;

			// Writes the scroll bar's current value back instead of moving it to an end, so the
			// view keeps its position.
			if( m_UIScrollView.verticalScrollBar != null )		
				m_UIScrollView.verticalScrollBar.value = m_UIScrollView.verticalScrollBar.value;
			if( m_UIScrollView.verticalScrollBar != null )		
				m_UIScrollView.verticalScrollBar.value = m_UIScrollView.verticalScrollBar.value;
			
			
		}
	}
}
