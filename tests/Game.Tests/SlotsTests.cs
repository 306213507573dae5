using System;
using UnityEngine;
using Xunit;

public class SlotsTests : IDisposable
{
	public SlotsTests()
	{
		PlayerLoop.Reset();
		Billing.PayForTests = false;
		Main.m_UserData = new GameObject("UserData").AddComponent<UserData>();
	}

	public void Dispose()
	{
		Billing.PayForTests = false;
		PlayerLoop.Reset();
	}

	static void Press(GameObject _Obj)
	{
		_Obj.SendMessage("OnClick");
	}

	// The shop with a ruby product selected by a press on its slot; the server layer is busy, so a buyjewel
	// request that starts waits before sending.
	static void SelectRubyProduct(string _ProductID)
	{
		Main.m_ShopWindow = new GameObject("ShopWindow").AddComponent<ShopWindow>();
		Main.m_ShopWindow.InitGUI();
		Main.m_InAppPurchaser = new GameObject("InAppPurchaser").AddComponent<InAppPurchaser>();
		Main.m_PHPServerLayer = new GameObject("PHPServerLayer").AddComponent<PHPServerLayer>();
		Main.m_PHPServerLayer.m_isSending = true;

		ShopTable pSHT = new ShopTable();
		pSHT.itemname[0] = "100 Ruby";
		pSHT.needpricetype = 3;
		pSHT.gettype = 2;
		pSHT.googlecode = _ProductID;
		BuyGoldSlot pSlot = new GameObject("slot").AddComponent<BuyGoldSlot>();
		pSlot.SetData(pSHT);
		Press(pSlot.gameObject);
	}

	[Fact]
	public void UnpaidRubyPurchaseSendsNoBuyJewel()
	{
		int iPending = Billing.PendingCount;
		SelectRubyProduct("ruby_100");

		Press(NGUI_IDManager.FindObject(5013));

		Assert.False(Main.m_ShopWindow.m_SentBuyGoldPacket);
		Assert.Equal(iPending, Billing.PendingCount);
	}

	[Fact]
	public void PaidRubyPurchaseGoesToBuyJewelAndIsConsumedWhenGranted()
	{
		int iPending = Billing.PendingCount;
		Billing.PayForTests = true;
		SelectRubyProduct("ruby_100");

		Press(NGUI_IDManager.FindObject(5013));

		Assert.Empty(PlayerLoop.LoggedExceptions);
		Assert.True(Main.m_ShopWindow.m_SentBuyGoldPacket);
		Assert.Equal(iPending + 1, Billing.PendingCount);

		Main.m_ShopWindow.RES_BuyJewel("3", "ruby_100&");
		Assert.Equal(iPending, Billing.PendingCount);
	}

	[Fact]
	public void GuildSlotPressSelectsItInTheGuildShop()
	{
		Main.m_GuildShopWindow = new GameObject("GuildShopWindow").AddComponent<GuildShopWindow>();
		Main.m_GuildShopWindow.InitGUI();
		GuildShopTable pGST = new GuildShopTable();
		pGST.itemname[0] = "Potion";
		BuyGuildSlot pSlot = new GameObject("slot").AddComponent<BuyGuildSlot>();
		pSlot.SetData(pGST);
		pSlot.m_FocusFrameObj.SetActive(false);

		Press(pSlot.gameObject);

		Assert.Empty(PlayerLoop.LoggedExceptions);
		Assert.True(pSlot.m_FocusFrameObj.activeSelf);
	}

	[Fact]
	public void SummonStonePressSelectsTheStoneToSummon()
	{
		Main.m_GameTableManager = new GameObject("GameTableManager").AddComponent<GameTableManager>();
		Main.m_GameTableManager.m_SUT = new SummonStoneTable[5];
		for (int i = 0; i < 5; i++)
		{
			Main.m_GameTableManager.m_SUT[i] = new SummonStoneTable();
			Main.m_GameTableManager.m_SUT[i].m_iIndex = i;
			Main.m_GameTableManager.m_SUT[i].m_SummonTimeSecond = 100 * (i + 1);
		}
		Main.m_CharacterManager = new GameObject("CharacterManager").AddComponent<CharacterManager>();
		Main.m_SummonWindowManager = new GameObject("SummonWindowManager").AddComponent<SummonWindowManager>();
		Main.m_SummonWindowManager.InitGUI();
		SummonStoneSlot pSlot = NGUI_IDManager.FindInID<SummonStoneSlot>(9613);
		pSlot.SetData(Main.m_GameTableManager.m_SUT[2], -1);

		Press(pSlot.gameObject);

		Assert.Empty(PlayerLoop.LoggedExceptions);
		Assert.Equal("151", NGUI_IDManager.FindInID<UILabel>(9607).text);
	}

	[Fact]
	public void PotionPressInTheInventoryOpensUsePotion()
	{
		Main.m_UsePotionWindow = new GameObject("UsePotionWindow").AddComponent<UsePotionWindow>();
		Main.m_UsePotionWindow.InitGUI();
		MaterialItemTable pMIT = new MaterialItemTable();
		pMIT.m_iIndex = 105;
		pMIT.m_ItemType = 20;
		pMIT.m_ItemName[0] = "Potion";
		MaterialInvenSlot pSlot = new GameObject("slot").AddComponent<MaterialInvenSlot>();
		pSlot.SetData(pMIT, MaterialInvenSlotOpenType.Inven);

		Press(pSlot.gameObject);

		Assert.Empty(PlayerLoop.LoggedExceptions);
		Assert.True(Main.m_UsePotionWindow.m_isVisible);
		Assert.Equal("Potion", NGUI_IDManager.FindInID<MaterialInvenSlot>(10210).m_ItemNameLabel.text);
	}
}
