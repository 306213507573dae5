/*
 * A reusable scroll-view cell that draws one character inventory entry and sends clicks on it to
 * whichever window the cell was opened for. Data arrives either from the scroll view through
 * UpdateData, whose ItemCellData carries both the character and the open type, or through
 * SetOpenType followed by SetData; both paths end in UpdateWindow, which redraws the widgets from
 * m_pCharInvenData. The stored open type decides which display branches of UpdateWindow and which
 * action of ClickChar run, so when the cell is driven directly SetOpenType has to come before
 * SetData. UpdateWindow reads shared state from the Main managers and also writes the computed
 * enchant percentage back into the character data.
 */
using System;
using UnityEngine;

public class InnCharListSlot : UIReuseScrollViewCell
{
    
    [HideInInspector]
    public bool m_isUse;
    /// <summary>
    /// Set by UpdateData or SetOpenType; until then it holds the enum's default value.
    /// </summary>
    private InnCharListSlotOpenType m_InnCharListSlotOpenType;
    
    /// <summary>
    /// The character being shown; a null value, or one with a null pCHT, makes UpdateWindow show
    /// m_HideRoot instead of the details.
    /// </summary>
    public CharInvenData m_pCharInvenData;
    
    public UILabel m_LevelLabel;
    
    public UISprite m_CharSprite;
    public UILabel m_CharNameLabel;

    
    /// <summary>
    /// m_ShowRoot and m_HideRoot are always switched opposite each other by UpdateWindow.
    /// </summary>
    public GameObject m_ShowRoot;
    public GameObject m_HideRoot;
    
    /// <summary>
    /// Switched on by ClickChar in the SelectedCharSlot, Inven and StoreHouse modes, after the
    /// owning window's UnFocusAllSlot clears the other cells.
    /// </summary>
    public GameObject m_FocusObj;

    public UIButton m_ChangeBtn;

    public GameObject m_UseMarkObj;

    public int m_CharSlotIndex;

    public UILabel m_ChangeBtnLabel;
    public UILabel m_UpgradeCntLabel;
    public UILabel m_BattlePointLabel;
    public UISprite m_ArmyTypeIcon;
    public UISprite m_ElementTypeIcon;

    public UISprite m_GradeBG;

    public UILabel m_EnchantOptionLabel;

    public GameObject m_isLockObj;

    /// <summary>
    /// Only touched in DeckCharList mode; in other modes it keeps whatever state the reused cell
    /// last had.
    /// </summary>
    public GameObject m_isMaskObj;

    /// <summary>
    /// Optional gauge; every UpdateWindow path checks it for null before use.
    /// </summary>
    public UISlider m_CharCardGauge;
    public UILabel m_CharCardCntLabel;
    public UILabel m_EnchantLevelLabel;

    public UISprite m_StarSprite;

    void Awake()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Cell data that is not an ItemCellData is ignored, so the cell keeps showing its previous
    /// character.
    /// </summary>
    public override void UpdateData(IReuseCellData CellData)
    {
        ItemCellData pItemCellData = CellData as ItemCellData;
        if (pItemCellData == null)
            return;

        m_pCharInvenData = pItemCellData.m_pCharInvenData;
        m_InnCharListSlotOpenType = pItemCellData.m_InnCharListSlotOpenType;
        

        UpdateWindow();
    }

