/*
 * Shows one rune with its name, description and an action button, and serves as a reusable
 * scroll-list cell. UpdateData or SetData looks up the rune table row by index and redraws. The
 * slot type from the cell data decides the button text and what ClickCommonBtn does: equip,
 * remove, extract or feed to a pet. Confirmed actions are not performed here; they are queued as
 * message boxes. Beforehand, the rune, this slot or the slot index is stored on the message box
 * manager. An index of -2 turns on the unlock panel.
 */
using UnityEngine;

public class RuneExplainSlot : UIReuseScrollViewCell 
{
	[HideInInspector] public bool m_isUse = false;

	/// <summary>
	/// The socket position for Setting slots, which picks the unlock price in UpdateWindow.
	/// </summary>
	[HideInInspector] public int m_iSlotIndex = 0;
	[HideInInspector] public RuneExplainSlotType m_RuneExplainSlotType;

	public RuneTable m_pRuneTable;

	public RuneSlot m_RuneSlot;
	public UILabel m_RuneNameLabel;
	public UILabel m_RuneExplainLabel;
	public UILabel m_RuneBtnLabel;

	public GameObject m_UnLockObj;
	public UILabel m_UnLockBtn_Label;
	public UISprite m_UnLockBtn_PriceTypeSprite;
	public UILabel m_UnLockBtn_PriceLabel;

	public GameObject m_BtnObj;

	/// <summary>
	/// The jewel price for unlocking. It is assigned only in UpdateWindow for Setting slots; other
	/// types keep the previous value, which starts at 0.
	/// </summary>
	private int m_iUpgradePrice = 0;

	private int m_iRuneIndex;

	public UILabel m_RuneBtnLabel2;
	public UILabel m_UnlockBtnText;

	#region myData
    //UIReuseScorllViewCell 참고

    public override void UpdateData(IReuseCellData CellData)
    {
        ItemCellData pData = CellData as ItemCellData;

        // Cell data of another type leaves the slot unchanged.
        if (pData == null)
        {
            return;
        }
		// The type is set before SetData, because UpdateWindow reads it to choose the labels and
		// the price.
		m_RuneExplainSlotType = pData.m_RuneExplainSlotType;
        SetData(pData.m_RuneIndex);
    }
	#endregion


	public void SetData(int _iRuneIndex)
	{
		m_iRuneIndex = _iRuneIndex;

		// If the lookup yields null, UpdateWindow blanks the texts and hides the rune icon and the
		// button.
		m_pRuneTable = Main.m_GameTableManager.Find_RNT_Table(m_iRuneIndex);

		UpdateWindow();
	}

	void ClickEnchantBtn()
	{
		Main.m_EnchantRuneWindow.OpenWindow(Main.m_RuneSettingWindow.m_TargetCharInvenData, this);
	}

