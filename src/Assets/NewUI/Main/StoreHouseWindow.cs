/*
 * Shows a scrollable, filterable and sortable list of characters from the character manager's
 * inventory, with an info card for the chosen one. InitGUI looks up widgets by numeric ID and
 * binds button callbacks once. Each button handler changes the sort key, the sort direction or the
 * army filter, then calls UpdateCharList, which rebuilds the list into pooled slots. After the
 * first rebuild, Update runs a one-time scroll reset a tenth of a second later.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreHouseWindow : MonoBehaviour {
	/// <summary>
	/// Guards InitGUI so the ID lookups and event binding happen only once.
	/// </summary>
	private bool m_InitGUI;
	
	private NGUI_MyPanelManager m_MainPanel;
	
	public bool m_isVisible;

	private UIPanel m_UIScrollViewPanel;
	private UIScrollView m_UIScrollView;
	private UIGrid m_Grid;

	private GameObject m_SlotPrefab;
	public CharCardInfoSlot m_CharCardInfoSlot;

	private INNWindowManagerSortingType m_CurSortType;
	private INNWindowManagerFilterType m_CurFilterType;

	/// <summary>
	/// -1 means no character is selected; OpenWindow resets it to this value.
	/// </summary>
	public int m_CurSelectedCharUniqueIndex = -1;

	private List<InnCharListSlot> m_SlotList = new List<InnCharListSlot>();

	public bool m_isChangeData;

	/// <summary>
	/// When true, the next UpdateCharList clicks the first slot it fills and then clears the flag.
	/// If no slot is filled, the flag stays true.
	/// </summary>
	public bool m_ClickSortBtn;

	/// <summary>
	/// Countdown for Update's scroll reset. The huge value keeps it from firing until
	/// UpdateCharList sets it to 0.1 seconds.
	/// </summary>
	private float m_UpdateInvenLefeTime = 1000000000.0f;
	/// <summary>
	/// True makes both comparers put larger values first. False reverses ListLevelSort and the
	/// grade part of ListGradeSort.
	/// </summary>
	private bool m_UpSort = true;
	private bool m_FirstScroll = true;

	void Start () {
	
	}

	public void InitGUI(){
		if (m_InitGUI) return;
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(11300);
		NGUI_IDManager.SetButtonEvent (11302, this.gameObject, "CloseWindow");

		m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(11305);
		
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(11305);
		
		m_Grid = NGUI_IDManager.FindInID<UIGrid>(11306);

		// The prefab stays inactive; GetEmptySlot clones it and activates the copies.
		m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(11399).gameObject;
		m_SlotPrefab.SetActive(false);
		
		NGUI_IDManager.SetButtonEvent (11307, this.gameObject, "ClickSortLevel");
		NGUI_IDManager.SetButtonEvent (11308, this.gameObject, "ClickSortGrade");
		
		NGUI_IDManager.SetButtonEvent (11320, this.gameObject, "ClickSortAll");
		NGUI_IDManager.SetButtonEvent (11321, this.gameObject, "ClickSortKnight");
		NGUI_IDManager.SetButtonEvent (11322, this.gameObject, "ClickSortArcher");
		NGUI_IDManager.SetButtonEvent (11323, this.gameObject, "ClickSortMagician");
		NGUI_IDManager.SetButtonEvent (11324, this.gameObject, "ClickSortHealer");
		
		NGUI_IDManager.SetButtonEvent (11326, this.gameObject, "ClickSellHero");
		
		NGUI_IDManager.SetButtonEvent (11327, this.gameObject, "ClickSortUp");
		NGUI_IDManager.SetButtonEvent (11328, this.gameObject, "ClickSortDown");
		
		NGUI_IDManager.SetButtonEvent (11329, this.gameObject, "ClickAddInvenSlot");

		m_CharCardInfoSlot = NGUI_IDManager.FindInID<CharCardInfoSlot> (11309);
	}
	
	private void ClickSortUp(){
		m_UpSort = true;
		m_ClickSortBtn = true;
		UpdateCharList();
	}
	
	private void ClickSortDown(){
		m_UpSort = false;
		m_ClickSortBtn = true;
		UpdateCharList();
	}
	
	private void ClickSortLevel(){
		m_CurSortType = INNWindowManagerSortingType.Level;
		m_ClickSortBtn = true;
		UpdateCharList();
	}
	
	private void ClickSortGrade(){
		m_CurSortType = INNWindowManagerSortingType.Grade;
		m_ClickSortBtn = true;
		UpdateCharList();
	}
	
	private void ClickSortAll(){
		m_CurFilterType = INNWindowManagerFilterType.All;
		
		m_ClickSortBtn = true;
		
		UpdateCharList();
	}
	
	private void ClickSortKnight(){
		m_CurFilterType = INNWindowManagerFilterType.Knight;
		
		m_ClickSortBtn = true;

		UpdateCharList();
	}
	
	private void ClickSortArcher(){
		m_CurFilterType = INNWindowManagerFilterType.Archer;
		
		m_ClickSortBtn = true;

		UpdateCharList();
	}
	
	private void ClickSortMagician(){
		m_CurFilterType = INNWindowManagerFilterType.Magician;
		
		m_ClickSortBtn = true;

		UpdateCharList();
	}
	
	private void ClickSortHealer(){
		m_CurFilterType = INNWindowManagerFilterType.Healer;
		
		m_ClickSortBtn = true;

		UpdateCharList();
	}

	/// <summary>
	/// Last data shown on the card, so the parameterless UpdateCharInfo can apply it again.
	/// </summary>
	CharInvenData m_pCharInfoCharInvenData = null;
	public void UpdateCharInfo(){
		m_CharCardInfoSlot.SetData (m_pCharInfoCharInvenData);
	}

	public void UpdateCharInfo(CharInvenData _pCharInvenData){
		m_pCharInfoCharInvenData = _pCharInvenData;
		m_CharCardInfoSlot.SetData (_pCharInvenData);
	}

	public void UnFocusAllSlot(){
		for(int i=0; i<m_SlotList.Count; i++){
			if(m_SlotList[i].m_isUse){
				m_SlotList[i].m_FocusObj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Setting m_ClickSortBtn before UpdateCharList makes the rebuilt list click its first slot,
	/// after the card has been cleared with null.
	/// </summary>
	public void OpenWindow(){
		m_ClickSortBtn = true;
		
		m_CurSelectedCharUniqueIndex = -1;

		UpdateCharInfo (null);

		UnFocusAllSlot ();

		UpdateCharList ();

		m_MainPanel.BringIn();
		m_isVisible = true;

		Main.m_OptionWindow.ShowTutorialTalk(TutorialType.STOREHOUSE, false);
	}
	
	public void CloseWindow(){
		m_CharCardInfoSlot.CloseWindow ();

		// Saves the option window's auto toggle string under the name "AutoToggle" and refreshes
		// the INN window's list before the panel is dismissed.
		Main.m_FileIO.writeStringToFile(Main.m_OptionWindow.GetAutoToggleString (), "AutoToggle");
		
		Main.m_INNWindowManager.UpdateCharList ();

		m_MainPanel.Dismiss();
		m_isVisible = false;
	}

	/// <summary>
	/// Deactivates used slots but keeps them in m_SlotList so GetEmptySlot can reuse them.
	/// </summary>
	private void ClearList(){
		for(int i=0; i<m_SlotList.Count; i++){
			if(m_SlotList[i].m_isUse){
				m_SlotList[i].m_isUse = false;
				m_SlotList[i].gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Returns the first unused pooled slot, or else clones the prefab under the grid. Returns null
	/// if the clone has no InnCharListSlot, and in that case the clone is not added to the pool.
	/// </summary>
	private InnCharListSlot GetEmptySlot(){
		for(int i=0; i<m_SlotList.Count; i++){
			if(m_SlotList[i].m_isUse == false){
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive (true);
				return m_SlotList[i];
			}
		}
		
		GameObject Slot = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);

		UIPanel uipan = Slot.GetComponent<UIPanel>();
		
		// Removes any UIPanel the new copy carried over from the prefab.
		if(uipan){
			Destroy(uipan);
		}
		
		InnCharListSlot csb =  Slot.GetComponent<InnCharListSlot>();
		
		if(csb != null){
			csb.m_isUse = true;
			csb.gameObject.SetActive(true);
			csb.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0f);

			csb.SetOpenType(InnCharListSlotOpenType.StoreHouse);
			m_SlotList.Add(csb);
		}
		
		return csb;
	}

	/// <summary>
	/// Orders by m_CurExp plus m_CurGrade. With m_UpSort true the larger sum comes first: sums of 5
	/// for p1 and 8 for p2 return 1, which places p1 after p2.
	/// </summary>
	public int ListLevelSort(CharInvenData p1, CharInvenData p2)
	{
		if (m_UpSort) {
			if (p1.m_CurExp + p1.m_CurGrade < p2.m_CurExp + p2.m_CurGrade) {
				return 1;
			} else if (p1.m_CurExp + p1.m_CurGrade > p2.m_CurExp + p2.m_CurGrade) {
				return -1;
			}
		} else {
			if (p1.m_CurExp + p1.m_CurGrade < p2.m_CurExp + p2.m_CurGrade) {
				return -1;
			} else if (p1.m_CurExp + p1.m_CurGrade > p2.m_CurExp + p2.m_CurGrade) {
				return 1;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Grade adds ±100 and exp only ±1, so grade decides the order and exp only breaks ties. With
	/// m_UpSort true, p1 at grade 3 and exp 10 against p2 at grade 5 and exp 2 gives -1 + 100 = 99,
	/// so p1 sorts after p2. The exp part puts higher exp first in both directions.
	/// </summary>
	public int ListGradeSort(CharInvenData p1, CharInvenData p2)
	{
		int nRtnVal = 0;

		if (m_UpSort) {
			if (p1.m_CurExp < p2.m_CurExp) {
				nRtnVal += 1; 
			} else if (p1.m_CurExp > p2.m_CurExp) {
				nRtnVal += -1; 
			}
		} else {
			if (p1.m_CurExp < p2.m_CurExp) {
				nRtnVal += 1; 
			} else if (p1.m_CurExp > p2.m_CurExp) {
				nRtnVal += -1; 
			}
		}
		
		if (m_UpSort) {
			if (p1.m_CurGrade < p2.m_CurGrade) {
				nRtnVal += 100; 
			} else if (p1.m_CurGrade > p2.m_CurGrade) {
				nRtnVal += -100; 
			}
		} else {
			if (p1.m_CurGrade < p2.m_CurGrade) {
				nRtnVal += -100; 
			} else if (p1.m_CurGrade > p2.m_CurGrade) {
				nRtnVal += 100; 
			}
		}

		return nRtnVal;
	}
	
	public void UpdateCharList(){
		Main.m_LobbyWindowManager.UpdateHeroCntLabel ();

		ClearList ();
		
		List<CharInvenData> pCharList = new List<CharInvenData>();

		for (int i=0; i<Main.m_CharacterManager.m_CharInven.Count; i++) {
			CharInvenData pCharInvenData = Main.m_CharacterManager.m_CharInven[i];

			// Only entries whose m_isLock casts to 2 are listed.
			if((int)pCharInvenData.m_isLock != 2){
				continue;
			}

			// Each filter keeps one m_ArmyType: 0 for Knight, 1 for Archer, 2 for Magician and 3
			// for Healer. All keeps every entry.
			switch(m_CurFilterType){
			case INNWindowManagerFilterType.All:
				
				break;
			case INNWindowManagerFilterType.Knight:
				if(pCharInvenData.pCHT.m_ArmyType != 0) continue;
				break;
			case INNWindowManagerFilterType.Archer:
				if(pCharInvenData.pCHT.m_ArmyType != 1) continue;
				break;
			case INNWindowManagerFilterType.Magician:
				if(pCharInvenData.pCHT.m_ArmyType != 2) continue;
				break;
			case INNWindowManagerFilterType.Healer:
				if(pCharInvenData.pCHT.m_ArmyType != 3) continue;
				break;
			}
			
			pCharList.Add(pCharInvenData);
		}
		
		switch(m_CurSortType){
		case INNWindowManagerSortingType.Level:
			pCharList.Sort(ListLevelSort);
			break;
		case INNWindowManagerSortingType.Grade:
			pCharList.Sort(ListGradeSort);
			break;
		}
		
		for (int i=0; i<pCharList.Count; i++){
			CharInvenData pCharInvenData = pCharList[i];
			
			InnCharListSlot pSlot = GetEmptySlot();
			
			if(pSlot != null){
				pSlot.gameObject.SetActive (true);
				pSlot.SetData(pCharInvenData);
				// Only the first filled slot is clicked, because the flag is cleared here.
				if(m_ClickSortBtn){
					m_ClickSortBtn = false;
					pSlot.ClickChar();
				}
			}
		}

		m_Grid.repositionNow = true;

		if(m_FirstScroll){
			m_FirstScroll = false;
			m_UpdateInvenLefeTime = 0.1f;
		}
	}
	
	/// <summary>
	/// Fires once per scheduled countdown. It resets the timer to the huge value, then sets the
	/// panel alpha and the vertical scroll bar and updates the scroll view, leaving the bar at 0.
	/// </summary>
	void Update(){
		m_UpdateInvenLefeTime -= Time.deltaTime;
		if(m_UpdateInvenLefeTime < 0.0f){
			m_UpdateInvenLefeTime = 1000000000.0f;

			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1.0f;

			// Moving the bar to 0.01 before 0 makes the value change even when it was already 0.
			if(m_UIScrollView.verticalScrollBar != null){
				m_UIScrollView.verticalScrollBar.value = 0.01f;
			}

			if(m_UIScrollView.verticalScrollBar != null){
				m_UIScrollView.verticalScrollBar.value = 0.0f;
			}

			m_UIScrollView.UpdateScrollbars(true);
			m_UIScrollView.UpdatePosition(); 

			// Applies 0 again after the scroll view has updated its bars and position.
			if(m_UIScrollView.verticalScrollBar != null){
				m_UIScrollView.verticalScrollBar.value = 0.0f;
			}
		}
	}
}
