/*
 * Shows one equipment tier for a chosen army type and slot, and lets the player step through tier
 * indices 0 to 9. OpenWindow uses Find_PartMaxMIX_Table to set the reference tier
 * m_DefaultArrayIndex, which is -1 when the lookup returns null. UpdateWindow loads the displayed
 * (top) entry and the entry to make (bottom), fills the material slots from the bottom entry, and
 * sets the make button from CalculateMakingCnt and the tier position. ClickMakeBtn either makes
 * the top entry directly on a first equip, or passes both entries to EquipMakingPopUpWindow for
 * confirmation.
 */
using UnityEngine;

public class EquipMakingWindow : MonoBehaviour
{

    public GameObject m_MainPanel;
    public bool m_isVisible = false;

    int m_CurDisplayArrayIndex = 1;     // 업그레이드시 바뀌는 인덱스. 실제 보여지는 인덱스.
    EquipSlot m_EquipSlot;

    UILabel m_ItemNameLabel;
    UILabel[] m_ItemEffectsLabels = new UILabel[5];
    UILabel m_ItemExplainLabel;

    /// <summary>
    /// Three material slots, filled in order from the bottom entry's needed items.
    /// </summary>
    ItemSlot[] m_ResourcesSlot = new ItemSlot[3];

    UIButton m_MakingBtn;

    /// <summary>
    /// The top entry is the one displayed; the bottom entry supplies the materials and is what the
    /// popup upgrades to.
    /// </summary>
    MaterialMixTable m_pTopItemMIX;
    MaterialMixTable m_pBottomItemMIX;

    GameObject m_ResouceRoot;

    ArmyType m_SelectedArmyType;
    int m_SelectedEquipSlotIndex;

    /// <summary>
    /// Array index of the entry found in OpenWindow, or -1 when none was found; the make button's
    /// rules are measured against it.
    /// </summary>
    int m_DefaultArrayIndex;
    /// <summary>
    /// Set by UpdateWindow when the top and bottom entries are the same object.
    /// </summary>
    bool m_isFirstEquip;

    public void InitGUI()
    {
        m_MainPanel = NGUI_IDManager.FindInID<Transform>(6720).gameObject;

        m_EquipSlot = NGUI_IDManager.FindInID<EquipSlot>(6721);
        m_ItemNameLabel = NGUI_IDManager.FindInID<UILabel>(6722);
        for (int i = 0; i < m_ItemEffectsLabels.Length; i++)
        {
            m_ItemEffectsLabels[i] = NGUI_IDManager.FindInID<UILabel>(6723 + i);
        }

        m_ItemExplainLabel = NGUI_IDManager.FindInID<UILabel>(6728);

        for (int i = 0; i < m_ResourcesSlot.Length; i++)
        {
            m_ResourcesSlot[i] = NGUI_IDManager.FindInID<ItemSlot>(6731 + i);
        }

        m_MakingBtn = NGUI_IDManager.FindInID<UIButton>(6734);
        m_ResouceRoot = NGUI_IDManager.FindInID<Transform>(6730).gameObject;

        NGUI_IDManager.SetButtonEvent(6734, gameObject, "ClickMakeBtn");
        NGUI_IDManager.SetButtonEvent(6735, gameObject, "ClickPreEquip");
        NGUI_IDManager.SetButtonEvent(6736, gameObject, "ClickNextEquip");
    }

    private void ClickMakeBtn()
    {
        // On a first equip the top entry is made at once after a gold check; otherwise the popup
        // compares top against bottom.
        if (m_isFirstEquip)
        {
            if (!Main.m_UserData.m_GoldController.isEnoughValue(this.m_pTopItemMIX.m_NeedGold))
            {
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
                return;
            }

            StartCoroutine(Main.m_EquipWindow.REQ_MakingItem(m_pTopItemMIX, 1));
        }
        else
        {
            Main.m_EquipMakingPopUpWindow.OpenWindow(this.m_pTopItemMIX, this.m_pBottomItemMIX);
        }
    }