	void ClickCommonBtn()
	{
		switch(m_RuneExplainSlotType)
		{
		case RuneExplainSlotType.SettingList://리스트에서 장착할 룬정보 슬롯
			{

				bool isAleadySet = false;
				// Checks all five rune sockets of the target character. A match shows a warning
				// and stops, so the same rune isn't offered for equipping twice.
				for(int i = 0; i < 5; i++)
				{
					if(Main.m_RuneSettingWindow.m_TargetCharInvenData.m_RuneIndexes[i] == m_pRuneTable.m_iIndex)
					{
						Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(340));
						isAleadySet = true;
						break;
					}
				}

				if(!isAleadySet)
				{
					// The rune is stored on the message box manager so the SettingRune
					// confirmation knows what to equip.
					Main.m_MessageBoxManager.m_SettingRuneTable = m_pRuneTable;
					string strMsg;			
					strMsg = string.Format(ErrorList.GetErrorText(238), CommonFuctions.GetRuneFullName(m_pRuneTable));
					Main.m_MessageBoxManager.Add_Message(GameMessageType.SettingRune, strMsg);
				}
			}
			break;
		case RuneExplainSlotType.Setting://현재 캐릭터에 장착할 룬 슬롯
			{

				if(m_pRuneTable != null)
				{
					int iReclaimPrice = 0;
					// Removal cost follows grade: 1 costs 50, 2 costs 500 and 3 costs 1500. Any
					// other grade shows 0 in the message.
					if(m_pRuneTable.RuneGrade == 1)
						iReclaimPrice = 50;
					if(m_pRuneTable.RuneGrade == 2)
						iReclaimPrice = 500;
					if(m_pRuneTable.RuneGrade == 3)
						iReclaimPrice = 1500;
					
					// This slot is handed to the manager for the RemoveRune confirmation.
					Main.m_MessageBoxManager.m_pRemoveRuneExplainSlot = this;
					string strMsg;			
					strMsg = string.Format(ErrorList.GetErrorText(239), CommonFuctions.GetRuneFullName(m_pRuneTable), iReclaimPrice);
					Main.m_MessageBoxManager.Add_Message(GameMessageType.RemoveRune, strMsg);
				}
			}
			break;
		case RuneExplainSlotType.ExtractList:
			Main.m_ExtractRuneWindow.OpenWindow(m_pRuneTable);
			break;
		case RuneExplainSlotType.PetExpList:
			Main.m_PetExpRuneWindow.OpenWindow(m_pRuneTable);
			break;
		}
	}

	/// <summary>
	/// Returns a colored grade prefix with a trailing space for grades 1 to 3, and an empty string
	/// otherwise.
	/// </summary>
	string GetRuneGradeName(int _Grade)
	{
		string str = string.Empty;
		switch(_Grade)
		{
		case 1:
			str = string.Format("[5E554A]하급[-] ");
			break;
		case 2:
			str = string.Format("[8B5134]중급[-] ");
			break;
		case 3:
			str = string.Format("[F88031]상급[-] ");
			break;
		}	
		return str;
	}

	/// <summary>
	/// Outline color for the name label by grade; grades outside 1 to 3 get white.
	/// </summary>
	Color32 GetRuneGradeShoadowColor(int _Grade)
	{
		Color32 color = new Color32(255, 255, 255, 255);
		switch(_Grade)
		{
		case 1:
			color = new Color32(89, 37, 37, 255);
			break;
		case 2:
			color = new Color32(189, 80, 52, 255);
			break;
		case 3:
			color = new Color32(176, 91, 0, 255);
			break;
		}
		return color;
	}

	void UpdateWindow()
	{
		// Index -2 marks a locked socket, so the unlock panel is shown; any other index hides it.
		if(m_iRuneIndex == -2)
		{
			m_UnLockObj.SetActive(true);
		}
		else
		{
			m_UnLockObj.SetActive(false);
		}

		m_RuneSlot.SetData(m_pRuneTable);
		if(m_pRuneTable != null)
		{
			// List types show the owned count on the rune icon, and the equipped Setting slot
			// hides it.
			if(m_RuneExplainSlotType != RuneExplainSlotType.Setting)
			{
				m_RuneNameLabel.text = string.Format("{0}",
				                                     CommonFuctions.GetRuneFullName(m_pRuneTable));
				m_RuneNameLabel.effectColor = GetRuneGradeShoadowColor(m_pRuneTable.RuneGrade);
				m_RuneSlot.m_ItemCntLabel.text = m_pRuneTable.m_CurCnt.ToString();
				m_RuneSlot.m_ItemCntLabel.gameObject.SetActive(true);
			}
			else
			{
				m_RuneNameLabel.text = string.Format("{0}",
				                                     CommonFuctions.GetRuneFullName(m_pRuneTable));
				m_RuneNameLabel.effectColor = GetRuneGradeShoadowColor(m_pRuneTable.RuneGrade);
				m_RuneSlot.m_ItemCntLabel.gameObject.SetActive(false);
			}

			m_RuneExplainLabel.text = string.Format(" {0}", CommonFuctions.GetRuneExpName(m_pRuneTable));

			m_RuneSlot.gameObject.SetActive(true);
			m_BtnObj.SetActive(true);
		}
		else
		{
			m_RuneNameLabel.text = string.Empty;
			m_RuneExplainLabel.text = string.Empty;
			m_RuneSlot.gameObject.SetActive(false);
			m_BtnObj.SetActive(false);		
		}	

		// PetExpList sets no button text here and keeps whatever text the label had.
		switch(m_RuneExplainSlotType)
		{
		case RuneExplainSlotType.SettingList://리스트에서 장착할 룬정보 슬롯
			m_RuneBtnLabel.text = ErrorList.GetErrorText(20399);//장착
			break;
		case RuneExplainSlotType.Setting://현재 캐릭터에 장착할 룬 슬롯
			m_RuneBtnLabel.text = ErrorList.GetErrorText(20400);//해제
			// The unlock price grows with socket position: 0 costs 500, 1 costs 1000, 2 costs
			// 2000, 3 costs 3000 and 4 costs 5000. Other indexes keep the previous price.
			if(m_iSlotIndex == 0)
			{
				m_iUpgradePrice = 500;
			}
			if(m_iSlotIndex == 1)
			{
				m_iUpgradePrice = 1000;
			}
			if(m_iSlotIndex == 2)
			{
				m_iUpgradePrice = 2000;
			}
			if(m_iSlotIndex == 3)
			{
				m_iUpgradePrice = 3000;
			}
			if(m_iSlotIndex == 4)
			{
				m_iUpgradePrice = 5000;
			}
			m_UnLockBtn_PriceLabel.text = string.Format("{0:N0}", m_iUpgradePrice);

			// The optional labels are null-checked, so the slot works without them assigned.
			if(m_RuneBtnLabel2 != null)
			{
				m_RuneBtnLabel2.text = ErrorList.GetErrorText(20530);//제자리강화
			}

			break;
		case RuneExplainSlotType.ExtractList:
			m_RuneBtnLabel.text = ErrorList.GetErrorText(20401);//선택
			break;
		}

		if(m_UnlockBtnText != null)
		{
			m_UnlockBtnText.text = ErrorList.GetErrorText(341);//슬롯개방				
		}
	}

	void ClickUnLockBtn()
	{
		// The socket index is stored and the confirmation queued only when the player's jewels
		// cover the price. Otherwise a shortage message appears.
		if(Main.m_UserData.m_JewelController.isEnoughValue(m_iUpgradePrice))
		{
			Main.m_MessageBoxManager.m_RuneSlotUnlockIndex = m_iSlotIndex;
			string strMsg = string.Format(ErrorList.GetErrorText(240), m_iUpgradePrice);
			Main.m_MessageBoxManager.Add_Message(GameMessageType.UnlockRuneSlot, strMsg);
		}
		else
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(123));
		}
	}

	void ClickRuneNoticeBtn()
	{
		Main.m_CharNoticeWindow.OpenWindow(m_pRuneTable);	
	}
}
