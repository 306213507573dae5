/*
 * Runs the clan window's tab bar: InitGUI binds five tab buttons to click handlers and caches each
 * tab's toggle and button components. Each handler closes the clan sub-windows held on Main and
 * opens the one for its tab, so one content panel shows at a time. OpenWindow resets to the clan
 * info tab and enables or hides tabs depending on clan membership and master or co-master role,
 * then brings the panel in. CloseWindow only dismisses this panel and leaves the sub-windows as
 * they are.
 */
using UnityEngine;

	public class
ClanWindow : MonoBehaviour
{
	/// <summary>
	/// Assigned in InitGUI; OpenWindow and CloseWindow dereference it, so InitGUI must run before
	/// either.
	/// </summary>
	NGUI_MyPanelManager	m_MainPanel	= null;
	public bool			m_isVisible	= false;

	UIInput 			m_SearchFriendNameInput = null;

	bool				m_InitGUI	= false;

	/// <summary>
	/// Index i holds the components found under ID 5410+i, in the order of the handlers bound in
	/// InitGUI: 0 clan info, 1 members, 2 clan list, 3 master management, 4 guild shop.
	/// </summary>
	UIToggle[]			m_TabToggles	= new UIToggle[5];
	UIButton[]			m_TabBtns		= new UIButton[5];

	public void
	InitGUI()
	{
		// The guard makes repeated calls no-ops, so the lookups and bindings run only once.
		if( this.m_InitGUI == true )	return;

		this.m_InitGUI = true;

		// Add Event
		m_MainPanel		= NGUI_IDManager.FindInID<NGUI_MyPanelManager>(5400);

		// Handlers are bound by method name as strings, so renaming a Click method means changing
		// its string here as well.
		NGUI_IDManager.SetButtonEvent( 5401, gameObject, "CloseWindow" );

		NGUI_IDManager.SetButtonEvent( 5410, gameObject, "ClickMyClanInfo" );            // 개인정보
		NGUI_IDManager.SetButtonEvent( 5411, gameObject, "ClickClanMember" );            // 멤버관리
		NGUI_IDManager.SetButtonEvent( 5412, gameObject, "ClickClanList" );              // 클랜리스트
		NGUI_IDManager.SetButtonEvent( 5413, gameObject, "ClickClanMaster" );            // 길드장관리	
		NGUI_IDManager.SetButtonEvent( 5414, gameObject, "ClickGuildShop" );              // 길드상점 

		for( int i=0; i<m_TabToggles.Length; ++i )
		{
			m_TabToggles[i] = NGUI_IDManager.FindInID<UIToggle>(5410+i);
            m_TabBtns[i] = NGUI_IDManager.FindInID<UIButton>(5410 + i);
		}
	}

	void
	ClickGuildShop()
	{
		// Each tab handler follows the same order: close all four clan sub-windows first, then
		// open the selected panel, so no two panels stay open together.
		Main.m_Clan_ClanList_Window.CloseWindow();
		Main.m_Clan_ClanMaster_Window.CloseWindow();
		Main.m_Clan_Member_Window.CloseWindow();
		Main.m_Clan_MyClanInfo_Window.CloseWindow();

		Main.m_Clan_MyClanInfo_Window.CloseWindow();
		Main.m_GuildShopWindow.OpenWindow();
	}


	void
	ClickMyClanInfo()
	{
		Main.m_Clan_ClanList_Window.CloseWindow();
		Main.m_Clan_ClanMaster_Window.CloseWindow();
		Main.m_Clan_Member_Window.CloseWindow();
		Main.m_Clan_MyClanInfo_Window.CloseWindow();

		Main.m_Clan_MyClanInfo_Window.OpenWindow();

		Main.m_GuildShopWindow.CloseWindow();
	}

	void
	ClickClanMember()
	{
		Main.m_Clan_ClanList_Window.CloseWindow();
		Main.m_Clan_ClanMaster_Window.CloseWindow();
		Main.m_Clan_Member_Window.CloseWindow();
		Main.m_Clan_MyClanInfo_Window.CloseWindow();

		Main.m_Clan_Member_Window.OpenWindow();

		Main.m_GuildShopWindow.CloseWindow();
	}

	void
	ClickClanMaster()
	{
		Main.m_Clan_ClanList_Window.CloseWindow();
		Main.m_Clan_ClanMaster_Window.CloseWindow();
		Main.m_Clan_Member_Window.CloseWindow();
		Main.m_Clan_MyClanInfo_Window.CloseWindow();

		Main.m_Clan_ClanMaster_Window.OpenWindow();

		Main.m_GuildShopWindow.CloseWindow();
	}

	void
	ClickClanList()
	{
		Main.m_Clan_ClanList_Window.CloseWindow();
		Main.m_Clan_ClanMaster_Window.CloseWindow();
		Main.m_Clan_Member_Window.CloseWindow();
		Main.m_Clan_MyClanInfo_Window.CloseWindow();

		Main.m_Clan_ClanList_Window.OpenWindow();

		Main.m_GuildShopWindow.CloseWindow();
	}


	public void
	OpenWindow()
	{
		// 클랜창을 기본적으로 클랜정보를 눌러줍니다.
		Main.m_Clan_ClanList_Window.CloseWindow();
		Main.m_Clan_ClanMaster_Window.CloseWindow();
		Main.m_Clan_Member_Window.CloseWindow();
		Main.m_Clan_MyClanInfo_Window.CloseWindow();
		Main.m_Clan_MyClanInfo_Window.OpenWindow();

		Main.m_GuildShopWindow.CloseWindow();

		// 각 탭을 처음 상태로 만들어 줬고.
		for( int i=0; i<m_TabBtns.Length; ++i )
		{
			// Only the first tab, clan info, is checked, matching the sub-window opened above.
			if( i == 0 )
			{
				m_TabToggles[i].Set( true );
			}
			else
			{
				m_TabToggles[i].Set( false );
			}
			
		}

            //------------------------------------------------
            // 클랜에 가입 되어 있는 것이 아닐때 처리...
            if (Main.m_UserData.m_UserInfo.m_MyClanIndex == -1)
            {
                // Without a clan (index -1), only the clan info and clan list tabs stay usable,
                // and members and master management are disabled.
                m_TabBtns[0].isEnabled = true;
                m_TabBtns[1].isEnabled = false;
                m_TabBtns[2].isEnabled = true;
                m_TabBtns[3].isEnabled = false;
            }
            else
            {
                m_TabBtns[0].isEnabled = true;
                m_TabBtns[1].isEnabled = true;
                m_TabBtns[3].isEnabled = true;

                // Unless the user's ID equals the clan's master or co-master ID, the master tab is
                // hidden entirely, not just disabled.
                if (Main.m_UserData.m_MyClanData.m_MasterUserID == Main.m_UserData.m_UserInfo.m_ID ||
                    Main.m_UserData.m_MyClanData.m_CoMasterUserID == Main.m_UserData.m_UserInfo.m_ID)
                {
                    // 클랜장 부클랜장인 경우의 처리
                    m_TabBtns[3].isEnabled = true;
                    m_TabBtns[3].gameObject.SetActive(true);
                }
                else
                {
                    m_TabBtns[3].isEnabled = false;
                    m_TabBtns[3].gameObject.SetActive(false);
                }
            }

		// 버튼 활성화 처리를 해준다....
		for( int i=0; i<m_TabBtns.Length; ++i )
		{
			// This runs after every isEnabled change above, so it sees each button's final state.
			CommonFuctions.ActiveSubBtnState(m_TabBtns[i]);
		}

		m_MainPanel.BringIn();

		m_isVisible	= true;

		// 단짝 퀘스트 지령
		Main.m_OptionWindow.ShowTutorialTalk( TutorialType.GUILD, false );
	}

	public void
	CloseWindow()
	{
		m_MainPanel.Dismiss();

		m_isVisible	= false;
	}
}
