/*
 * A guild shop slot. SetData shows the item's image, its name in the selected language and its
 * price with thousands grouped. A click hands the slot itself to the guild shop window, which can
 * read m_pGST from it.
 */
using UnityEngine;

public class BuyGuildSlot : MonoBehaviour
{
	[HideInInspector] public bool m_isUse;
	public GuildShopTable m_pGST;
	public GameObject m_FocusFrameObj;

	public UISprite m_ItemImageSprite;
	public UILabel m_ItemNameLabel;
	public UILabel m_PriceLabel;

	void Awake()
	{
		EventDelegate.Add(GetComponent<UIButton>().onClick, ClickSlot);
	}

	void ClickSlot()
	{
		Main.m_GuildShopWindow.ClickItemSlot(this);
	}

	public void SetData(GuildShopTable _pGST)
	{
		m_pGST = _pGST;
		m_ItemImageSprite.spriteName = m_pGST.ShopImageName;
		m_ItemNameLabel.text = string.Format("{0}", m_pGST.itemname[Main.m_UserData.m_SelectedLanguageIndex]);
		m_PriceLabel.text = string.Format("{0:N0}", m_pGST.needprice);
	}
}
