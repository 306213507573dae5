/*
 * A material item slot button. Awake hooks the button's click to ClickSlot. SetData stores the
 * item and open type and fills the icon, grade frame, name and count. ClickSlot opens a window
 * chosen by the open type and the item's type, so a click does nothing until SetData has run.
 */
using UnityEngine;

public class MaterialInvenSlot : MonoBehaviour
{
	[HideInInspector] public bool m_isUse;
	public MaterialItemTable m_pMIT;
	public UISprite m_IconSprite;
	public UISprite m_GradeBG;
	public UISprite m_CharImageSprite;
	public UISprite m_RuneBGSprite;
	public UILabel m_ItemNameLabel;
	public UILabel m_ItemCntLabel;

	MaterialInvenSlotOpenType m_OpenType;

	void Awake()
	{
		EventDelegate.Add(GetComponent<UIButton>().onClick, ClickSlot);
	}

	// Inventory: potions are used, orbs (item type 2) refined, the rest sold. Seed list: the seed to plant.
	void ClickSlot()
	{
		if (m_pMIT == null)
			return;

		switch (m_OpenType)
		{
		case MaterialInvenSlotOpenType.Inven:
			// Types 20 to 24 inclusive. Open types other than Inven and SeedList do nothing on a
			// click.
			if (m_pMIT.m_ItemType >= 20 && m_pMIT.m_ItemType <= 24)
				Main.m_UsePotionWindow.OpenWindow(m_pMIT);
			else if (m_pMIT.m_ItemType == 2)
				Main.m_RefiningWindow.OpenWindow(m_pMIT);
			else
				Main.m_SellMaterialWindow.OpenWindow(m_pMIT);
			break;
		case MaterialInvenSlotOpenType.SeedList:
			Main.m_FarmWindow.SetCurSeed(m_pMIT);
			Main.m_SeedListWindow.CloseWindow();
			break;
		}
	}

	public void SetData(MaterialItemTable _pMIT, MaterialInvenSlotOpenType _OpenType)
	{
		m_pMIT = _pMIT;
		m_OpenType = _OpenType;

		// Rune frames and hero faces are shown by the caller after SetData.
		m_RuneBGSprite.gameObject.SetActive(false);
		m_CharImageSprite.gameObject.SetActive(false);
		// The icon is hidden only for InvenChar.
		m_IconSprite.gameObject.SetActive(m_OpenType != MaterialInvenSlotOpenType.InvenChar);

		// Grade 3 gives "new_box_3grade".
		m_GradeBG.spriteName = string.Format("new_box_{0}grade", m_pMIT.m_Grade);
		m_IconSprite.spriteName = m_pMIT.m_ItemImageFileName;
		m_ItemNameLabel.text = string.Format("{0}", m_pMIT.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex]);
		// A refine result shows the refined count; every other open type shows the count held.
		if (m_OpenType == MaterialInvenSlotOpenType.RefineResult)
			m_ItemCntLabel.text = string.Format("{0}", m_pMIT.m_RefineCurCnt);
		else
			m_ItemCntLabel.text = string.Format("{0}", m_pMIT.m_CurCnt);
	}
}
