/*
 * Reusable scroll-view cell that describes one special weapon and drives its button. Cell data
 * flows from UpdateData to SetData, which looks up the weapon table entry by index. UpdateWindow
 * then redraws the inner weapon slot, the labels and the buttons. The slot type decides two
 * things: the button text, and whether the button equips the weapon on the setting window's target
 * character (SettingList) or removes the equipped one (Setting). Confirmation steps go through the
 * message box manager. This slot first stores its weapon, itself or its slot index there, then
 * queues a typed message.
 */
using UnityEngine;

public class WeaponExplainSlot : UIReuseScrollViewCell
{
	[HideInInspector]public bool m_isUse = false;
	[HideInInspector]public int m_iSlotIndex;

	/// <summary>
	/// Chooses the mode. SettingList offers a weapon to equip. Setting shows the weapon already
	/// equipped.
	/// </summary>
	[HideInInspector]public WeaponExplainSlotType m_WeaponExplainSlotType;
	
	public SpecialWeaponTable m_pSpecialWeaponTable;
	public SpecialWeaponSlot m_SpecialWeaponSlot;

	public UILabel m_RuneNameLabel;
	public UILabel m_RuneExplainLabel;
	public UILabel m_RuneBtnLabel;
	
	public GameObject m_UnLockObj;
	public UILabel m_UnLockBtn_Label;
	public UISprite m_UnLockBtn_PriceTypeSprite;
	public UILabel m_UnLockBtn_PriceLabel;

	public UILabel m_SettingArmyTypeLabel;
	public GameObject m_BtnObj;

	int m_iUpgradePrice;

	int m_iSpecialWeaponIndex;

    public override void UpdateData (IReuseCellData CellData)
    {
		// Cells that are not ItemCellData are ignored, and the slot keeps what it showed before.
		ItemCellData WeaponSlotCellData = CellData as ItemCellData;
		if(WeaponSlotCellData == null)
		{
			return;
		}

		m_WeaponExplainSlotType = WeaponSlotCellData.m_WeaponExplainSlotType;
		// The slot type is stored before SetData, because UpdateWindow reads it while redrawing.
		SetData(WeaponSlotCellData.m_SpecialWeaponTable.m_iIndex);
    }

	public void SetData(int _iSWTIndex)
	{
		m_iSpecialWeaponIndex = _iSWTIndex;

		m_pSpecialWeaponTable = Main.m_GameTableManager.Find_SWT_Table(m_iSpecialWeaponIndex);
		UpdateWindow();
	}

