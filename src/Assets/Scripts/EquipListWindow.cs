/*
 * Lists every mix-table entry in an album grid, ordered by armor position and then array index,
 * and shows how many of them are owned against the total. UpdateList fills the reusable grid with
 * cell data and arms a short timer. Update uses that timer to refresh the scroll panel and reset
 * the scrollbar to the top one time after the list is rebuilt.
 */
using UnityEngine;

using System.Collections.Generic;

public class EquipListWindow : MonoBehaviour
{
	NGUI_MyPanelManager m_MainPanel = null;
	public bool m_isVisible = false;

	UILabel m_CurEquipCntLabel = null;

	UIPanel				m_UIScrollViewPanel = null;
	UIReuseScrollView	m_UIScrollView = null;
	UIReuseGrid			m_Grid = null;

	GameObject	m_SlotPrefab = null;

	/// <summary>
	/// Guards InitGUI so widgets are looked up and the close button is bound only once.
	/// </summary>
	bool m_InitGUI = false;
	
	
	List<EquipAlbumSlot> m_SlotList = new List<EquipAlbumSlot>();	


	public void InitGUI()
	{
		if( this.m_InitGUI)
			return;

		m_InitGUI = true;


		this.m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager> (9900);

		this.m_CurEquipCntLabel = NGUI_IDManager.FindInID<UILabel> (9902);

		this.m_UIScrollView = NGUI_IDManager.FindInID<UIReuseScrollView> (9904);
		this.m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel> (9904);
		this.m_Grid = NGUI_IDManager.FindInID<UIReuseGrid> (9905);

		// The slot prefab is kept inactive and serves only as a template for GetEmptySlot.
		m_SlotPrefab = NGUI_IDManager.FindInID<Transform> (9999).gameObject;
		m_SlotPrefab.SetActive( false);

		NGUI_IDManager.SetButtonEvent(9903, this.gameObject, "CloseWindow");
	}

	public void OpenWindow()
	{
		UpdateWindow();
		this.m_MainPanel.BringIn();
		this.m_isVisible = true;
	}
	public void CloseWindow()
	{
		Main.m_EquipAlbumInfoWindow.CloseWindow();
		this.m_MainPanel.Dismiss();
		this.m_isVisible = false;
	}

	/// <summary>
	/// Clears the grid's data and also deactivates any cell objects it still holds.
	/// </summary>
	void ClearList()
	{				
		m_Grid.ClearItem(false);
		if( m_Grid.m_cellList != null)
		{
			for( int i = 0; i < m_Grid.m_cellList.Length; i ++)
			{
				if( m_Grid.m_cellList[i].gameObject != null)
				m_Grid.m_cellList[i].gameObject.SetActive( false);
			}
		}
	}
	/// <summary>
	/// Reuses the first slot not marked in use. Otherwise it instantiates a new one from the prefab
	/// under the grid, removes its own UIPanel, and adds it to the pool.
	/// </summary>
	EquipAlbumSlot GetEmptySlot()
	{
		for( int i = 0; i < m_SlotList.Count; i ++)
		{
			if( !m_SlotList[i].m_isUse)
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive( true);
				return m_SlotList[i];
			}
		}
		
		GameObject pNewObj = NGUITools.AddChild( m_Grid.gameObject, m_SlotPrefab);

		UIPanel pPanel = pNewObj.GetComponent<UIPanel>();
		if( pPanel)			
			Destroy(pPanel);
		
		EquipAlbumSlot pNewSlot = pNewObj.GetComponent<EquipAlbumSlot>();		
		if( pNewSlot != null)
		{
			pNewSlot.m_isUse = true;
			pNewSlot.gameObject.SetActive( true);
			m_SlotList.Add( pNewSlot);
		}
		return pNewSlot;
	}

	/// <summary>
	/// A huge value means the timer is idle; UpdateList sets it to 0.1 to start it.
	/// </summary>
	float m_UpdateInvenLefeTime = 1000000000.0f;

	/// <summary>
	/// Ascending comparer on m_iSortValue, used by List.Sort.
	/// </summary>
	public int ListLevelSort(MaterialMixTable p1, MaterialMixTable p2)
	{							
		if( p1.m_iSortValue < p2.m_iSortValue)
			return -1;
		if( p1.m_iSortValue > p2.m_iSortValue)
			return 1;
		return 0;	
	}

	public void UpdateList()
	{
		ClearList();

		int iCurEquipCnt = 0;
		int iTotalEquipCnt = 0;

		List<MaterialMixTable> pSortTable = new List<MaterialMixTable>();

		for( int i = 0; i < Main.m_GameTableManager.m_MIX.Length; i ++)
		{
			MaterialMixTable pMixItem = Main.m_GameTableManager.m_MIX[i];
			
			if( pMixItem == null)
				continue;

			// Armor position outweighs array index, so position 2 with index 7 gives 200700 and
			// sorts after every entry with position 1.
			pMixItem.m_iSortValue = pMixItem.m_Armor_Pos * 100000 + pMixItem.m_ArrayIndex * 100;
	
			pSortTable.Add( pMixItem);			
		}

		pSortTable.Sort( ListLevelSort);




		for( int i = 0; i < pSortTable.Count; i ++)
		{
			MaterialMixTable pMixItem = pSortTable[i];
			if( pMixItem == null)
				continue;

			ItemCellData pCellData = new ItemCellData();
			
			pCellData.m_Index = this.m_Grid.MaxCellData;
			pCellData.m_EqipSlotOpenType = EqipSlotOpenType.EquipAlbum;
			
			
			pCellData.m_pMaterialMixTable = pMixItem;
			m_Grid.AddItem( pCellData, false);

			// Only the first m_isHave flag counts toward the owned total.
			if( pMixItem.m_isHave[0])
				iCurEquipCnt ++;
			iTotalEquipCnt ++;
		}

		m_Grid.UpdateAllCellData();


		this.m_CurEquipCntLabel.text = string.Format( "{0} / {1}", iCurEquipCnt, iTotalEquipCnt);

		m_UpdateInvenLefeTime = 0.1f;
	}

	void UpdateWindow()
	{
		UpdateList();
	}

	/// <summary>
	/// Counts the timer down and, once it expires, resets it to idle. It then changes the panel
	/// alpha away and back, and sets the scrollbar to 0.01 and then 0 so a real change happens,
	/// leaving the list scrolled to the top.
	/// </summary>
	void Update()
	{

		m_UpdateInvenLefeTime -= Time.deltaTime;
		if( m_UpdateInvenLefeTime < 0.0f)
		{
			m_UpdateInvenLefeTime = 1000000000.0f;

			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1.0f;

			if( m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.01f;
			if( m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0;

			m_UIScrollView.UpdateScrollbars( true);


			if( m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0;
		}
	}
}
