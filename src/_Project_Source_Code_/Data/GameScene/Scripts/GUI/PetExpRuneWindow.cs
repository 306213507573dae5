/*
 * Lets the player spend held runes of one kind to raise pet experience. OpenWindow binds a
 * RuneTable, sets the count to the held amount and sizes the slider. Slider moves pass through
 * ChangeItemCntSlider into UpdateWindow, which derives the gold cost and the experience gain from
 * the rune grade. ClickBtn checks the player's gold and starts REQ_AddPetExp, which posts an
 * encrypted request. RES_AddPetExp applies the server's rune count, gold and pet experience, then
 * switches to the pet window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class PetExpRuneWindow : MonoBehaviour
{
	[HideInInspector]
	public GameObject					m_MainPanel										= null;
	[HideInInspector]
	public bool							m_isVisible										= false;
	
	RuneExplainSlot						m_RuneExplainSlot								= null;
	UILabel								m_ItemExplainLabel;
	UILabel								m_UseItemCntLabel;
	UISlider							m_CntSlider;
	UILabel								m_PriceLabel;
	UILabel								m_ExtractCntLabel;

	UIButton							m_Btn;

	/// <summary>
	/// Rune index from the previous open. Reopening the same rune while the window is still visible
	/// keeps the chosen count instead of resetting it to the maximum.
	/// </summary>
	private int							m_iOldMITIndex									= -1;
	/// <summary>
	/// Number of runes to spend, held as an ObscuredInt and sent to the server as extractcnt.
	/// </summary>
	private ObscuredInt					m_CurSellCnt;
	[HideInInspector]
	public int							m_ServerSellBasePrice							= 10;
	
	RuneTable							m_pRNT											= null;

	private		long					m_iNeedGold;
	/// <summary>
	/// While false, the next slider change keeps m_CurSellCnt and only refreshes the labels.
	/// OpenWindow clears it, so a change raised while it positions the slider cannot overwrite the
	/// count. ChangeItemCntSlider sets it again afterwards.
	/// </summary>
	bool								m_EnableChangeSliderValue						= false;

	public void			InitGUI()
	{
		// 1. 실제 프리팹 가져옴
		m_MainPanel										= NGUI_IDManager.FindInID<		Transform >( 12100 ).gameObject;
		m_RuneExplainSlot								= NGUI_IDManager.FindInID< RuneExplainSlot >( 12101 );
		m_ItemExplainLabel								= NGUI_IDManager.FindInID< UILabel >( 12102 );
		m_UseItemCntLabel								= NGUI_IDManager.FindInID< UILabel >( 12104 );
		m_CntSlider										= NGUI_IDManager.FindInID< UISlider >( 12105 );
		m_PriceLabel									= NGUI_IDManager.FindInID< UILabel >( 12107 );
		m_ExtractCntLabel								= NGUI_IDManager.FindInID< UILabel >( 12110 );
		
		m_Btn											= NGUI_IDManager.FindInID<UIButton>( 12108 );
		
		// 이벤트 추가
		EventDelegate.Add( m_CntSlider.onChange, new EventDelegate.Callback( ChangeItemCntSlider ) );
		
		NGUI_IDManager.SetButtonEvent( 12108,		gameObject, "ClickBtn" );
		NGUI_IDManager.SetButtonEvent( 12109,	gameObject, "CloseWindow" );
	}

	void	ClickBtn()
	{
		// m_iNeedGold comes from the last UpdateWindow call. The coroutine is started by name, so
		// renaming REQ_AddPetExp needs this string changed too.
		if( Main.m_UserData.m_GoldController.m_iValue >= m_iNeedGold	)
			StartCoroutine( "REQ_AddPetExp" );
		else
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText( 125 ) );
	}
	
	public void		ChangeItemCntSlider()
	{		
		if( m_EnableChangeSliderValue == true )
		{
			// Example: 5 steps and a value of 0.5 give 2.5 + 0.999 = 3.499, which truncates to 3.
			// A value of 0 gives 0.999, which truncates to 0 and is then raised to 1.
			m_CurSellCnt				= (ObscuredInt)( m_CntSlider.value * m_CntSlider.numberOfSteps + 0.999f );	// 올림
			if( m_CurSellCnt == 0 )
				m_CurSellCnt			= 1;
		}
		
		UpdateWindow();
		
		m_EnableChangeSliderValue														= true;
	}
	
	void							UpdateWindow()
	{		
		m_UseItemCntLabel.text															= string.Format( "{0}", m_CurSellCnt );
		
		m_iNeedGold																		= 0;
		float pAddExp																	= 0;
		// Each grade is ten times the previous one. Per rune, grade 1 gives 1 exp for 1,000 gold,
		// grade 2 gives 10 exp for 10,000 gold, and grade 3 gives 100 exp for 100,000 gold. Any
		// other grade leaves both at 0. Example: grade 2 with 3 runes shows 30.0 exp and 30,000
		// gold.
		switch( m_pRNT.RuneGrade )
		{
		case 1:
			pAddExp																		= 1 * (int)m_CurSellCnt;
			m_iNeedGold																	= 1000 * (int)m_CurSellCnt;
			break;
		case 2:
			pAddExp																		= 10 * (int)m_CurSellCnt;
			m_iNeedGold																	= 10000 * (int)m_CurSellCnt;
			break;
		case 3:
			pAddExp																		= 100 * (int)m_CurSellCnt;
			m_iNeedGold																	= 100000 * (int)m_CurSellCnt;
			break;
		}
		
		m_PriceLabel.text																= string.Format( "{0:N0}", m_iNeedGold );
		m_ExtractCntLabel.text															= string.Format( "{0:F1}", pAddExp );
	}
	
	public void						OpenWindow( RuneTable _RNT )
	{
		m_pRNT																			= _RNT;
		m_EnableChangeSliderValue														= false;
		int	HaveCnt																		= (int)m_pRNT.m_CurCnt;
		int CharmSellMaxCnt																= HaveCnt;
		
		m_RuneExplainSlot.SetData( m_pRNT.m_iIndex );
		
		// A first open or a different rune starts at the full held count. A visible window
		// reopened for the same rune keeps the previous count, which is clamped below.
		if( m_isVisible == false || (int)m_pRNT.m_iIndex != m_iOldMITIndex )
		{
			// 최대 교환량
			CharmSellMaxCnt																= HaveCnt;
			m_CurSellCnt																= CharmSellMaxCnt;
			m_EnableChangeSliderValue													= true;
		}
		
		m_iOldMITIndex																	= (int)m_pRNT.m_iIndex;
		
		if( HaveCnt < CharmSellMaxCnt )
			CharmSellMaxCnt																= HaveCnt;
	
		if( m_CurSellCnt > CharmSellMaxCnt )
		{
			m_CurSellCnt																= CharmSellMaxCnt;
			m_EnableChangeSliderValue													= true;
		}
		
		// 살 것이 없으면 아아악
		if( CharmSellMaxCnt == 0 )
		{
			// No runes are held, so the count is 0, the button is disabled, the price is blank and
			// the slider is hidden.
			m_CurSellCnt																= 0;
			m_Btn.isEnabled																= false;
			m_PriceLabel.text															= string.Empty;
			m_UseItemCntLabel.text														= string.Format( "0" );
			
			m_CntSlider.gameObject.SetActive( false );
		}
		else
		{
			m_Btn.isEnabled																= true;
			
			// With a single rune there is nothing to choose, so the slider stays hidden.
			if( CharmSellMaxCnt >= 2 )
			{
				m_CntSlider.numberOfSteps												= CharmSellMaxCnt;
				m_CntSlider.gameObject.SetActive( true );
			}
			else
			{
				m_CntSlider.gameObject.SetActive( false );
			}

			// Places the handle at the current count divided by the maximum; for example, 3 of 5
			// gives 0.6.
			m_CntSlider.value															= (1.0f/CharmSellMaxCnt)*(int)m_CurSellCnt;
		}
		
		UpdateWindow();
		
		CommonFuctions.ActiveSubBtnState( m_Btn );
		
		m_isVisible																		= true;	
		m_MainPanel.SetActive( true );		
	}
	
	public void		CloseWindow()
	{
		m_isVisible																		= false;		
		m_MainPanel.SetActive( false );		
	}
	
	IEnumerator			REQ_AddPetExp()
	{
		// Polls every 0.1 s until the shared server layer is free, because the layer keeps a
		// single www field that this request replaces.
		while( Main.m_PHPServerLayer.isSending() == true )
		{
			yield return new WaitForSeconds(0.1f);
		}

		WWWForm www_form					= new WWWForm();
		Dictionary<string, string> Packet	= new Dictionary<string, string>();
		Packet.Add( "select",				"addpetexp" );
		Packet.Add( "UserID",				Main.m_UserData.m_UserInfo.m_ID );
		Packet.Add( "RuneIndex",			m_pRNT.m_iIndex.ToString() );
		Packet.Add( "extractcnt",			m_CurSellCnt.ToString() );
		Packet.Add( "runegrade",			m_pRNT.RuneGrade.ToString() );
		// All fields travel encrypted inside one form field named data.
		www_form.AddField( "data", 			AES256.GetEncryptString( Packet ) );
		
		Main.m_PHPServerLayer.www			= new WWW( Main.m_PHPServerLayer.url, www_form );
		Main.m_PHPServerLayer.SentPacket();
		
		// Resumes when the download finishes; ReceivePacket then runs before the reply is parsed.
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" ) { }
	}
	
	/// <summary>
	/// Handles the server reply for this request and returns _Result unchanged. A result of 0 shows
	/// an empty message box, and 2 does nothing.
	/// </summary>
	public string		RES_AddPetExp( string _Result, string _text )
	{
		switch( _Result )
		{
		case	"0":			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, string.Empty );	break;
		case	"2":			/* 동시요청 */																break;
		case	"1":
			// For result 1, the text is a list of records separated by '&', each with fields
			// separated by '`'. Field 1 is the rune index, field 2 the rune count, field 3 the
			// gold and field 4 the total pet experience; field 0 is not read.
			string[] sToken0											= _text.Split('&');
			string[][] sToken1											= new string[ sToken0.Length ][];
			for( int i=0; i<sToken0.Length; ++i )
			{
				sToken1[i]												= sToken0[i].Split('`');
			}
			
			// The final record is skipped, so text ending in '&' leaves no empty record to parse.
			for( int i=0; i<sToken1.Length-1; ++i )
			{
				int	 RuneIndex											= int.Parse( sToken1[i][1] );
				int	 RuneCnt											= int.Parse( sToken1[i][2] );
				long GoldValue											= long.Parse( sToken1[i][3] );
				float SumPetExp											= float.Parse( sToken1[i][4], System.Globalization.CultureInfo.InvariantCulture );
				
				RuneTable LocalRuneValue								= Main.m_GameTableManager.Find_RNT_Table( RuneIndex );
				if(LocalRuneValue != null )
				{
					LocalRuneValue.m_CurCnt								= RuneCnt;
				}

				// The server sends a total, so the gain is the difference from the old value. For
				// example, 12.5 before and 42.5 received shows 30.00.
				float AddExp											= SumPetExp - Main.m_UserData.fPetExp;
				Main.m_UserData.fPetExp									= SumPetExp;
				Main.m_UserData.m_GoldController.SetValue( GoldValue );

				string	Message2										= string.Format( "펫 경험치가 {0:F2} 올랐습니다.", AddExp );
				Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, Message2	 );
				CloseWindow();
				Main.m_PetWindow.OpenWindow();
			}

			break;
		}

		return _Result;
	}
}