	void ClickCommonBtn()
	{
		switch (m_WeaponExplainSlotType)
		{
			case WeaponExplainSlotType.SettingList :
			{
				if(m_pSpecialWeaponTable.m_ArmyType != Main.m_SpecialWeaponSettingWindow.m_TargetCharInvenData.pCHT.m_ArmyType)
				{
					// A weapon can only be equipped on a character of the same army type. Message
					// 330 names the weapon's army type, using text 20061 plus that type.
					string GetMessageText = string.Format(ErrorList.GetErrorText(330) , ErrorList.GetErrorText(20061 + m_pSpecialWeaponTable.m_ArmyType) );
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage , GetMessageText);
				
					return;
				}

				// A SpecialWeaponIndex of -1 means the target character has nothing equipped. Any
				// other value blocks equipping and shows message 304.
				if(Main.m_SpecialWeaponSettingWindow.m_TargetCharInvenData.m_SpecialWeaponIndex != -1)
				{
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage , ErrorList.GetErrorText(304));
					return;
				}
                
				// The weapon is stored before the confirmation is queued, so the
				// SettingSpecialWeapon handler knows which weapon to equip.
				Main.m_MessageBoxManager.m_SettingSpecialWeaponTable = m_pSpecialWeaponTable;

				string GetWeaponSetting = string.Format(ErrorList.GetErrorText(302) , m_pSpecialWeaponTable.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);

				Main.m_MessageBoxManager.Add_Message(GameMessageType.SettingSpecialWeapon,GetWeaponSetting);
			}
			break;
			case WeaponExplainSlotType.Setting :
			{
				if(m_pSpecialWeaponTable != null)
				{
					int RemoveGold = 2000;

					// This slot is stored as the one to remove. The confirmation text shows the
					// weapon name and a fixed 2000 gold.
					Main.m_MessageBoxManager.m_pRemoveSepcialWeaponExplainSlot = this;
					string GetMessageText = string.Format(ErrorList.GetErrorText(303) ,
						m_pSpecialWeaponTable.m_Name[Main.m_UserData.m_SelectedLanguageIndex],
						RemoveGold);

					Main.m_MessageBoxManager.Add_Message(GameMessageType.RemoveSpecialWeapon,GetMessageText);
				}
			}
			break;
		}
	}

	Color32 GetRuneGradeShoadowColor(int _Grade)
	{
		// Grades 1 to 3 each have a shadow color. Any other grade returns opaque white.
		Color32 ShoadowColor = new Color32(255,255,255,255);
		switch(_Grade)
		{
			case 1 : {ShoadowColor = new Color32(89,37,37,255);} 	break;
			case 2 : {ShoadowColor = new Color32(189,80,52,255);} 	break;
			case 3 : {ShoadowColor = new Color32(176,91,0,255);} 	break;
		}

		return ShoadowColor;
	}

	void UpdateWindow()
	{
		// An index of -2 marks a locked slot and shows its unlock object.
		if(m_iSpecialWeaponIndex == -2)
		{
			m_UnLockObj.SetActive(true);
        }
        else 
        {
			m_UnLockObj.SetActive(false);
		}
				
		// The inner slot handles a null table by clearing itself. The rest of this method repeats
		// that null split for the labels and the button.
		m_SpecialWeaponSlot.SetData(m_pSpecialWeaponTable);

        if (m_pSpecialWeaponTable != null)
        {
			if(m_WeaponExplainSlotType != WeaponExplainSlotType.Setting)
			{
				m_RuneNameLabel.text = string.Format("{0} ({1})" , m_pSpecialWeaponTable.m_Name[Main.m_UserData.m_SelectedLanguageIndex] , ErrorList.GetErrorText(20061 + m_pSpecialWeaponTable.m_ArmyType));
				// Outside Setting mode, the count label is reused to show the owned count in place
				// of the name text the inner slot wrote.
				m_SpecialWeaponSlot.m_ItemCntLabel.text = m_pSpecialWeaponTable.m_CurCnt.ToString();
				m_SpecialWeaponSlot.m_ItemCntLabel.gameObject.SetActive(true);
			}
			else
			{
				m_RuneNameLabel.text = string.Format("{0} ({1})" , m_pSpecialWeaponTable.m_Name[Main.m_UserData.m_SelectedLanguageIndex] , ErrorList.GetErrorText(20061 + m_pSpecialWeaponTable.m_ArmyType));
				m_SpecialWeaponSlot.m_ItemCntLabel.gameObject.SetActive(false);
			}

			RuneTable pRNT = Main.m_GameTableManager.Find_RNT_Table_EffectIndex(m_pSpecialWeaponTable.m_WeaponEffect);
			// The value is wrapped in NGUI color markup so it shows in green. It then fills the
			// rune explanation's format placeholder.
			string BonusValue = string.Format("[22ff22]{0}[-]" , m_pSpecialWeaponTable.m_WeaponEffectValue);
            m_RuneExplainLabel.text = string.Format(pRNT.m_Explain[Main.m_UserData.m_SelectedLanguageIndex] , BonusValue);
			
			m_SpecialWeaponSlot.gameObject.SetActive(true);

			m_BtnObj.SetActive(true);
        }
        else
        {
            m_RuneNameLabel.text = string.Empty;
            m_RuneExplainLabel.text = string.Empty;
			m_SpecialWeaponSlot.gameObject.SetActive(false);
			m_BtnObj.SetActive(false);
        }

		switch (m_WeaponExplainSlotType)
		{
			case WeaponExplainSlotType.SettingList :
			{
				m_RuneBtnLabel.text = ErrorList.GetErrorText(20399);

				// In SettingList mode, the button shows only when the weapon's army type matches
				// the target character's. This overrides the earlier m_BtnObj setting.
				if(m_pSpecialWeaponTable.m_ArmyType != Main.m_SpecialWeaponSettingWindow.m_TargetCharInvenData.pCHT.m_ArmyType)
				{
					m_BtnObj.SetActive(false);
				}
				else
				{
					m_BtnObj.SetActive(true);
				}
			}
			break;
			case WeaponExplainSlotType.Setting :
			{
				m_RuneBtnLabel.text = ErrorList.GetErrorText(20400);
			}
			break;
		}
	}

	void ClickUnLockBtn()
	{
		// The gold check uses m_iUpgradePrice. The slot index is stored so the UnlockRuneSlot
		// handler knows which slot to open.
		if(Main.m_UserData.m_GoldController.isEnoughValue(m_iUpgradePrice) == true)
		{
			Main.m_MessageBoxManager.m_RuneSlotUnlockIndex = m_iSlotIndex;
			string MessageText = string.Format(ErrorList.GetErrorText(240) ,m_iUpgradePrice);
			Main.m_MessageBoxManager.Add_Message(GameMessageType.UnlockRuneSlot,MessageText);
		}
		else
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage , ErrorList.GetErrorText(125));
			return;
		}
	}

	void ClickExtractBtn()
	{
		Main.m_ExtractWeaponWindow.OpenWindow(m_pSpecialWeaponTable);
	}

	void ClickEnchantBtn()
	{
		// This opens enchanting for the setting window's target character, not for this slot's
		// weapon.
		Main.m_EnchantWeaponWindow.OpenWindow(Main.m_SpecialWeaponSettingWindow.m_TargetCharInvenData);
	}

	void ClickWeaponNoticeBtn()
	{
		Main.m_CharNoticeWindow.OpenWindow(m_pSpecialWeaponTable);
	}
}
