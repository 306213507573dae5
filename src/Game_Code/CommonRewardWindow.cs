/*
 * Shows one reward popup in one of four layouts: a generic sprite with name and count, a special
 * weapon slot, a rune slot, or an equipment or dress slot built from a mix table row. Each open
 * method activates its part of the window, deactivates the others, fills it, sets the message and
 * then activates the root object. CloseWindow only deactivates the root. InitGUI must run first,
 * because every part is looked up there by numeric UI id.
 */
using UnityEngine;

public class CommonRewardWindow : MonoBehaviour 
{
	/// <summary>
	/// A plain GameObject rather than a panel manager, so showing and hiding is just SetActive.
	/// </summary>
	public GameObject		m_MainPanel;
	
	public bool					m_isVisible;
	
	UISprite					m_ImageSprite;
	UILabel						m_ItemName;
	UILabel						m_ItemCntLabel;
	
	UILabel						m_MessageLabel;
	
	GameObject					m_RewardRoot;
	
	EquipSlot					m_EqiupSlot;
	
	EquipSlot					m_DressSlot;
	
	SpecialWeaponSlot			m_WeaponSlot;
	
	RuneSlot2					m_RuneSlot;
	
	public void InitGUI()
	{
		m_MainPanel			= NGUI_IDManager.FindInID<Transform>(3700).gameObject;
		
		m_ImageSprite			= NGUI_IDManager.FindInID<UISprite>(3701);
		
		m_ItemCntLabel		    = NGUI_IDManager.FindInID<UILabel>(3702);
		
		m_ItemName				= NGUI_IDManager.FindInID<UILabel>(3703);
		
		m_MessageLabel			= NGUI_IDManager.FindInID<UILabel>(3704);
		
		NGUI_IDManager.SetButtonEvent( 3720, this.gameObject, "CloseWindow" );		
		
		m_EqiupSlot			= NGUI_IDManager.FindInID<EquipSlot>(3705);
		
		m_RewardRoot		= NGUI_IDManager.FindInID<Transform>(3706).gameObject;
		
		m_DressSlot			= NGUI_IDManager.FindInID<EquipSlot>(3707);		
		
		m_WeaponSlot		= NGUI_IDManager.FindInID<SpecialWeaponSlot>(3708);
		
		m_RuneSlot			= NGUI_IDManager.FindInID<RuneSlot2>(3709);
	}
	
	public void OpenRewardWindow(string _Message ,string _ItemName,string _ItemSpriteName,int _Cnt)
	{		
		m_RewardRoot.SetActive(true);
		
		m_EqiupSlot.gameObject.SetActive(false);
		
		m_DressSlot.gameObject.SetActive(false);		
		
		m_WeaponSlot.gameObject.SetActive(false);
		
		m_RuneSlot.gameObject.SetActive(false);
		
		m_ImageSprite.spriteName				  	= _ItemSpriteName;
		
		m_ItemName.text							= string.Format("{0}", _ItemName);
		
		// Formats with group separators and no decimals; for example, 12345 becomes 12,345 in
		// cultures that use commas.
		m_ItemCntLabel.text						= string.Format("{0:N0}", _Cnt);
		
		m_MessageLabel.text        = _Message;
		
		m_isVisible								= true;
		
		m_MainPanel.SetActive(true);
	}
	
	public void OpenWeaponRewardWindow(string _Message , int _SWTIndex)
	{
		m_WeaponSlot.gameObject.SetActive(true);
		
		m_RewardRoot.SetActive(false);
		
		m_EqiupSlot.gameObject.SetActive(false);
		
		m_DressSlot.gameObject.SetActive(false);
		
		m_RuneSlot.gameObject.SetActive(false);
		
		SpecialWeaponTable _SWT = Main.m_GameTableManager.Find_SWT_Table(_SWTIndex);
		// When no SWT row is found, the weapon slot is still shown with whatever data it held
		// before.
		if( _SWT != null )
		{
			m_WeaponSlot.SetData(_SWT);
		}		
		
		m_MessageLabel.text			= _Message;
		
		m_isVisible					= true;
		
		m_MainPanel.SetActive(true);
	}
	
	public void OpenRuneRewardWindow(string _Message , int _RNTIndex)
	{
		m_WeaponSlot.gameObject.SetActive(false);
		
		m_RewardRoot.SetActive(false);
		
		m_EqiupSlot.gameObject.SetActive(false);
		
		m_DressSlot.gameObject.SetActive(false);
		
		m_RuneSlot.gameObject.SetActive(true);
		
		RuneTable _RNT = Main.m_GameTableManager.Find_RNT_Table(_RNTIndex);
		// The same holds for the rune slot when no RNT row exists.
		if( _RNT != null )
		{
			m_RuneSlot.SetData(_RNT);
		}		
		
		m_MessageLabel.text			= _Message;
		
		m_isVisible					= true;
		
		m_MainPanel.SetActive(true);
	}
	
	public void OpenEquipWindow(int _EquipIndex)
	{
		m_RewardRoot.SetActive(false);
		
		m_RuneSlot.gameObject.SetActive(false);
		
		// If no mix row is found, the message keeps its previous text, yet the window still opens.
		MaterialMixTable _MIX = Main.m_GameTableManager.Find_MIX_Table(_EquipIndex);
		if( _MIX != null )
		{
			//출력 타입
			//1 : 캐릭터
			//2 : 스킬
			//3 : 아이템(의상)
			//4 : 장비(기사무기)			
			//5 : 장비(기사방어구)
			//6 : 장비(군주방어구)			
			//7 : 장비(악세사리)
			//8 : 특수무기
			
			if(_MIX.m_iResultType == 4)
			{
				// Type 4 uses the equip slot, while types 5 and 6 both use the dress slot. For any
				// other type, the equip, dress and weapon slots keep their earlier visibility.
				m_EqiupSlot.gameObject.SetActive(true);
				
				m_DressSlot.gameObject.SetActive(false);		
				
				m_WeaponSlot.gameObject.SetActive(false);
				
				m_EqiupSlot.SetData(_MIX, EqipSlotOpenType.EquipMakeCommonRewardWindow, ArmyType.Knight,  -1);
			}
			
			if(_MIX.m_iResultType == 5)
			{
				m_EqiupSlot.gameObject.SetActive(false);
				
				m_DressSlot.gameObject.SetActive(true);		
				
				m_WeaponSlot.gameObject.SetActive(false);
				
				m_DressSlot.SetData(_MIX, EqipSlotOpenType.EquipMakeCommonRewardWindow, ArmyType.Knight,  -1);
			}
			
			if(_MIX.m_iResultType == 6)
			{
				m_EqiupSlot.gameObject.SetActive(false);
				
				m_DressSlot.gameObject.SetActive(true);		
				
				m_WeaponSlot.gameObject.SetActive(false);
				
				// Type 6 is filled exactly like type 5, with ArmyType.Knight and -1.
				m_DressSlot.SetData(_MIX, EqipSlotOpenType.EquipMakeCommonRewardWindow, ArmyType.Knight,  -1);
			}
			
			// Takes the item name at the user's selected language index and inserts it into
			// localized text 276.
			m_MessageLabel.text        = string.Format(ErrorList.GetErrorText(276),_MIX.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex]);
		}
			
		m_isVisible								= true;
		
		m_MainPanel.SetActive(true);		
	}
	
	public void CloseWindow()
	{
		m_isVisible = false;
		m_MainPanel.SetActive(false);
	}	
}