    public void UpdateWindow()
    {
        // In Collection mode a character template with m_InAlbum of 0 and no cards is drawn
        // hidden; if it has cards it falls through and is drawn like any other entry.
        if(m_InnCharListSlotOpenType == InnCharListSlotOpenType.Collection && m_pCharInvenData != null && m_pCharInvenData.pCHT != null && m_pCharInvenData.pCHT.m_InAlbum == 0)
        {
            if(m_pCharInvenData.pCHT.m_CharCardCnt == 0)
            {
                m_ShowRoot.SetActive(false);
                m_HideRoot.SetActive(true);
                if (m_CharCardGauge != null)
                    {
                        m_CharCardGauge.gameObject.SetActive(false);
                    }
                return;
            }
        }

        // Unlike the Collection branch above, this branch also resets the grade box sprite.
        if (m_pCharInvenData == null || m_pCharInvenData.pCHT == null)
        {
            m_ShowRoot.SetActive(false);
            m_HideRoot.SetActive(true);
            m_GradeBG.spriteName = "box_1grade";
            return;
        }

        // The sprite name is built from the current grade, so grade 3 gives new_box_3grade.
        m_GradeBG.spriteName = string.Format("new_box_{0}grade", (int)m_pCharInvenData.m_CurGrade);
        // Army types outside the four cases leave the previous sprite, which in a reused cell may
        // belong to another character.
        switch (m_pCharInvenData.pCHT.m_ArmyType)
        {
            case (int)eARMY_TYPE.eARMY_TYPE_KNIGHT:
                m_ArmyTypeIcon.spriteName = "card_job_knight";
                break;
            case (int)eARMY_TYPE.eARMY_TYPE_ARCHER:
                m_ArmyTypeIcon.spriteName = "card_job_archer";
                break;
            case (int)eARMY_TYPE.eARMY_TYPE_WIZARD:
                m_ArmyTypeIcon.spriteName = "card_job_wizard";
                break;
            case (int)eARMY_TYPE.eARMY_TYPE_HEALER:
                m_ArmyTypeIcon.spriteName = "card_job_healer";
                break;
        }
        if (m_ElementTypeIcon != null)
        {
            switch (m_pCharInvenData.pCHT.m_Elements)
            {
                case (int)eELEMENT.eELEMENT_1:
                    m_ElementTypeIcon.spriteName = "ui_attribute_1";
                    break;
                case (int)eELEMENT.eELEMENT_2:
                    m_ElementTypeIcon.spriteName = "ui_attribute_2";
                    break;
                case (int)eELEMENT.eELEMENT_3:
                    m_ElementTypeIcon.spriteName = "ui_attribute_3";
                    break;
                case (int)eELEMENT.eELEMENT_4:
                    m_ElementTypeIcon.spriteName = "ui_attribute_4";
                    break;
                case (int)eELEMENT.eELEMENT_5:
                    m_ElementTypeIcon.spriteName = "ui_attribute_5";
                    break;
            }
        }

        // The level is derived from experience by the character manager, not stored on the
        // inventory entry.
        m_LevelLabel.text = string.Format("{0}", Main.m_CharacterManager.GetLevel((int)m_pCharInvenData.m_CurExp));
        m_CharSprite.spriteName = string.Format("{0}", m_pCharInvenData.pCHT.m_FaceSpriteName);
        // Names are stored per language and indexed by the user's selected language.
        m_CharNameLabel.text = string.Format("{0}", m_pCharInvenData.pCHT.m_CharName[Main.m_UserData.m_SelectedLanguageIndex]);
        // The 00 format pads a numeric grade to two digits, so grade 5 becomes ui_star05.
        m_StarSprite.spriteName = string.Format("ui_star{0:00}", m_pCharInvenData.m_CurGrade);

        m_ShowRoot.SetActive(true);
        m_HideRoot.SetActive(false);
        
        // The use mark is only updated in Inven mode and marks characters found in the selected
        // set.
        if (m_InnCharListSlotOpenType == InnCharListSlotOpenType.Inven)
        {            
            if (Main.m_CharacterManager.isExistSelectedChar((int)m_pCharInvenData.m_UniqueIndex))
            {
                m_UseMarkObj.SetActive(true);
            }
            else
            {
                m_UseMarkObj.SetActive(false);
            }
        }
        // Shows how far the grade has risen above the template default, e.g. default 3 and current
        // 5 give (+2).
        if ((int)m_pCharInvenData.m_CurGrade > (int)m_pCharInvenData.pCHT.m_DefaultGrade)
            m_UpgradeCntLabel.text = string.Format("(+{0})", (int)m_pCharInvenData.m_CurGrade - (int)m_pCharInvenData.pCHT.m_DefaultGrade);
        else
            m_UpgradeCntLabel.text = string.Empty;
        m_BattlePointLabel.text = string.Format("BP {0}", m_pCharInvenData.m_CurBP);

        // Collection mode overwrites the level label with the character name, so the level set
        // above is not shown there.
        if (m_InnCharListSlotOpenType == InnCharListSlotOpenType.Collection)
        {
            m_LevelLabel.text = string.Format("{0}", m_pCharInvenData.pCHT.m_CharName[Main.m_UserData.m_SelectedLanguageIndex]);
        }

        if (m_EnchantOptionLabel != null)
        {
            // Each option slot contributes its value divided by the table's m_RangeMax; the sum is
            // averaged over all option slots and scaled to a percentage.
            float Value = 0;
            bool isBuffing = false;
            for (int i = 0; i < (int)eENCHANTMAX.eENCHANTMAX_OPTION; i++)
            {
                // An index of -1 marks an empty slot; a set slot whose table entry is null still
                // counts as buffed but adds nothing.
                if (m_pCharInvenData.m_BuffIndex[i] != (Int16)(-1))
                {
                    isBuffing = true;
                    BuffTable pTable = Main.m_GameTableManager.m_BUF[m_pCharInvenData.m_BuffIndex[i]];
                    if (pTable != null)
                    {
                        Value += (float)((int)m_pCharInvenData.m_BuffValue[i]) / (float)pTable.m_RangeMax;
                    }
                }
            }
            // With four option slots holding 50 of 100 and 25 of 100, Value is 0.75 and the
            // percent is 18.75, shown by N0 as 19%; the result is stored on the character even
            // when no slot is set.
            m_pCharInvenData.m_Percent = (float)Value / (float)((int)eENCHANTMAX.eENCHANTMAX_OPTION) * (float)100.0f;
            if (isBuffing)
            {
                m_EnchantOptionLabel.text = String.Format("{0:N0}%", (float)m_pCharInvenData.m_Percent);
            }
            else
            {
                m_EnchantOptionLabel.text = string.Empty;
            }
        }

        // The lock marker is shown only when m_isLock equals the Lock value of eCharLockType.
        if (m_isLockObj != null)
        {
            if (m_pCharInvenData.m_isLock == (int)eCharLockType.eCharLockType_Lock)
            {
                m_isLockObj.SetActive(true);
            }
            else
            {
                m_isLockObj.SetActive(false);
            }
        }

        switch (m_InnCharListSlotOpenType)
        {
            case InnCharListSlotOpenType.DeckCharList:
                // When the deck window's m_iEmptySlotIndex is -1, characters outside the selected
                // set are masked; otherwise nothing is masked.
                if (Main.m_DeckWindowManager.m_iEmptySlotIndex == -1)
                {
                    if (Main.m_CharacterManager.isExistSelectedChar((int)m_pCharInvenData.m_UniqueIndex))
                    {
                        m_isMaskObj.SetActive(false);
                    }
                    else
                    {
                        m_isMaskObj.SetActive(true);
                    }
                }
                else
                {
                    m_isMaskObj.SetActive(false);
                }
                break;
        }
        if (m_CharCardGauge != null)
        {
            m_CharCardGauge.gameObject.SetActive(true);
            // The card count is measured against a fixed 10, so 4 cards give a gauge value of 0.4
            // and the label 4/10.
            m_CharCardGauge.value = m_pCharInvenData.pCHT.m_CharCardCnt / 10f;
            m_CharCardCntLabel.text = string.Format("{0}/{1}", m_pCharInvenData.pCHT.m_CharCardCnt, 10);
        }

        if (m_EnchantLevelLabel != null)
        {
            // Enchant levels of zero or below leave the label empty.
            if (m_pCharInvenData.m_EnchantLevel > 0)
            {
                m_EnchantLevelLabel.text = String.Format("+{0}", m_pCharInvenData.m_EnchantLevel);
            }
            else
            {
                m_EnchantLevelLabel.text = string.Empty;
            }
        }

        // Sets the same star sprite name as earlier in this method.
        m_StarSprite.spriteName = string.Format("ui_star{0:00}", m_pCharInvenData.m_CurGrade);
    }

