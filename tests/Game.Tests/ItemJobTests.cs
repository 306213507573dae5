using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemJobTests
{
	public ItemJobTests()
	{
		PlayerLoop.Reset();
	}

	[Fact]
	public void D1_TimedSummonShowsItsTimeAndSkipBringsTheHero()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6111", "click 90002");
			Assert.Equal(7, Main.m_CharacterManager.m_CharInven.Count);

			game.Do("click 6101", "click 9612", "click 9604", "wait 1");
			Assert.Equal("1", game.Request("startsummon")["SummonGrade"]);
			Assert.Equal("00:10:00", game.Text("9705"));
			Assert.Equal("301", game.Text("9707"));

			game.Do("click 9706");
			Assert.Equal(new[] { "skipsummon", "summon" }, game.Selects().Skip(game.Selects().Count - 2));
			Assert.Equal("Guardian", game.Text("90001/m_Root/m_NameLabel"));
			Assert.Equal(8, Main.m_CharacterManager.m_CharInven.Count);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void D1_InstantSummonAndSummonAllListTheHeroes()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6111", "click 90002", "click 6101", "click 9612", "click 9608");
			Assert.Equal("Scout", game.Text("90001/m_Root/m_NameLabel"));
			Assert.Equal("-1", game.Request("instantsummon")["ElementType"]);

			game.Do("click 90002", "click 9620");
			Assert.Equal("1", game.Request("instantsummonall")["SummonCnt"]);	// one stone's gold is enough

			game.Do("click 12503", "click 9611", "click 9620");
			Assert.Equal("3", game.Request("instantsummonall")["SummonCnt"]);
			Assert.Equal("Ranger", game.Text("12506/12599(Clone)#1/m_CharNameLabel"));
			Assert.Equal("Apprentice", game.Text("12506/12599(Clone)#3/m_CharNameLabel"));
			Assert.Equal("0", game.Text("9611/m_CntLabel"));
			Assert.Equal(12, Main.m_CharacterManager.m_CharInven.Count);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void D1_NoStoneNoTimedSummon()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6111", "click 90002", "click 6101", "click 9614", "click 9604");
			Assert.Equal("You have no summon stone of this kind.", game.Message());
			Assert.DoesNotContain("startsummon", game.Selects());
		}
	}

	[Fact]
	public void D2_SpecialSummonForRubies()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6188", "click 1824");
			Assert.Equal("1000", game.Text("1811"));					// the price that the summon asks for
			game.Do("click 1803");
			Assert.Equal("Not enough rubies.", game.Message());

			game.Do("click 97002", "click 1820", "click 1803");
			Assert.Equal("5", game.Request("instantsummon")["SummonGrade"]);
			Assert.Equal("Sniper", game.Text("90001/m_Root/m_NameLabel"));
			Assert.Equal(0.13f, Main.m_SpecialSummonWindow.m_7GradeFixGauge.value, 3);
			Assert.Equal(400, (long)Main.m_UserData.m_JewelController.m_iValue);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void E1_RunesEquipEnchantAndRemoveThroughTheirMessages()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6103", "click 91038/m_Root/m_ButtonRoot/RuneSettingBtn", "click 10606/10606_0/m_BtnObj");
			Assert.Equal("This rune is already equipped.", game.Message());

			game.Do("click 97002", "click 10606/10606_1/m_BtnObj");
			Assert.Equal("Equip Life Rune I?", game.Message());
			game.Do("click 97002");
			Assert.Equal("Life Rune I equipped.", game.Message());
			Assert.Equal("Life Rune I", game.Text("10632/m_RuneNameLabel"));

			Assert.DoesNotContain("m_UnLockBtn_PriceLabel: 500", game.Show());	// slot 0 is open

			game.Do("click 97002", "click 10631/m_RuneSlot/EnchantBtn", "click 13215");
			Assert.Equal("Attack Rune I +1", game.Text("10631/m_RuneNameLabel"));
			Assert.Equal("Success rate 40%", game.Text("13216"));

			game.Do("click 3720", "click 10632/m_BtnObj", "click 97002");
			Assert.Equal("Life Rune I removed.", game.Message());
			Assert.Equal(new[] { "settingrune", "enchantrune", "removerune" }, game.Selects().Where(s => s.EndsWith("rune")));
			Assert.Equal(-1, (int)Main.m_CharacterManager.FindInvenChar(1001).m_RuneIndexes[1]);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void E1_RuneSlotOpensForRubies()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6103", "click 91038/m_Root/m_ButtonRoot/RuneSettingBtn", "click 10634/m_UnLockObj");
			Assert.Equal("Not enough rubies.", game.Message());
		}
		using (TestGame game = new TestGame())
		{
			game.LogInVeteran();
			game.Do("click 6103", "click 91025/91025_4.ClickChar", "click 91038/m_Root/m_ButtonRoot/RuneSettingBtn", "click 10634/m_UnLockObj");
			Assert.Equal("Open this slot for 3000?", game.Message());
			game.Do("click 97002");
			Assert.Equal("3", game.Request("runeslotunlock")["UnlockSlotIndex"]);
			Assert.Equal(-1, (int)Main.m_CharacterManager.FindInvenChar(1001).m_RuneIndexes[3]);
			Assert.Equal(17000, (long)Main.m_UserData.m_JewelController.m_iValue);
		}
	}

	[Fact]
	public void E1_RunesMadeOneAndManyAndExtracted()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6191", "click 93009");
			Assert.Equal("[22ff22]Critical Rune I[-]", game.Text("93010/m_ItemNameLabel"));
			Assert.Equal("20", game.Text("93007/m_ItemCntLabel"));

			game.Do("slide 93014 0.03", "click 93009");
			Assert.Equal("You do not have the materials needed.", game.Message());

			game.Do("click 97002", "slide 93014 0.01", "click 93009");
			Assert.Equal("2", game.Request("makerunemulti")["MakeCnt"]);
			Assert.Equal("Attack Rune II", game.Text("90052/90053(Clone)#1/m_ItemNameLabel"));
			Assert.Equal("Haste Rune I", game.Text("90052/90053(Clone)#2/m_ItemNameLabel"));

			game.Do("click 97002", "click 90054", "click 93003/93003_1/m_BtnObj", "click 10808");
			Assert.Equal("0", game.Request("extractrune")["RuneIndex"]);
			Assert.Equal("Extracted 2 rune pieces.", game.Message());
			Assert.Equal(0, (int)Main.m_GameTableManager.Find_RNT_Table(0).m_CurCnt);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void E2_SpecialWeaponRemovedEquippedEnchantedExtracted()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6103", "click 91038/m_Root/m_ButtonRoot/SetSpecialWeaponBtn", "click 11206/11206_0/m_BtnObj");
			Assert.Equal("This hero already has a special weapon.", game.Message());

			game.Do("click 97002", "click 11231/m_BtnObj");
			Assert.Equal("Remove Knight's Blade +0? It costs 2000 gold.", game.Message());
			game.Do("click 97002", "click 97002", "click 11206/11206_0/m_BtnObj", "click 97002");
			Assert.Equal("Knight's Blade +0 equipped.", game.Message());

			game.Do("click 97002", "click 11231/m_SpecialWeaponSlot/EnchantBtn", "click 12915");
			Assert.Equal(1, (int)Main.m_CharacterManager.FindInvenChar(1001).m_SpecialWeaponIndex);
			Assert.Equal("Success rate 30%", game.Text("12916"));

			game.Do("click 3720", "click 11206/11206_0/m_SpecialWeaponSlot/ExtractBtn", "click 13108");
			Assert.Equal("0", game.Request("extractweapon")["SpecialWeaponIndex"]);
			Assert.Equal(37, (long)Main.m_UserData.m_EnchantStoneController.m_iValue);
			Assert.Equal(new[] { "removespecialweapon", "settingspecialweapon", "enchantweapon", "extractweapon" }, game.Selects().Where(s => s.Contains("weapon")));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void E3_GearDressAndPrincessSkill()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6112", "click 6711", "click 6773.ClickBtn", "click 6734");
			Assert.Equal("10", game.Request("makingitem")["MIXIndex"]);
			Assert.Equal("You made Knight Helm I!", game.Text("3704"));

			game.Do("click 3720", "click 6771.ClickBtn", "click 6734", "click 6805");
			Assert.Equal("1", game.Request("makingitem")["MIXIndex"]);
			Assert.Equal("Knight Weapon II", game.Text("6771/m_ItemNameLabel"));

			game.Do("click 3720", "click 6710", "click 6762", "click 6759", "click 3720", "click 6763");
			Assert.Equal(81, Main.m_CharacterManager.m_CurPrincessCostumIndex);
			Assert.Equal("Heals the heroes by 10% for 6 seconds.", game.Text("6742/m_SkillEffectLabel"));

			game.Do("click 97002", "click 6742", "click 6792/m_UpgradeBtnObj");
			Assert.Equal("1", game.Request("princessskillupgrade")["SkillType"]);
			Assert.Equal("Lv.3 Battle Cry", game.Text("6792/m_SkillNameLabel"));
			Assert.Equal(new[] { "getmitstate", "makingitem", "makingitem", "makingitem", "changeprincesscostum", "princessskillupgrade" },
				game.Selects().SkipWhile(s => s != "getmitstate").Where(s => s != "summittutorial"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void E4_InventoryTabsSellAndRefine()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6108");
			Assert.Equal("Rough Ore", game.Text("3306/3399(Clone)#4/m_ItemNameLabel"));
			game.Do("click 3306/3399(Clone)#4", "click 3608");
			Assert.Equal("20", game.Request("sellmaterial")["sellcnt"]);
			Assert.Equal("Rough Leather", game.Text("3306/3399(Clone)#4/m_ItemNameLabel"));

			game.Do("click 3311");
			Assert.Equal("Spirit Orb", game.Text("3306/3399(Clone)#1/m_ItemNameLabel"));
			game.Do("click 3306/3399(Clone)#1", "click 3508");
			Assert.Equal("3", game.Request("refining")["UseKryptoniteCnt"]);
			Assert.Equal("Plain Cloth", game.Text("8706/8799(Clone)#3/m_ItemNameLabel"));
			Assert.Equal(3, (int)Main.m_GameTableManager.Find_MIT_Table(13).m_CurCnt);
			Assert.False(NGUI_IDManager.FindInID<UIButton>(3508).isEnabled);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void E4_PotionBuffStonesAndTickets()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6108", "click 3311", "click 3306/3399(Clone)#4", "click 10208", "wait 2", "click 3304");
			Assert.Equal("122", game.Request("usepotion")["MITIndex"]);
			Assert.Equal(0, (int)Main.m_GameTableManager.Find_MIT_Table(122).m_CurCnt);
			Assert.True(Main.m_UsePotionWindow.GetPotionState(122));
			Assert.StartsWith("00 : ", game.Text("10220/m_Root/m_LeftTimeLabel"));

			game.Do("click 6101", "click 9611/m_SellBtn", "click 1708");
			Assert.Equal("Sold 3 Common Stone for 15 gold.", game.Message());

			game.Do("click 97002", "click 9601", "click 6145", "slide 6605 0.1", "click 6608");
			Assert.Equal("3", game.Request("goldtoticket")["BuyTicketCnt"]);
			Assert.Equal("You got 3 tickets.", game.Message());
			Assert.Equal(9, (long)Main.m_UserData.m_RaidTicketController.m_iValue);
			Assert.Equal(105000, (long)Main.m_UserData.m_GoldController.m_iValue);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void E4_CraftingRoomMakesWhatThePopUpShows()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6104", "click 2753", "click 2707/2799(Clone)#84.ClickBtn");
			Assert.False(NGUI_IDManager.FindInID<UIButton>(2714).isEnabled);

			game.Do("click 2707/2799(Clone)#82.ClickBtn", "click 2714");
			Assert.Equal("81", game.Request("makingitem")["MIXIndex"]);
			Assert.Equal("You made Rose Dress!", game.Text("3704"));
			Assert.Equal(110000, (long)Main.m_UserData.m_GoldController.m_iValue);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void E5_PetBoughtFedAndEnchanted()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6192", "click 11922");
			Assert.Equal("Not enough rubies.", game.Message());

			game.Do("click 97002", "click 11916", "click 11918");
			Assert.Equal("1", game.Request("unlockpet")["PetCategoryIndex"]);
			Assert.Equal(1, Main.m_PetWindow.GetMaxLevelPet_Category(1).m_Level);

			game.Do("click 97002", "click 11906/11906_0/m_BtnObj", "click 12108");
			Assert.Equal("2", game.Request("addpetexp")["extractcnt"]);
			Assert.Equal("2/100", game.Text("11912"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
		using (TestGame game = new TestGame())
		{
			game.LogInVeteran();
			game.Do("click 6192", "click 11922");
			Assert.Equal("+2 Fox", game.Text("11921"));
		}
	}

	[Fact]
	public void E6_FarmPlantCancelAndHarvest()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6182", "wait 3");	// the farm's reply holds a ripe wheat, counted on the lobby until harvested
			Assert.Equal("1", game.Text("2506"));
			game.Do("click 2510/m_CompleteBtnObj", "wait 3");
			Assert.Equal(120500, (long)Main.m_UserData.m_GoldController.m_iValue);
			Assert.False(game.Shows("2506"));
			game.Do("click 2510/m_SetPlantBtnObj");
			Assert.Equal("Select a seed first.", game.Message());

			game.Do("click 97002", "click 2504", "click 3406/3499(Clone)#1", "click 2510/m_SetPlantBtnObj", "click 2510.ClickInfoBtn", "wait 1");
			Assert.Equal("Wheat", game.Text("2510/m_InfoPanelObj/m_PlantNameLabel"));
			Assert.Throws<ArgumentException>(() => game.Do("click 2510/m_CompleteBtnObj"));
			game.Do("click 2510/m_InfoPanelObj/CancelBtn");
			Assert.Equal("Remove the Wheat planted here? The seed will be lost.", game.Message());
			game.Do("click 97002");
			Assert.Null(NGUI_IDManager.FindInID<FarmSlot>(2510).m_pCurFarmTable);
			Assert.Equal(new[] { "getcompleteplantreward", "setplant", "cancelplant" }, game.Selects().Where(s => s.Contains("plant")));
			Assert.Equal(1, (int)Main.m_GameTableManager.Find_MIT_Table(98).m_CurCnt);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}
}
