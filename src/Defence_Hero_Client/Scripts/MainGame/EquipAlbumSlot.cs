/*
 * Shows one equipment entry in an album grid built on the reusable scroll view. When the first
 * flag of m_isHave is false, the slot shows only its hidden root and clicks do nothing. Otherwise
 * it shows the star, image, grade box and localized name, and a click opens the album info window
 * for the entry.
 */
using UnityEngine;

public class EquipAlbumSlot : UIReuseScrollViewCell
{
    [HideInInspector]
    public bool m_isUse = false;

    public MaterialMixTable m_pMIX;

    public UISprite m_StarSprite;
    public UISprite m_ItemImageSprite;
    public UILabel m_ItemCntLabel;

    public UISprite m_GradeBG;
    public UILabel m_ItemNameLabel;

    EqipSlotOpenType m_EqipSlotOpenType;

    public GameObject m_ShowRoot;
    public GameObject m_HideRoot;

    ArmyType m_ArmyType;
    public int m_iSlotIndex;

    public override void UpdateData(IReuseCellData CellData)
    {
        ItemCellData cData = CellData as ItemCellData;
        if (cData == null)
            return;

        // Army type and slot index are fixed to Knight and -1 for album cells.
        SetData(cData.m_pMaterialMixTable, cData.m_EqipSlotOpenType, ArmyType.Knight, -1);
    }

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
        if(m_pMIX.m_isHave[0])
        {
            Main.m_EquipAlbumInfoWindow.OpenWindow(m_pMIX);
        }
    }

    void UpdateWindow()
    {
        // Unowned items stop here, so none of the item's sprites or name are drawn.
        if (m_pMIX.m_isHave[0] == false)
        {
            m_ShowRoot.SetActive(false);
            m_HideRoot.SetActive(true);
            return;
        }

        int Grade = m_pMIX.m_Grade;
        // Grade 3 gives the sprite names "ui_star03" and "new_box_3grade".
        m_StarSprite.spriteName = string.Format("ui_star{0:00}", Grade);
        m_ItemImageSprite.spriteName = m_pMIX.m_ItemImageFileName;        
        
        m_GradeBG.spriteName = string.Format("new_box_{0}grade", m_pMIX.m_Grade);
        // Names are stored per language and picked by the user's selected language index.
        m_ItemNameLabel.text = string.Format("{0}", m_pMIX.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex]);
        m_ItemImageSprite.gameObject.SetActive(true);

        m_ShowRoot.SetActive(true);
        m_HideRoot.SetActive(false);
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
