/*
 * Confirmation popup that shows an item before and after an upgrade, along with the gold it costs.
 * OpenWindow fills both slots and the cost label. ClickOK checks gold against the after entry,
 * starts the making request on EquipWindow and closes the popup.
 */
using UnityEngine;

public class EquipMakingPopUpWindow : MonoBehaviour
{
    GameObject m_MainPanel;
    [HideInInspector]
    public bool m_isVisible = false;

    EqipUpgradeSlot m_EquipSlot_Before;
    EqipUpgradeSlot m_EquipSlot_After;
    UILabel m_NeedGoldLabel;

    public void InitGUI()
    {
        m_MainPanel = NGUI_IDManager.FindInID<Transform>(6800).gameObject;

        m_EquipSlot_Before = NGUI_IDManager.FindInID<EqipUpgradeSlot>(6801);
        m_EquipSlot_After = NGUI_IDManager.FindInID<EqipUpgradeSlot>(6802);
        m_NeedGoldLabel = NGUI_IDManager.FindInID<UILabel>(6803);

        // ClickOK is private but is reached through this name-based button binding.
        NGUI_IDManager.SetButtonEvent(6805, gameObject, "ClickOK");
        NGUI_IDManager.SetButtonEvent(6806, gameObject, "CloseWindow");
    }

    private void ClickOK()
    {
        // Checks the cost of the after slot's entry, which OpenWindow set from _After; on a
        // shortfall the popup stays open.
        if (!Main.m_UserData.m_GoldController.isEnoughValue(this.m_EquipSlot_After.m_pMIX.m_NeedGold))
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
            return;
        }

        // Makes exactly one of the upgraded entry; server handling continues in EquipWindow's
        // request coroutine.
        StartCoroutine(Main.m_EquipWindow.REQ_MakingItem(m_EquipSlot_After.m_pMIX, 1));

        CloseWindow();
    }

    public void OpenWindow(MaterialMixTable _Before, MaterialMixTable _After)
    {
        m_EquipSlot_Before.SetData(_Before);
        m_EquipSlot_After.SetData(_After);
        m_NeedGoldLabel.text = string.Format("{0:N0}", _After.m_NeedGold);
        m_isVisible = true;
        m_MainPanel.SetActive(true);
    }

    public void CloseWindow()
    {
        m_isVisible = false;
        m_MainPanel.SetActive(false);

    }
}
