using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HeroJobTests
{
	public HeroJobTests()
	{
		PlayerLoop.Reset();
	}


	// The press of the hero's cell in the list under that id (by unique index; a collection list by hero index).
	static string Cell(int _ListID, int _UniqueIndex, bool _ByCharIndex = false)
	{
		InnCharListSlot Slot = NGUI_IDManager.FindObject(_ListID).GetComponentsInChildren<InnCharListSlot>()
			.First(s => s.m_pCharInvenData != null && (_ByCharIndex ? s.m_pCharInvenData.m_CharIndex : s.m_pCharInvenData.m_UniqueIndex) == _UniqueIndex);
		return "click " + Player.Address(Slot.gameObject) + ".ClickChar";
	}


	static List<string> Names(int _ListID)
	{
		return NGUI_IDManager.FindObject(_ListID).GetComponentsInChildren<InnCharListSlot>().Select(s => s.m_CharNameLabel.text).ToList();
	}

	[Fact]
	public void C1_InventoryListSortsFiltersAndSwitchesDecks()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6103");
			Assert.Equal(new[] { "Footman", "Scout", "Adept", "Cleric", "Squire", "Hunter" }, Names(91025));

			game.Do("click 91028", "click 91036");
			Assert.Equal(new[] { "Squire", "Hunter", "Footman", "Scout", "Adept", "Cleric" }, Names(91025));
			game.Do("click 91030");
			Assert.Equal(new[] { "Squire", "Footman" }, Names(91025));

			game.Do(Cell(91025, 1005), "click 91002.ClickChangeBtn");
			Assert.Equal("Squire", game.Text("91002/m_CharNameLabel"));
			game.Do("click 91052");
			Assert.Null(Main.m_CharacterManager.GetCharacter(0));
			Assert.Equal(21, Main.m_CharacterManager.m_CurSelectedDeckIndex);
			Assert.Equal("1005,1002,1003,1004", game.Request("changeselectedchar")["ChangeSelectedCharString"]);

			game.Do("click 91051", "click 91001");
			Assert.Equal("1005,1002,1003,1004", game.Request("changeselectedchar")["ChangeSelectedCharString"]);
			Assert.Equal("Squire", game.Text("6170/m_CharNameLabel"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void C1_LockStorehouseAndExpandingTheInventory()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			// With nothing stored the storehouse's card shows no hero, and none of its buttons.
			game.Do("click 6103", "click 91039");
			Assert.DoesNotContain("  11309", game.Show());
			game.Do("click 11302");
			game.Do(Cell(91025, 1006), "click 91038/m_Root/m_ButtonRoot/m_LockToggle");
			Assert.Equal("0", game.Request("setcharlock")["isLock"]);
			Assert.Equal(0, Main.m_CharacterManager.FindInvenChar(1006).m_isLock);

			Assert.DoesNotMatch(@"91038\S*GoInnBtn", game.Show());	// each card offers only the other room
			game.Do("click 91038/m_Root/m_ButtonRoot/GoStoreHouseBtn");
			game.Do(Cell(91025, 1005), "click 91038/m_Root/m_ButtonRoot/GoStoreHouseBtn");
			Assert.Equal(new[] { "Footman", "Scout", "Adept", "Cleric" }, Names(91025));
			game.Do("click 91039");
			Assert.Equal(new[] { "Squire", "Hunter" }, Names(11306));
			Assert.DoesNotMatch(@"11309\S*GoStoreHouseBtn", game.Show());
			game.Do("click 11309/m_Root/m_ButtonRoot/GoInnBtn", "click 11302");
			Assert.Equal(new[] { "2", "2", "1" }, game.Server.Requests.Where(r => r["select"] == "setcharstore").Select(r => r["isLock"]));
			Assert.Equal(new[] { "Footman", "Scout", "Adept", "Cleric", "Squire" }, Names(91025));
			Assert.Equal(1, Main.m_CharacterManager.FindInvenChar(1005).m_isLock);

			game.Do("click 91037");
			Assert.Equal(string.Format(ErrorList.GetErrorText(127), 500), game.Message());	// her 500 rubies are enough
			Assert.DoesNotContain("expandinn", game.Selects());
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
		using (TestGame game = new TestGame())
		{
			game.LogInVeteran();
			game.Do("click 6103", "click 91037", "click 97002");
			Assert.Equal(ErrorList.GetErrorText(253), game.Message());
			Assert.Equal("19,500", game.Text("6141"));
			Assert.Equal("12 / 55", game.Text("6142"));
		}
	}

	[Fact]
	public void C2_CardSetsTheProfileHeroClaimsByPiecesAndGoesToTheMap()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6170.ClickShowInfo", "click 90005", "click 90002");
			Assert.Equal("2", game.Request("setmasterchar")["CharIndex"]);
			Assert.Equal("Footman", game.Text("6151/m_CharNameLabel"));

			game.Do("click 6102", "click 15210");
			game.Do(Cell(9105, 25, true), "click 90092");
			Assert.Equal("조각이 부족합니다.!", game.Message());
			game.Do("click 97002", "click 90006");
			Assert.Equal("일반 던전을 올 클리어 하셔야 입장 가능합니다.", game.Message());
			Assert.DoesNotContain("getcardchar", game.Selects());
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
		using (TestGame game = new TestGame())
		{
			game.LogInVeteran();
			game.Do("click 6102", "click 15210");
			game.Do(Cell(9105, 25, true), "click 90092");
			Assert.Equal("7", game.Request("getcardchar")["CardGrade"]);
			Assert.Equal(25, (int)Main.m_CharacterManager.FindInvenChar(1007).m_CharIndex);
			Assert.Equal("5/10", game.Text("90001/m_Root/m_CharCardCntLabel"));

			game.Do("click 90006");
			Assert.True(Main.m_DeckWindowManager.m_isVisible);
			Assert.Equal(9, (int)Main.m_DeckWindowManager.m_pSST.m_Floor);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void C3_SkillLevelUpAndPassives()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6103", "click 91038/m_Root/m_ButtonRoot/m_SkillLevelUpSlot_1/m_Btn", "click 91038/m_Root/m_ButtonRoot/m_SkillLevelUpSlot_10/m_Btn");
			Assert.Equal("75000", game.Request("skilllevelup")["NeedPrice"]);
			Assert.Equal("Lv.13", game.Text("91038/m_Root/m_SkillLevelLabel"));
			Assert.Equal("43,000", game.Text("6140"));
			game.Do("click 91038/m_Root/m_ButtonRoot/m_SkillLevelUpSlot_10/m_Btn");
			Assert.Equal(ErrorList.GetErrorText(125), game.Message());

			game.Do("click 97002", "click 91038/m_Root/m_ButtonRoot/PassiveLevelUpBtn");
			Assert.Equal(ErrorList.GetErrorText(344), game.Message());
			// The card always hides the passive's open and reset buttons, and the 7-star grade-up below 7 stars.
			game.Do("click 97002");
			foreach (string hidden in new[] { "91038/m_Root/m_ButtonRoot/m_PassiveOpenBtnObj", "91038/m_Root/m_ButtonRoot/m_PassiveResetBtnObj", "91038/m_Root/m_ButtonRoot/m_DefaultGradeUpBtn" })
				Assert.Throws<ArgumentException>(() => game.Do("click " + hidden));

			game.Do(Cell(91025, 1002), "click 91038/m_Root/m_ButtonRoot/ChangePassiveBtn", "click 97002", "click 91038/m_Root/m_ButtonRoot/PassiveLevelUpBtn", "click 97002");
			Assert.Equal(new[] { "changepassive", "passiveupgrade" }, game.Selects().Where(p => p.Contains("passive")));
			Assert.Equal(3, Main.m_CharacterManager.FindInvenChar(1002).m_PassiveIndex);
			Assert.Equal("400", game.Text("6141"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void C4_FeedingHeroesAndABlackFeather()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			// With nothing stored the storehouse's card shows no hero, and none of its buttons.
			game.Do("click 6103", "click 91039");
			Assert.DoesNotContain("  11309", game.Show());
			game.Do("click 11302");
			game.Do(Cell(91025, 1006), "click 91038/m_Root/m_ButtonRoot/m_LockToggle");
			game.Do(Cell(91025, 1001), "click 91038/m_Root/m_ButtonRoot/m_EnchantBtn");
			game.Do(Cell(95023, 1005));
			game.Do(Cell(95023, 1006));
			Assert.Equal("1,200", game.Text("95029"));
			Assert.Equal("Lv. 8 [00FFFF]/ 20[-]", game.Text("95028/m_LevelLabel"));

			game.Do("click 95030");
			Assert.Equal("1005,1006", game.Request("enchantchar")["ResourceCharUniqueIndex"]);
			Assert.Equal("Lv. 8 / 20", game.Text("90001/m_Root/m_LevelLabel"));
			Assert.Equal("118,800", game.Text("6140"));
			Assert.Equal(4, Main.m_CharacterManager.m_CharInven.Count);

			game.Do("click 90002", "click 95001", "click 91038/m_Root/m_ButtonRoot/m_BlackFeatherLevelUpBtn");
			Assert.Equal(string.Format(ErrorList.GetErrorText(316), 300, 1, 3000), game.Message());
			game.Do("click 97002", "click 90002", "click 91038/m_Root/m_ButtonRoot/m_BlackFeatherLevelUpBtn");
			Assert.Equal("1", game.Request("enchantcharblackfeather")["NeedBlackFeatherCnt"]);
			Assert.Equal(ErrorList.GetErrorText(317), game.Message());
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void C5_EnchantLevelWithGoldAndWithRubies()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6103", "click 91038/m_Root/m_ButtonRoot/EnchantLevelBtn");
			Assert.Equal(ErrorList.GetErrorText(377), game.Message());
		}
		using (TestGame game = new TestGame())
		{
			game.LogInVeteran();
			game.Do("click 6103");
			game.Do(Cell(91025, 1008), "click 91038/m_Root/m_ButtonRoot/EnchantLevelBtn");
			game.Do(Cell(14706, 1005), "click 14734");
			Assert.Equal("1005", game.Request("enchantlevelchar")["ResourceCharUniqueIndex"]);
			Assert.Equal("+1 Seraph", game.Text("90001/m_Root/m_NameLabel"));
			Assert.Equal("590,000", game.Text("6140"));
			Assert.Equal("20,000", game.Text("6141"));

			game.Do("click 90002", "click 14737");
			Assert.Equal(ErrorList.GetErrorText(20407), game.Message());
			game.Do("click 97002");
			Assert.Equal("2,000", game.Text("6141"));
			Assert.Contains("rubyenchantlevelchar", game.Selects());
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void C6_StarGradeUpWithRubiesAndWithAHero()
	{
		using (TestGame game = new TestGame())
		{
			game.LogInVeteran();
			game.Do("click 6103");
			game.Do(Cell(91025, 1012), "click 91038/m_Root/m_ButtonRoot/m_UpGradeBtn");
			Assert.Equal("50", game.Text("3035"));
			game.Do("click 3036", "click 97002");
			Assert.Equal("1012", game.Request("rubyupgradechar")["TargetCharUniqueIndex"]);
			Assert.Equal("Lv. 10 / 20", game.Text("90001/m_Root/m_LevelLabel"));
			Assert.Equal("19,950", game.Text("6141"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
		using (TestGame game = new TestGame())
		{
			game.LogInVeteran();
			game.Do("click 6103");
			game.Do(Cell(91025, 1011), "click 91038/m_Root/m_ButtonRoot/m_UpGradeBtn");
			Assert.Equal(new[] { "Hunter" }, Names(3006));
			game.Do(Cell(3006, 1012));
			Assert.Equal("4,500", game.Text("3033"));
			game.Do("click 3034");
			Assert.Equal("1012", game.Request("upgradechar")["ResourceCharUniqueIndex"]);
			Assert.Equal(2, (int)Main.m_CharacterManager.FindInvenChar(1011).m_CurGrade);
			Assert.Null(Main.m_CharacterManager.FindInvenChar(1012));
			Assert.Equal("595,500", game.Text("6140"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void C7_OptionReRollWithGoldAndWithRubies()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6103", "click 91038/m_Root/m_ButtonRoot/m_EnchantOptionBtn");
			Assert.Equal(ErrorList.GetErrorText(105), game.Message());
		}
		using (TestGame game = new TestGame())
		{
			game.LogInVeteran();
			game.Do("click 6103");
			game.Do(Cell(91025, 1008), "click 91038/m_Root/m_ButtonRoot/m_EnchantOptionBtn");
			Assert.StartsWith("Healer Attack Speed\nHealer Skill Cooldown\n", game.Text("90085"));
			game.Do(Cell(90078, 1013), "click 90084");
			Assert.Equal("1013", game.Request("enchantoptionchar")["ResourceCharUniqueIndex"]);
			Assert.StartsWith("68%\nHealer Attack +8%\nHealer Critical +6%", game.Text("90001/m_Root/m_BuffLabel"));
			Assert.Equal("590,000", game.Text("6140"));

			game.Do("click 90002", "click 91038/m_Root/m_ButtonRoot/m_EnchantOptionBtn", "click 90086");
			Assert.Equal(ErrorList.GetErrorText(30002), game.Message());
			game.Do("click 97002");
			Assert.Equal("19,950", game.Text("6141"));
			Assert.Equal(31, (int)Main.m_CharacterManager.FindInvenChar(1008).m_BuffIndex[2]);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void C8_SevenStarBecomesEightStarAndShowsTheNewHero()
	{
		using (TestGame game = new TestGame(TestGame.Reply("login[GoogleID=veteran]").Replace("`20000`600000`", "`20000`90000`")))
		{
			game.LogInVeteran();
			game.Do("click 6103");
			game.Do(Cell(91025, 1009), "click 91038/m_Root/m_ButtonRoot/m_DefaultGradeUpBtn");
			game.Do(Cell(90031, 1010));
			Assert.False(NGUI_IDManager.FindInID<UIButton>(90038).isEnabled);
		}
		using (TestGame game = new TestGame())
		{
			game.LogInVeteran();
			game.Do("click 6103");
			game.Do(Cell(91025, 1009), "click 91038/m_Root/m_ButtonRoot/m_DefaultGradeUpBtn");
			Assert.Equal(new[] { "Dragon Knight" }, Names(90031));
			game.Do(Cell(90031, 1010), "click 90038");
			Assert.Equal("1010", game.Request("chardefaultgradeup")["ResourceCharUniqueIndex"]);
			Assert.True(Main.m_CharCardWindow.m_isVisible);
			Assert.Equal("Dragon Lord", game.Text("90001/m_Root/m_NameLabel"));
			Assert.Equal("Lv. 70 / 80", game.Text("90001/m_Root/m_LevelLabel"));
			Assert.Equal(1, Main.m_GameTableManager.Find_CHT_Table(26).m_InAlbum);
			Assert.Null(Main.m_CharacterManager.FindInvenChar(1010));
			Assert.Equal("500,000", game.Text("6140"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void C9_SellingHeroes()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6103");
			game.Do(Cell(91025, 1006), "click 91038/m_Root/m_ButtonRoot/m_LockToggle", "click 91034");
			Assert.Equal(new[] { "Squire", "Hunter" }, Names(1506));
			Assert.False(NGUI_IDManager.FindInID<UIButton>(1534).isEnabled);
			game.Do(Cell(1506, 1005));
			game.Do(Cell(1506, 1006));
			Assert.Equal("1,000", game.Text("1533"));

			game.Do("click 1534");
			Assert.Equal("1000", game.Request("sellchar")["GoldValue"]);
			Assert.Equal("121,000", game.Text("6140"));
			Assert.Equal("4 / 50", game.Text("6142"));
			Assert.Equal(new[] { "Footman", "Scout", "Adept", "Cleric" }, Names(91025));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
		using (TestGame game = new TestGame())
		{
			game.LogInVeteran();
			game.Do("click 6103", "click 91034");
			game.Do(Cell(1506, 1010));
			Assert.Equal(ErrorList.GetErrorText(136), game.Message());
			Assert.Equal("500", game.Text("1536"));
		}
	}

	[Fact]
	public void C10_DeckBoardAndHeroCommentBoard()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6103", "click 91040");
			Assert.Equal("Two knights hold the line.", game.Text("13702/13702_0/m_MessageLabel"));
			Assert.Equal("Dragon Knight", game.Text("13702/13702_0/m_CharSlot[0]/m_CharNameLabel"));
			game.Do("click 13702/13702_1.ClickLikeBtn");
			Assert.Equal("2", game.Request("decknoticerecom")["NoticeID"]);
			Assert.Equal("2", game.Text("13702/13702_1/m_LikePointLabel"));
			game.Do("click 13721");
			Assert.Equal("Kaya", game.Text("13702/13702_0/m_UserNickNameLabel"));

			game.Do("click 13704", "click 91041", "type 13805 Four for the forest", "click 13806");
			Assert.Equal(ErrorList.GetErrorText(20555), game.Message());

			game.Do("click 97002", "click 13807", "click 91038/m_Root/CharNoticeBtn");
			Assert.Equal("2", game.Request("getcharnotice")["CharIndex"]);
			Assert.Equal("Level his skill first.", game.Text("13602/13602_0/m_MessageLabel"));
			game.Do("click 13602/13602_1.ClickLikeBtn");
			Assert.Equal("3", game.Text("13602/13602_1/m_LikePointLabel"));
			game.Do("type 13603 Nice hero");
			Assert.Equal(ErrorList.GetErrorText(20555), game.Message());
			Assert.Equal("Level his skill first.", game.Text("13602/13602_0/m_MessageLabel"));	// a refused post keeps the list
			Assert.DoesNotContain("adddecknotice", game.Selects());
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
		using (TestGame game = new TestGame())
		{
			game.LogInVeteran();
			game.Do("click 6103", "click 91041", "type 13805 Four for the forest", "click 13806");
			Assert.Equal("1001,1002,1003,1004", game.Request("adddecknotice")["CurSelectedChar"]);
			Assert.False(Main.m_DeckMessageWindow.m_isVisible);

			game.Do("click 91038/m_Root/CharNoticeBtn", "type 13603 Strong pick!");
			Assert.Equal("Strong pick!", game.Request("addcharnotice")["Message"]);
			Assert.Equal("Vera", game.Text("13602/13602_0/m_UserNickNameLabel"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}
}
