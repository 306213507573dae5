/*
 * Runs the default-grade-up screen: a target character is shown before and after the upgrade, the
 * player picks one resource character from a filtered inventory list, and a server request
 * performs the upgrade. InitGUI looks up the widgets once and must precede OpenWindow. OpenWindow
 * builds a preview copy of the target under its upgraded table index, clears the resource list and
 * fills the scrollable list. AddResourceChar and RemoveResourceChar change the resource list and
 * redraw both the list and the resource slots. List slots are pooled in m_SlotList and reused by
 * GetEmptySlot, and Update carries out a delayed scroll-view refresh that UpdateCharList
 * schedules.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharDefaultGradeUpWindow : MonoBehaviour 
{
	/// <summary>
	/// Sizes the resource slot array and caps the resource list; AddResourceChar ignores adds
	/// beyond it.
	/// </summary>
	const int MaxResourceCnt = 1;
	
	bool m_InitGUI;
	
	NGUI_MyPanelManager m_MainPanel;
	
	[HideInInspector]
	public bool m_isVisible;
	
	
	UIPanel m_UIScrollViewPanel;
	UIScrollView m_UIScrollView;
	
	UIGrid m_Grid;
	
	GameObject m_SlotPrefab;
	
	
	/// <summary>
	/// Pool of list slots; a slot with m_isUse false is hidden and free for reuse.
	/// </summary>
	List<InnCharListSlot> m_SlotList = new List<InnCharListSlot>();

	
	InnCharListSlot[] m_ResourceCharsSlot = new InnCharListSlot[MaxResourceCnt];
	List<CharInvenData>	m_ResourceCharList = new List<CharInvenData>();

	
	BeforeChar m_BeforeCharSlot;
	BeforeChar m_AfterCharSlot;


	UILabel m_EnchantPriceLabel;
	UIButton m_EnchantButton;

	CharInvenData m_TargetCharInvenData;
	

	float m_fAddExp;
	
	/// <summary>
	/// Countdown for the deferred scroll refresh in Update; the huge starting value keeps it idle
	/// until UpdateCharList sets it to 0.1.
	/// </summary>
	float m_UpdateInvenLefeTime = 999999999.0f;

	void Start () 
	{
		
	}
	
	public void InitGUI()
	{
		if(m_InitGUI)	return;
		
		m_InitGUI = true;
		
		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(NGUI_ID.CharDefaultGradeUpWindow);
		NGUI_IDManager.SetButtonEvent(NGUI_ID.CharDefaultGradeUpWindow_ExitBtn,gameObject,"CloseWindow");
		
		for(int i = 0; i < m_ResourceCharsSlot.Length; ++i)
		{
			// Slots sit at consecutive IDs from EnchantCharWindow_ResourceChar, and each one
			// records its position.
			m_ResourceCharsSlot[i] = NGUI_IDManager.FindInID<InnCharListSlot>(NGUI_ID.EnchantCharWindow_ResourceChar + i);
			m_ResourceCharsSlot[i].m_CharSlotIndex = i;
			m_ResourceCharsSlot[i].SetOpenType( InnCharListSlotOpenType.DefaultGradeUpresources);
		}
		
		m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(NGUI_ID.CharDefaultGradeUpWindow_ScrollView);
		// One ID yields both the scroll view and its panel, and Update uses both for the refresh.
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(NGUI_ID.CharDefaultGradeUpWindow_ScrollView);
		
		m_Grid = NGUI_IDManager.FindInID<UIGrid>(NGUI_ID.CharDefaultGradeUpWindow_ScrollView_Grid);

		m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(NGUI_ID.CharDefaultGradeUpWindow_ScrollView_SlotPrefab).gameObject;
		
		// The prefab stays hidden; GetEmptySlot clones it to make visible slots.
		m_SlotPrefab.SetActive(false);
		

		NGUI_IDManager.SetButtonEvent(NGUI_ID.CharDefaultGradeUpWindow_LevelOrderBtn,gameObject, "ClickSortLevel" );
		NGUI_IDManager.SetButtonEvent(NGUI_ID.CharDefaultGradeUpWindow_GradeOrderBtn,gameObject, "ClickSortGrade" );
		
		m_BeforeCharSlot = NGUI_IDManager.FindInID<BeforeChar>(NGUI_ID.CharDefaultGradeUpWindow_BeforeChar);
		m_AfterCharSlot = NGUI_IDManager.FindInID<BeforeChar>(NGUI_ID.CharDefaultGradeUpWindow_AfterChar);
		
		m_EnchantPriceLabel = NGUI_IDManager.FindInID<UILabel>( NGUI_ID.CharDefaultGradeUpWindow_EnchantPriceLabel);

		m_EnchantButton = NGUI_IDManager.FindInID<UIButton>( NGUI_ID.CharDefaultGradeUpWindow_EnchantButton);
		NGUI_IDManager.SetButtonEvent(NGUI_ID.CharDefaultGradeUpWindow_EnchantButton,gameObject, "ClickEnchantBtn" );
	}
	
	
	
	/// <summary>
	/// There is no duplicate check here; UpdateCharList leaves chosen resources out of the list, so
	/// the same one is not offered again.
	/// </summary>
	public void AddResourceChar( CharInvenData _pCharInvenData )
	{
		if(m_ResourceCharList.Count >= MaxResourceCnt)
			return;
		
		m_ResourceCharList.Add(_pCharInvenData);
		UpdateCharList();
		UpdateResourceCharList();
	}
	
	public void RemoveResourceChar( CharInvenData _pCharInvenData )
	{
		m_ResourceCharList.Remove(_pCharInvenData);
		UpdateCharList();
		UpdateResourceCharList();
	}
	
	/// <summary>
	/// Matches by m_UniqueIndex, not by reference, so a different object for the same owned
	/// character still counts as present.
	/// </summary>
	bool isExistResourceList(CharInvenData _pCharInvenData)
	{
		CharInvenData pCharInvenData = m_ResourceCharList.Find(delegate(CharInvenData rdm)
		                                                       {
			return rdm.m_UniqueIndex == _pCharInvenData.m_UniqueIndex;
		}
		                                                       );
		if(pCharInvenData != null)
		{
			return true;
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Empties every resource slot first so a removed resource leaves its slot blank, then fills
	/// slots in list order. The price is fixed at 100000 and shown with group separators. The after
	/// slot gets grade 1 when the target's current grade is 7, otherwise 0. The button is enabled
	/// only with at least one resource and enough gold.
	/// </summary>
	public void UpdateResourceCharList()
	{
		int Price		= 100000;
		
		for(int i = 0; i < m_ResourceCharsSlot.Length; ++i)
		{
			m_ResourceCharsSlot[i].SetData(null);
		}
		
		for(int i = 0; i < m_ResourceCharList.Count; ++i)
		{
			CharInvenData pResourceCharInvenData = m_ResourceCharList[i];
			m_ResourceCharsSlot[i].SetData(pResourceCharInvenData);
		}
		
		int Grade = 0;
		if(m_TargetCharInvenData.m_CurGrade == 7)
		{
			Grade = 1;
		}
		m_AfterCharSlot.UpdateGrade(Grade);
		
		m_EnchantPriceLabel.text = string.Format("{0:N0}",Price);
		
		if(m_ResourceCharList.Count <= 0)
		{
			m_EnchantButton.isEnabled = false;
		}
		else
		{
			if(Main.m_UserData.m_GoldController.isEnoughValue(Price) == false)
			{
				m_EnchantButton.isEnabled = false;
			}
			else
			{
				m_EnchantButton.isEnabled = true;
			}
		}
		
		CommonFuctions.ActiveSubBtnState(m_EnchantButton);
	}
	
	void ClickEnchantBtn()
	{
		StartCoroutine("REQ_chardefaultgradeup");
	}

	void ClickSortLevel()
	{
		

	}

	void ClickSortGrade()
	{

		
	}
	
	public void OpenWindow(CharInvenData _pTargetCharInvenData)
	{
		Main.m_INNWindowManager.isChangeCharExistChange();
		
		m_TargetCharInvenData = _pTargetCharInvenData;

		m_BeforeCharSlot.SetData(m_TargetCharInvenData);

		CharInvenData pAfterCharInvenData = new CharInvenData();
		// The preview copies the target's fields but takes m_CharIndex and pCHT from the target's
		// m_DefaultGradeUpCHTIndex.
		pAfterCharInvenData.m_CharIndex 		= m_TargetCharInvenData.pCHT.m_DefaultGradeUpCHTIndex;
		pAfterCharInvenData.m_UniqueIndex 		= m_TargetCharInvenData.m_UniqueIndex;
		pAfterCharInvenData.m_CurExp 			= m_TargetCharInvenData.m_CurExp;
		pAfterCharInvenData.m_CurGrade 			= m_TargetCharInvenData.m_CurGrade;
		pAfterCharInvenData.m_BuffIndex 		= m_TargetCharInvenData.m_BuffIndex;
		pAfterCharInvenData.m_BuffValue 		= m_TargetCharInvenData.m_BuffValue;
		pAfterCharInvenData.m_RuneIndexes 		= m_TargetCharInvenData.m_RuneIndexes;
		pAfterCharInvenData.m_CurBP 			= m_TargetCharInvenData.m_CurBP;
		pAfterCharInvenData.m_isLock			= m_TargetCharInvenData.m_isLock;
		pAfterCharInvenData.pCHT 				= Main.m_GameTableManager.Find_CHT_Table(pAfterCharInvenData.m_CharIndex);
		pAfterCharInvenData.m_SkillLevel 		= m_TargetCharInvenData.m_SkillLevel;
		pAfterCharInvenData.m_SpecialWeaponIndex 	= m_TargetCharInvenData.m_SpecialWeaponIndex;
		pAfterCharInvenData.m_EnchantLevel = m_TargetCharInvenData.m_EnchantLevel;

		m_AfterCharSlot.SetData(pAfterCharInvenData);

		m_fAddExp = 0.0f;
		
		// Cleared before both refreshes so resources picked in an earlier opening don't stay
		// excluded from the list.
		m_ResourceCharList.Clear();
		UpdateResourceCharList();
		
		UpdateCharList();
		
		m_MainPanel.BringIn();
		m_isVisible = true;
	}
	
	public void CloseWindow()
	{
		m_BeforeCharSlot.CloseWindow();
		m_AfterCharSlot.CloseWindow();

		m_MainPanel.Dismiss();
		m_isVisible = false;
	}

	/// <summary>
	/// Joins resource unique indexes with commas and no trailing separator, e.g. 12 and 30 give
	/// "12,30"; an empty list gives an empty string.
	/// </summary>
	public string GetResourceCharUniqueIndexString()
	{
		string pStr = string.Empty;
		
		for(int i = 0; i < m_ResourceCharList.Count; ++i)
		{
			pStr += m_ResourceCharList[i].m_UniqueIndex.ToString();
			
			if(i != m_ResourceCharList.Count-1)
			{
				pStr += ",";
			}
		}
		
		return pStr;
	}


	IEnumerator REQ_chardefaultgradeup()
	{
		// Unlike the card window's requests, this one returns at once when the server layer is
		// busy, so the click is dropped.
		if (Main.m_PHPServerLayer.isSending ())
			yield break;
		
		WWWForm form = new WWWForm ();
		
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", 	"chardefaultgradeup");
		dic.Add("UserID", 	Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("TargetCharUniqueIndex",m_TargetCharInvenData.m_UniqueIndex.ToString());
		dic.Add("ResourceCharUniqueIndex",GetResourceCharUniqueIndexString());
		form.AddField ( "data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW (Main.m_PHPServerLayer.url, form);    
		Main.m_PHPServerLayer.SentPacket ();
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket ();
		
		if (Main.m_PHPServerLayer.ParseDownloadData () == "1")
		{
			
		}
	}


	/// <summary>
	/// For result "1", fields 1 to 4 of each record are character index, unique index, a currency
	/// value and exp after the upgrade; the value parsed as Jewel is written to the gold
	/// controller. As in the card window, the last '&amp;' segment is not read. The target is
	/// updated in the inventory and shown in the card window, then this window closes.
	/// </summary>
	public string RES_chardefaultgradeup(string _Result, string _text)
	{
		switch (_Result) 
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage,string.Empty);
			break;
		case "2":
			break;
		case "1":
			string[] temp = _text.Split('&');
			
			string[][] temp2 = new string[temp.Length][];
			for ( int i = 0; i < temp.Length; ++i )
				temp2[i] = temp[i].Split('`');
			
			for(int i = 0; i < temp2.Length-1; ++i)
			{
				// Removes the resources by passing the same comma-joined string that was sent;
				// this runs once per record.
				Main.m_CharacterManager.RemoveResourceChar(GetResourceCharUniqueIndexString());
				
				int CharIndex      = int.Parse(temp2[i][1]);
				int UniqueIndex2   = int.Parse(temp2[i][2]);
				long Jewel		   = long.Parse(temp2[i][3]);
				int AfterExp	   = int.Parse(temp2[i][4]);
				
				
				Main.m_CharacterManager.UpdateCharAlbum(CharIndex);
				Main.m_UserData.m_GoldController.SetValue(Jewel);
				
				
				Main.m_CharacterManager.UpdateCharIndexInvenChar(CharIndex,UniqueIndex2, AfterExp);
				CharInvenData pCharInvenData = Main.m_CharacterManager.FindInvenChar(UniqueIndex2);
				if(pCharInvenData != null)
				{
					Main.m_CharCardWindow.OpenWindow(pCharInvenData, true);
				}
				// Inn views are refreshed only while the inn window is visible.
				if(Main.m_INNWindowManager.m_isVisible == true)
				{
					
					Main.m_INNWindowManager.UpdateCharList();
					
					Main.m_INNWindowManager.UpdateCharSlot();
					Main.m_INNWindowManager.m_CharCardInfoSlot.UpdateWindow();
					
				}
				
				Main.m_LobbyWindowManager.UpdateCharStateWindow();
				
				CloseWindow();
			}
			break;
		}
		return _Result;
	}

	/// <summary>
	/// Hides used slots and marks them free without destroying them.
	/// </summary>
	void ClearList()
	{
		for (int i=0; i < m_SlotList.Count; i++ )
		{
			if(m_SlotList[i].m_isUse)
			{
				m_SlotList[i].m_isUse = false;
				m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Returns the first free pooled slot, or clones the prefab under the grid. Any UIPanel on the
	/// clone is destroyed so the slot doesn't act as its own panel. A new slot is scaled to 0.9
	/// with zero z scale. If the clone has no InnCharListSlot, it is not pooled and null is
	/// returned.
	/// </summary>
	InnCharListSlot GetEmptySlot()
	{
		for (int i=0; i < m_SlotList.Count; i++ )
		{
			if(m_SlotList[i].m_isUse == false)
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive(true);
				
				return m_SlotList[i];
			}
		}
		
		
		GameObject newSlot = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
		
		
		UIPanel panel = newSlot.GetComponent<UIPanel>();
		
		
		if(panel)
		{
			Destroy (panel);
		}
		
		
		InnCharListSlot charSlot = newSlot.GetComponent<InnCharListSlot>();
		
		if(charSlot != null)
		{
			charSlot.m_isUse = true;
			charSlot.gameObject.SetActive(true);
			charSlot.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.0f);
			charSlot.SetOpenType(InnCharListSlotOpenType.DefaultGradeUpList);
			
			m_SlotList.Add(charSlot);
		}
		
		return charSlot;
	}
	
	/// <summary>
	/// Lists only characters that are not resources already, not locked (m_isLock 0 or less), of
	/// default grade 7, of the target's family, not the target itself and not in the character
	/// manager's selection.
	/// </summary>
	public void UpdateCharList()
	{
		ClearList();
		
		for(int i = 0; i < Main.m_CharacterManager.m_CharInven.Count; ++i)
		{
			CharInvenData pCharInvenData = Main.m_CharacterManager.m_CharInven[i];

			if(isExistResourceList(pCharInvenData))
				continue;
			
			if(pCharInvenData.m_isLock >= 1)
				continue;
			
			if((int)pCharInvenData.pCHT.m_DefaultGrade != 7)
				continue;
			
			if(m_TargetCharInvenData.pCHT.m_FamilyIndex != pCharInvenData.pCHT.m_FamilyIndex)
				continue;
			if(m_TargetCharInvenData.m_UniqueIndex == pCharInvenData.m_UniqueIndex)
				continue;
			
			if(Main.m_CharacterManager.isExistSelectedChar( pCharInvenData.m_UniqueIndex ) == true)
				continue;
			
			
			InnCharListSlot EmptySlot = GetEmptySlot();
			
			if(EmptySlot != null)
			{
				EmptySlot.gameObject.SetActive(true);
				EmptySlot.SetData(pCharInvenData);
			}
		}
		
		// Asks the grid to lay out its children again.
		m_Grid.repositionNow = true;
		
		
		// While the window is hidden, the scroll refresh is scheduled 0.1 s later through Update.
		if(m_isVisible == false)
		{
			m_UpdateInvenLefeTime = 0.1f;
		}
	}



	/// <summary>
	/// Once the countdown passes zero it is set back to idle. The panel alpha is nudged and then
	/// restored, and the vertical scrollbar is moved and reset to 0 before the scroll view
	/// recomputes its bars and position, leaving the bar at 0.
	/// </summary>
	void Update()
	{
		m_UpdateInvenLefeTime -= Time.deltaTime;
		
		if(m_UpdateInvenLefeTime < 0.0f)
		{
			m_UpdateInvenLefeTime = 999999999.0f;
			
			
			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1.0f;
			
			if (m_UIScrollView.verticalScrollBar != null)
			{
				m_UIScrollView.verticalScrollBar.value = 0.01f;
			}
			if (m_UIScrollView.verticalScrollBar != null) 
			{
				m_UIScrollView.verticalScrollBar.value = 0;
			}
			
			m_UIScrollView.UpdateScrollbars(true);
			m_UIScrollView.UpdatePosition();
			
			if (m_UIScrollView.verticalScrollBar != null) 
			{
				m_UIScrollView.verticalScrollBar.value = 0;
			}
		}
		
	}
}
