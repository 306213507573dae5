/*
 * Lists the four equipment slots of one army type, shows that type's character model, and routes
 * slot selection to EquipMakingWindow. InitGUI binds widgets only once because of the m_InitGUI
 * guard. OpenWindow refreshes the slot data, rebuilds the model, then re-selects
 * m_CurSelectedSlotIndex, so the chosen slot index persists across openings and across army types.
 * CloseWindow removes the model and stops the sorting controller.
 */
using UnityEngine;

public class EquipSlotWindow : MonoBehaviour
{
    GameObject m_MainPanel;
    public bool m_isVisible = false;
    InGUICharSortingController m_InGUICharSortingController;

    bool m_InitGUI = false;
    ArmyType m_ArmyType;

    [HideInInspector]
    public int m_CurSelectedSlotIndex;
    EquipSlot[] m_EquipSlots = new EquipSlot[4];

    public void InitGUI()
    {
        if (m_InitGUI)
        {
            return;
        }
        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<Transform>(6770).gameObject;
        for (int i = 0; i < m_EquipSlots.Length; i++)
        {
            m_EquipSlots[i] = NGUI_IDManager.FindInID<EquipSlot>(6771 + i);
        }
        m_InGUICharSortingController = NGUI_IDManager.FindInID<InGUICharSortingController>(6775);
    }

    /// <summary>
    /// Opens the making window for the slot and turns on the selection frame for that slot only.
    /// </summary>
    public void ClickSlot(int _SlotIndex)
    {
        m_CurSelectedSlotIndex = _SlotIndex;
        Main.m_EquipMakingWindow.OpenWindow(m_ArmyType, _SlotIndex);

        for (int i = 0; i < m_EquipSlots.Length; i++)
        {
            if (_SlotIndex == i)
            {
                m_EquipSlots[i].m_SelectFrameObj.SetActive(true);
            }
            else
            {
                m_EquipSlots[i].m_SelectFrameObj.SetActive(false);
            }
        }
    }

    public void OpenWindow(ArmyType _ArmyType)
    {
        m_ArmyType = _ArmyType;

        UpdateWindow();

        ShowChar(_ArmyType);
        // Re-selects the remembered slot, which also opens the making window for it.
        Main.m_EquipSlotWindow.ClickSlot(this.m_CurSelectedSlotIndex);

        m_MainPanel.SetActive(true);
        m_isVisible = true;
    }

    void ShowChar(ArmyType _ArmyType)
    {
        // Clears the previous model first so that switching army type does not stack models.
        NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);

        // When no character of this army type is found, the model area stays empty and the
        // controller is not re-initialised.
        CharInvenData pInvenData = Main.m_CharacterManager.GetArmyTypeCharInMyChars(_ArmyType);
        if (pInvenData != null)
        {
            GameObject pCharObj = null;
            // Instantiates the prefab loaded from Resources by the character's model name.
            pCharObj = (GameObject)Instantiate(Resources.Load(pInvenData.pCHT.m_ModelName));
            Animator pCharAnimator = pCharObj.GetComponentInChildren<Animator>();
            if (pCharAnimator != null)
            {
                // Root motion is off so that animation cannot move the model away from the
                // controller's origin.
                pCharAnimator.applyRootMotion = false;
            }
            Main.m_CharacterManager.SetWeaponImg(pCharObj, pInvenData);
            NGUITools.SetChildLayer(pCharObj.transform, LayerMask.NameToLayer("NGUI"));
            if (pCharObj != null)
            {
                Transform pCharTM = pCharObj.transform;
                // Parents the model under the sorting controller with a reset local transform, so
                // it sits exactly at the controller's origin at unit scale.
                pCharTM.parent = m_InGUICharSortingController.gameObject.transform;
                pCharTM.localPosition = Vector3.zero;
                pCharTM.localRotation = Quaternion.identity;
                pCharTM.localScale = Vector3.one;
                pCharTM.gameObject.layer = m_InGUICharSortingController.gameObject.layer;
            }
            // Initialised only after the model is in place under it.
            m_InGUICharSortingController.Init();
        }
    }

    public void CloseWindow()
    {
        NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);
        m_InGUICharSortingController.Stop();
        m_MainPanel.SetActive(false);
        m_isVisible = false;
    }

    public void UpdateWindow()
    {
        for (int i = 0; i < 4; i++)
        {
            // Each of the four slots gets the entry Find_PartMaxMIX_Table returns for slot i, and
            // i is also passed as the slot index.
            MaterialMixTable pMIX = Main.m_GameTableManager.Find_PartMaxMIX_Table(true, 0, this.m_ArmyType, i);
            m_EquipSlots[i].SetData(pMIX, EqipSlotOpenType.EquipSlot, this.m_ArmyType, i);
        }
    }
}
