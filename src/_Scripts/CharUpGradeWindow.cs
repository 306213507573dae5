/*
 * Runs the character grade-up window. The player picks a target character, then either chooses one
 * same-grade resource character from a filtered, pooled list and pays the shown price, or pays
 * rubies with no resource. InitGUI must run first to bind widgets by ID, and OpenWindow must then
 * set the target that every later refresh reads. Adding or removing a resource rebuilds both the
 * candidate list and the cost display. The request coroutines post encrypted forms through the
 * shared server layer, and the RES_ methods apply the reply to currency and grade, refresh other
 * windows and close this one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CharUpGradeWindow : MonoBehaviour
{
	/// <summary>
	/// Guards InitGUI so widget lookup and button binding happen only once.
	/// </summary>
	private bool m_InitGUI;
	private NGUI_MyPanelManager m_MainPanel;
	[HideInInspector] public bool m_isVisible;

	

	/// <summary>
	/// Looked up with the same ID as m_UIScrollView; both are touched by the delayed refresh in
	/// Update.
	/// </summary>
	private UIPanel m_UIScrollViewPanel;
	private UIScrollView m_UIScrollView;
	private UIGrid m_Grid;
	private GameObject m_SlotPrefab;
	/// <summary>
	/// Pool of list slots; slots are hidden and flagged unused instead of destroyed, then reused by
	/// GetEmptySlot.
	/// </summary>
	private List<InnCharListSlot> m_SlotList = new List<InnCharListSlot>();

	/// <summary>
	/// Holds one slot, matching the one-resource cap in AddResourceChar; UpdateResourceCharList
	/// indexes this array by list position, so the cap keeps that index in range.
	/// </summary>
	private InnCharListSlot[] m_ResourceCharsSlot = new InnCharListSlot[1];
	private List<CharInvenData> m_ResourceCharList = new List<CharInvenData>();

	private BeforeChar m_BeforeCharSlot;
	private BeforeChar m_AfterCharSlot;
	private UILabel m_EnchantPriceLabel;
	private UIButton m_EnchantButton;
	private UIButton m_RubyEnchantButton;

	/// <summary>
	/// Set by OpenWindow; UpdateResourceCharList, isMatchingChar and UpdateCharList read it, so
	/// none of them may run before a window has been opened.
	/// </summary>
	private CharInvenData m_TargetCharInvenData;
	private float m_fAddExp;

	private UILabel m_RubyEnchantRubyCntLabel;


	private void Start()
	{
	}

	public void InitGUI()
	{
		if( m_InitGUI == true )
			return;
		m_InitGUI = true;

		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>( 3000 );

		// Handlers are bound by method name string, so renaming CloseWindow, ClickEnchantBtn and
		// the other handlers needs these strings changed too.
		NGUI_IDManager.SetButtonEvent( 3002, gameObject, "CloseWindow" );

		for( int i = 0; i < m_ResourceCharsSlot.Length; i++ )
		{
			m_ResourceCharsSlot[i] = NGUI_IDManager.FindInID<InnCharListSlot>( 3040 + i );
			// Each resource slot is told its position and that it is opened as an upgrade
			// resource.
			m_ResourceCharsSlot[i].m_CharSlotIndex = i;
			m_ResourceCharsSlot[i].SetOpenType( InnCharListSlotOpenType.UpgradeResource );
		}

		m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>( 3005 );
		m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>( 3005 );

		m_Grid = NGUI_IDManager.FindInID<UIGrid>( 3006 );
		// The prefab is kept inactive as a template; GetEmptySlot clones it for each list entry.
		m_SlotPrefab = NGUI_IDManager.FindInID<Transform>( 3099 ).gameObject;
		m_SlotPrefab.SetActive( false );

		NGUI_IDManager.SetButtonEvent( 3007, gameObject, "ClickSortLevel" );
		NGUI_IDManager.SetButtonEvent( 3008, gameObject, "ClickSortGrade" );

		m_BeforeCharSlot = NGUI_IDManager.FindInID<BeforeChar>( 3030 );
		m_AfterCharSlot = NGUI_IDManager.FindInID<BeforeChar>( 3031 );
		m_EnchantPriceLabel = NGUI_IDManager.FindInID<UILabel>( 3033 );
		m_EnchantButton = NGUI_IDManager.FindInID<UIButton>( 3034 );
		
		NGUI_IDManager.SetButtonEvent( 3034, gameObject, "ClickEnchantBtn" );

		m_RubyEnchantRubyCntLabel = NGUI_IDManager.FindInID<UILabel>(3035);

		m_RubyEnchantButton = NGUI_IDManager.FindInID<UIButton>(3036);
		NGUI_IDManager.SetButtonEvent(3036, gameObject, "ClickRubyEnchantBtn");

	}

	
	//========================================================================
	public void AddResourceChar( CharInvenData _pCharInvenData )
	{
		// Only one resource character is allowed; a second add is silently ignored.
		if( m_ResourceCharList.Count >= 1 )
			return;
		m_ResourceCharList.Add( _pCharInvenData );
		// The candidate list is rebuilt first so the newly chosen character drops out of it
		// through isExistResourceList, then the slot and costs are redrawn.
		UpdateCharList();

		UpdateResourceCharList();
	}
	
	public void RemoveResourceChar( CharInvenData _pCharInvenData )
	{
		// Removing a character that is not in the list changes nothing but still triggers both
		// refreshes.
		m_ResourceCharList.Remove( _pCharInvenData );
		UpdateCharList();

		UpdateResourceCharList();
	}

	private bool isExistResourceList( CharInvenData _pCharInvenData )
	{
		// Matches by unique index rather than by reference, so another CharInvenData instance for
		// the same character still counts.
		CharInvenData pData =  m_ResourceCharList.Find( delegate( CharInvenData rdm )
           {
               return rdm.m_UniqueIndex == _pCharInvenData.m_UniqueIndex;
           } );
		if( pData != null )
			return true;
		return false;
	}

	public void UpdateResourceCharList()
	{
		int iGetExp = 0;

		for( int i = 0; i < m_ResourceCharsSlot.Length; i++ )
		{
			// Every slot is emptied first so a removed resource does not stay on screen.
			m_ResourceCharsSlot[i].SetData( null );
		}
	
		int iGrade = 0;
        for( int i = 0; i < m_ResourceCharList.Count; i++ )
        {
            CharInvenData pData = m_ResourceCharList[i];
			m_ResourceCharsSlot[i].SetData( pData );

			int enchantGrade = (int)pData.m_CurGrade;

			// The resource's grade times ten is looked up as a level, and that level's minimum exp
			// becomes the price; for example a grade 3 resource looks up level 30. If no row is
			// found the price stays 0.
			int endexp = enchantGrade * 10;
			CharLevelTable table = Main.m_GameTableManager.Find_LVT_Table(endexp);
			if( table != null )
			{
				iGetExp = (int)table.m_iMinExp;
			}
			// Any resource present sets the after slot's grade value to 1; with none it stays 0.
			iGrade = 1;
		}

		// Targets at grade 8 or above cost ten times the table value, so a minimum exp of 1,200
		// becomes 12,000.
		if ((int)m_TargetCharInvenData.m_CurGrade >= 8)
			iGetExp *= 10;

		m_AfterCharSlot.UpdateGrade( iGrade );
		// N0 prints the price with group separators and no decimals.
		m_EnchantPriceLabel.text = string.Format( "{0:N0}", iGetExp );

		// The price button is usable only while a resource character is chosen.
		if( m_ResourceCharList.Count <= 0 )
		{
			m_EnchantButton.isEnabled = false;
			
		}
		else
		{
			m_EnchantButton.isEnabled = true;

		}

		CommonFuctions.ActiveSubBtnState(m_EnchantButton);



		// 다이아 강화
		int _targetGrade = (int)m_TargetCharInvenData.m_CurGrade + 1;	// 강화 목표 단계
        // Ruby cost depends only on the grade being reached, from 50 for grade 2 up to 18,000 for
        // grade 10; any other target grade leaves it at 0. For example, a grade 7 target aims for
        // 8 and costs 5000.
        int iRubyExp = 0;
		if (_targetGrade == 10)
		{
            iRubyExp = 18000;
		}
		else if (_targetGrade == 9)
		{
            iRubyExp = 9000;		
		}
        else if (_targetGrade == 8)
        {
            iRubyExp = 5000;		
        }
		else if (_targetGrade == 7)
		{
            iRubyExp = 2400;		
		}
		else if (_targetGrade == 6)
		{
            iRubyExp = 1200;		
		}
		else if (_targetGrade == 5)
		{
            iRubyExp = 600;		
		}
		else if (_targetGrade == 4)
		{
            iRubyExp = 200;		
		}
		else if (_targetGrade == 3)
		{
            iRubyExp = 100;
		}
        else if (_targetGrade == 2)
        {
            iRubyExp = 50;		
        }

        m_RubyEnchantRubyCntLabel.text = iRubyExp.ToString();

        // The ruby button needs no resource character, only enough jewels for the shown cost.
        if (Main.m_UserData.m_JewelController.isEnoughValue(iRubyExp))
            m_RubyEnchantButton.isEnabled = true;
        else
            m_RubyEnchantButton.isEnabled = false;
        CommonFuctions.ActiveSubBtnState(m_RubyEnchantButton);
    }

    void ClickEnchantBtn()
    {
        // Started by name, so the coroutine's method name must match this string exactly.
        StartCoroutine("REQ_UpGradeChar");
    }

    void ClickRubyEnchantBtn()
    {


        // Only raises a confirmation message; the ruby request itself starts from
        // ClickRubyEnchantBtn2.
        Main.m_MessageBoxManager.Add_Message(GameMessageType.RubyUpGradeChar, ErrorList.GetErrorText(380));

        
    }

    public void ClickRubyEnchantBtn2()
    {
        StartCoroutine("REQ_RubyUpGradeChar");
    }

    private void ClickSortLevel()
	{
	}

	private void ClickSortGrade()
	{
	}
	
	//=================================================

	public void OpenWindow( CharInvenData _pTargetCharInvenData )
	{
		Main.m_INNWindowManager.isChangeCharExistChange();

		m_TargetCharInvenData = _pTargetCharInvenData;

		// Both slots start from the target; the after slot then gets its grade value from
		// UpdateResourceCharList.
		m_BeforeCharSlot.SetData( m_TargetCharInvenData );
		m_AfterCharSlot.SetData( m_TargetCharInvenData );

		m_fAddExp = 0.0f;

		// Clearing drops any resource left from an earlier opening, and the target is already set
		// because both refreshes read it.
		m_ResourceCharList.Clear();
		UpdateResourceCharList();
		// m_isVisible is still false here, so UpdateCharList arms the delayed scroll refresh in
		// Update.
		UpdateCharList();



		
		m_MainPanel.BringIn();
		m_isVisible = true;
		Main.m_OptionWindow.ShowTutorialTalk( TutorialType.GRADEUP, false );


		
	}

	public void CloseWindow()
	{
		m_BeforeCharSlot.CloseWindow();
		m_AfterCharSlot.CloseWindow();

		m_MainPanel.Dismiss();
		m_isVisible = false;
	}

	

	public string GetResourceCharUniqueIndexString()
	{
		// Joins the resource unique indices with commas, so indices 12 and 40 give "12,40"; an
		// empty list gives an empty string.
		string str = string.Empty;
		for( int i = 0; i < m_ResourceCharList.Count; i++ )
		{
			str += m_ResourceCharList[i].m_UniqueIndex.ToString();
			if( i != m_ResourceCharList.Count - 1 )
				str += ",";
		}
		return str;
	}


	IEnumerator REQ_UpGradeChar()
	{
		// Returns at once if the server layer is already sending, so repeated presses do not start
		// overlapping requests.
		if( Main.m_PHPServerLayer.isSending() == true )
			yield break;
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add( "select", "upgradechar" );
		dic.Add( "UserID", Main.m_UserData.m_UserInfo.m_ID );
		dic.Add( "TargetCharUniqueIndex", m_TargetCharInvenData.m_UniqueIndex.ToString() );
		dic.Add( "ResourceCharUniqueIndex", GetResourceCharUniqueIndexString() );

		Main.m_AchievementListWindow.AddAchievementCnt( 25, 1 );

		// All request fields are encrypted together into the single "data" form field.
		form.AddField( "data", AES256.GetEncryptString(dic) );
		Main.m_PHPServerLayer.www = new WWW( Main.m_PHPServerLayer.url, form );
		Main.m_PHPServerLayer.SentPacket();
		// Waits for the download to finish before the shared server layer reads the response.
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{
		}
	}

	/// <summary>
	/// Result "0" shows a message, "2" does nothing, and "1" carries records; any other code falls
	/// through, and the code is returned unchanged.
	/// </summary>
	public string RES_UpGradeChar( string _Result, string _text )
	{
		switch( _Result )
		{
			case "0": // 오류.
				Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, string.Empty );
				break;
			case "2": // 재화부족.
				break;
			case "1":
				string[] splitET = _text.Split( '&' );
				string[][] profile = new string[splitET.Length][];
				for( int i = 0; i < splitET.Length; i++ )
				{
					string str = splitET[i];
					profile[i] = str.Split( '`' );
				}

				// Records split on '&' and fields on '`', and the last segment is skipped, so
				// "a`12`4`5000&" yields one record: character 12, grade 4, gold 5000. Field 0 is
				// not read.
				for( int i = 0; i < profile.Length - 1; i++ )
				{
					// This runs before CloseWindow, so m_ResourceCharList still holds the
					// resources whose indices are joined here.
					Main.m_CharacterManager.RemoveResourceChar( GetResourceCharUniqueIndexString() );

					int charuniqueindex = int.Parse( profile[i][1] );
					int grade = int.Parse( profile[i][2] );
					long gold = long.Parse( profile[i][3] );

					// Gold is set to the server's total rather than reduced locally.
					Main.m_UserData.m_GoldController.SetValue( gold );

					Main.m_CharacterManager.UpdateGradeInvenChar( charuniqueindex, grade );
					CharInvenData pData = Main.m_CharacterManager.FindInvenChar( charuniqueindex );
					if( pData != null )
						Main.m_CharCardWindow.OpenWindow( pData, true, false );
					
					// The inn window is refreshed only while it is showing.
					if( Main.m_INNWindowManager.m_isVisible == true )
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

    IEnumerator REQ_RubyUpGradeChar()
    {
        if (Main.m_PHPServerLayer.isSending() == true)
            yield break;

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "rubyupgradechar");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        // Only the target is sent; the ruby path uses no resource characters.
        dic.Add("TargetCharUniqueIndex", m_TargetCharInvenData.m_UniqueIndex.ToString());

        Main.m_AchievementListWindow.AddAchievementCnt(25, 1);

        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();
        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }

    /// <summary>
    /// Same reply layout as RES_UpGradeChar, except field 3 is the new jewel total and no resource
    /// character is removed.
    /// </summary>
    public string RES_RubyUpGradeChar(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0": // 오류.
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2": // 재화부족.
                break;
            case "1":
                string[] splitET = _text.Split('&');
                string[][] profile = new string[splitET.Length][];
                for (int i = 0; i < splitET.Length; i++)
                {
                    string str = splitET[i];
                    profile[i] = str.Split('`');
                }

                for (int i = 0; i < profile.Length - 1; i++)
                {
                    int charuniqueindex = int.Parse(profile[i][1]);
                    int grade = int.Parse(profile[i][2]);
                    long ruby = long.Parse(profile[i][3]);

                    Main.m_UserData.m_JewelController.SetValue(ruby);

                    Main.m_CharacterManager.UpdateGradeInvenChar(charuniqueindex, grade);
                    CharInvenData pData = Main.m_CharacterManager.FindInvenChar(charuniqueindex);
                    if (pData != null)
                        Main.m_CharCardWindow.OpenWindow(pData, true, false);

                    if (Main.m_INNWindowManager.m_isVisible == true)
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
	/// Hides the slots in use but keeps them in the pool for reuse.
	/// </summary>
	private void ClearList()
	{
		for( int i = 0; i < m_SlotList.Count; i++ )
		{
			if( m_SlotList[i].m_isUse == false )
				continue;
			m_SlotList[i].m_isUse = false;
			m_SlotList[i].gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Returns the first unused pooled slot, or clones the prefab under the grid when every pooled
	/// slot is in use.
	/// </summary>
	private InnCharListSlot GetEmptySlot()
	{
		for( int i = 0; i < m_SlotList.Count; i++ )
		{
			if( m_SlotList[i].m_isUse == true )
				continue;
			m_SlotList[i].m_isUse = true;
			m_SlotList[i].gameObject.SetActive( true );
			return m_SlotList[i];
		}

		GameObject obj = NGUITools.AddChild( m_Grid.gameObject, m_SlotPrefab );
		UIPanel panel = obj.GetComponent<UIPanel>();
		if( panel )
			Destroy( panel );


		InnCharListSlot pData = obj.GetComponent<InnCharListSlot>();
		
		// If the clone has no InnCharListSlot, null is returned and the clone is not pooled;
		// UpdateCharList skips a null slot.
		if( pData != null )
		{
			pData.m_isUse = true;
			pData.gameObject.SetActive( true );
			pData.gameObject.transform.localScale = new Vector3( 0.9f, 0.9f, 0.0f );
			pData.SetOpenType( InnCharListSlotOpenType.UpGradeResourceList );
			m_SlotList.Add( pData );
		}
		return pData;
	}

	//================================================
	private bool isMatchingChar( CharInvenData _pCharInvenData )
	{
		// 나의 등급이랑 같아야 등장
		if( (int)m_TargetCharInvenData.m_CurGrade == (int)_pCharInvenData.m_CurGrade &&
			Main.m_CharacterManager.GetLevel((int)_pCharInvenData.m_CurExp) >= (int)m_TargetCharInvenData.m_CurGrade*10 )
			return true;
		return false;
	}

	public void UpdateCharList()
	{
		ClearList();

		// Rebuilds from the full inventory, skipping characters already chosen as resources,
		// locked ones, the target itself and those isExistSelectedChar reports.
		for( int i = 0; i < Main.m_CharacterManager.m_CharInven.Count; i++ )
		{
			CharInvenData pData = Main.m_CharacterManager.m_CharInven[i];
			if( isExistResourceList( pData ) == true )
				continue;
			if( (int)pData.m_isLock >= 1 )
				continue;
			if( m_TargetCharInvenData.m_UniqueIndex == pData.m_UniqueIndex )
				continue;
			if( Main.m_CharacterManager.isExistSelectedChar( (int)pData.m_UniqueIndex ) == true )
				continue;

			// A candidate also needs a level of at least the target grade times ten, so a grade 3
			// target lists grade 3 characters at level 30 or higher.
			if( isMatchingChar( pData ) == false )
				continue;

			InnCharListSlot pCharListSlot = GetEmptySlot();
			if( pCharListSlot != null )
			{
				pCharListSlot.gameObject.SetActive( true );
				pCharListSlot.SetData( pData );
			}
		}


		// Lays out the grid again after slots were reused or added.
		m_Grid.repositionNow = true;

		
		// While the window is hidden, the timer is armed so Update resets the scroll view 0.1
		// seconds later.
		if( m_isVisible == false )
			m_UpdateInvenLefeTime = 0.1f;
	}


	/// <summary>
	/// The huge starting value keeps the timer effectively idle until UpdateCharList arms it.
	/// </summary>
	private float m_UpdateInvenLefeTime = 1000000000.0f;
	void Update()
	{
		m_UpdateInvenLefeTime -= Time.deltaTime;
		if( m_UpdateInvenLefeTime < 0.0f )
		{
			// Reset first so the refresh runs once per arming.
			m_UpdateInvenLefeTime = 1000000000.0f;
			// Alpha and scrollbar value are moved to a nearby value and back so each assignment is
			// a change; the scroll bars and position are then recomputed and the bar is set to 0.
			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1.0f;
			if( m_UIScrollView.verticalScrollBar != null )
				m_UIScrollView.verticalScrollBar.value = 0.01f;
			if( m_UIScrollView.verticalScrollBar != null )
				m_UIScrollView.verticalScrollBar.value = 0.0f;
			m_UIScrollView.UpdateScrollbars( true );
			m_UIScrollView.UpdatePosition();
			if( m_UIScrollView.verticalScrollBar != null )
				m_UIScrollView.verticalScrollBar.value = 0.0f;
		}
	}
}
