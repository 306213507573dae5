/*
 * Switches a collection panel between tabs by opening one of three list windows held on Main and
 * closing the other two. InitGUI must run once before OpenWindow, because it looks up the panel
 * and the six tab toggles and buttons by numeric ID and binds the button clicks to this object's
 * methods by name. OpenWindow sets the toggle states for the requested tab and then runs that
 * tab's click handler.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using CodeStage.AntiCheat.Plugins.AndroidNative;

public class CollectionWindow : MonoBehaviour
{
/////////////////////////////////////////////////////GUI
	NGUI_MyPanelManager m_MainPanel;

	public bool m_isVisible = false;
	UIInput m_SearchFriendNameInput;

	bool m_InitGUI = false;
	/// <summary>
	/// There are six slots, indexed by the integer values of CollectionWindowOpenType that
	/// OpenWindow compares against; InitGUI fills them from IDs 15210 through 15215.
	/// </summary>
	UIToggle[] m_TabToggles = new UIToggle[6];
	UIButton[] m_TabBtns = new UIButton[6];
	/////////////////////////////////////////////////////

	bool m_bFirstOpen = true;

	//////////////////////////////////////////
	// 초기화
	//////////////////////////////////////////
	public void InitGUI()
	{
		//초기화가 이미 되엇으면 패스
		if( m_InitGUI)
			return;
		
		//초기화 완료
		m_InitGUI = true;

		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(15200);
		// SetButtonEvent takes the handler as a method name string, so renaming a handler below
		// means changing the string too.
		NGUI_IDManager.SetButtonEvent(15201, gameObject, "CloseWindow");
		NGUI_IDManager.SetButtonEvent(15210, gameObject, "ClickHeroCollection");
		NGUI_IDManager.SetButtonEvent(15211, gameObject, "ClickEquipCollection");
		NGUI_IDManager.SetButtonEvent(15212, gameObject, "ClickWeaponCollection");
		NGUI_IDManager.SetButtonEvent(15213, gameObject, "ClickPetCollection");
		NGUI_IDManager.SetButtonEvent(15214, gameObject, "ClickRuneCollection");
		NGUI_IDManager.SetButtonEvent(15215, gameObject, "ClickTrophyCollection");
		for( int index=0; index<m_TabToggles.Length; ++index)
		{
			// Each tab's toggle and button share one ID, counting up from 15210 in the same order
			// as the SetButtonEvent calls above.
			m_TabToggles[index] = NGUI_IDManager.FindInID<UIToggle>( 15210 + index);
			m_TabBtns[index] = NGUI_IDManager.FindInID<UIButton>( 15210 + index);
		}
	}
	void ClickHeroCollection()
	{
		Main.m_CharListWindow.OpenWindow();
		Main.m_EquipListWindow.CloseWindow();
		Main.m_AchievementListWindow.CloseWindow();
	}
	void ClickEquipCollection()
	{
		Main.m_CharListWindow.CloseWindow();
		Main.m_EquipListWindow.OpenWindow();
		Main.m_AchievementListWindow.CloseWindow();
	}
	void ClickTrophyCollection()
	{
		Main.m_CharListWindow.CloseWindow();
		Main.m_EquipListWindow.CloseWindow();
		Main.m_AchievementListWindow.OpenWindow();
	}

/////////////////////////////////////////////////////////////////////////////
	//컬렉션창 열기
	public void OpenWindow( CollectionWindowOpenType _CollectionWindowOpenType)
	{
		m_MainPanel.BringIn();

		m_isVisible = true;

		// Only None on a first open is redirected. A first open with any other tab leaves
		// m_bFirstOpen true, so a later None still becomes Equip once.
		if( m_bFirstOpen && _CollectionWindowOpenType==CollectionWindowOpenType.None)
		{
			_CollectionWindowOpenType = CollectionWindowOpenType.Equip;
			m_bFirstOpen = false;
		}

		for( int index=0; index<m_TabBtns.Length; ++index)
		{
			// Only the toggle whose index equals the type's integer value is switched on: a value
			// of 2 turns on toggle 2 and the other five off, and a value outside 0 to 5 leaves all
			// six off.
			if((int)_CollectionWindowOpenType == index)
			{
				m_TabToggles[index].value = true;
			}
			else
			{
				m_TabToggles[index].value = false;
			}
		}
		switch(_CollectionWindowOpenType)
		{
		case CollectionWindowOpenType.Hero: ClickHeroCollection(); break;
		case CollectionWindowOpenType.Equip: ClickEquipCollection(); break;
		// Weapon, Pet and Rune only update the toggles here; the three list windows keep whatever
		// open or closed state they had.
		case CollectionWindowOpenType.Weapon:  break;
		case CollectionWindowOpenType.Pet:  break;
		case CollectionWindowOpenType.Rune:  break;
		case CollectionWindowOpenType.Trophy: ClickTrophyCollection(); break;
		}
	}

	//컬렉션창 닫기
	public void CloseWindow()
	{
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}
}
