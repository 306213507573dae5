/*
 * Shows one pooled slot for each non-null entry of the pet table in a scrolling grid. UpdateWindow
 * hides all slots and refills them through GetEmptySlot, which reuses hidden slots before cloning
 * the prefab. It then arms a 0.1 s timer, after which Update forces the panel and scroll view to
 * refresh and scrolls to the top. The class also loads per-entry counts into the special weapon
 * table from a comma-separated string.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class PetListWindow : MonoBehaviour
{
	NGUI_MyPanelManager 		m_MainPanel;
	
	public bool					m_isVisible						= false;
	
	UIPanel						m_UIScrollViewPanel;
	UIScrollView				m_UIScrollView;
	
	UIGrid						m_Grid;
	GameObject					m_SlotPrefab;
	
	bool						m_InitGUI						= false;
	
	List<PetListSlot>			m_SlotList						= new List<PetListSlot>();
	
	/// <summary>
	/// Seconds until the deferred refresh in Update. The huge default keeps the refresh from firing
	/// until UpdateWindow sets a short delay.
	/// </summary>
	float						m_UpdateInvenLefeTime			= 1000000000.0f;
	
	UILabel						m_MaxFriendCntLabel;
	
	public void		InitGUI()
	{
		if( m_InitGUI == true )	return;
		m_InitGUI	= true;
		
		m_MainPanel					= NGUI_IDManager.FindInID< NGUI_MyPanelManager >( 2600 );
		m_UIScrollView				= NGUI_IDManager.FindInID< UIScrollView >( 2605 );
		m_UIScrollViewPanel			= NGUI_IDManager.FindInID< UIPanel >( 2605 );
		
		m_Grid						= NGUI_IDManager.FindInID< UIGrid >( 2606 );
		m_SlotPrefab				= NGUI_IDManager.FindInID< Transform >( 2699 ).gameObject;
		// The prefab stays hidden and serves only as the template for cloned slots.
		m_SlotPrefab.SetActive( false );
		
		NGUI_IDManager.SetButtonEvent( 2604, gameObject, "CloseWindow" );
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
	/// Hides used slots and marks them free without destroying them, so GetEmptySlot can reuse
	/// them.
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
	
	PetListSlot	GetEmptySlot()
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
		
		// A UIPanel on the clone is destroyed, so the clone has no panel of its own inside the
		// scroll view.
		if( (bool)CreateSlotPanel )
			DestroyObject(CreateSlotPanel);
		
		PetListSlot ReturnSlot				= CreateSlot.GetComponent< PetListSlot >();
		// A clone without a PetListSlot is returned as null and is never pooled; UpdateWindow then
		// skips it.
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
		
		for( int i=0; i<Main.m_GameTableManager.m_PET.Length; ++i )
		{
			PetTable pPT								= Main.m_GameTableManager.m_PET[i];
			if( pPT == null )	continue;
			
			PetListSlot CreateSlot						= GetEmptySlot();
			if( CreateSlot != null )
			{
				CreateSlot.gameObject.SetActive( true );
				CreateSlot.SetData( pPT );
			}
		}
		
		m_Grid.repositionNow															= true;
		m_UpdateInvenLefeTime															= 0.1f;	// 0.1초 뒤에 퍼널을 리포지션 해줘야 한다.
	}
	
	void	Update()
	{
		// 인벤토리 패널 갱신을 위해 0.1초 기다린다
		m_UpdateInvenLefeTime															-= Time.deltaTime;
		if( m_UpdateInvenLefeTime < 0.0f )
		{
			// Resets to the sentinel, so the refresh runs once per UpdateWindow call.
			m_UpdateInvenLefeTime														= 1000000000.0f;
			
			// Assigning a different value first turns the final assignment into an actual change,
			// so the panel and scrollbar refresh with the new slot layout.
			m_UIScrollViewPanel.alpha													= 0.999f;
			m_UIScrollViewPanel.alpha													= 1.0f;
			
			if( m_UIScrollView.verticalScrollBar != null )					m_UIScrollView.verticalScrollBar.value = 0.01f;
			if( m_UIScrollView.verticalScrollBar != null )					m_UIScrollView.verticalScrollBar.value = 0.0f;
			
			m_UIScrollView.UpdateScrollbars(true);
			m_UIScrollView.UpdatePosition();
			
			if( m_UIScrollView.verticalScrollBar != null )					m_UIScrollView.verticalScrollBar.value = 0.0f;
		}
	}
	
	public void		LoadPetExpStateString( string _ServerStatString )
	{
		// Entries map by position to m_SWT. For example, "5,,3" sets indices 0 and 2 and leaves
		// index 1 unchanged, along with any index past the end of the string.
		if( _ServerStatString == string.Empty )	return;
		
		string[] strop			= _ServerStatString.Split(',');
		for( int i=0; i<Main.m_GameTableManager.m_SWT.Length; ++i )
		{
			SpecialWeaponTable pSWT	= Main.m_GameTableManager.m_SWT[i];
			if( i < strop.Length && strop[i] != string.Empty )
				pSWT.m_CurCnt		= int.Parse( strop[i] );
		}
	}
}
