/*
 * Runs the shop screen. InitGUI finds its panel, scroll view, grid and slot template by UI ID and
 * binds buttons to methods by name. Tab clicks set the current category and rebuild the slot list
 * from the shop table, keeping rows that match the category and are unlocked by the player's
 * cleared stage. Picking a slot and pressing buy checks balances, then opens a confirmation popup;
 * confirming starts either a store purchase or a server request coroutine, chosen by the row's
 * price type and reward type. The RES_ methods parse replies of '&'-separated rows of
 * '`'-separated fields and write the returned values into user data, while Update re-lays out the
 * scroll view shortly after each rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class ShopWindow : MonoBehaviour
{
	#region COMPONENT
	/// <summary>
	/// Pool of slots cloned from the template. ClearList marks them unused and GetEmptySlot hands
	/// them out again, so entries are reused and the list never shrinks.
	/// </summary>
	List< BuyGoldSlot > m_SlotList = new List< BuyGoldSlot >();
	NGUI_MyPanelManager m_MainPanel;
	UIPanel m_UIScrollViewPanel;
	UIScrollView m_UIScrollView;
	UIGrid m_Grid;
	GameObject m_SlotPrefab;
	
	/// <summary>
	/// Confirmation popup opened by ClickBuyBtn; its confirm and close buttons are bound to
	/// ClickConfirmBtn and ConfirmWindowClose in InitGUI.
	/// </summary>
	public ShopBuyPopUpWindow m_ShopBuyPopUpWindow = new ShopBuyPopUpWindow();

	/// <summary>
	/// Slot the purchase applies to. It is reset to null on every tab change and in OpenWindow, so
	/// ClickBuyBtn does nothing until a slot is clicked again.
	/// </summary>
	BuyGoldSlot m_CurSelectedItemSlot = null;
	/// <summary>
	/// Cast to int and compared with ShopTable.Category in UpdateItemList; it stays at its last
	/// value between visits, starting at Item.
	/// </summary>
	ShopCategory m_iCurCategory = ShopCategory.Item;
	#endregion

	#region SYSTEM_VARIABLE
	[HideInInspector] public bool m_isVisible;
	/// <summary>
	/// Makes InitGUI run once, so button events are not bound twice.
	/// </summary>
	bool m_InitGUI = false;
	#endregion

	#region GAME_VARIABLE 
	/// <summary>
	/// Countdown in seconds for the scroll-view refresh in Update. UpdateItemList arms it at 0.1,
	/// and Update sets it back to this large value, which leaves it effectively idle.
	/// </summary>
	float m_UpdateInvenLefeTime = 999999999;
	#endregion
	
	#region UI_COMPONENT
	GameObject m_AdditionalExplainObj;
	UISprite m_AdditionalExplainIcon;
	UISpriteAnimation2 m_AdditionalExplainIconAni;
	UILabel m_AdditionalExplainText;
	#endregion
	
	// 통신 관련
	public bool m_SentBuyGoldPacket;

	GameObject m_RubyTab;
	public string key;

	/// <summary>
	/// Must run before OpenWindow or any click handler, because it fills every UI reference those
	/// methods use.
	/// </summary>
	public void InitGUI()
	{
		if(m_InitGUI == true)
		{
			return;
		}
		m_InitGUI = true;

		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(5000);

		//////////////////////////////////////////////////////////
		//
		// CloseWindowBtn
		//
		NGUI_IDManager.SetButtonEvent(5002, this.gameObject, "CloseWindow");

		//////////////////////////////////////////////////////////
		//
		// Tab
		//
		NGUI_IDManager.SetButtonEvent(5003, this.gameObject, "ClickITemTab");
		NGUI_IDManager.SetButtonEvent(5004, this.gameObject, "ClickRubyTab");
		NGUI_IDManager.SetButtonEvent(5005, this.gameObject, "ClickGoldTab");

		//////////////////////////////////////////////////////////
		//
		// Grid
		//
		m_UIScrollView = NGUI_IDManager.FindInID< UIScrollView >(5006);
		m_UIScrollViewPanel = NGUI_IDManager.FindInID< UIPanel >(5006);
		m_Grid = NGUI_IDManager.FindInID< UIGrid >(5007);
		// The template is hidden so that only clones made by GetEmptySlot appear in the grid.
		m_SlotPrefab = NGUI_IDManager.FindInID< Transform >(5099).gameObject;
		m_SlotPrefab.SetActive(false);

		//////////////////////////////////////////////////////////
		//
		// Buy Btn
		//
		NGUI_IDManager.SetButtonEvent(5008, this.gameObject, "ClickBuyBtn");

		NGUI_IDManager.SetButtonEvent(5013, this.gameObject, "ClickConfirmBtn");
        NGUI_IDManager.SetButtonEvent(5014, this.gameObject, "ConfirmWindowClose");
        NGUI_IDManager.SetButtonEvent(5015, this.gameObject, "ClickFreeMarket");
		NGUI_IDManager.SetButtonEvent(5016, this.gameObject, "ClickShowUnityAds");

		//////////////////////////////////////////////////////////
		//
		// 안드로이드만
		//
		m_RubyTab = NGUI_IDManager.FindInID<Transform>(5004).gameObject;
		
		NGUI_IDManager.SetButtonEvent(5015, this.gameObject, "ClickUnityAdsBtn");

		// The popup sets up its own references here, so it must not be opened before this call.
		m_ShopBuyPopUpWindow.InitGUI();
	}

	public void ClickFreeMarket()
	{
	}
	
	void ConfirmWindowClose()
	{
		m_ShopBuyPopUpWindow.CloseWindow();
	}

	
	/// <summary>
	/// Each tab handler follows the same order: clear the selection, switch category, rebuild the
	/// list, then hide every focus frame.
	/// </summary>
	void ClickITemTab()
	{
		m_CurSelectedItemSlot = null;
		m_iCurCategory = ShopCategory.Item;
		UpdateItemList();
		UnSelectAllSlot();
	}
	void ClickRubyTab()
	{
		m_CurSelectedItemSlot = null;
		m_iCurCategory = ShopCategory.Ruby;
		UpdateItemList();
		UnSelectAllSlot();
	}
	void ClickGoldTab()
	{
		m_CurSelectedItemSlot = null;
		m_iCurCategory = ShopCategory.Gold;
		UpdateItemList();
		UnSelectAllSlot();
	}
	
	//////////////////////////////////////////////////////////
	//
	// IAP
	//
    public IEnumerator SendAndReceive_BuyJewelPacket( PurchaseStructure _purchase)
    {
		// 패킷 전속중 처리
		m_SentBuyGoldPacket = true;

		// yield return on StartCoroutine waits for the server-layer coroutine to finish, so the
		// flag stays true for the whole request.
		yield return StartCoroutine( Main.m_PHPServerLayer.REQ_BuyJewel(_purchase) );

		// 패킷 전속중 처리
		m_SentBuyGoldPacket = false;
	}

	/// <summary>
	/// Shares m_SentBuyGoldPacket with the other request coroutines, so one pending shop request
	/// blocks the server branches in ClickConfirmBtn.
	/// </summary>
	IEnumerator SendAndReceive_BuyGoldPacket(string _purchaseCode)
	{
		// 패킷 전속중 처리
		m_SentBuyGoldPacket = true;

		yield return StartCoroutine( Main.m_PHPServerLayer.REQ_BuyGold(_purchaseCode) );

		// 패킷 전속중 처리
		m_SentBuyGoldPacket = false;
	}
	
	IEnumerator SendAndReceive_BuyTicketPacket(string _purchaseCode)
	{
		// 패킷 전속중 처리
		m_SentBuyGoldPacket = true;

		yield return StartCoroutine( Main.m_PHPServerLayer.REQ_BuyTicket(_purchaseCode) );

		// 패킷 전속중 처리
		m_SentBuyGoldPacket = false;
	}

	IEnumerator SendAndReceive_BuyPotionPacket(string _purchaseCode)
	{
		// 패킷 전속중 처리
		m_SentBuyGoldPacket = true;

		yield return StartCoroutine( Main.m_PHPServerLayer.REQ_BuyPotion(_purchaseCode) );

		// 패킷 전속중 처리
		m_SentBuyGoldPacket = false;
	}
	
	IEnumerator SendAndReceive_BuySummonStonePacket(string _purchaseCode)
	{
		// 패킷 전속중 처리
		m_SentBuyGoldPacket = true;

		yield return StartCoroutine( Main.m_PHPServerLayer.REQ_SummonStone(_purchaseCode) );

		// 패킷 전속중 처리
		m_SentBuyGoldPacket = false;
	}

	IEnumerator SendAndReceive_buymitbox(string _purchaseCode)
	{
		// 패킷 전속중 처리
		m_SentBuyGoldPacket = true;

		yield return StartCoroutine( Main.m_PHPServerLayer.REQ_buymitbox(_purchaseCode) );

		// 패킷 전속중 처리
		m_SentBuyGoldPacket = false;
	}


	/// <summary>
	/// Expects a selected slot. Its branches have non-overlapping price/reward conditions, so at
	/// most one runs. For example, needpricetype 2 with gettype 21 starts the potion request, and
	/// needpricetype 1 with gettype 6 starts the summon-stone request. The branch for price type 3
	/// with reward type 2 goes to the in-app purchaser and does not check the pending flag. The
	/// popup closes in every case.
	/// </summary>
	public void ClickConfirmBtn()
	{
		// 루비
		if(m_CurSelectedItemSlot.m_pSHT.needpricetype == 3 &&
		   m_CurSelectedItemSlot.m_pSHT.gettype == 2)
		{
			Main.m_InAppPurchaser.BuyProductID(m_CurSelectedItemSlot.m_pSHT.googlecode);
		}

		// BuyGold
		if(m_CurSelectedItemSlot.m_pSHT.needpricetype == 2 && // 루비
		   m_CurSelectedItemSlot.m_pSHT.gettype == 1 && // 골드
		   m_SentBuyGoldPacket == false)
		{
			StartCoroutine( SendAndReceive_BuyGoldPacket(m_CurSelectedItemSlot.m_pSHT.googlecode) );
		}

		// BuyTicket
		if(m_CurSelectedItemSlot.m_pSHT.needpricetype == 2 && // 루비
		   m_CurSelectedItemSlot.m_pSHT.gettype == 3 && // 티켓
		   m_SentBuyGoldPacket == false)
		{
			StartCoroutine( SendAndReceive_BuyTicketPacket(m_CurSelectedItemSlot.m_pSHT.googlecode) );
		}

		// BuyPotion
		if(m_CurSelectedItemSlot.m_pSHT.needpricetype == 2 &&
		   m_CurSelectedItemSlot.m_pSHT.gettype >= 20 && m_CurSelectedItemSlot.m_pSHT.gettype <= 24 &&
		   m_SentBuyGoldPacket == false)
		{
			StartCoroutine( SendAndReceive_BuyPotionPacket(m_CurSelectedItemSlot.m_pSHT.googlecode) );
		}

		// BuySummonStone
		if(m_CurSelectedItemSlot.m_pSHT.needpricetype == 1 && // 골드
		   m_CurSelectedItemSlot.m_pSHT.gettype >= 4 &&
		   m_CurSelectedItemSlot.m_pSHT.gettype <= 8 &&
		   m_SentBuyGoldPacket == false)
		{
			StartCoroutine( SendAndReceive_BuySummonStonePacket(m_CurSelectedItemSlot.m_pSHT.googlecode) );
		}

		if(m_CurSelectedItemSlot.m_pSHT.needpricetype == 2 &&
		   m_CurSelectedItemSlot.m_pSHT.gettype >= 9 &&
		   m_CurSelectedItemSlot.m_pSHT.gettype <= 18 &&
		   m_SentBuyGoldPacket == false)
		{
			StartCoroutine( SendAndReceive_buymitbox(m_CurSelectedItemSlot.m_pSHT.googlecode) );
		}
		
		m_ShopBuyPopUpWindow.CloseWindow();
	}
	
	
	/// <summary>
	/// Goes through the whole pool, inactive slots included, so no stale focus frame shows when a
	/// slot is reused.
	/// </summary>
	public void UnSelectAllSlot()
	{
		for( int i = 0; i < m_SlotList.Count; ++i)
		{
			m_SlotList[i].m_FocusFrameObj.SetActive(false);
		}
	}
	
	/// <summary>
	/// A null slot clears the selection and returns before any focus frame is changed.
	/// </summary>
	public void ClickItemSlot(BuyGoldSlot _pSlot)
	{
		m_CurSelectedItemSlot = _pSlot;
		if(m_CurSelectedItemSlot == null)
		{
			return;
		}

		UnSelectAllSlot();
		m_CurSelectedItemSlot.m_FocusFrameObj.SetActive(true);
	}
	
	
	/// <summary>
	/// Maps price types 1 to 6 to localized text from ErrorList; any other value gives an empty
	/// string.
	/// </summary>
	string GetPriceTypeString(int _PriceType)
	{
		if(_PriceType == 1)
		{
			return ErrorList.GetErrorText(107);
		}
		if(_PriceType == 2)
		{
			return ErrorList.GetErrorText(108);
		}
		if(_PriceType == 3)
		{
			return ErrorList.GetErrorText(109);
		}
		if(_PriceType == 4)
		{
			return ErrorList.GetErrorText(110);
		}
		if(_PriceType == 5)
		{
			return ErrorList.GetErrorText(510);
		}
		if(_PriceType == 6)
		{
			return ErrorList.GetErrorText(515);
		}

		return string.Empty;
	}

	
	/// <summary>
	/// Checks run in order: selection, ticket cap, gold, ruby. The first failure shows a message
	/// and stops. For example, needprice 500 with 300 gold held shows the gold-shortage text. Other
	/// price types skip the balance checks and go straight to the popup.
	/// </summary>
	public void ClickBuyBtn()
	{
		if(m_CurSelectedItemSlot == null)
		{
			return;
		}

		// Refuses ticket purchases while the held raid-ticket count is above 200000.
		if(m_CurSelectedItemSlot.m_pSHT.gettype == 3 && // Ticket
		   Main.m_UserData.m_RaidTicketController.GetValue() > 200000)
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(195));
			return;
		}

		if(m_CurSelectedItemSlot.m_pSHT.needpricetype == 1 && // 골드
		   m_CurSelectedItemSlot.m_pSHT.needprice > Main.m_UserData.m_GoldController.GetValue() )
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125)); // 골드가 부족합니다.
			return;
		}
		
		if(m_CurSelectedItemSlot.m_pSHT.needpricetype == 2 && // 루비
		     m_CurSelectedItemSlot.m_pSHT.needprice > Main.m_UserData.m_JewelController.GetValue() )
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(123)); // 루비가 부족합니다.
			return;
		}

		m_ShopBuyPopUpWindow.OpenWindow(m_CurSelectedItemSlot);
	}
	
	/// <summary>
	/// Rebuilds the list for the category remembered from the last visit, then clears the selection
	/// so an old slot cannot be bought.
	/// </summary>
	public void OpenWindow()
	{
		m_MainPanel.BringIn();
		m_isVisible = true;
		UpdateItemList();

		m_CurSelectedItemSlot = null;
		UnSelectAllSlot();
		
		Main.m_OptionWindow.ShowTutorialTalk(TutorialType.SHOP, false);
	}

	/// <summary>
	/// Returns the result code unchanged. Code "1" updates the ruby balance and confirms the store
	/// purchase; "3" only confirms it; any other code shows the raw code.
	/// </summary>
	public string RES_BuyJewel(string _Result, string _text)
	{
		switch( _Result )
		{
		case "1" : // 성공(결과(1),rowindex,구매현재루비,결재시코드)
			string[] tempStringSplit1 = _text.Split( '&' );
		    string[][] buyJewelReward = new string[tempStringSplit1.Length][];   
			for (int i = 0 ; i < tempStringSplit1.Length ; i++)
	    	{
	      		buyJewelReward[i] = tempStringSplit1[i].Split('`'); 
	    	}
			int tSi = 0;
			int tJewel = 0;
			string tMarketIndentify = string.Empty;
			// Stopping at Length-1 skips the segment after the last '&'. For example,
			// "0`12`340`abc&" splits into two segments and only the first is read. With several
			// rows, the last row's values win.
			for( int i = 0 ; i < buyJewelReward.Length-1 ; ++i )
		    {
      			// row
      			string T0 = buyJewelReward[i][0];
				tSi = int.Parse(buyJewelReward[i][1]);  
				// The ruby balance is overwritten with the server value, not added to.
				Main.m_UserData.m_JewelController.SetValue( int.Parse(buyJewelReward[i][2]) );
				tMarketIndentify = buyJewelReward[i][3];
			}
			// tSi, field 1 of the last row read, fills the placeholder of message 196.
			string tTemp = string.Format(ErrorList.GetErrorText(196), tSi);
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, tTemp);
			
			//넘버1까지 통신정상 완료된 지급
			Main.m_InAppPurchaser.ConfirmPendingPurchase(tMarketIndentify);
			break;
		// In this reply the store identifier is field 0, not field 3, and no balance or message
		// changes.
		case "3" : 
			string[] tempStringSplit2 = _text.Split( '&' );
		    string[][] buyJewelReward2 = new string[tempStringSplit2.Length][];   
			for (int i = 0 ; i < tempStringSplit2.Length ; i++)
	    	{
	      		buyJewelReward2[i] = tempStringSplit2[i].Split('`'); 
	    	}
			string tMarketIndentify2 = string.Empty;
			for( int i = 0 ; i < buyJewelReward2.Length-1 ; ++i )
		    {
      			// row
				tMarketIndentify2 = buyJewelReward2[i][0];
			}
			
			//넘버3까지 정상 완료된 지급
			Main.m_InAppPurchaser.ConfirmPendingPurchase(tMarketIndentify2);
			break;
		default :
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "RES_BuyJewel"+_Result);
			break;
		}

		return _Result;
	}


	/// <summary>
	/// On "1", gold and ruby are both replaced with the server's values from fields 2 and 3. Gold
	/// is parsed as long and ruby as int.
	/// </summary>
	public string RES_BuyGold(string _Result, string _text)
	{ 
		switch( _Result )
		{
		case "1" : // 성공(결과(1),rowindex,구매현재금,남은루비개수,결재시코드)
			string[] tempStringSplit = _text.Split( '&' );
		    string[][] buyGoldReward = new string[tempStringSplit.Length][];   
			for (int i = 0 ; i < tempStringSplit.Length ; i++)
	    	{
	      		buyGoldReward[i] = tempStringSplit[i].Split('`'); 
	    	}
			int tSi = 0;
			long tGold = 0;
			int tJewel = 0;
			string tMarketIndentify = string.Empty;
			for( int i = 0 ; i < buyGoldReward.Length-1 ; ++i )
		    {
      			// row
      			string T0 = buyGoldReward[i][0];
				tSi = int.Parse(buyGoldReward[i][1]);  
				tGold = long.Parse(buyGoldReward[i][2]);
				tJewel = int.Parse(buyGoldReward[i][3]);  
				Main.m_UserData.m_GoldController.SetValue( tGold );
				Main.m_UserData.m_JewelController.SetValue( tJewel );
			}
			string tTemp = string.Format(ErrorList.GetErrorText(100), tSi);
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, tTemp);
			break;
		default :
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "RES_BuyGold "+_Result);
			break;
		}

		return _Result;
	}
	
	/// <summary>
	/// Unlike the gold reply, a message is added for every row inside the loop. The ticket total
	/// comes from field 2, while field 1, the amount bought, is only shown.
	/// </summary>
	public string RES_BuyTicket(string _Result, string _text)
	{ 
		switch( _Result )
		{
		case "1" : // 성공(결과(1),rowindex,구매한티켓개수,티켓총보유수량,남은루비개수)
			string[] tempStringSplit = _text.Split( '&' );
		    string[][] buyItemReward = new string[tempStringSplit.Length][];   
			for (int i = 0 ; i < tempStringSplit.Length ; i++)
	    	{
	      		buyItemReward[i] = tempStringSplit[i].Split('`'); 
	    	}
			for( int i = 0 ; i < buyItemReward.Length-1 ; ++i )
		    {
      			// row
      			string T0 = buyItemReward[i][0];
				int tTicket = int.Parse(buyItemReward[i][1]); // 구매한 개수
				int tTicketTotal = int.Parse(buyItemReward[i][2]);  // 티켓총보유수량
				long tJewel = long.Parse(buyItemReward[i][3]);  // 남은 루비
      			Main.m_UserData.m_RaidTicketController.SetValue( tTicketTotal );
				Main.m_UserData.m_JewelController.SetValue( tJewel );
				
				string tTemp = string.Format(ErrorList.GetErrorText(197), tTicket);
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, tTemp);
			}
			break;
		default :
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "RES_BuyTicket "+_Result);
			break;
		}

		return _Result;
	}

	/// <summary>
	/// Field 3 is a whole summon-stone inventory string passed to LoadStatString, which replaces
	/// the local list. The message is only shown when field 1 matches a summon-stone table row.
	/// </summary>
	public string RES_BuySummonStone(string _Result, string _text)
	{ 
		switch( _Result )
		{
		case "1" : // 성공(결과(1),kind,구매한소환석개수,결과소환석인벤,현재금)

			string[] tempStringSplit = _text.Split( '&' );
		    string[][] buyItemReward = new string[tempStringSplit.Length][];   
			for (int i = 0 ; i < tempStringSplit.Length ; i++)
	    	{
	      		buyItemReward[i] = tempStringSplit[i].Split('`'); 
	    	}
			for( int i = 0 ; i < buyItemReward.Length-1 ; ++i )
		    {
      			// row
      			string T0 = buyItemReward[i][0];
				int tKind = int.Parse(buyItemReward[i][1]); // SUT_Index
				int tBuyCnt = int.Parse(buyItemReward[i][2]); // 구매한 개수
				string tResultInven = buyItemReward[i][3];  //  소환석 리스트
				long tGold = long.Parse(buyItemReward[i][4]);  // 남은 골드
      			
				Main.m_UserData.m_SummonStoneManager.LoadStatString(tResultInven);
				Main.m_UserData.m_GoldController.SetValue( tGold );
				
				SummonStoneTable temp = Main.m_GameTableManager.Find_SUT_Table(tKind);
				if(temp != null)
				{
					string tTemp = string.Format(ErrorList.GetErrorText(198), tBuyCnt, temp.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, tTemp);
				}
			}
			break;
		default :
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "RES_BuySummonStone "+_Result);
			break;
		}

		return _Result;
	}
	

	/// <summary>
	/// On "1", each row sets the ruby balance from field 2 and raises a material count locally.
	/// </summary>
	public string RES_buymitbox(string _Result, string _text)
	{ 
		switch( _Result )
		{
		case "1" : 

			string[] tempStringSplit = _text.Split( '&' );
		    string[][] buyItemReward = new string[tempStringSplit.Length][];   
			for (int i = 0 ; i < tempStringSplit.Length ; i++)
	    	{
	      		buyItemReward[i] = tempStringSplit[i].Split('`'); 
	    	}
			for( int i = 0 ; i < buyItemReward.Length-1 ; ++i )
		    {
      			// row
      			string T0 = buyItemReward[i][0];
				int tKind = int.Parse(buyItemReward[i][1]);
				int jewel = int.Parse(buyItemReward[i][2]);
				
				Main.m_UserData.m_JewelController.SetValue( jewel );
				
				// The material row is found 88 past the returned kind, so kind 2 reads row 90. Its
				// count is raised by a fixed 10 on the client rather than read from the reply.
				MaterialItemTable temp = Main.m_GameTableManager.Find_MIT_Table( 88 + tKind );
				temp.m_CurCnt = ((int)temp.m_CurCnt) + 10 ;
				if(temp != null)
				{
					string tTemp = string.Format(ErrorList.GetErrorText(198), 10, temp.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex]);
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, tTemp);
				}
			}
			break;
		default :
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "RES_buymitbox "+_Result);
			break;
		}

		return _Result;
	}


	/// <summary>
	/// Same reply shape as RES_buymitbox, but field 1 is the material index itself and the count
	/// rises by 1.
	/// </summary>
	public string RES_buypotion(string _Result, string _text)
	{ 
		switch( _Result )
		{
		case "1" : 
			string[] tempStringSplit = _text.Split( '&' );
		    string[][] buyItemReward = new string[tempStringSplit.Length][];   
			for (int i = 0 ; i < tempStringSplit.Length ; i++)
	    	{
	      		buyItemReward[i] = tempStringSplit[i].Split('`'); 
	    	}
			for( int i = 0 ; i < buyItemReward.Length-1 ; ++i )
		    {
      			// row
      			string T0 = buyItemReward[i][0];
				int tItemIndex = int.Parse(buyItemReward[i][1]);
				int jewel = int.Parse(buyItemReward[i][2]);
				
				Main.m_UserData.m_JewelController.SetValue( jewel );
				
				MaterialItemTable temp = Main.m_GameTableManager.Find_MIT_Table( tItemIndex );
				temp.m_CurCnt = ((int)temp.m_CurCnt) + 1 ;
				
				if(temp != null)
				{
					string tTemp = string.Format(ErrorList.GetErrorText(198), 1, temp.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex]);
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, tTemp);
				}
			}
			break;
		default :
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "RES_Potion"+_Result);
			break;
		}

		return _Result;
	}


	/// <summary>
	/// Hides the panel but keeps the pooled slots and the current category for the next OpenWindow.
	/// </summary>
	public void CloseWindow()
	{
		m_isVisible = false;
		m_MainPanel.Dismiss();
	}
	
	/// <summary>
	/// Only slots in use are touched. Objects stay in m_SlotList for GetEmptySlot to reuse.
	/// </summary>
	private void ClearList()
	{
		for(int i = 0 ; i < m_SlotList.Count ; ++i)
		{
			if(m_SlotList[i].m_isUse == true)
			{
				m_SlotList[i].m_isUse = false;
				m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}
    
	/// <summary>
	/// Returns the first unused pooled slot, marked in use and active. Otherwise it clones the
	/// template under the grid and adds the clone to the pool.
	/// </summary>
	private BuyGoldSlot GetEmptySlot()
    {
		for( int i = 0 ; i < m_SlotList.Count ; ++i)
		{
			if(m_SlotList[i].m_isUse == false)
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive(true);
				return m_SlotList[i];
			}
		}

		GameObject _newSlot = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
      
        // The UIPanel copied from the template is removed from the clone. Destroy takes effect at
        // the end of the frame.
        UIPanel tempPanel = _newSlot.GetComponent< UIPanel >() ;
		if(tempPanel)
		{
			Destroy(tempPanel);	
		}

		BuyGoldSlot _newSlotSlot = _newSlot.GetComponent< BuyGoldSlot >();
		if(_newSlotSlot != null)
		{
			_newSlotSlot.m_isUse = true;
			_newSlotSlot.gameObject.SetActive(true);
			m_SlotList.Add(_newSlotSlot);
		}
        
        // Null when the clone has no BuyGoldSlot; such a clone is not pooled and UpdateItemList
        // skips it.
        return _newSlotSlot;
    }
	
	/// <summary>
	/// Skips null rows, rows of other categories, and rows whose m_UnlockStageIndex is above the
	/// player's highest cleared normal stage. For example, a row unlocking at stage 12 stays hidden
	/// while the maximum is 11.
	/// </summary>
	public void UpdateItemList()
	{
		ClearList();
		for( int i = 0; i < Main.m_GameTableManager.m_SHT.Length; ++i )
		{
			ShopTable table1 = Main.m_GameTableManager.m_SHT[i];
			if( table1 == null ) continue;
			if( table1.Category != (int) this.m_iCurCategory ) continue;
			if( Main.m_UserData.m_UserInfo.m_iMaxClearNormalStageIndex < table1.m_UnlockStageIndex ) continue;
			
			BuyGoldSlot pSlot = GetEmptySlot();
			if( pSlot != null )
			{
				// Each slot object is named after its shop-table index.
				pSlot.gameObject.name = i.ToString();
				pSlot.gameObject.SetActive(true);
				// 아이템 정보 세팅해주고
				pSlot.SetData(table1);
			}
		}
        
		// Asks the grid to lay out again and arms the Update countdown, so the scroll view is
		// reset about 0.1 seconds after the rebuild.
		m_Grid.repositionNow = true;
		m_UpdateInvenLefeTime = 0.1f;
	}

	/// <summary>
	/// Runs every frame but acts only once the countdown drops below zero, then disarms it straight
	/// away.
	/// </summary>
	void Update()
	{
		m_UpdateInvenLefeTime -= Time.deltaTime;
		if(m_UpdateInvenLefeTime < 0)
		{
			m_UpdateInvenLefeTime = 999999999;
			////////////////////////////////////////////////////////
			//
			// 씬이 켜지고 그리드가 표시될때 클리핑 지점이
			// 이상한곳에 배치되어있는 버그 해결
			//
			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1;

			// 슬롯 구간별로 강제로 T(-_-)T 다시 세팅
			if(m_UIScrollView.verticalScrollBar != null) // ┌(_Д_┌)┐포기
			{
				// Moving the bar to 0.010 first makes the following 0 an actual change of value.
				m_UIScrollView.verticalScrollBar.value = 0.010f;
			}
			
			if(m_UIScrollView.verticalScrollBar != null) // ┌(_Д_┌)┐포기
			{
				m_UIScrollView.verticalScrollBar.value = 0f;
			}

			// Forces the scroll bars and content position to recompute from the values just set,
			// before the final reset to 0.
			m_UIScrollView.UpdateScrollbars(true);
			m_UIScrollView.UpdatePosition();

			if(m_UIScrollView.verticalScrollBar != null) // ┌(_Д_┌)┐↑이거 아직 제대로 표시안되서 한번더 0으로해줌
			{
				m_UIScrollView.verticalScrollBar.value = 0f;
			}
			////////////////////////////////////////////////////////			
		}
	}


	/// <summary>
	/// Polls every 0.1 seconds until the server layer is idle, because it shares the layer's single
	/// www field. The fields are encrypted with AES256 into one "data" form field. SentPacket and
	/// ReceivePacket wrap the wait, and the reply is handed to ParseDownloadData.
	/// </summary>
	public IEnumerator REQ_getadpopreward(string campaignname, string quantity)
	{  	
		while(Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();

		Dictionary< string, string > dic = new Dictionary< string, string >();
		dic.Add("select", "getadpopreward");   // This value is required every time
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("campaignname", campaignname);
		dic.Add("quantity", quantity);

		form.AddField("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
	    Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;

	    Main.m_PHPServerLayer.ReceivePacket();
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{
		}
	}


	/// <summary>
	/// Code "0" shows an empty message and "1" shows fixed text 199; other codes show nothing.
	/// Returns the code unchanged.
	/// </summary>
	public string RES_getadpopreward(string _Result, string _text)
	{
		switch( _Result )
		{
		case "0" :
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "1" : 
			// 성공(결과(1),얻은루비개수)
			string[] tempStringSplit = _text.Split( '&' );
		    string[][] data = new string[tempStringSplit.Length][];   
			for (int i = 0 ; i < tempStringSplit.Length ; i++)
	    	{
	      		data[i] = tempStringSplit[i].Split('`'); 
	    	}
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(199));
			break;
		}

		return _Result;
	}
	


	/// <summary>
	/// Same request sequence as REQ_getadpopreward, but it sends only the select value and the user
	/// ID.
	/// </summary>
	public IEnumerator REQ_getunityadsreward()
	{  	
		while(Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();

		Dictionary< string, string > dic = new Dictionary< string, string >();
		dic.Add("select", "getunityadsreward");   // This value is required every time
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

		form.AddField("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
	    Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;

	    Main.m_PHPServerLayer.ReceivePacket();
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{
		}
	}


	/// <summary>
	/// Codes "4" and "5" both show text 200, "1" shows text 199, and "0" shows an empty message;
	/// any other code shows nothing.
	/// </summary>
	public string RES_getunityadsreward(string _Result, string _text)
	{
		switch( _Result )
		{
		case "0" :
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "4" : // 일일 광고시청보상 보상을 받았습니다.
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(200));
			break;
		case "5" : // 일일 광고시청보상 보상을 받았습니다.
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(200));
			break;
		case "1" : 
			// 성공(결과(1),얻은루비개수)
			string[] tempStringSplit = _text.Split( '&' );
		    string[][] data = new string[tempStringSplit.Length][];   
			for (int i = 0 ; i < tempStringSplit.Length ; i++)
	    	{
	      		data[i] = tempStringSplit[i].Split('`'); 
	    	}
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(199));
			break;
		}

		return _Result;
	}
}
