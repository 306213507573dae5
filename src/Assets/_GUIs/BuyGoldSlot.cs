/*
 * A shop slot for one ShopTable row: a click, wired in Awake, hands the slot to the shop window,
 * and SetData shows the row's image, its name in the selected language and its price.
 */
using UnityEngine;

public class BuyGoldSlot : MonoBehaviour
{
	[HideInInspector] public bool m_isUse;
	public ShopTable m_pSHT;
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
		Main.m_ShopWindow.ClickItemSlot(this);
	}

	public void SetData(ShopTable _pSHT)
	{
		m_pSHT = _pSHT;
		m_ItemImageSprite.spriteName = m_pSHT.ShopImageName;
		m_ItemNameLabel.text = string.Format("{0}", m_pSHT.itemname[Main.m_UserData.m_SelectedLanguageIndex]);
		m_PriceLabel.text = string.Format("{0:#,0.##}", m_pSHT.needprice);
	}
}
