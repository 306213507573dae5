/*
 * PurchaseStructure holds the fields of one purchase record. ShopBuyPopUpWindow is a plain class
 * that finds its panel and display slot by ID in InitGUI, which must run before OpenWindow.
 * Opening feeds the chosen slot's m_pSHT to the popup's own slot and shows the panel; closing
 * hides it.
 */
using UnityEngine;
using System.Security.Cryptography;
using MiniJSON;

public class PurchaseStructure
{
	public string orderId;
	public string productId;
	public string developerPayload;
	public string type;
	public long purchaseTime;
	public string purchaseToken;
	public string signature;
	public string originalJson;

	/// <summary>
	/// Only code inside PurchaseStructure can set this property.
	/// </summary>
	public string packageName { get; private set; }
}

public class ShopBuyPopUpWindow
{
	public GameObject  m_MainPanel;
	
	public BuyGoldSlot m_CurSelectItemSlot;

	public bool	m_isVisible = false;

	public void InitGUI()
	{
		m_MainPanel = NGUI_IDManager.FindInID<Transform>(5010).gameObject;
		m_CurSelectItemSlot = NGUI_IDManager.FindInID<BuyGoldSlot>(5011);
	}

	public void OpenWindow(BuyGoldSlot _CurSelectedItemSlot)
	{
		// The argument slot itself isn't stored; only its m_pSHT reaches the popup's slot.
		m_CurSelectItemSlot.SetData(_CurSelectedItemSlot.m_pSHT);
		m_isVisible = true;
		m_MainPanel.SetActive(true);
	}

	public void CloseWindow()
	{
		m_isVisible = false;
		m_MainPanel.SetActive(false);
	}
}
