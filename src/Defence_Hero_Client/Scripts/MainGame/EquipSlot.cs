/*
 * Draws one equipment slot from a MaterialMixTable and remembers how it was opened. SetData stores
 * the item, open mode, army type and slot index and redraws at once. A null item blanks the image,
 * count, grade box and name. Clicks act only in EquipSlot mode, where the slot index is passed to
 * the equip slot window.
 */
using UnityEngine;

/// <summary>
/// 장비 인벤토리 슬롯 정보 갱신 처리
/// </summary>
public class EquipSlot : MonoBehaviour
{
    [HideInInspector]
    public bool m_isUse = false;

    public UISprite m_StarSprite;

    public MaterialMixTable m_pMIX;

    public UISprite m_ItemImageSprite;
    public UILabel m_ItemCntLabel;

    public UISprite m_GradeBG;
    public UILabel m_ItemNameLabel;

    EqipSlotOpenType m_EqipSlotOpenType;

    public GameObject m_SelectFrameObj;

    ArmyType m_ArmyType;
    public int m_iSlotIndex;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void ClickBtn()
    {
        // 장비착용창에서 열림
        switch (m_EqipSlotOpenType)
        {
            case EqipSlotOpenType.EquipSlot:
                Main.m_EquipSlotWindow.ClickSlot(m_iSlotIndex);
                break;
            // Slots opened from the equipment explanation or the upgrade window ignore clicks.
            case EqipSlotOpenType.EquipExplain:    // 장비창에서 열림
                break;
            case EqipSlotOpenType.EquipUpgradeWindow:
                break;
        }
    }

    void UpdateWindow()
    {
        if(m_pMIX == null)
        {
            m_ItemImageSprite.gameObject.SetActive(false);
            m_ItemCntLabel.text = string.Empty;
            m_GradeBG.spriteName = string.Format("");
            // The empty branch tolerates a name label that is not assigned.
            if(m_ItemNameLabel != null)
                m_ItemNameLabel.text = string.Empty;

            return;
        }

        int Grade = m_pMIX.m_Grade;
        // Two-digit padding turns grade 5 into "ui_star05", and the grade box becomes
        // "new_box_5grade".
        m_StarSprite.spriteName = string.Format("ui_star{0:00}", Grade);
        m_ItemImageSprite.spriteName = m_pMIX.m_ItemImageFileName;
        m_GradeBG.spriteName = string.Format("new_box_{0}grade", m_pMIX.m_Grade);
        m_ItemNameLabel.text = string.Format("{0}", m_pMIX.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex]);
        m_ItemImageSprite.gameObject.SetActive(true);
    }

    public void SetData(MaterialMixTable _pMIX, EqipSlotOpenType _EqipSlotOpenType, ArmyType _m_ArmyType = default(ArmyType), int _iSlotIndex = -1)
    {        
        m_ArmyType = _m_ArmyType;
        m_pMIX = _pMIX;

        m_EqipSlotOpenType = _EqipSlotOpenType;
        m_iSlotIndex = _iSlotIndex;
        UpdateWindow();
    }
}