    private void EmptyAllResourceSlot()
    {
        for (int i = 0; i < m_ResourcesSlot.Length; i++)
        {
            m_ResourcesSlot[i].SetData(null, ItemSlotOpenType.MakingPopUp, -1);
        }
    }
    /// <summary>
    /// Returns how many times the bottom entry can be made, as the minimum of held count divided by
    /// needed count over its materials, using integer division. For example, holding 7 and 10 of
    /// two items that need 3 and 4 gives min(2, 2) = 2. Items whose table is missing are skipped,
    /// and if every one is missing the result stays 99999.
    /// </summary>
    public int CalculateMakingCnt()
    {
        int iMinCnt = 99999;
        for (int i = 0; i < m_pBottomItemMIX.m_NeedItemsIndex.Length; i++)
        {
            MaterialItemTable pMIT = Main.m_GameTableManager.Find_MIT_Table(m_pBottomItemMIX.m_NeedItemsIndex[i]);
            if (pMIT != null)
            {
                int iItemCnt = (int)pMIT.m_CurCnt / m_pBottomItemMIX.m_NeedItemsCnt[i];
                if (iMinCnt > iItemCnt)
                {
                    iMinCnt = iItemCnt;
                }
            }
        }

        // For Magiculeduplum results, any count of one or more is reported as exactly 1.
        if (m_pBottomItemMIX.m_iResultType == (int)ResultItemType.Magiculeduplum && iMinCnt >= 1)
        {
            // 마드플첨에는 1 이상 조각이 있으면 강화 무조건 1 활성화.
            return 1;
        }

        return iMinCnt;
    }

    public void OpenWindow(ArmyType _ArmyType, int _SlotIndex)
    {
        m_SelectedArmyType = _ArmyType;
        m_SelectedEquipSlotIndex = _SlotIndex;

        // Reset before the lookup so a previous slot's tier does not carry over when nothing is
        // found.
        m_DefaultArrayIndex = -1;
        m_CurDisplayArrayIndex = 0;

        m_pTopItemMIX = Main.m_GameTableManager.Find_PartMaxMIX_Table(true, 0, this.m_SelectedArmyType, m_SelectedEquipSlotIndex);
        if (m_pTopItemMIX != null)
        {
            m_DefaultArrayIndex = m_pTopItemMIX.m_ArrayIndex;
            m_CurDisplayArrayIndex = this.m_DefaultArrayIndex;
        }

        UpdateWindow();

        m_isVisible = true;
        m_MainPanel.SetActive(true);
    }

    void ClickNextEquip()
    {
        m_CurDisplayArrayIndex++;
        // Keeps the index within 0 to 9 inclusive.
        if (m_CurDisplayArrayIndex >= 9)
        {
            m_CurDisplayArrayIndex = 9;
        }
        UpdateWindow();
    }
    void ClickPreEquip()
    {
        m_CurDisplayArrayIndex--;
        if (m_CurDisplayArrayIndex < 0)
        {
            m_CurDisplayArrayIndex = 0;
        }
        UpdateWindow();
    }

    private void UpdateWindow()
    {
        m_pTopItemMIX = Main.m_GameTableManager.Find_NextOrPreMIX_Table(m_SelectedArmyType, m_SelectedEquipSlotIndex, m_CurDisplayArrayIndex);
        m_ItemNameLabel.text = string.Format("{0}", m_pTopItemMIX.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex]);
        for (int i = 0; i < m_ItemEffectsLabels.Length; i++)
        {
            m_ItemEffectsLabels[i].text = string.Empty;
        }

        // Effect labels are filled only for buffs whose table is found, so the text packs into the
        // first labels without gaps.
        int iLabelIndex = 0;
        for (int i = 0; i < m_pTopItemMIX.m_BuffInfo.Count; i++)
        {
            MaterialMixTable_BuffInfo pBuffInfo = m_pTopItemMIX.m_BuffInfo[i];

            BuffTable pBUT = Main.m_GameTableManager.Find_BUF_Table(pBuffInfo.m_BuffIndex);
            if (pBUT != null)
            {
                m_ItemEffectsLabels[iLabelIndex].text = string.Format("- " + pBUT.m_BuffDisplayText[Main.m_UserData.m_SelectedLanguageIndex], pBuffInfo.m_EffectValue);
                iLabelIndex++;
            }
        }

        m_EquipSlot.SetData(m_pTopItemMIX, EqipSlotOpenType.EquipExplain, m_SelectedArmyType, -1);
        m_ItemExplainLabel.text = string.Format("{0}", this.m_pTopItemMIX.m_ItemExplain[Main.m_UserData.m_SelectedLanguageIndex]);