    /// <summary>
    /// Acts according to the open type: the selection modes move focus and update info panels, and
    /// the resource modes hand the character to the matching window.
    /// </summary>
    public void ClickChar()
    {
        switch (m_InnCharListSlotOpenType)
        {
            case InnCharListSlotOpenType.SelectedCharSlot:
                // The inn window's focus is only cleared while it shows its deck; the deck
                // window's focus is always cleared before this cell is highlighted.
                if (Main.m_INNWindowManager.isShowDeck)
                {
                    Main.m_INNWindowManager.UnFocusAllSlot();
                }
                Main.m_DeckWindowManager.UnFocusAllSlot();
                m_FocusObj.SetActive(true);
                break;
            case InnCharListSlotOpenType.DeckCharList:
                Main.m_DeckWindowManager.UnFocusAllSlot();
                if (m_pCharInvenData != null)
                {
                    Main.m_DeckWindowManager.ClickInvenChar((int)m_pCharInvenData.m_UniqueIndex);
                }
                break;
            case InnCharListSlotOpenType.Inven:
                Main.m_INNWindowManager.UnFocusAllSlot();
                if (m_pCharInvenData != null)
                {
                    // The selected unique index is stored before the info panel is updated with
                    // the same character.
                    Main.m_INNWindowManager.SetCurSelectedCharUniqueIndex((int)m_pCharInvenData.m_UniqueIndex);
                    Main.m_INNWindowManager.UpdateCharInfo(m_pCharInvenData);
                    m_FocusObj.SetActive(true);
                }
                break;
            case InnCharListSlotOpenType.StoreHouse:
                Main.m_StoreHouseWindow.UnFocusAllSlot();
                if (m_pCharInvenData != null)
                {
                    Main.m_StoreHouseWindow.UpdateCharInfo(m_pCharInvenData);
                    m_FocusObj.SetActive(true);
                }
                break;
            case InnCharListSlotOpenType.Collection:
                // The card window opens only for characters that are in the album or have at least
                // one card, and this cell is remembered on the list window as the last clicked
                // card.
                if(m_pCharInvenData.pCHT.m_InAlbum > 0 || m_pCharInvenData.pCHT.m_CharCardCnt > 0)
                    {
                        Main.m_CharCardWindow.OpenWindow(m_pCharInvenData, false, true);
                        Main.m_CharListWindow.m_LastClickCard = this;
                    }                
                break;
            case InnCharListSlotOpenType.Lobby:
                Main.m_CharCardWindow.OpenWindow(m_pCharInvenData, false);
                break;
            // Each List mode adds the character to its window's resources, and the paired mode
            // without List removes it from the same window.
            case InnCharListSlotOpenType.EnchantResourceList:
                Main.m_CharEnchantWindow.AddResourceChar(m_pCharInvenData);
                break;
            case InnCharListSlotOpenType.EnchantResource:
                Main.m_CharEnchantWindow.RemoveResourceChar(m_pCharInvenData);
                break;
            case InnCharListSlotOpenType.UpGradeResourceList:
                Main.m_CharUpGradeWindow.AddResourceChar(m_pCharInvenData);
                break;
            case InnCharListSlotOpenType.UpgradeResource:
                Main.m_CharUpGradeWindow.RemoveResourceChar(m_pCharInvenData);
                break;
            case InnCharListSlotOpenType.SellHeroList:
                Main.m_SellCharWindow.AddResourceChar(m_pCharInvenData);
                break;
            case InnCharListSlotOpenType.SellHero:
                Main.m_SellCharWindow.RemoveResourceChar(m_pCharInvenData);
                break;
            case InnCharListSlotOpenType.EnchantOptionResourcesList:
                Main.m_EnchantOptionWindow.AddResourceChar(m_pCharInvenData);
                break;
            case InnCharListSlotOpenType.EnchantOptionResources:
                Main.m_EnchantOptionWindow.RemoveResourceChar(m_pCharInvenData);
                break;
            case InnCharListSlotOpenType.DefaultGradeUpList:
                Main.m_CharDefaultGradeUpWindow.AddResourceChar(m_pCharInvenData);
                break;
            case InnCharListSlotOpenType.DefaultGradeUpresources:
                Main.m_CharDefaultGradeUpWindow.RemoveResourceChar(m_pCharInvenData);
                break;
            case InnCharListSlotOpenType.DeckRecom:
                Main.m_CharCardWindow.OpenWindow(m_pCharInvenData, false);
                break;
            case InnCharListSlotOpenType.EnchantLevelList:
                Main.m_EnchantCharWindow.AddResourceChar(m_pCharInvenData);
                break;
            case InnCharListSlotOpenType.EnchantLevelResources:
                Main.m_EnchantCharWindow.RemoveResourceChar(m_pCharInvenData);
                break;
        }
    }
    void ClickChangeBtn()
    {
    }

    /// <summary>
    /// Only stores the mode and does not redraw; call SetData or UpdateWindow afterwards.
    /// </summary>
    public void SetOpenType(InnCharListSlotOpenType _InnCharListSlotOpenType)
    {
        m_InnCharListSlotOpenType = _InnCharListSlotOpenType;
    }

    /// <summary>
    /// Keeps the current open type, so the mode must already be set before the redraw.
    /// </summary>
    public void SetData(CharInvenData _pCharInvenData)
    {
        m_pCharInvenData = _pCharInvenData;
        UpdateWindow();
    }
}
