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

	static string Reply(string _Select)
	{
		return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "replies.txt")).First(l => l.StartsWith(_Select + "\t1\t"));
	}

	// A longer-played Arin: 20000 rubies, every normal stage and elite stages up to 8 cleared, 600000 exp, 85 Dragon Knight pieces,
	// and more heroes: 1008 Seraph 10-star Lv100, 1009/1010 Dragon Knight 7-star Lv70/Lv1, 1011 Squire and 1012 Hunter 1-star Lv10, 1013 Elementalist 10-star.
	static string[] Veteran(int _Pieces = 85, string _Gold = "120000")
	{
		string[] Fields = Reply("login").Split('\t')[2].TrimEnd('&').Split('`');
		Fields[13] = "699";
		Fields[14] = "8";
		Fields[15] = "20000";
		Fields[16] = _Gold;
		Fields[45] = "600000";
		string[] Cards = Fields[28].Split(',');
		Cards[25] = _Pieces.ToString();
		Fields[28] = string.Join(",", Cards);
		string Heroes = Reply("getcharinven");
		foreach (int[] Hero in new[] { new[] { 1008, 24, 495000, 10 }, new[] { 1009, 25, 241500, 7 }, new[] { 1010, 25, 0, 7 }, new[] { 1011, 1, 4500, 1 }, new[] { 1012, 7, 4500, 1 }, new[] { 1013, 18, 0, 10 } })
			Heroes += string.Join("`", Hero) + "`-1`-1`-1`-1`0`0`0`0`-1`-1`-1`-2`-2`1`-1`-1`0`0&";
		return new[] { "login\t1\t" + string.Join("`", Fields) + "&", Heroes };
	}

	// The press of the hero's cell in the list under that id (by unique index; a collection list by hero index).
	static string Cell(int _ListID, int _UniqueIndex, bool _ByCharIndex = false)
	{
		InnCharListSlot Slot = NGUI_IDManager.FindObject(_ListID).GetComponentsInChildren<InnCharListSlot>()
			.First(s => s.m_pCharInvenData != null && (_ByCharIndex ? s.m_pCharInvenData.m_CharIndex : s.m_pCharInvenData.m_UniqueIndex) == _UniqueIndex);
		return "click " + Player.Address(Slot.gameObject) + ".ClickChar";
	}

	static Dictionary<string, string> Request(TestGame _Game, string _Select)
	{
		lock (_Game.Server.Requests)
			return _Game.Server.Requests.Last(r => r["select"] == _Select);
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
			Assert.Equal("1005,1002,1003,1004", Request(game, "changeselectedchar")["ChangeSelectedCharString"]);

			game.Do("click 91051", "click 91001");
			Assert.Equal("1005,1002,1003,1004", Request(game, "changeselectedchar")["ChangeSelectedCharString"]);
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
			game.Do("click 6103");
			game.Do(Cell(91025, 1006), "toggle 91038/m_LockToggle", "click 91038.ClickLockBtn");
			Assert.Equal("0", Request(game, "setcharlock")["isLock"]);
			Assert.Equal(0, Main.m_CharacterManager.FindInvenChar(1006).m_isLock);

			game.Do("click 91038.ClickGoStoreHouseBtn");
			game.Do(Cell(91025, 1005), "click 91038.ClickGoStoreHouseBtn");
			Assert.Equal(new[] { "Footman", "Scout", "Adept", "Cleric" }, Names(91025));
			game.Do("click 91039");
			Assert.Equal(new[] { "Squire", "Hunter" }, Names(11306));
			game.Do("click 11309.ClickGoInnBtn", "click 11302");
			Assert.Equal(new[] { "2", "2", "1" }, game.Server.Requests.Where(r => r["select"] == "setcharstore").Select(r => r["isLock"]));
			Assert.Equal(new[] { "Footman", "Scout", "Adept", "Cleric", "Squire" }, Names(91025));
			Assert.Equal(1, Main.m_CharacterManager.FindInvenChar(1005).m_isLock);

			game.Do("click 91037");
			Assert.Equal(string.Format(ErrorList.GetErrorText(126), 500), game.Message());
			Assert.DoesNotContain("expandinn", game.Selects());
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
		using (TestGame game = new TestGame(Veteran()))
		{
			game.LogIn();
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
			Assert.Equal("2", Request(game, "setmasterchar")["CharIndex"]);
			Assert.Equal("Footman", game.Text("6151/m_CharNameLabel"));

			game.Do("click 6102", "click 15210");
			game.Do(Cell(9105, 25, true), "click CharCardWindow.ClickGetCharByPiece");
			Assert.Equal("조각이 부족합니다.!", game.Message());
			game.Do("click 97002", "click 90006");
			Assert.Equal("일반 던전을 올 클리어 하셔야 입장 가능합니다.", game.Message());
			Assert.DoesNotContain("getcardchar", game.Selects());
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
		using (TestGame game = new TestGame(Veteran()))
		{
			game.LogIn();
			game.Do("click 6102", "click 15210");
			game.Do(Cell(9105, 25, true), "click CharCardWindow.ClickGetCharByPiece");
			Assert.Equal("7", Request(game, "getcardchar")["CardGrade"]);
			Assert.Equal(25, (int)Main.m_CharacterManager.FindInvenChar(1007).m_CharIndex);
			Assert.Equal("5/10", game.Text("90001/m_CharCardCntLabel"));

			game.Do("click 90006");
			Assert.True(Main.m_DeckWindowManager.m_isVisible);
			Assert.Equal(9, (int)Main.m_DeckWindowManager.m_pSST.m_Floor);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}
}
