/*
 * Shows the reward screen after a stage. InitGUI, run once, binds the panel, four item slots, the
 * coin label, character stat slots, a summon-stone slot and the button callbacks by UI ID.
 * LinkStateWindow attaches a hero to one stat slot. OpenWindow then applies experience, material
 * drops and summon stones to game state and fills the slots. CloseWindow hides the panel and
 * refreshes the equipment window if it is visible.
 */
using UnityEngine;

public class SotangResultWindow : MonoBehaviour
{
    protected bool	m_InitGUI = false;
	[HideInInspector] public bool m_isVisible;
	protected GameObject m_MainPanel;
	protected UILabel m_ObtainedCoinLabel;
	protected SummonStoneSlot m_DropSummonStoneSlot;
	protected UISprite m_ObtainGoldBG;

	/// <summary>
	/// InitGUI fills only the first four entries; OpenWindow skips any entry that is null.
	/// </summary>
	protected InGameCharStat[] m_InGameCharStatSlots = new InGameCharStat[ 5 ];
	protected ItemSlot[] m_ResultObtainItemSlots = new ItemSlot[ 4 ];

	public void InitGUI()
	{
		if( this.m_InitGUI == true ) return;

		this.m_InitGUI = true;
		this.m_MainPanel = NGUI_IDManager.FindInID< Transform >( 14900 ).gameObject;

		// Item slots and stat slots use consecutive IDs, so index i maps to base ID plus i.
		for( int i = 0; i < 4; i++ ) this.m_ResultObtainItemSlots[ i ] = NGUI_IDManager.FindInID< ItemSlot >( 14920 + i );
		this.m_ObtainedCoinLabel = NGUI_IDManager.FindInID< UILabel >( 14924 );
		for( int i = 0; i < 4; i++ ) this.m_InGameCharStatSlots[ i ] = NGUI_IDManager.FindInID< InGameCharStat >( 14910 + i );

		NGUI_IDManager.SetButtonEvent( 14930, this.gameObject, "ClickRetryBtn" );
		NGUI_IDManager.SetButtonEvent( 14931, this.gameObject, "ClickStageListBtn" );
		NGUI_IDManager.SetButtonEvent( 14932, this.gameObject, "ClickNextStageBtn" );
		NGUI_IDManager.SetButtonEvent( 14936, this.gameObject, "ClickLobbyBtn" );

		this.m_DropSummonStoneSlot = NGUI_IDManager.FindInID< SummonStoneSlot >( 14934 );
		this.m_ObtainGoldBG = NGUI_IDManager.FindInID< UISprite >( 14935 );

		// 결과 종료
		NGUI_IDManager.SetButtonEvent( 14982, this.gameObject, "ExitGame" );
	}
	
	void ExitGame()
	{
		this.CloseWindow();
	}
	
	/// <summary>
	/// Needs InitGUI to have run; the index chooses which filled stat slot shows this hero.
	/// </summary>
	public void LinkStateWindow(Heron _pMasterHeron, int _LinkSkillBtnArrayIndex)
	{
		// 나의 캐릭터 스테이터스
		this.m_InGameCharStatSlots[ _LinkSkillBtnArrayIndex ].Init(_pMasterHeron, InGameCharStatOpenType.ResultWindow);
	}
	/// <summary>
	/// Needs InitGUI and LinkStateWindow to have run first. Drop IDs and counts are parsed by
	/// DotSplit into fixed four-entry arrays, so drop i with count i fills slot i and is added to
	/// the making window's materials. Gold is shown with group separators, for example 12345 as
	/// "12,345".
	/// </summary>
	public void OpenWindow( int _StageIndex, int _Exp, int _Gold,
	                        int _SummonStoneGrade, int _GetSummonStoneCnt, string _DropItemIndex , string _DropCnt )
	{
		this.m_isVisible = true;
		this.m_MainPanel.SetActive(true);

		// 골드표시
		Main.m_LobbyWindowManager.ShowGoldPanel(true);

		//////////////////////////////
		//
		// 보상정보들
		Main.m_CharacterManager.AddExpCurSelectedChars(_Exp);
		Main.m_INNWindowManager.UpdateCharSlot();

		int[] tDrop = new int[ 4 ];
		int[] tCnt = new int[ 4 ];

		Main.m_GameTableManager.DotSplit( ref tDrop, _DropItemIndex );
		Main.m_GameTableManager.DotSplit( ref tCnt, _DropCnt );

		for( int i = 0; i < tDrop.Length; ++i )
		{
			MaterialItemTable tMIT = Main.m_GameTableManager.Find_MIT_Table( tDrop[ i ] );
			this.m_ResultObtainItemSlots[ i ].SetData( tMIT, ItemSlotOpenType.StageResult, tCnt[ i ] );
			Main.m_MakingWindow.AddMaterialItem( tDrop[ i ], tCnt[ i ] );
		}
		Main.m_MaterialItemManager.UpdateTotalMITCnt();

		this.m_ObtainedCoinLabel.text = string.Format( "{0:N0}", _Gold );
		
		// 획득한 경험치
		for( int i = 0; i < 4; ++i )
		{
			if( this.m_InGameCharStatSlots[ i ] != null ) this.m_InGameCharStatSlots[ i ].ShowGetExp( _Exp );
		}

		// 획득한 소환석
		SummonStoneTable SummonTable = Main.m_GameTableManager.Find_SUT_Table(_SummonStoneGrade);
		this.m_DropSummonStoneSlot.SetData(SummonTable, _GetSummonStoneCnt);
		// Built with a fixed 1, so the sprite name is always "new_box_1grade".
		this.m_ObtainGoldBG.spriteName = string.Format("new_box_{0}grade", 1 );

		// 보상으로 일시적으로 능력치변경-_-
		////update ally
		Main.m_DeckWindowManager.UpdateAllySlot();
	}
	
	/// <summary>
	/// The equipment window is reopened only if it was already visible, so its displayed stats pick
	/// up the rewards.
	/// </summary>
	public void CloseWindow()
	{
		this.m_isVisible = false;
		this.m_MainPanel.SetActive(false);
		
		if(Main.m_EquipWindow.m_isVisible == true)
		{
			// 소탕 결과창 나갈때 이퀀창 새로고침
			Main.m_EquipWindow.OpenWindow();
		}
	}
}