        // With no reference tier at index 0, the bottom entry is looked up with the same index as
        // the top, which makes a first equip when the lookup returns the same object; otherwise
        // the bottom entry is the next index.
        if (m_DefaultArrayIndex == -1 && m_CurDisplayArrayIndex == 0)
        {
            // 현재 보여주고 있는장비와 강화되어 보여주어질 장비 비교.
            m_pBottomItemMIX = Main.m_GameTableManager.Find_NextOrPreMIX_Table(m_SelectedArmyType, m_SelectedEquipSlotIndex, m_CurDisplayArrayIndex);
        }
        else
        {
            m_pBottomItemMIX = Main.m_GameTableManager.Find_NextOrPreMIX_Table(m_SelectedArmyType, m_SelectedEquipSlotIndex, m_CurDisplayArrayIndex + 1);
        }

        if (m_pBottomItemMIX != null)
        {
            // This is a reference comparison, so it depends on the table lookup returning the same
            // instance for the same index.
            if (m_pTopItemMIX == m_pBottomItemMIX)
            {
                m_isFirstEquip = true;
            }
            else
            {
                m_isFirstEquip = false;
            }

            // Clearing first keeps slots from an earlier entry with more materials from lingering.
            EmptyAllResourceSlot();
            for (int i = 0; i < m_pBottomItemMIX.m_NeedItemsIndex.Length; i++)
            {
                MaterialItemTable pMIT = Main.m_GameTableManager.Find_MIT_Table(m_pBottomItemMIX.m_NeedItemsIndex[i]);
                if (pMIT != null)
                {
                    m_ResourcesSlot[i].SetData(pMIT, ItemSlotOpenType.MakingPopUp, m_pBottomItemMIX.m_NeedItemsCnt[i]);
                }
            }

            int iMakingCnt = CalculateMakingCnt();
            // When both indices are 0, the button is shown and enabled only if at least one item
            // can be made.
            if (m_CurDisplayArrayIndex == 0 && m_DefaultArrayIndex == 0)
            {
                m_MakingBtn.gameObject.SetActive(true);
                if (iMakingCnt >= 1)
                {
                    m_MakingBtn.isEnabled = true;
                }
                else
                {
                    m_MakingBtn.isEnabled = false;
                }
            }
            else
            {
                // The tier where making is allowed is the reference tier, or tier 0 when there is
                // no reference; for example, a reference of -1 gives -1 + 1 = 0, and a reference
                // of 2 allows tier 2, which makes tier 3.
                int iOffsetIndex = 0;
                if (m_DefaultArrayIndex == -1)
                {
                    iOffsetIndex = 1;
                }
                if ((m_CurDisplayArrayIndex == (m_DefaultArrayIndex + iOffsetIndex) && iMakingCnt >= 1))
                {
                    
                    m_MakingBtn.isEnabled = true;
                    m_MakingBtn.gameObject.SetActive(true);
                }
                else
                {
                    // Past the makeable tier the button is hidden. At or before it with no
                    // materials, the button is shown but disabled. Before it with materials, the
                    // button keeps its previous visibility and is disabled.
                    if (m_CurDisplayArrayIndex > (m_DefaultArrayIndex + iOffsetIndex))
                    {
                        m_MakingBtn.gameObject.SetActive(false);
                    }
                    else if (iMakingCnt == 0)
                    {
                        m_MakingBtn.gameObject.SetActive(true);
                    }

                    m_MakingBtn.isEnabled = false;
                }
            }

            m_ResouceRoot.SetActive(true);
            // Materials are hidden for tiers below the reference tier.
            if (m_CurDisplayArrayIndex < m_DefaultArrayIndex)
            {
                m_ResouceRoot.SetActive(false);
            }
        }
        else
        {
            // With no bottom entry, the materials are hidden and the button keeps the state from
            // the previous update.
            m_ResouceRoot.SetActive(false);
        }

        // Applied last, after the button's active and enabled states are settled.
        CommonFuctions.ActiveSubBtnState(m_MakingBtn);
    }
    public void CloseWindow()
    {
        m_isVisible = false;
        m_MainPanel.SetActive(false);
    }
}
