/*
 * Runs the window for selling heroes. It lists the characters the player may sell, and the player
 * moves up to five of them into resource slots. The window totals the gold and ruby price of those
 * slots, posts the sale to the server in an encrypted form, and applies the reply.
 * m_ResourceCharList is the shared state. Each change to it re-runs UpdateResourceCharList for the
 * slots and prices, and usually UpdateCharList, which rebuilds the pooled list of remaining
 * candidates. Update applies a delayed scroll-view refresh that UpdateCharList schedules when it
 * runs while the window is hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class SellCharWindow : MonoBehaviour
{
	bool					m_InitGUI = false;

	NGUI_MyPanelManager			m_MainPanel;
	[HideInInspector] public bool		m_isVisible = false;

    private UIPanel             m_UIScrollViewPanel;
    private UIScrollView        m_UIScrollView;
    private UIGrid              m_Grid;

	private GameObject			m_SlotPrefab;
	/// <summary>
	/// Pool of list rows. Rows are reused through their m_isUse flag rather than destroyed, and the
	/// pool only grows.
	/// </summary>
	private List<InnCharListSlot>	m_SlotList = new List<InnCharListSlot>();

	private UILabel	    		m_EnchantPriceLabel;
    private UILabel             m_EnchantRubyPriceLabel;
    private UIButton			m_EnchantButton;

    /// <summary>
    /// Price totals rebuilt by UpdateResourceCharList. REQ_SellChar sends them to the server as
    /// they stand.
    /// </summary>
    private ObscuredLong        m_GoldValue;
    private ObscuredLong        m_RubyValue;

	private float	m_fAddExp = 0.0f;
    private int     m_iNewExp = 0;
    private int     m_iMaxExp = 0;

	/// <summary>
	/// Candidates shown in the list after filtering and sorting. ClickAutoCollectResource also
	/// picks from it.
	/// </summary>
	private List<CharInvenData>	m_SortingSource = new List<CharInvenData>();

    public bool                 m_NoOpenWindow = false;

	#region RESOURCECHAR definition

	/// <summary>
	/// The five fixed slots that show the characters chosen for sale. Their count matches the limit
	/// of five checked when adding.
	/// </summary>
	InnCharListSlot[] 			m_ResourceCharsSlot = new InnCharListSlot[5];
	public List<CharInvenData>	m_ResourceCharList = new List<CharInvenData>();

    INNWindowManagerSortingType m_CurSortType = INNWindowManagerSortingType.Level;



    #endregion

    /// <summary>
    /// Countdown to the delayed scroll-view refresh in Update. The huge value keeps it idle until
    /// UpdateCharList sets it to 0.1.
    /// </summary>
    float m_UpdateInvenLefeTime = 1000000000.0f;

	// Use this for initialization
	void Start ()
	{

	}

	/// <summary>
	/// Runs only once. It binds widgets and button callbacks by fixed NGUI ids and must run before
	/// the window is opened. Ids 1540–1544 are the five resource slots.
	/// </summary>
	public void InitGUI()
	{
		if( m_InitGUI )
			return;
		m_InitGUI = true;

		m_MainPanel	= NGUI_IDManager.FindInID<NGUI_MyPanelManager>( 1500 );

		NGUI_IDManager.SetButtonEvent( 1502, gameObject, "CloseWindow" );

        for (int i = 0; i < m_ResourceCharsSlot.Length; i++)
        {
            m_ResourceCharsSlot[i] = NGUI_IDManager.FindInID<InnCharListSlot>(1540 + i);
            m_ResourceCharsSlot[i].m_CharSlotIndex = i;
            m_ResourceCharsSlot[i].SetOpenType(InnCharListSlotOpenType.SellHero);
        }

		m_UIScrollView	= NGUI_IDManager.FindInID<UIScrollView>( 1505 );
        // The same id as the scroll view, so this is the UIPanel on that same object. Update uses
        // it to force a refresh.
        m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(1505);
        m_Grid          = NGUI_IDManager.FindInID<UIGrid>( 1506 );

		// Hidden template that GetEmptySlot clones for each new list row.
		m_SlotPrefab	= NGUI_IDManager.FindInID<Transform>(1599).gameObject;
		m_SlotPrefab.SetActive(false);

        NGUI_IDManager.SetButtonEvent(1507, gameObject, "ClickSortLevel");
        NGUI_IDManager.SetButtonEvent(1508, gameObject, "ClickSortGrade");

		m_EnchantPriceLabel	= NGUI_IDManager.FindInID<UILabel>( 1533 );
		m_EnchantButton		= NGUI_IDManager.FindInID<UIButton>( 1534 );
        NGUI_IDManager.SetButtonEvent(1534, gameObject, "ClickEnchantBtn");
        NGUI_IDManager.SetButtonEvent(1535, gameObject, "ClickAutoCollectResource");

        m_EnchantRubyPriceLabel = NGUI_IDManager.FindInID<UILabel>(1536);
    }



    /// <summary>
    /// Walks the sorted candidates from the end and picks grade ≤ 5 characters with zero
    /// experience. It stops once five are chosen, then rebuilds the list so the picked characters
    /// leave it.
    /// </summary>
    public void ClickAutoCollectResource()
    {
        for (int i = (m_SortingSource.Count)-1; i >0; i--)
        {
            CharInvenData pCharInvenData = m_SortingSource[i];
            if ((int)pCharInvenData.m_CurGrade <= 5 && (int)pCharInvenData.m_CurExp == 0)
            {
                if (m_ResourceCharList.Count >= 5)
                    break;

                m_ResourceCharList.Add(pCharInvenData);
                UpdateResourceCharList();
            }
        }
        UpdateCharList();
        UpdateResourceCharList();
    }

    /// <summary>
    /// Adds a character to the sale and rebuilds both the candidate list and the slots. A sixth
    /// character is refused silently.
    /// </summary>
    public void AddResourceChar( CharInvenData _pCharInvenData  )
	{
        if ((int)_pCharInvenData.m_CurGrade >= 7)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(136));
        }

		if( m_ResourceCharList.Count >= 5 )
			return;

		m_ResourceCharList.Add( _pCharInvenData );

        UpdateCharList();
        UpdateResourceCharList();
	}

    /// <summary>
    /// Like AddResourceChar, but it does not rebuild the candidate list.
    /// </summary>
    public void AddResourceCharSummonWindow(CharInvenData _pCharInvenData)
    {
        if ((int)_pCharInvenData.m_CurGrade >= 7)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(136));
        }

        if (m_ResourceCharList.Count >= 5)
            return;

        m_ResourceCharList.Add(_pCharInvenData);

        UpdateResourceCharList();
    }

    /// <summary>
    /// Removes by list equality. A character that is not in the list leaves it unchanged, and both
    /// views are rebuilt anyway.
    /// </summary>
    public void RemoveResourceChar( CharInvenData _pCharInvenData )
	{
		m_ResourceCharList.Remove( _pCharInvenData );

        UpdateCharList();
        UpdateResourceCharList();
	}

	/// <summary>
	/// Matches on m_UniqueIndex, not on the reference, so another object for the same character
	/// still counts as selected.
	/// </summary>
	private bool isExistResourceList( CharInvenData _pCharInvenData )
	{
		CharInvenData InvenData = m_ResourceCharList.Find(delegate(CharInvenData rdm)     
		{
			if( rdm.m_UniqueIndex == _pCharInvenData.m_UniqueIndex )
				return true;
			return false;
		});

		if( InvenData != null )
			return true;
		return false;
	}
	
	/// <summary>
	/// Clears all five slots, then refills them in list order while summing the price. Gold per
	/// character is exp × 2 × (enchant + 1) + default grade × 100. For example, exp 30, enchant 2
	/// and grade 3 give 180 + 300 = 480. Default grade 7 adds 500 rubies and grade 8 adds 1500. The
	/// sell button is disabled when the list is empty.
	/// </summary>
	public void UpdateResourceCharList()
	{
		m_fAddExp = 0.0f;
        m_GoldValue = 0;
        m_RubyValue = 0;
        for (int i = 0; i < m_ResourceCharsSlot.Length; i++)
            m_ResourceCharsSlot[i].SetData(null);

		for( int i = 0; i < m_ResourceCharList.Count; i++ )
		{
			CharInvenData charInvenData = m_ResourceCharList[i];

			int addIndex = ((int)charInvenData.m_CurGrade-1)*10+1;
			if( addIndex == 1 )
				addIndex = 5;

			CharLevelTable pCLT = Main.m_GameTableManager.Find_LVT_Table(addIndex);
			
			m_ResourceCharsSlot[i].SetData(charInvenData);
            CharTable pCHT = Main.m_GameTableManager.Find_CHT_Table((int)charInvenData.m_CharIndex);
            if (pCHT != null)
            {
                if((int)pCHT.m_DefaultGrade == 7)
                    m_RubyValue += 500;
                if ((int)pCHT.m_DefaultGrade == 8)
                    m_RubyValue += 1500;
            }
            m_GoldValue += (int)charInvenData.m_CurExp * 2 * ((int)charInvenData.m_EnchantLevel + 1);
            m_GoldValue += (int)charInvenData.pCHT.m_DefaultGrade * 100;
        }

        m_iNewExp = (int)m_fAddExp;
		m_EnchantPriceLabel.text = string.Format("{0:N0}", m_GoldValue);
        m_EnchantRubyPriceLabel.text = string.Format("{0:N0}", m_RubyValue);

        if ( m_ResourceCharList.Count <= 0)
		{
			m_EnchantButton.isEnabled = false;
		}
		else
		{
			m_EnchantButton.isEnabled = true;
		}

        CommonFuctions.ActiveSubBtnState (m_EnchantButton);
    }

	public void ClickEnchantBtn()
	{
		StartCoroutine( "REQ_SellChar" );
	}

    void ClickSortLevel()
    {
        m_CurSortType = INNWindowManagerSortingType.Level;
        UpdateCharList();
    }

    void ClickSortGrade()
    {
        m_CurSortType = INNWindowManagerSortingType.Grade;
        UpdateCharList();
    }

    /// <summary>
    /// Clears any previous selection before rebuilding, so the price labels start at zero and every
    /// eligible character is listed again.
    /// </summary>
    public void OpenWindow()
	{
		Main.m_INNWindowManager.isChangeCharExistChange(); 

        m_NoOpenWindow = false;

        m_fAddExp = 0.0f;
        m_iNewExp = 0;

		m_ResourceCharList.Clear();

		UpdateResourceCharList();
		UpdateCharList();

		m_MainPanel.BringIn();
		m_isVisible = true;
	}

	/// <summary>
	/// Clears the selection without refreshing the labels. The next OpenWindow refreshes them.
	/// </summary>
	public void CloseWindow()
	{
        m_ResourceCharList.Clear();

		m_MainPanel.Dismiss();
		m_isVisible = false;
	}

	/// <summary>
	/// Joins the unique indexes with commas and no trailing comma. For example, three characters
	/// give "12,45,78", and an empty list gives an empty string.
	/// </summary>
	public string GetResourceCharUniqueIndexString()
	{
		string uniqueIndexs = string.Empty;
		
		for( int i = 0; i < m_ResourceCharList.Count; i++ )
		{
			uniqueIndexs += m_ResourceCharList[i].m_UniqueIndex.ToString();
			if( i != m_ResourceCharList.Count - 1 )
				uniqueIndexs += ",";
		}
		
		return uniqueIndexs;
	}

	/// <summary>
	/// Gives up if another request is in flight. The achievement counter goes up by the number
	/// being sold before the reply arrives.
	/// </summary>
	IEnumerator REQ_SellChar()
	{
		if( Main.m_PHPServerLayer.isSending() )
			yield break;

		WWWForm form = new WWWForm();
		Dictionary<string,string> dic = new Dictionary<string, string>();
		dic.Add( "select", "sellchar" );
		dic.Add( "UserID", Main.m_UserData.m_UserInfo.m_ID );
		dic.Add( "ResourceCharUniqueIndex", GetResourceCharUniqueIndexString() );

        Main.m_AchievementListWindow.AddAchievementCnt(24, m_ResourceCharList.Count);

        dic.Add("GoldValue", m_GoldValue.ToString());
        dic.Add("RubyValue", m_RubyValue.ToString());

        form.AddField( "data", AES256.GetEncryptString( dic ) );

        Main.m_PHPServerLayer.www = new WWW( Main.m_PHPServerLayer.url, form  );
        Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();

		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{
		}
	}

	/// <summary>
	/// Returns _Result unchanged. "0" shows a message box with empty text, and "2" does nothing.
	/// </summary>
	public string RES_SellChar( string _Result, string _text )
	{
		switch( _Result )
		{
		case "0":
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "2" :
            break;
		case "1":
			{
				// The reply is records split by '&' and fields split by '`'. The loop skips the
				// last piece after the final '&'. Fields 1–4 are gold, experience, rubies and max
				// experience, and int/long.Parse throws if any of them is malformed.
				string[] str = _text.Split('&');
				string[][] strArray = new string[str.Length][];

				for( int i = 0; i < str.Length; i++ )
				{
					strArray[i] = str[i].Split ('`');
				}

				for( int i = 0; i < strArray.Length - 1; i++ )
				{
					Main.m_CharacterManager.RemoveResourceChar( GetResourceCharUniqueIndexString() );

                    long ObtainGoldValue = long.Parse( strArray[i][1] );
                    int ObtainExpValue = int.Parse( strArray[i][2] );
                    long ObtainRubyValue = long.Parse(strArray[i][3]);
                    int MaxExpValue = int.Parse(strArray[i][4]);

                    Main.m_UserData.m_GoldController.SetValue(ObtainGoldValue);
                    Main.m_UserData.m_JewelController.SetValue(ObtainRubyValue);


                    m_ResourceCharList.Clear();

                    // When m_NoOpenWindow is set, balances still update but no messages appear and
                    // the window is not reopened.
                    if (!m_NoOpenWindow)
                    {
                        if (ObtainExpValue > 0)
                        {
                            string Msg = string.Format(ErrorList.GetErrorText(140), ObtainExpValue);
                            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, Msg);
                        }
                        if (MaxExpValue > 0)
                        {
                            string Msg = string.Format(ErrorList.GetErrorText(361), MaxExpValue);
                            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, Msg);
                        }

                        if (Main.m_INNWindowManager.m_isVisible)
                        {
                            Main.m_INNWindowManager.UpdateCharList();
                            Main.m_INNWindowManager.UpdateCharSlot();
                            Main.m_INNWindowManager.m_CharCardInfoSlot.UpdateWindow();
                        }

                        OpenWindow();
                    }
				}
			}

			break;
		}

		return _Result;
	}

	private void ClearList()
	{
		for( int i = 0; i < m_SlotList.Count; i++ )
		{
			if( m_SlotList[i].m_isUse == false )
				continue;

			m_SlotList[i].m_isUse	= false;
			m_SlotList[i].gameObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// Returns the first free pooled row. If none is free, it clones the template under the grid,
	/// strips its UIPanel and scales it to 0.9. It returns null if the clone has no
	/// InnCharListSlot.
	/// </summary>
	private InnCharListSlot GetEmptySlot()
	{
		for( int i = 0; i < m_SlotList.Count; i++ )
		{
			if( m_SlotList[i].m_isUse )
				continue;

			m_SlotList[i].m_isUse = true;
			m_SlotList[i].gameObject.SetActive( true );

			return m_SlotList[i];
		}

        GameObject addObject = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);

        UIPanel panel = addObject.GetComponent<UIPanel>();
        if (panel)
            GameObject.Destroy(panel);

        InnCharListSlot pSlot = addObject.GetComponent<InnCharListSlot>();
        if (pSlot != null)
        {
            pSlot.m_isUse = true;
            pSlot.gameObject.SetActive(true);
            pSlot.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.0f);

            pSlot.SetOpenType(InnCharListSlotOpenType.SellHeroList);
            m_SlotList.Add(pSlot);
        }

        return pSlot;
    }

    /// <summary>
    /// Sorts by exp + grade, descending, so a character with exp 10 and grade 3 (13) comes before
    /// one with exp 5 and grade 6 (11).
    /// </summary>
    public int ListLevelSort(CharInvenData p1, CharInvenData p2)
    {
        if ((int)p1.m_CurExp + (int)p1.m_CurGrade < (int)p2.m_CurExp + (int)p2.m_CurGrade)
        {
            return 1;
        }
        else if ((int)p1.m_CurExp + (int)p1.m_CurGrade > (int)p2.m_CurExp + (int)p2.m_CurGrade)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Grade adds ±100 and exp only ±1, so grade decides first and exp only breaks ties. Lower
    /// grade comes first, and within a grade, higher exp comes first. For example, grade 2 with exp
    /// 0 against grade 3 with exp 50 gives -100 + 1 = -99, so the grade 2 character goes first.
    /// isSmallChange is always false, so only the else branches run.
    /// </summary>
    public int ListGradeSort(CharInvenData p1, CharInvenData p2)
    {
        int returnValue = 0;

        bool isSmallChange = false;

        if (isSmallChange)
        {
            if ((int)p1.m_CurExp < (int)p2.m_CurExp)
                returnValue += 1;
            else if ((int)p1.m_CurExp > (int)p2.m_CurExp)
                returnValue += -1;
        }
        else
        {
            if ((int)p1.m_CurExp < (int)p2.m_CurExp)
                returnValue += 1;
            else if ((int)p1.m_CurExp > (int)p2.m_CurExp)
                returnValue += -1;
        }

        if (isSmallChange)
        {
            if ((int)p1.m_CurGrade < (int)p2.m_CurGrade)
                returnValue += 100;
            else if ((int)p1.m_CurGrade > (int)p2.m_CurGrade)
                returnValue += -100;
        }
        else
        {
            if ((int)p1.m_CurGrade < (int)p2.m_CurGrade)
                returnValue += -100;
            else if ((int)p1.m_CurGrade > (int)p2.m_CurGrade)
                returnValue += 100;
        }

        return returnValue;
    }

    /// <summary>
    /// Hides every row, then lists the inventory without characters already chosen, locked
    /// characters or characters the character manager reports as selected. It sorts by the current
    /// mode, fills pooled rows and asks the grid to lay them out again.
    /// </summary>
    public void UpdateCharList()
	{
		ClearList();

		m_SortingSource.Clear();
		for( int i = 0; i < Main.m_CharacterManager.m_CharInven.Count; i++ )
		{
            CharInvenData charInvenData = Main.m_CharacterManager.m_CharInven[i];
			
			if( isExistResourceList( charInvenData ) )
				continue;
			if( (int)charInvenData.m_isLock >= 1 )
				continue;
			if( Main.m_CharacterManager.isExistSelectedChar((int)charInvenData.m_UniqueIndex) )
				continue;

            m_SortingSource.Add( Main.m_CharacterManager.m_CharInven[i] );
		}

        switch (m_CurSortType)
        {
            case INNWindowManagerSortingType.Level:
                m_SortingSource.Sort(ListLevelSort);
                break;
            case INNWindowManagerSortingType.Grade:
                m_SortingSource.Sort(ListGradeSort);
                break;
        }

        for (int i = 0; i < m_SortingSource.Count; i++)
		{
            CharInvenData charInvenData  = m_SortingSource[i];
			
			InnCharListSlot slot = GetEmptySlot();

			if( slot != null )
			{
				slot.gameObject.SetActive(true);
				slot.SetData( charInvenData );
			}
		}

		m_Grid.repositionNow = true;

        // A hidden window's scroll view is refreshed later by Update, 0.1 seconds after this call.
        if (!m_isVisible)
        {
            m_UpdateInvenLefeTime = 0.1f;
        }
    }

	void Update()
	{
        m_UpdateInvenLefeTime -= Time.deltaTime;
        if (m_UpdateInvenLefeTime < 0)
        {
            // Resets to the idle value first, so the refresh runs once per scheduling.
            m_UpdateInvenLefeTime = 1000000000.0f;

            // Changing alpha away and back, and the scrollbar value away from 0 and back, gives
            // NGUI a real change to react to. The view ends scrolled to the top.
            m_UIScrollViewPanel.alpha = 0.999f;
            m_UIScrollViewPanel.alpha = 1.0f;

            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0.01f;

            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0;

            // Request that the scroll bars update themselves
            m_UIScrollView.UpdateScrollbars(true);

            // Fix the pagination
            m_UIScrollView.UpdatePosition();

            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0.0f;
        }
    }
}
