/*
 * Guild shop buy popup: InitGUI finds its panel and preview slot by ID; OpenWindow copies the
 * chosen slot's m_pGST into that preview, then activates the panel.
 */
using UnityEngine;

public class GuildShopBuyPopUpWindow {

	public GameObject 	m_MainPanel;
	
	public BuyGuildSlot	m_CurSelectItemSlot;
	public bool			m_isVisible;
	
	public void InitGUI()
	{
		m_MainPanel = NGUI_IDManager.FindInID<Transform>(11710).gameObject;
		m_CurSelectItemSlot = NGUI_IDManager.FindInID<BuyGuildSlot>(11711);
	}

	public void OpenWindow( BuyGuildSlot _CurSelectedItemSlot )
	{
		m_CurSelectItemSlot.SetData( _CurSelectedItemSlot.m_pGST );
		m_isVisible = true;
		m_MainPanel.SetActive ( true );
	}

	public void CloseWindow()
	{
		m_isVisible = false;
		m_MainPanel.SetActive ( false );
	}
}
