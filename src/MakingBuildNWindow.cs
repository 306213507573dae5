/*
 * Drives three NGUI screens: a crafting list, its quantity popup, and a material inventory with
 * tabs. MakingWindow fills a pooled grid with one slot per mix-table row that matches the chosen
 * category. ClickMakingItemSlot passes a slot to MakingPopUpWindow, which shows the ingredients,
 * works out how many batches the owned materials allow, and maps its slider to a batch count. The
 * craft button sends that count with the chosen recipe. MaterialInvenWindow turns material,
 * weapon, rune and character-card rows into sorted MaterialItemTable entries and fills its own
 * pooled grid. Both list windows need InitGUI before any other call, and both refresh their scroll
 * view 0.1 seconds after each rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain object, not a component, owned by MakingWindow, whose InitGUI calls this InitGUI; m_pMIX
/// and m_MakingCnt hold the recipe and batch count that the craft request and ProcessingItemCnts
/// read.
/// </summary>
public class MakingPopUpWindow
{
	public GameObject		m_MainPanel;
	public bool				m_isVisible;
	public MakingItemSlot	m_MakingItemSlot;
	public UILabel			m_MakingCntLabel;
	public UISlider			m_MakingCntSlider;
	public int				m_MakingCnt;
	/// <summary>
	/// Eight ingredient slots looked up by consecutive IDs; ingredient i of a recipe goes to slot
	/// i.
	/// </summary>
	public ItemSlot[]		m_ResourcesSlot = new ItemSlot[8];
	UILabel					m_MakingItemExplainLabel;
	UIButton				m_MakingBtn;
	public MaterialMixTable m_pMIX;
	GameObject				m_NorExplainObj;
	GameObject				m_PCTExplainObj;
	UILabel					m_PCTExp_ExplainLabel;
	/// <summary>
	/// Four skill icons, filled only for recipes whose result type is 5 or 6.
	/// </summary>
	PrincessSkillIconInDressRoom[] m_PrincessSkillIconInDressRoom = new PrincessSkillIconInDressRoom[4];
	
	
	/// <summary>
	/// Binds widgets by fixed NGUI IDs; the slider's onChange is wired here, so every slider move
	/// recomputes m_MakingCnt through ChangeMakingItemCntSlider.
	/// </summary>
	public void InitGUI()
	{
		m_MainPanel = NGUI_IDManager.FindInID<Transform>( 2710 ).gameObject;		
		
		m_MakingItemSlot		= NGUI_IDManager.FindInID<MakingItemSlot>( 2711 );		
		for ( int iLoop = 0; iLoop < m_ResourcesSlot.Length; iLoop++ )
		{
			m_ResourcesSlot[iLoop]	= NGUI_IDManager.FindInID<ItemSlot>( 2720 + iLoop );			
		}
		m_MakingCntLabel		= NGUI_IDManager.FindInID<UILabel>( 2712 );
		m_MakingCntSlider		= NGUI_IDManager.FindInID<UISlider>( 2713 );		
		m_MakingBtn				= NGUI_IDManager.FindInID<UIButton>( 2714 );
		m_MakingItemExplainLabel = NGUI_IDManager.FindInID<UILabel>( 2716 );

		EventDelegate.Add( m_MakingCntSlider.onChange, ChangeMakingItemCntSlider );

		m_NorExplainObj			= NGUI_IDManager.FindInID<Transform>( 2730 ).gameObject;
		m_PCTExplainObj			= NGUI_IDManager.FindInID<Transform>( 2731 ).gameObject;
		m_PCTExp_ExplainLabel	= NGUI_IDManager.FindInID<UILabel>( 2740 );
		for ( int iLoop = 0; iLoop < m_PrincessSkillIconInDressRoom.Length; iLoop++ )
		{
			m_PrincessSkillIconInDressRoom[iLoop]	= NGUI_IDManager.FindInID<PrincessSkillIconInDressRoom>( 2741 + iLoop );			
		}
	}

	/// <summary>
	/// Gives every slot null data and count -1, so slots past the current recipe's ingredient count
	/// don't keep items from a previous recipe.
	/// </summary>
	void EmptyAllResourceSlot()
	{
		for ( int iLoop = 0; iLoop < m_ResourcesSlot.Length; iLoop++ )
		{
			m_ResourcesSlot[iLoop].SetData( null, ItemSlotOpenType.MakingPopUp, -1 );
		}
	}

	/// <summary>
	/// Returns the most batches the owned materials allow: the minimum over ingredients of owned
	/// divided by needed, truncated. Owning 7 of one ingredient that needs 3 (2 batches) and 10 of
	/// another that needs 2 (5 batches) gives 2. Ingredients with no material table entry are
	/// skipped, so when none resolve, the 99999 start value is returned.
	/// </summary>
	public int CalculateMakingCnt()
	{
		int iMakingCnt = 99999;
		for ( int iLoop = 0; iLoop < m_pMIX.m_NeedItemsIndex.Length; iLoop++ )
		{
			MaterialItemTable pMIT	= Main.m_GameTableManager.Find_MIT_Table( 
				m_pMIX.m_NeedItemsIndex[iLoop] );
			if ( pMIT != null )
			{
				int iMaxMotionCnt = (int)pMIT.m_CurCnt / ( int )m_pMIX.m_NeedItemsCnt[iLoop];
				if ( iMakingCnt > iMaxMotionCnt )
				{
					iMakingCnt = iMaxMotionCnt;
				}
			}
		}
		// Result type 4 caps the count at one batch, while 0 still passes through as 0.
		if ( ( m_pMIX.m_iResultType == 4 ) &&
			( iMakingCnt >= 1 )  )
		{
			return 1;
		}
		return iMakingCnt;
	}	

	public void OpenWindow( MakingItemSlot _CurSelectdMakingSlot )
	{
		// Stored for later reads by the craft button and by ProcessingItemCnts.
		m_pMIX	= _CurSelectdMakingSlot.m_pMIX;
		//중간 아이템 표시.
		m_MakingItemSlot.SetData( m_pMIX );
		m_MakingItemExplainLabel.text = string.Format( "{0}", m_pMIX.m_ItemExplain[Main.m_UserData.m_SelectedLanguageIndex] );	
			
		// Emptied first because the loop below only fills slots for ingredients that resolve to a
		// table.
		EmptyAllResourceSlot();
		//재료 표시.
		for ( int iLoop = 0; iLoop < m_pMIX.m_NeedItemsIndex.Length; iLoop++ )
		{
			MaterialItemTable pMIT	= Main.m_GameTableManager.Find_MIT_Table( 
									m_pMIX.m_NeedItemsIndex[iLoop] );
			if ( pMIT != null )
			{				
				m_ResourcesSlot[iLoop].SetData( pMIT, ItemSlotOpenType.MakingPopUp, m_pMIX.m_NeedItemsCnt[iLoop] );
			}
		}
		int iMakingCnt = CalculateMakingCnt();

		// Zero batches disables the button and hides the slider. Two or more sets the slider's
		// steps to the batch count, so each step is one batch. Exactly one hides the slider. Any
		// nonzero case starts at one batch.
		if ( iMakingCnt == 0 )
		{
			m_MakingCnt				= 0;
			m_MakingBtn.isEnabled	= false;
			m_MakingCntSlider.gameObject.SetActive( false );
		}else
		{
			m_MakingBtn.isEnabled	= true;
			if ( iMakingCnt >= 2 )
			{						
				m_MakingCntSlider.numberOfSteps = iMakingCnt;
				m_MakingCntSlider.gameObject.SetActive( true );
			}else
			{
				m_MakingCntSlider.gameObject.SetActive( false );
			}
			m_MakingCnt		= 1;
		}
		CommonFuctions.ActiveSubBtnState( m_MakingBtn );
		// The slider is reset to its left end, and the label shows the count chosen above.
		m_MakingCntSlider.value	= 0.0f;
		m_MakingCntLabel.text	= string.Format( "{0}", m_MakingCnt );


		//제조 결과 표시 팝업.
		if ( m_pMIX.m_iResultType == 5 ||
			m_pMIX.m_iResultType == 6 )
		{
			// Result types 5 and 6 swap the plain explanation for a panel with explanation text
			// and skill icons.
			m_NorExplainObj.SetActive( false );
			m_PCTExplainObj.SetActive( true );				
			m_PCTExp_ExplainLabel.text	= string.Format( "{0}", m_pMIX.m_ItemExplain[Main.m_UserData.m_SelectedLanguageIndex] );
			for ( int iLoop = 0; iLoop < m_PrincessSkillIconInDressRoom.Length; iLoop++ )
			{
				// Icons past the end of the recipe's skill list, or for entries of -1, are hidden;
				// the rest are filled from the skill table.
				if ( iLoop >= m_pMIX.m_PrincessSkillList.Length )
				{
					m_PrincessSkillIconInDressRoom[iLoop].gameObject.SetActive( false );
				}else
				if ( m_pMIX.m_PrincessSkillList[iLoop] == ( -1 ) )
				{
					m_PrincessSkillIconInDressRoom[iLoop].gameObject.SetActive( false );
				}else
				{
					PrincessSkillTable pTable	= Main.m_GameTableManager.Find_PST_Table( m_pMIX.m_PrincessSkillList[iLoop] );
					if ( pTable != null )
					{
						m_PrincessSkillIconInDressRoom[iLoop].SetData( pTable );
					}
					m_PrincessSkillIconInDressRoom[iLoop].gameObject.SetActive( true );
				}
			}
		}else
		{
			m_NorExplainObj.SetActive( true );
			m_PCTExplainObj.SetActive( false );
		}
		m_isVisible		= true;	
		m_MainPanel.SetActive( true );
	}
	/// <summary>
	/// Turns the slider position into a batch count with value times steps plus 0.999, truncated.
	/// With 5 steps, the snapped values 0, 0.25, 0.5, 0.75 and 1 give 0 (raised to 1), 2, 3, 4 and
	/// 5.
	/// </summary>
	public void ChangeMakingItemCntSlider()
	{
		m_MakingCnt		= ( int )( m_MakingCntSlider.value * m_MakingCntSlider.numberOfSteps + 0.999f );
		if ( 0 == m_MakingCnt )
		{
			m_MakingCnt	= 1;
		}
		m_MakingCntLabel.text	= string.Format( "{0}", m_MakingCnt );
	}
	public void CloseWindow()
	{
		m_isVisible		= false;	
		m_MainPanel.SetActive( false );
	}
}

/// <summary>
/// Component that lists craftable recipes by category, pooling one MakingItemSlot per shown recipe
/// and owning the quantity popup.
/// </summary>
public class MakingWindow : MonoBehaviour
{
	NGUI_MyPanelManager		m_MainPanel;
	public bool					m_isVisible;
	UIPanel					m_UIScrollViewPanel;
	UIScrollView			m_UIScrollView;
	UIGrid					m_Grid;
	GameObject				m_SlotPrefab;	
	MakingItemSlot			m_CurMakingItemSlot;	
	/// <summary>
	/// Pool of every slot created so far; m_isUse marks the ones shown in the current listing.
	/// </summary>
	List<MakingItemSlot>	m_SlotList		= new List<MakingItemSlot>();
	bool					m_InitGUI		= false;
	/// <summary>
	/// Category filter used by UpdateWindow; set by the four sort buttons.
	/// </summary>
	MakingRoomSortingType		m_MakingRoomSortingType;
	public MakingPopUpWindow		m_MakingPopUpWindow		= new MakingPopUpWindow();
	/// <summary>
	/// Countdown to the one-shot scroll view refresh in Update; the huge value keeps it idle until
	/// UpdateWindow sets 0.1 seconds.
	/// </summary>
	float					m_UpdateInvenLefeTime			= 1000000000.0f;

	/// <summary>
	/// Guarded by m_InitGUI, so repeated calls bind the buttons only once. Method names are passed
	/// as strings, so they must match the methods below.
	/// </summary>
	public void  InitGUI()
	{
		if ( m_InitGUI == true )
		{
			return ;
		}
		m_InitGUI			= true;

		m_MainPanel			= NGUI_IDManager.FindInID<NGUI_MyPanelManager>( 2700 );
		NGUI_IDManager.SetButtonEvent(2702, gameObject, "CloseWindow" );

		m_UIScrollView		= NGUI_IDManager.FindInID<UIScrollView>( 2706 );
		// The same ID yields both the scroll view and its panel, which Update adjusts.
		m_UIScrollViewPanel	= NGUI_IDManager.FindInID<UIPanel>( 2706 );
		m_Grid				= NGUI_IDManager.FindInID<UIGrid>( 2707 );
		m_SlotPrefab		= NGUI_IDManager.FindInID<Transform>( 2799 ).gameObject;
		// The template slot is hidden; GetEmptySlot clones it.
		m_SlotPrefab.SetActive( false );
		NGUI_IDManager.SetButtonEvent(2714, gameObject, "ClickMakingBtn" );
		NGUI_IDManager.SetButtonEvent(2715, gameObject, "ClickClosePopUpWindow" );
		NGUI_IDManager.SetButtonEvent(2732, gameObject, "ClickCloseResultPopUpWindow" );

		NGUI_IDManager.SetButtonEvent(2750, gameObject, "ClickSort0" );
		NGUI_IDManager.SetButtonEvent(2751, gameObject, "ClickSort1" );
		NGUI_IDManager.SetButtonEvent(2752, gameObject, "ClickSort2" );
		NGUI_IDManager.SetButtonEvent(2753, gameObject, "ClickSort3" );
		m_MakingPopUpWindow.InitGUI();
	}

	/// <summary>
	/// Each sort button sets the category and rebuilds the list at once.
	/// </summary>
	void ClickSort0()
	{
		m_MakingRoomSortingType	= MakingRoomSortingType.SummonStone;
		UpdateWindow();
	}
	void ClickSort1()
	{
		m_MakingRoomSortingType	= MakingRoomSortingType.PrincessCustom;
		UpdateWindow();
	}
	void ClickSort2()
	{
		m_MakingRoomSortingType	= MakingRoomSortingType.Artifact;
		UpdateWindow();
	}
	void ClickSort3()
	{
		m_MakingRoomSortingType	= MakingRoomSortingType.ETC;
		UpdateWindow();
	}

	void ClickMakingBtn()
	{
		// Sends the popup's current recipe and batch count to the equip window's request
		// coroutine, run on this component.
		StartCoroutine( Main.m_EquipWindow.REQ_MakingItem( m_MakingPopUpWindow.m_pMIX, m_MakingPopUpWindow.m_MakingCnt ) );
	}
	void ClickClosePopUpWindow()
	{		
		m_MakingPopUpWindow.CloseWindow();
	}
	/// <summary>
	/// Adds to the owned count in the material table and reports the gain to the reward text
	/// manager; an unknown index changes nothing, and a negative count lowers the stock.
	/// </summary>
	public void AddMaterialItem( int _ItemIndex, int _AddCnt )
	{
		MaterialItemTable pIMT = Main.m_GameTableManager.Find_MIT_Table( _ItemIndex );
		if ( pIMT != null )
		{
			pIMT.m_CurCnt		+= _AddCnt;

			Main.m_RewardTextManager.AddMITItem( pIMT.m_iIndex, _AddCnt );
		}		
	}
	/// <summary>
	/// Stores the clicked slot and opens the popup for it; a null slot only clears the stored
	/// selection.
	/// </summary>
	public void ClickMakingItemSlot( MakingItemSlot _pSlot )
	{
		m_CurMakingItemSlot	= _pSlot;
		if ( m_CurMakingItemSlot != null )
		{
			//팝업.
			m_MakingPopUpWindow.OpenWindow( m_CurMakingItemSlot );
		}
		
	}	
	
	/// <summary>
	/// The list is rebuilt before the panel is brought in, so the current category and counts show
	/// on opening.
	/// </summary>
	public void OpenWindow()
	{
		UpdateWindow();
		m_MainPanel.BringIn();
		m_isVisible	= true;
	}
	public void CloseWindow()
	{
		m_MainPanel.Dismiss();
		m_isVisible	= false;
	}
	/// <summary>
	/// Hides and frees every used slot without destroying it, so GetEmptySlot can reuse it.
	/// </summary>
	void ClearList()
	{
		for ( int iLoop = 0; iLoop < m_SlotList.Count; iLoop++ )
		{
			if ( m_SlotList[iLoop].m_isUse == true )
			{
				m_SlotList[iLoop].m_isUse	= false;
				m_SlotList[iLoop].gameObject.SetActive( false );
			}
		}
	}
	//비어 있는 슬롯을 찾아 낸다. 
	MakingItemSlot GetEmptySlot()
	{
		//비어있는 슬롯이 있을경우 찾아낸다.
		for ( int iLoop = 0; iLoop < m_SlotList.Count; iLoop++ )
		{
			if ( m_SlotList[iLoop].m_isUse == false )
			{
				m_SlotList[iLoop].m_isUse	= true;
				m_SlotList[iLoop].gameObject.SetActive( true );				
				return m_SlotList[iLoop];
			}			
		}
		//추가 시킨다.
		GameObject pSlotObject		= NGUITools.AddChild( m_Grid.gameObject, 
			m_SlotPrefab ) as GameObject;
		// Each clone loses its own UIPanel, leaving it drawn by the scroll view's panel.
		UIPanel pPanel				= pSlotObject.GetComponent<UIPanel>();
		if ( pPanel )
		{
			Destroy( pPanel );
		}

		// If the clone has no MakingItemSlot, null is returned and nothing is added to the pool.
		MakingItemSlot pSlot		= pSlotObject.GetComponent<MakingItemSlot>();
		if ( pSlot != null )
		{
			pSlot.m_isUse				= true;
			pSlot.gameObject.SetActive( true );
			m_SlotList.Add( pSlot );			
		}
		
		return pSlot;
	}
	/// <summary>
	/// Frees all slots, then takes one slot per non-null recipe that passes the category filter, in
	/// mix-table order, and schedules the scroll refresh.
	/// </summary>
	public void  UpdateWindow()
	{
		ClearList();
		for ( int iLoop = 0; iLoop < Main.m_GameTableManager.m_MIX.Length; iLoop++ )
		{
			MaterialMixTable pMIX	=  Main.m_GameTableManager.m_MIX[iLoop];			
			if ( pMIX == null )
			{
				continue;
			}
			// SummonStone shows result type 2, PrincessCustom type 5, Artifact type 4, and ETC
			// everything else; a category matching no case filters nothing.
			switch( m_MakingRoomSortingType )
			{
			case MakingRoomSortingType.SummonStone:
				if ( pMIX.m_iResultType != 2 )
				{
					continue;//스톤만 제작 가능.
				}
				break;
			case MakingRoomSortingType.PrincessCustom:
				if ( pMIX.m_iResultType != 5 )
				{
					continue;
				}
				break;
			case MakingRoomSortingType.Artifact:
				if ( pMIX.m_iResultType != 4 )
				{
					continue;
				}
				break;
			case MakingRoomSortingType.ETC:
				//위 3개 빼고 모두 표시.
				if ( pMIX.m_iResultType == 2 )
				{
					continue;
				}
				if ( pMIX.m_iResultType == 5 )
				{
					continue;
				}
				if ( pMIX.m_iResultType == 4 )
				{
					continue;
				}
				break;
			}
			

			//보여져야 할것만 보스 준다.

			MakingItemSlot pSlot				= GetEmptySlot();
			if ( pSlot != null )
			{
				pSlot.gameObject.SetActive( true );
				pSlot.SetData( pMIX );								
			}
		}
		// Repositions the grid and starts the 0.1-second timer, so Update adjusts the scroll view
		// after the new layout.
		m_Grid.repositionNow		= true;
		m_UpdateInvenLefeTime		= 0.1f;
	}
	/// <summary>
	/// Fires once when the timer drops below zero, then parks it at the huge value again. It nudges
	/// the panel alpha and the vertical scrollbar, recomputes scrollbars and position, and leaves
	/// the scrollbar value at 0.
	/// </summary>
	void Update()
	{
		m_UpdateInvenLefeTime -=Time.deltaTime;
		if ( m_UpdateInvenLefeTime < 0.0f )
		{
			m_UpdateInvenLefeTime			= 1000000000.0f;
			m_UIScrollViewPanel.alpha		= 0.999f;
			m_UIScrollViewPanel.alpha		= 1.0f;
			if ( m_UIScrollView.verticalScrollBar != null )
			{
				m_UIScrollView.verticalScrollBar.value	= 0.01f;
			}
			
			if ( m_UIScrollView.verticalScrollBar != null )
			{
				m_UIScrollView.verticalScrollBar.value	= 0.0f;
			}
			
			m_UIScrollView.UpdateScrollbars( true );
			m_UIScrollView.UpdatePosition();
			
			if ( m_UIScrollView.verticalScrollBar != null )
			{
				m_UIScrollView.verticalScrollBar.value	= 0.0f;
			}
		}
	}
	/// <summary>
	/// Applies a finished craft to local data. It subtracts needed times batches from each
	/// ingredient, so a need of 3 over 2 batches takes 6, then grants the result. Type 1 adds
	/// batches to the medal controller, type 2 to the summon stone row at m_iResultTypeArryIndex,
	/// and type 3 to the MP potion controller; other types grant nothing here.
	/// </summary>
	void ProcessingItemCnts()
	{		
		//아이템들 갯수 차감한다.
		MaterialMixTable	pTable		= m_MakingPopUpWindow.m_pMIX;
		int					iMakingCnt	= m_MakingPopUpWindow.m_MakingCnt;

		// Nothing changes when no recipe has been selected in the popup.
		if ( pTable == null )
		{
			return ;
		}
		for ( int iLoop = 0; iLoop < pTable.m_NeedItemsIndex.Length; iLoop++ )
		{
			MaterialItemTable pIMT		= Main.m_GameTableManager.Find_MIT_Table( pTable.m_NeedItemsIndex[iLoop] );
			if ( pIMT == null )
			{
				continue;
			}
			pIMT.m_CurCnt	-= pTable.m_NeedItemsCnt[iLoop] * iMakingCnt;
		}		

		switch( pTable.m_iResultType )
		{
		case 1://메달.
			Main.m_UserData.m_MedalController.AddValue( iMakingCnt );
			break;
		case 2://스톤.
			{
				SummonStoneTable	pSummonItem = Main.m_GameTableManager.Find_SUT_Table( pTable.m_iResultTypeArryIndex );
				if ( pSummonItem != null )
				{
					pSummonItem.m_CurCnt	+= iMakingCnt;
				}
			}
			break;
		case 3:
			Main.m_UserData.m_MPPotionItemController.AddValue( iMakingCnt );
			break;
		}
	}
}

/// <summary>
/// Component showing owned items per tab, using the same pooled slots and delayed scroll refresh as
/// MakingWindow.
/// </summary>
public class MaterialInvenWindow : MonoBehaviour
{
	NGUI_MyPanelManager		m_MainPanel;
	public bool					m_isVisible;
	UIPanel					m_UIScrollViewPanel;
	UIScrollView			m_UIScrollView;
	UIGrid					m_Grid;
	GameObject				m_SlotPrefab;	
	List<MaterialInvenSlot>	m_SlotList		= new List<MaterialInvenSlot>();
	bool					m_InitGUI		= false;
	UISlider				m_CapacityGauge;
	UILabel					m_CurCapacityStateLabel;
	/// <summary>
	/// Current tab; each tab button sets it and rebuilds.
	/// </summary>
	MaterialInvenWindowTabType	m_CurMaterialInvenWindowTabType;
	float					m_UpdateInvenLefeTime			= 1000000000.0f;

	public void  InitGUI()
	{
		if ( m_InitGUI == true )
		{
			return ;
		}
		m_InitGUI			= true;

		m_MainPanel			= NGUI_IDManager.FindInID<NGUI_MyPanelManager>( 3300 );
		m_UIScrollView		= NGUI_IDManager.FindInID<UIScrollView>( 3305 );
		m_UIScrollViewPanel	= NGUI_IDManager.FindInID<UIPanel>( 3305 );
		m_Grid				= NGUI_IDManager.FindInID<UIGrid>( 3306 );
		m_SlotPrefab		= NGUI_IDManager.FindInID<Transform>( 3399 ).gameObject;
		m_SlotPrefab.SetActive( false );
		NGUI_IDManager.SetButtonEvent(3302, gameObject, "ClickRefineBtn" );
		NGUI_IDManager.SetButtonEvent(3304, gameObject, "CloseWindow" );
		m_CapacityGauge	= NGUI_IDManager.FindInID<UISlider>( 3307 );
		m_CurCapacityStateLabel	= NGUI_IDManager.FindInID<UILabel>( 3308 );
		NGUI_IDManager.SetButtonEvent(3309, gameObject, "IncreaseCapacityBtn" );
		NGUI_IDManager.SetButtonEvent(3310, gameObject, "ClickTabMIT" );
		NGUI_IDManager.SetButtonEvent(3311, gameObject, "ClickTabItem" );
		NGUI_IDManager.SetButtonEvent(3312, gameObject, "ClickTabWeapon" );
		NGUI_IDManager.SetButtonEvent(3313, gameObject, "ClickTabRune" );
		NGUI_IDManager.SetButtonEvent(3314, gameObject, "ClickTabCharPiece" );
		NGUI_IDManager.SetButtonEvent(3315, gameObject, "ClickTabSeed" );
	}
	void ClickTabMIT()
	{
		m_CurMaterialInvenWindowTabType	= MaterialInvenWindowTabType.MIT;
		UpdateWindow();
	}
	void ClickTabItem()
	{
		m_CurMaterialInvenWindowTabType	= MaterialInvenWindowTabType.ITEM;
		UpdateWindow();
	}
	void ClickTabWeapon()
	{
		m_CurMaterialInvenWindowTabType	= MaterialInvenWindowTabType.WEAPON;
		UpdateWindow();
	}
	void ClickTabRune()
	{
		m_CurMaterialInvenWindowTabType	= MaterialInvenWindowTabType.RUNE;
		UpdateWindow();
	}
	void ClickTabCharPiece()
	{
		m_CurMaterialInvenWindowTabType	= MaterialInvenWindowTabType.CHARPIECE;
		UpdateWindow();
	}
	void ClickTabSeed()
	{
		m_CurMaterialInvenWindowTabType	= MaterialInvenWindowTabType.SEED;
		UpdateWindow();
	}
	void IncreaseCapacityBtn()
	{ }
	/// <summary>
	/// The gauge is total over max as a fraction, so 30 of 120 gives 0.25 and the label "30 / 120".
	/// </summary>
	void UpdateCapacityUI()
	{
		int iTotalCnt	= Main.m_MaterialItemManager.GetTotalMITCnt();
		int	iMaxCount	= Main.m_MaterialItemManager.GetMaxMITCnt();
		m_CapacityGauge.value	= ( float )iTotalCnt / ( float )iMaxCount;
		m_CurCapacityStateLabel.text	= string.Format( "{0} / {1}", iTotalCnt, iMaxCount );
	}
	void ClickRefineBtn()
	{
		// When GetiEmptySpace reports zero or less, the message is queued and the method returns.
		if ( Main.m_MaterialItemManager.GetiEmptySpace() <= 0 )
		{			
			//인벤이 꽉찻음 메시지 표시.
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText( 142 ) );
			return ;
		}
	}

	
	/// <summary>
	/// Asks the PHP server layer for material state, then rebuilds from the current tables.
	/// </summary>
	public void OpenWindow()
	{
		Main.m_PHPServerLayer.GetMITState();
		UpdateWindow();
		m_MainPanel.BringIn();
		m_isVisible	= true;
	}
	public void CloseWindow()
	{
		m_MainPanel.Dismiss();
		m_isVisible	= false;
	}
	void ClearList()
	{
		for ( int iLoop = 0; iLoop < m_SlotList.Count; iLoop++ )
		{
			if ( m_SlotList[iLoop].m_isUse == true )
			{
				m_SlotList[iLoop].m_isUse	= false;
				m_SlotList[iLoop].gameObject.SetActive( false );
			}
		}
	}
	//비어 있는 슬롯을 찾아 낸다. 
	MaterialInvenSlot GetEmptySlot()
	{
		//비어있는 슬롯이 있을경우 찾아낸다.
		for ( int iLoop = 0; iLoop < m_SlotList.Count; iLoop++ )
		{
			if ( m_SlotList[iLoop].m_isUse == false )
			{
				m_SlotList[iLoop].m_isUse	= true;
				m_SlotList[iLoop].gameObject.SetActive( true );				
				return m_SlotList[iLoop];
			}			
		}
		//추가 시킨다.
		GameObject pSlotObject		= NGUITools.AddChild ( m_Grid.gameObject, 
			m_SlotPrefab ) as GameObject;
		UIPanel pPanel				= pSlotObject.GetComponent<UIPanel>();
		if ( pPanel )
		{
			Destroy( pPanel );
		}

		MaterialInvenSlot pSlot		= pSlotObject.GetComponent<MaterialInvenSlot>();
		if ( pSlot != null )
		{
			pSlot.m_isUse				= true;
			pSlot.gameObject.SetActive( true );
			m_SlotList.Add( pSlot );			
		}
		
		return pSlot;
	}
	/// <summary>
	/// Ascending comparer on m_iSortValue for mix tables.
	/// </summary>
	public int ListLevelSort( MaterialMixTable p1, MaterialMixTable p2 )
	{		
		if ( p1.m_iSortValue < p2.m_iSortValue )
		{						
			return -1;							
		}else
		if ( p1.m_iSortValue > p2.m_iSortValue )
		{
			return 1;
		}
		
		return 0;
	}
	/// <summary>
	/// Descending comparer on m_SortPoint, so higher points list first; List.Sort is not stable, so
	/// equal points may appear in any order.
	/// </summary>
	public int ListPointSort( MaterialItemTable p1, MaterialItemTable p2 )
	{
		if ( p1.m_SortPoint < p2.m_SortPoint )
		{						
			return 1;							
		}else
		if ( p1.m_SortPoint > p2.m_SortPoint )
		{
			return -1;
		}		
		return 0;
	}
	/// <summary>
	/// Returns before clearing when the material table is missing, leaving the old listing.
	/// Otherwise the current tab keeps rows with a count above zero, sets m_SortPoint, sorts them
	/// descending and fills slots.
	/// </summary>
	public void  UpdateWindow()
	{
		if ( Main.m_GameTableManager.m_MIT == null )
		{
			return ;
		}
		UpdateCapacityUI();
		ClearList();
		List<MaterialItemTable> CurList		= new List<MaterialItemTable>(); 

		if ( m_CurMaterialInvenWindowTabType == MaterialInvenWindowTabType.MIT )
		{
			//소재(돈,포인트,마력응축 ),획득의 오브,이벤트의 오브,소재.
			for ( int iLoop = 0; iLoop < Main.m_GameTableManager.m_MIT.Length; iLoop++ )
			{
				MaterialItemTable pIMT	=  Main.m_GameTableManager.m_MIT[iLoop];			
				if ( pIMT == null )
				{
					continue;
				}
				if ( pIMT.m_ItemType != 0 )
				{
					continue;
				}
				
				if ( pIMT.m_CurCnt <= 0 )
				{
					continue;
				}
			
				// Writes the sort key onto the shared table row itself; grade alone orders this
				// tab.
				pIMT.m_SortPoint		= pIMT.m_Grade * 100000;
				CurList.Add( pIMT );			
			}
			
			CurList.Sort( ListPointSort );
			
			for ( int iLoop = 0; iLoop < CurList.Count; iLoop++ )
			{
				MaterialItemTable pIMT	=  CurList[iLoop];
				//보여져야 할것만 보스 준다.
				
				MaterialInvenSlot pSlot				= GetEmptySlot();
				if ( pSlot != null )
				{
					pSlot.gameObject.SetActive( true );
					pSlot.SetData( pIMT, MaterialInvenSlotOpenType.Inven );								
				}
			}
		}
		
		if ( m_CurMaterialInvenWindowTabType == MaterialInvenWindowTabType.WEAPON )
		{
			//무기.
			for ( int iLoop = 0; iLoop < Main.m_GameTableManager.m_SWT.Length; iLoop++ )
			{
				SpecialWeaponTable	pSWT	=  Main.m_GameTableManager.m_SWT[iLoop];			
				if ( pSWT == null )
				{
					continue;
				}
				if ( pSWT.m_CurCnt <= 0 )
				{
					continue;
				}
							
				// Each weapon is copied into a new MaterialItemTable for display only, so the
				// weapon rows stay untouched; army type sets the order.
				MaterialItemTable pMIT	= new MaterialItemTable();
				pMIT.m_ItemName			= pSWT.m_Name;
				pMIT.m_CurCnt			= pSWT.m_CurCnt;
				pMIT.m_ItemImageFileName	= pSWT.m_IconFileName;
				pMIT.m_Grade				= pSWT.m_DropGrade;
				pMIT.m_SortPoint			= pSWT.m_ArmyType * 100000;
				CurList.Add( pMIT );			
			}
			
			CurList.Sort( ListPointSort );
			
			for ( int iLoop = 0; iLoop < CurList.Count; iLoop++ )
			{
				MaterialItemTable pIMT	=  CurList[iLoop];
				//보여져야 할것만 보스 준다.
				
				MaterialInvenSlot pSlot				= GetEmptySlot();
				if ( pSlot != null )
				{
					pSlot.gameObject.SetActive( true );
					pSlot.SetData( pIMT, MaterialInvenSlotOpenType.InvenWeapon );								
				}
			}
		}
		
		if ( m_CurMaterialInvenWindowTabType == MaterialInvenWindowTabType.RUNE )
		{
			//룬.
			for ( int iLoop = 0; iLoop < Main.m_GameTableManager.m_RNT.Length; iLoop++ )
			{
				RuneTable	pSWT	=  Main.m_GameTableManager.m_RNT[iLoop];			
				if ( pSWT == null )
				{
					continue;
				}
				if ( pSWT.m_CurCnt <= 0 )
				{
					continue;
				}
				
				MaterialItemTable pMIT		= new MaterialItemTable();
				pMIT.m_ItemName				= pSWT.m_Name;
				pMIT.m_CurCnt				= pSWT.m_CurCnt;
				// The icon name uses effect plus one, so effect 2 gives "rune3". The key is grade
				// times 100000 plus effect times 1000, so grade 3 with effect 2 gives 302000.
				pMIT.m_ItemImageFileName	= string.Format( "rune{0}", pSWT.RuneEffects + 1 );
				pMIT.m_Grade				= pSWT.RuneGrade;
				pMIT.RuneGrade				= pSWT.RuneGrade;
				pMIT.m_SortPoint			= pSWT.RuneGrade * 100000 + pSWT.RuneEffects * 1000;
				CurList.Add( pMIT );			
			}
			
			CurList.Sort( ListPointSort );
			
			for ( int iLoop = 0; iLoop < CurList.Count; iLoop++ )
			{
				MaterialItemTable pIMT	=  CurList[iLoop];
				//보여져야 할것만 보스 준다.
				
				MaterialInvenSlot pSlot				= GetEmptySlot();
				if ( pSlot != null )
				{
					pSlot.gameObject.SetActive( true );
					pSlot.SetData( pIMT, MaterialInvenSlotOpenType.InvenRune );		
					// Rune slots also show a frame sprite chosen by grade.
					pSlot.m_RuneBGSprite.gameObject.SetActive( true );
					pSlot.m_RuneBGSprite.spriteName	= string.Format( "rune_frame{0}", pIMT.RuneGrade );
				}
			}
		}
		
		if ( m_CurMaterialInvenWindowTabType == MaterialInvenWindowTabType.CHARPIECE )
		{
			//리오라.
			//보스, 히어로. 리오라.
			for ( int iLoop = 0; iLoop < Main.m_GameTableManager.m_CHT.Length; iLoop++ )
			{
				CharTable	pSWT	=  Main.m_GameTableManager.m_CHT[iLoop];			
				if ( pSWT == null )
				{
					continue;
				}
				// Rows flagged as monsters and characters with no cards are skipped.
				if ( pSWT.m_isMonster == 1 )
				{
					continue;
				}
				if ( pSWT.m_CharCardCnt <= 0 )
				{
					continue;
				}

				MaterialItemTable pMIT		= new MaterialItemTable();
				pMIT.m_ItemName				= pSWT.m_CharName;
				pMIT.m_CurCnt				= ( CodeStage.AntiCheat.ObscuredTypes.ObscuredInt )pSWT.m_CharCardCnt;
				pMIT.m_ItemImageFileName	= pSWT.m_FaceSpriteName;
				pMIT.m_Grade				= ( int )pSWT.m_DefaultGrade;
				pMIT.m_FaceSpriteName		= pSWT.m_FaceSpriteName;
				// The key orders by grade, then family, then element: grade 2, family 5, element 3
				// gives 20005000003.
				pMIT.m_SortPoint			= ( int )pSWT.m_DefaultGrade * 10000000000;
				pMIT.m_SortPoint			+= pSWT.m_FamilyIndex * 1000000;
				pMIT.m_SortPoint			+= pSWT.m_Elements * 1;
				CurList.Add( pMIT );			
			}
			
			CurList.Sort( ListPointSort );
			
			for ( int iLoop = 0; iLoop < CurList.Count; iLoop++ )
			{
				MaterialItemTable pIMT	=  CurList[iLoop];
				//보여져야 할것만 보스 준다.
				
				MaterialInvenSlot pSlot				= GetEmptySlot();
				if ( pSlot != null )
				{
					pSlot.gameObject.SetActive( true );
					pSlot.SetData( pIMT, MaterialInvenSlotOpenType.InvenChar );		
					pSlot.m_CharImageSprite.gameObject.SetActive( true );
					pSlot.m_CharImageSprite.spriteName	= pIMT.m_FaceSpriteName;
				}
			}
		}
				
		//주무서.
		//획득의 오브-가마솥.
		if ( m_CurMaterialInvenWindowTabType == MaterialInvenWindowTabType.ITEM )
		{
			//소재(돈,포인트,마력응축 ),획득의 오브,이벤트의 오브,소재.
			for ( int iLoop = 0; iLoop < Main.m_GameTableManager.m_MIT.Length; iLoop++ )
			{
				MaterialItemTable pIMT	=  Main.m_GameTableManager.m_MIT[iLoop];			
				if ( pIMT == null )
				{
					continue;
				}
				// Keeps item types 2, 108 and 20 through 24; all others are skipped.
				if ( pIMT.m_ItemType != 2 && 
					pIMT.m_ItemType != 108 &&
					( pIMT.m_ItemType < 20 ||
					pIMT.m_ItemType > 24 ) )
				{
					continue;
				}
				
				if ( pIMT.m_CurCnt <= 0 )
				{
					continue;
				}
			
				pIMT.m_SortPoint		= pIMT.m_Grade * 100000;
				CurList.Add( pIMT );			
			}
			
			CurList.Sort( ListPointSort );
			
			for ( int iLoop = 0; iLoop < CurList.Count; iLoop++ )
			{
				MaterialItemTable pIMT	=  CurList[iLoop];
				//보여져야 할것만 보스 준다.
				
				MaterialInvenSlot pSlot				= GetEmptySlot();
				if ( pSlot != null )
				{
					pSlot.gameObject.SetActive( true );
					pSlot.SetData( pIMT, MaterialInvenSlotOpenType.Inven );								
				}
			}
		}
		if ( m_CurMaterialInvenWindowTabType == MaterialInvenWindowTabType.SEED )
		{
			//소재(돈,포인트,마력응축 ),획득의 오브,이벤트의 오브,소재.
			for ( int iLoop = 0; iLoop < Main.m_GameTableManager.m_MIT.Length; iLoop++ )
			{
				MaterialItemTable pIMT	=  Main.m_GameTableManager.m_MIT[iLoop];			
				if ( pIMT == null )
				{
					continue;
				}
				// The seed tab keeps only item type 1.
				if ( pIMT.m_ItemType != 1 )
				{
					continue;
				}
				
				if ( pIMT.m_CurCnt <= 0 )
				{
					continue;
				}
			
				pIMT.m_SortPoint		= pIMT.m_Grade * 100000;
				CurList.Add( pIMT );			
			}
			
			CurList.Sort( ListPointSort );
			
			for ( int iLoop = 0; iLoop < CurList.Count; iLoop++ )
			{
				MaterialItemTable pIMT	=  CurList[iLoop];
				//보여져야 할것만 보스 준다.
				
				MaterialInvenSlot pSlot				= GetEmptySlot();
				if ( pSlot != null )
				{
					pSlot.gameObject.SetActive( true );
					pSlot.SetData( pIMT, MaterialInvenSlotOpenType.Inven );
				}
			}
		}
		
		// Starts the same delayed scroll refresh as in MakingWindow.
		m_Grid.repositionNow		= true;
		m_UpdateInvenLefeTime		= 0.1f;
	}
	/// <summary>
	/// The same one-shot scroll refresh as MakingWindow.Update, driven by this window's timer.
	/// </summary>
	void Update()
	{
		m_UpdateInvenLefeTime -=Time.deltaTime;
		if ( m_UpdateInvenLefeTime < 0.0f )
		{
			m_UpdateInvenLefeTime			= 1000000000.0f;
			m_UIScrollViewPanel.alpha		= 0.999f;
			m_UIScrollViewPanel.alpha		= 1.0f;
			if ( m_UIScrollView.verticalScrollBar != null )
			{
				m_UIScrollView.verticalScrollBar.value	= 0.01f;
			}
			
			if ( m_UIScrollView.verticalScrollBar != null )
			{
				m_UIScrollView.verticalScrollBar.value	= 0.0f;
			}
			
			m_UIScrollView.UpdateScrollbars( true );
			m_UIScrollView.UpdatePosition();
			
			if ( m_UIScrollView.verticalScrollBar != null )
			{
				m_UIScrollView.verticalScrollBar.value	= 0.0f;
			}
		}
	}	
}
