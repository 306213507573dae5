/*
 * Lists every playable character in a reusable scroll grid as a collection view. UpdateList builds
 * one CharInvenData for each character table row that is not a monster and is open at the user's
 * service step. It sorts them by a packed grade, family and element key, feeds them to the grid
 * and shows collected over total counts. It then arms a short timer, so Update refreshes the
 * scroll panel and scrollbar once about 0.1 seconds later and disarms itself again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharListWindow : MonoBehaviour 
{
	NGUI_MyPanelManager		m_MainPanel;
	
	public bool				m_isVisible;
	
	UILabel						m_CurHeroCntLabel;

	UIPanel						m_UIScrollViewPanel;
	UIReuseScrollView			m_UIScrollView;
	
	UIReuseGrid				m_Grid;
	GameObject				m_SlotPrefab;
	
	List<InnCharListSlot>		m_SlotList = new List<InnCharListSlot>();
	
	public InnCharListSlot m_LastClickCard;
	
	/// <summary>
	/// Starts at a huge value, so Update does nothing until UpdateList sets it to 0.1.
	/// </summary>
	float		m_UpdateInvenLefeTime = 1000000000.0f;
	
	bool	m_InitGUI = false;
	
	public void InitGUI()
	{
		if (m_InitGUI) return;
		else m_InitGUI = true;			
		
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(9100);
		
		m_CurHeroCntLabel = NGUI_IDManager.FindInID<UILabel>(9102);
		
		m_UIScrollView		= NGUI_IDManager.FindInID<UIReuseScrollView>(9104);

		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(9104);

		m_Grid				= NGUI_IDManager.FindInID<UIReuseGrid>(9105);
		m_SlotPrefab			= NGUI_IDManager.FindInID<Transform>(9199).gameObject;
		
		m_SlotPrefab.SetActive(false);		
		
		NGUI_IDManager.SetButtonEvent( 9103, this.gameObject, "CloseWindow" );
		NGUI_IDManager.SetButtonEvent( 9110, this.gameObject, "ClickOpenEqipListWindow" );
	}
	
	public void ClickOpenEqipListWindow()
	{
		Main.m_EquipListWindow.OpenWindow();
	}
	
	public void OpenWindow()
	{
		UpdateWindow();
		
		m_MainPanel.BringIn();
		
		m_isVisible = true;
		
		Main.m_OptionWindow.ShowTutorialTalk(TutorialType.COLLECTION, false );
	}
	
	public void CloseWindow()
	{
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}
	
	void ClearList()
	{
		// Besides clearing the grid items, this deactivates the existing cells, skipping null cell
		// objects.
		m_Grid.ClearItem(false);
		
		if (m_Grid.m_cellList != null)
		{	
			for(int i=0; i<m_Grid.m_cellList.Length; i++)
			{
				if(m_Grid.m_cellList[i].gameObject!=null)
					m_Grid.m_cellList[i].gameObject.SetActive(false);
			}
		}	
	}	
	
	InnCharListSlot GetEmptySlot()
	{
		// Reuses the first slot not in use before creating a new one.
		for(int i=0 ; i<m_SlotList.Count ; i++)
		{
			if( m_SlotList[i].m_isUse == false )
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive(true);
				return m_SlotList[i];
			}
		}
		
		GameObject		newObject;
		// New slots are cloned from the hidden prefab under the grid, and the clone loses any
		// UIPanel it carries.
		newObject = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
		
		UIPanel newPanel = newObject.GetComponent<UIPanel>();
		if( newPanel )
		{			
			Destroy(newPanel);
		}		
		
		// If the clone has no InnCharListSlot, null is returned and the slot list is unchanged.
		InnCharListSlot returnSlot = newObject.GetComponent<InnCharListSlot>();
		if( returnSlot != null )
		{
			returnSlot.m_isUse = true;
			returnSlot.gameObject.SetActive(true);
			m_SlotList.Add(returnSlot);
		}
		
		return returnSlot;
	}
	
	// CharInvenListSolt 정렬 함수
	public int ListSort(CharInvenData p1, CharInvenData p2)
	{
		// Sorts ascending by m_SortPoint, so lower grades come first, then lower family, then
		// lower element.
		if(p1.m_SortPoint > p2.m_SortPoint){
			return 1;
		}else if(p1.m_SortPoint < p2.m_SortPoint)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}
	
	public void UpdateList()
	{
		ClearList();

		int CollectionCnt = 0;
		int CharacterMaxCNT = 0;

		List<CharInvenData> SortData = new List<CharInvenData>();
		for (int i=0; i < Main.m_GameTableManager.m_CHT.Length; i++)
		{
			CharTable _CHT = Main.m_GameTableManager.m_CHT[i];

			// 몬스터 아니고(개발자용)
			if( _CHT == null )
				continue;
			
			if( _CHT.m_isMonster == 1 )
				continue;
			
			// Only rows with m_isMonster equal to 0 pass.
			if( _CHT.m_isMonster != 0 )
				continue;
			
			if( Main.m_UserData.m_CharServiceOpenStep < _CHT.m_OpenGrade )
				continue;			
			
			CharInvenData _InvenData = new CharInvenData();
			
			_InvenData.m_CharIndex		= _CHT.m_Index;
			_InvenData.m_CurExp			= 0;
			_InvenData.m_CurGrade		= _CHT.m_DefaultGrade;
			_InvenData.m_UniqueIndex	= -1;
			_InvenData.pCHT				= _CHT;
			// Packs the keys into one number. For example, grade 3, family 12 and element 2 give
			// 30,000,000,000 + 12,000,000 + 2 = 30,012,000,002. The literal is a long, so the
			// grade product does not wrap as int, and the order holds while family stays below
			// 10,000 and element below 1,000,000.
			_InvenData.m_SortPoint		= ((int)_CHT.m_DefaultGrade) * 10000000000;
			_InvenData.m_SortPoint		+= ((int)_CHT.m_FamilyIndex) * 1000000;
			_InvenData.m_SortPoint		+= ((int)_CHT.m_Elements) * 1;
			
			if(_InvenData.pCHT.m_InAlbum > 0)
				CollectionCnt++;
			
			CharacterMaxCNT++;
		
			SortData.Add(_InvenData);
				
		}
		
		SortData.Sort(ListSort);

		ClearList();
		
		for(int i=0; i<SortData.Count; i++)
		{
			CharInvenData pData = SortData[i];

			if( pData == null )
				continue;
			
			ItemCellData pItemCellData = new ItemCellData();
			// Each cell's index is the grid's MaxCellData before the add.
			pItemCellData.m_Index								= m_Grid.MaxCellData;
			pItemCellData.m_InnCharListSlotOpenType			= InnCharListSlotOpenType.Collection;
			pItemCellData.m_pCharInvenData						= pData;
			m_Grid.AddItem(pItemCellData, false);
		}
		
		m_Grid.UpdateAllCellData();
		
		m_CurHeroCntLabel.text		= string.Format("{0} / {1}", CollectionCnt, CharacterMaxCNT);
		
		m_UpdateInvenLefeTime = 0.1f;
	}	
	
	void UpdateWindow()
	{
		UpdateList();
	}
	
	void Update()
	{
		m_UpdateInvenLefeTime -= Time.deltaTime;
		if( m_UpdateInvenLefeTime < 0.0f)
		{
			// Disarms the timer so this block runs once per UpdateList.
			m_UpdateInvenLefeTime = 1000000000.0f;
			
			// Sets the alpha and the scrollbar to a different value and back within the same
			// frame, ending at alpha 1.0 and scrollbar value 0.
			m_UIScrollViewPanel.alpha	= 0.999f;
			m_UIScrollViewPanel.alpha	= 1.0f;
			
			if (m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.01f;
			
			if (m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.00f;
			
			m_UIScrollView.UpdateScrollbars(true);
			if (m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.00f;
		}
	}
	
}
