/*
 * Plays the arena modes end to end through a TestGame. Each test logs in with canned server
 * replies, opens the arena from the world map, clicks into one dungeon or boss mode, and answers
 * the prompts. It then checks labels, popup messages, request parameters and result windows. A
 * reply is a select name, a tab, a result code, a tab and a payload, for example
 * "resetraid\t1\t`500&". OpenArena puts the shared s_Others replies ahead of each test's own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// H4-H10: the arena's dungeons and bosses, from the world map's arena button to the result window.
public class DungeonJobTests
{
	/// <summary>
	/// The address prefix of a raid friend slot. With slot 2 appended, the check box becomes
	/// "7706/7799(Clone)#2/m_CheckBox".
	/// </summary>
	const string FRIEND = "7706/7799(Clone)#";

	// Replies of other jobs met on the way (the server time, tutorial flags, the deck, the chat ticker).
	static readonly string[] s_Others =
	{
		"getservertime\t1\t`1796900000&",
		"summittutorial\t1\t",
		"setselectedchar\t1\t`1001,1002,1003,1004&",
		"getnormalchat2\t1\t",
		"getclanchat2\t1\t",
	};

	// Logged in, the world map's arena open.
	static TestGame OpenArena(params string[] _Replies)
	{
		PlayerLoop.Reset();
		TestGame game = new TestGame(s_Others.Concat(_Replies).ToArray());
		game.LogIn();
		game.Do("click 6109", "click 9210");
		return game;
	}


	/// <summary>
	/// A pick sets the toggle and then presses ClickCheckBtn. The refusal test shows a fourth pick
	/// leaving the toggle off.
	/// </summary>
	static void PickFriend(TestGame _Game, int _Slot)
	{
		_Game.Do("toggle " + FRIEND + _Slot + "/m_CheckBox", "click " + FRIEND + _Slot + ".ClickCheckBtn");
	}

	[Fact]
	public void H4_DayDungeonIsLostToTheDaysLevel350Monsters()
	{
		using (TestGame game = OpenArena())
		{
			game.Do("click 15310");
			Assert.Equal("Wednesday Dungeon", game.Text("7001"));

			game.Do("click 7005", "click 14525");
			Assert.Equal("Enter today's dungeon?", game.Message());
			Assert.Equal("Lv.350", game.Text("14515/m_LevelLabel"));

			// Across these tests, 97002 answers the message just shown.
			game.Do("click 97002", "wait 20");
			Assert.Equal("8003", game.Request("startdaydungeon")["StageIndex"]);
			Assert.Equal("0", game.Request("daydungeonclear")["isClear"]);
			Assert.True(Main.m_DayDungeonResultWindow.m_isVisible);
			// After this loss, panel 9002 is on and 9001 is off.
			Assert.True(NGUI_IDManager.FindObject(9002).activeSelf);
			Assert.False(NGUI_IDManager.FindObject(9001).activeSelf);
			Assert.Equal("Essence X", game.Text("9022/m_ItemNameLabel"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void H5_RaidWithThreeFriendsBeatsFrostGiant()
	{
		using (TestGame game = OpenArena())
		{
			game.Do("click 15311", "click 7606/7699(Clone)#2.ClickAttackBtn");
			Assert.Equal(new[] { "Bryn", "Cora", "Ewan", "Finn" }, Enumerable.Range(1, 4).Select(i => game.Text(FRIEND + i + "/m_FriendNameLabel")));

			PickFriend(game, 1);
			PickFriend(game, 2);
			PickFriend(game, 3);
			game.Do("click 7703", "click 14525", "wait 60");

			// The three picked friends go out as a comma-ended id list. With the player, that
			// makes four ally groups.
			Assert.Equal("10002,10003,10015,", game.Request("startraid")["UsedFriendList"]);
			Assert.Equal(4, Main.m_BattleManager.m_AllyGroupCnt);
			Assert.Equal("1", game.Request("endraid")["isWin"]);
			Assert.True(Main.m_RaidResultWindow.m_isVisible);
			Assert.True(NGUI_IDManager.FindObject(3101).activeSelf);
			Assert.Equal("Knight's Blade +0 (Knight)", game.Text("3111/m_ItemCntLabel"));
			Assert.Equal("0/24,600", game.Text("97208"));
			Assert.Equal(130000, (long)Main.m_UserData.m_GoldController.GetValue());

			game.Do("click 3109");
			// Attack button #2 belongs to table row 1, and #1 belongs to row 0.
			Assert.Equal(1, Main.m_GameTableManager.m_RBT[1].m_isClear);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void H5_AFourthFriendAndABeatenBossAreRefused()
	{
		using (TestGame game = OpenArena())
		{
			game.Do("click 15311", "click 7606/7699(Clone)#1.ClickAttackBtn");
			Assert.Equal("Already done.", game.Message());
			Assert.False(Main.m_RaidFriendListWindow.m_isVisible);

			game.Do("click 97002", "click 7606/7699(Clone)#2.ClickAttackBtn");
			for (int i = 1; i <= 4; ++i)
				PickFriend(game, i);
			Assert.Equal("You can choose up to 3 friends.", game.Message());
			Assert.False(game.Player.Find(FRIEND + "4/m_CheckBox").GetComponent<UIToggle>().value);
			// The refused fourth pick leaves the list at three ids.
			Assert.Equal("10002,10003,10015,", Main.m_RaidFriendListWindow.GetCurUsedFriendListString());
		}
	}

	[Fact]
	public void H5_ResetClearsTheRaidsAndTheUsedFriendsForRubies()
	{
		string login = TestGame.Reply("login");
		// The login reply's rubies are raised from 500 to 1500. The 1000-ruby reset leaves 500.
		using (TestGame game = OpenArena(login.Replace("`500`120000`", "`1500`120000`"), "resetraid\t1\t`500&"))
		{
			game.Do("click 15311", "click 7607");
			Assert.Equal("Reset all raids for 1000 rubies?", game.Message());

			game.Do("click 97002");
			Assert.Equal("Reset complete.", game.Message());
			Assert.Equal(500, (long)Main.m_UserData.m_JewelController.GetValue());
			Assert.Equal(0, Main.m_GameTableManager.m_RBT[0].m_isClear);

			game.Do("click 97002", "click 7606/7699(Clone)#2.ClickAttackBtn");
			// After the reset, the raid's friend list shows a different friend in slot 2.
			Assert.Equal("Dara", game.Text(FRIEND + "2/m_FriendNameLabel"));
		}
	}

	[Fact]
	public void H6_InfinityDungeonForRubiesEndsInTheRanking()
	{
		using (TestGame game = OpenArena())
		{
			game.Do("click 15314");
			Assert.Equal("Rank 3", game.Text("8355"));

			game.Do("click 8357", "click 14525");
			Assert.Equal("Enter the Infinity Dungeon for 200 rubies?", game.Message());

			game.Do("click 97002", "wait 30");
			// The default 500 rubies minus the 200-ruby entry leaves 300.
			Assert.Equal(300, (long)Main.m_UserData.m_JewelController.GetValue());
			Assert.True(Main.m_InfinityDungeonResultWindow.m_isVisible);
			Assert.Equal("3", game.Text("7552"));
			// The result label shows the sent AttackPoint formatted with thousands separators.
			Assert.Equal(string.Format("{0:N0}", long.Parse(game.Request("endinfinitydungeon")["AttackPoint"])), game.Text("7553"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void H6_TheSixthTryCostsMoreRubiesThanArinHas()
	{
		using (TestGame game = OpenArena("infinitydungeonranking\t1\t5`152000`3`40&"))
		{
			game.Do("click 15314", "click 8357", "click 14525");
			Assert.Equal("Not enough rubies. Entry costs 600 rubies.", game.Message());

			game.Do("click 97002");
			// After the refusal no start request is sent at all.
			Assert.DoesNotContain("startinfinitydungeon", game.Selects());
		}
	}

	[Fact]
	public void H7_TestTowerClimbsFromTheBestFloorUntilTheRevivalWindow()
	{
		using (TestGame game = OpenArena())
		{
			game.Do("click 15315");
			Assert.Equal("40F", game.Text("13906"));

			game.Do("click 13907", "click 14525");
			Assert.Equal("Enter the Test Tower for 100 rubies?", game.Message());

			game.Do("click 97002");
			// Waits at most 12 times 5 for the revival window to appear.
			for (int i = 0; i < 12 && !Main.m_TestTowerRevivalWindow.m_isVisible; ++i)
				game.Do("wait 5");
			Assert.True(Main.m_TestTowerRevivalWindow.m_isVisible);
			Assert.Equal("Floor 42", game.Text("14207"));
			Assert.Equal("21,000", game.Text("14202"));

			game.Do("click 14204");
			Assert.Equal("Not enough rubies.", game.Message());

			game.Do("click 97002", "click 14206");
			// The ruby revival was refused, so declining with 14206 ends the run without a premium
			// revival.
			Assert.Equal("0", game.Request("endtesttower")["PremiumRevival"]);
			Assert.Equal("41", game.Request("endtesttower")["AttackPoint"]);
			Assert.True(Main.m_TestTowerResultWindow.m_isVisible);
			Assert.Equal("5", game.Text("98002"));
			Assert.Equal("41", game.Text("98003"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void H8_MaxAndAvgDPSBattlesSendTheirDPS()
	{
		using (TestGame game = OpenArena())
		{
			game.Do("click 15322", "click 15657", "click 14525");
			Assert.Equal("Enter the Max DPS battle for 100 rubies?", game.Message());

			game.Do("click 97002", "wait 20");
			// The request carries m_fMaxDPS in its default ToString form.
			Assert.Equal(Main.m_BattleManager.m_fMaxDPS.ToString(), game.Request("endmaxdpsbattle")["MaxDPS"]);
			Assert.True(Main.m_MaxDPSBattleResultWindow.m_isVisible);
			Assert.Equal("1,452", game.Text("15753"));

			game.Do("click 15751", "click 15323", "click 15953");
			// Entering the Avg DPS page sends the ranking request exactly twice.
			Assert.Equal(2, game.Selects().Count(s => s == "avgdpsbattleranking"));

			game.Do("click 15957", "click 14525");
			Assert.Equal("Enter the Avg DPS battle for 100 rubies?", game.Message());

			game.Do("click 97002", "wait 20");
			// The average is the summed DPS divided by the sample count, truncated to long.
			long iAvgDPS = (long)(Main.m_BattleManager.m_fAvgDPS / Main.m_BattleManager.m_iAvgCnt);
			Assert.Equal(iAvgDPS.ToString(), game.Request("endavgdpsbattle")["AvgDPS"]);
			Assert.True(Main.m_AvgDPSBattleResultWindow.m_isVisible);
			Assert.Equal("2", game.Text("15852"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void H9_WorldBossTakesTheServersHPDuringTheFight()
	{
		using (TestGame game = OpenArena())
		{
			game.Do("click 15324", "wait 1");
			Assert.Equal("184,500 / 300,000", game.Text("16261"));

			game.Do("click 16257", "click 14525");
			Assert.Equal("Enter the World Boss for 0 rubies?", game.Message());

			game.Do("click 97002", "wait 20");
			Assert.Contains("reportreduceworldbosshp", game.Selects());
			long iAttackPoint = long.Parse(game.Request("endworldboss")["AttackPoint"]);
			// The fight starts from 180000 HP, not the 184,500 shown on the page, and ends at that
			// HP minus the sent attack.
			Assert.Equal(180000 - iAttackPoint, (long)Main.m_BattleManager.m_WorldBoss.m_CharStateValue.m_CurHP);
			Assert.True(Main.m_WorldBossResultWindow.m_isVisible);
			Assert.Equal("4", game.Text("98012"));
			Assert.Equal(string.Format("{0:N0}", iAttackPoint), game.Text("98013"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void H10_GuildBossTryBoughtThenFoughtWithTheClansHP()
	{
		using (TestGame game = OpenArena())
		{
			game.Do("click 15318");
			Assert.Equal("Tries left: 2", game.Text("11805"));

			game.Do("click 11806", "click 97002");
			Assert.Equal("A guild boss try has been added.", game.Message());
			Assert.Equal("Tries left: 3", game.Text("11805"));
			// Two tries become three, and the rubies drop from 500 to 400.
			Assert.Equal(400, (long)Main.m_UserData.m_JewelController.GetValue());

			game.Do("click 97002", "click 11811.ClickBtn", "click 14525", "wait 20");
			Assert.Contains("reportreducehpguildboss", game.Selects());
			Dictionary<string, string> pEnd = game.Request("endguildboss");
			// The boss HP sent at the end is 246000 minus the attack.
			Assert.Equal(246000 - long.Parse(pEnd["AttackPoint"]), long.Parse(pEnd["CurBossHP"]));
			Assert.Equal("The enemy survived with " + pEnd["CurBossHP"] + " HP left.", game.Message());
			Assert.True(Main.m_GuildBossResultWindow.m_isVisible);
			Assert.Equal("Titan II", game.Text("15101"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void H10_NoTriesLeftKeepsTheArena()
	{
		// Result code 5 for startguildboss brings up the already-defeated message.
		using (TestGame game = OpenArena("startguildboss\t5\t"))
		{
			game.Do("click 15318", "click 11810.ClickBtn");
			Assert.Equal("This boss has already been defeated.", game.Message());

			game.Do("click 97002", "click 11811.ClickBtn", "click 14525");
			Assert.Equal("No tries left for the guild boss.", game.Message());
			// Both refusals leave the lobby state unchanged.
			Assert.Equal(LOBBYSTATE.LOBBY, Main.m_Lobby.GetState());
		}
	}
}
