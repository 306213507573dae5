/*
 * Exercises the arena modes opened from the lobby world map, plus the password chest. OpenArena
 * builds a game with optional scripted replies, logs in and opens a tab; Fight then advances time
 * until a given result window shows. Between steps, the tests check messages, labels, the jewel,
 * gold and medal controllers, and fields of the recorded requests. Messages are closed with 97002
 * before further actions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>H11-H18: PvP, log bridge, sieges, server battles, ruby dungeon and password chest, from the arena and the lobby.</summary>
public class VersusJobTests
{
	// Logs in and opens an arena tab through the world map.
	static TestGame OpenArena(string _Tab, params string[] _Replies)
	{
		// The game is returned undisposed, so the caller owns it and disposes it with using.
		TestGame game = new TestGame(_Replies);
		game.LogIn();
		game.Do("click 6109", "click 9210", "click " + _Tab);
		return game;
	}


	// Lets the battle run until its result window opens.
	static void Fight(TestGame _Game, System.Func<bool> _ResultShown)
	{
		// Waits in steps of 2, at most 60 times, then asserts; a battle whose result never shows
		// fails here instead of looping forever.
		for (int i = 0; i < 60 && !_ResultShown(); ++i)
			_Game.Do("wait 2");
		Assert.True(_ResultShown());
	}

	static bool Active(int _ID)
	{
		// activeSelf reads the widget's own active flag and ignores whether its parents are
		// active.
		return NGUI_IDManager.FindObject(_ID).activeSelf;
	}

	[Fact]
	public void H11_PvPSeatIsWonAfterTheCooldownReset()
	{
		using (TestGame game = OpenArena("15313"))
		{
			Assert.Equal("Dorin", game.Text("94009/m_CharNameLabel"));
			Assert.Equal("Elsa", game.Text("94010/m_CharNameLabel"));

			// The first attack is refused with error 188. The reset button 94029 then reports 189
			// and leaves 400 jewels.
			game.Do("click 94009/m_ChangeBtn", "click 14525");
			Assert.Equal(ErrorList.GetErrorText(188), game.Message());

			game.Do("click 97002", "click 94029", "click 97002");
			Assert.Equal(ErrorList.GetErrorText(189), game.Message());
			Assert.Equal(400, Main.m_UserData.m_JewelController.GetValue());

			game.Do("click 97002", "click 94009/m_ChangeBtn", "click 14525");
			Fight(game, () => Main.m_PvPResultWindow.m_isVisible);
			Assert.True(Active(3901));
			Assert.Equal("30", game.Text("3906"));
			// The win adds the 30 jewels shown in 3906, so 400 becomes 430.
			Assert.Equal(430, Main.m_UserData.m_JewelController.GetValue());
			Assert.Equal("1", game.Request("endpvp")["isWin"]);
			Assert.Equal("0", game.Request("endpvp")["iLevelIndex"]);

			game.Do("click 3909", "click 94008/m_EditBtnObj", "type 3831 Come at me.", "click 3832");
			Assert.Equal(ErrorList.GetErrorText(146), game.Message());
			// The edited message is sent unchanged as the Message field.
			Assert.Equal("Come at me.", game.Request("changepvpmessage")["Message"]);
			Assert.True(Main.m_PvPWindow.m_isVisible);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void H12_LogBridgeLastEnemyFallsAndTheRewardIsTaken()
	{
		using (TestGame game = OpenArena("15312"))
		{
			Assert.Equal("0 / 7", game.Text("7104"));
			Assert.Equal("Hale", game.Text("7124/m_CharNameLabel"));
			Assert.Equal("Elsa", game.Text("8306/8399(Clone)#1/m_NameLabel"));

			game.Do("click 7120/m_ChangeBtn");
			// The attack is refused with error 185 until 7105 is clicked, which reports 186 and
			// sets the counter to 7 / 7.
			Assert.Equal(ErrorList.GetErrorText(185), game.Message());

			game.Do("click 97002", "click 7105", "click 97002");
			Assert.Equal(ErrorList.GetErrorText(186), game.Message());
			Assert.Equal("7 / 7", game.Text("7104"));

			game.Do("click 97002", "click 7120/m_ChangeBtn", "click 14525");
			Fight(game, () => Main.m_LogbridgeResultWindow.m_isVisible);
			Assert.Equal("20001", game.Request("getlogbridgeenemycharinfo")["EnemyUserID"]);
			Assert.Equal("1", game.Request("endlogbridge")["isWin"]);

			game.Do("click 7509");
			// Closing the result lowers the counter from 7 to 6 and enables the reward button
			// 7103.
			Assert.Equal("6 / 7", game.Text("7104"));
			Assert.True(NGUI_IDManager.FindInID<UIButton>(7103).isEnabled);

			game.Do("click 7103");
			Assert.Equal(125000, Main.m_UserData.m_GoldController.GetValue());
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void H12_AntiMacroClosesOnlyOnItsCode()
	{
		using (TestGame game = OpenArena("15312"))
		{
			// An attack opens it now and then; the others find no attacks left.
			for (int i = 0; i < 1000 && !Main.m_AntiMacroWindow.m_isVisible; ++i)
			{
				game.Do("click 7120/m_ChangeBtn");
				if (game.Message() != null)
					game.Do("click 97002");
			}
			// The code is read as two digit characters; each digit sets how many times its button,
			// 2060 or 2061, is pressed.
			string code = game.Text("2052");

			// Confirming before entering the code leaves the window open.
			game.Do("click 2064");
			Assert.True(Main.m_AntiMacroWindow.m_isVisible);

			// Subtracting '0' turns a digit character into a count, so '3' means three presses.
			for (int i = 0; i < code[0] - '0'; ++i)
				game.Do("click 2060");
			for (int i = 0; i < code[1] - '0'; ++i)
				game.Do("click 2061");
			game.Do("click 2064");
			Assert.False(Main.m_AntiMacroWindow.m_isVisible);
		}
	}

	[Fact]
	public void H13_ClanSiegeRegistersAndAttacksItsTerritory()
	{
		using (TestGame game = OpenArena("15317"))
		{
			Assert.Equal(ErrorList.GetErrorText(20412), game.Text("9520/m_ClanStateLabel"));
			Assert.Equal("Iron Wolves", game.Text("9522/m_OwnerClanNameLabel"));

			game.Do("click 9521.ClickBtn", "click 6416");
			Assert.Equal(ErrorList.GetErrorText(207), game.Message());
			// Registering for the siege takes gold, leaving 117000.
			Assert.Equal(117000, Main.m_UserData.m_GoldController.GetValue());

			game.Do("click 97002", "click 9522.ClickBtn", "click 6414", "click 14525");
			// Attacking territory 9522 is refused with error 172.
			Assert.Equal(ErrorList.GetErrorText(172), game.Message());

			game.Do("click 97002", "click 9520.ClickBtn", "click 6414", "click 14525");
			Fight(game, () => Main.m_AzitResultWindow.m_isVisible);
			// The boss HP left comes from the endazit request, so the message and label are
			// checked against whatever the battle left. N0 groups the number with the current
			// culture's separators.
			string leftHP = game.Request("endazit")["CurBossHP"];
			Assert.Equal(string.Format(ErrorList.GetErrorText(178), leftHP), game.Message());
			Assert.Equal(string.Format("{0:N0} / 100,000", long.Parse(leftHP)), game.Text("6522"));
			Assert.Contains("reportreducehp", game.Selects());
			// The attack costs 4000 more gold: 117000 becomes 113000.
			Assert.Equal(113000, Main.m_UserData.m_GoldController.GetValue());
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void H14_PrivateTerritoryIsAttackedAfterRegistering()
	{
		using (TestGame game = OpenArena("15316"))
		{
			game.Do("click 94030.ClickBtn", "click 12316");
			// The first territory is refused with 20561; the second registers with 207.
			Assert.Equal(ErrorList.GetErrorText(20561), game.Message());

			game.Do("click 97002", "click 94031.ClickBtn", "click 12316");
			Assert.Equal(ErrorList.GetErrorText(207), game.Message());
			Assert.Equal("Lv.25 Hunter's Lodge", game.Text("12304"));

			game.Do("click 97002", "click 12314", "click 14525");
			Fight(game, () => Main.m_PrivateAzitResultWindow.m_isVisible);
			string leftHP = game.Request("endprivateazit")["CurBossHP"];
			Assert.Equal(string.Format("{0:N0} / 100,000", long.Parse(leftHP)), game.Text("12422"));
			// The attack is sent for territory index 1.
			Assert.Equal("1", game.Request("startprivateazit")["AttackAzitIndex"]);
			Assert.Equal(112500, Main.m_UserData.m_GoldController.GetValue());
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void H15_ServerBattleRewardRegistrationAndAttack()
	{
		using (TestGame game = OpenArena("15320"))
		{
			game.Do("click 11520.ClickServerRewardBtn");
			// Taking the server battle reward leaves 560 jewels.
			Assert.Equal(560, Main.m_UserData.m_JewelController.GetValue());

			game.Do("click 11522.ClickBtn");
			Assert.Equal("(Server 2) Storm Riders", game.Text("11410"));

			game.Do("click 11520.ClickBtn", "click 11414", "click 14525");
			// The attack is refused with 318, and the label changes to the player's own server
			// clan.
			Assert.Equal(ErrorList.GetErrorText(318), game.Message());
			Assert.Equal("(Server 1) Dawn Guard", game.Text("11410"));

			game.Do("click 97002", "click 11521.ClickBtn", "click 11416");
			Assert.Equal(ErrorList.GetErrorText(207), game.Message());
			// Registering costs 300 jewels: 560 becomes 260.
			Assert.Equal(260, Main.m_UserData.m_JewelController.GetValue());

			game.Do("click 97002", "click 11414", "click 14525");
			Fight(game, () => Main.m_ServerBattleResultWindow.m_isVisible);
			// The server battle end goes through endazit with the /serverbattle path; its
			// AttackPoint is passed unchanged to endserverbattle.
			Assert.Equal("/serverbattle", game.Request("endazit")["path"]);
			Assert.Equal(game.Request("endazit")["AttackPoint"], game.Request("endserverbattle")["AttackPoint"]);
			Assert.Equal(ErrorList.GetErrorText(177), game.Message());
			Assert.Equal("0 / 600,000", game.Text("11622"));
			Assert.Equal("1", game.Request("getserverbattlereward")["AttackAzitIndex"]);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void H16_FiveWinServerBattleRewardRegistrationAndAttack()
	{
		using (TestGame game = OpenArena("15321"))
		{
			Assert.Equal("Last winner: Server 2", game.Text("12605"));
			game.Do("click 12603");
			// Taking this reward leaves 550 jewels, and registering later costs 100, leaving 450.
			Assert.Equal(550, Main.m_UserData.m_JewelController.GetValue());

			game.Do("click 12612.ClickBtn");
			Assert.Equal("0", game.Text("92009"));

			game.Do("click 12611.ClickBtn", "click 92011", "click 14525");
			Assert.Equal(ErrorList.GetErrorText(20568), game.Message());
			Assert.Equal("(Server 2) Vex", game.Text("92007"));

			game.Do("click 97002", "click 12613.ClickBtn", "click 92013");
			Assert.Equal(ErrorList.GetErrorText(207), game.Message());
			Assert.Equal(450, Main.m_UserData.m_JewelController.GetValue());

			game.Do("click 97002", "click 92011", "click 14525");
			Fight(game, () => Main.m_Server5WinBattleResultWindow.m_isVisible);
			Assert.Equal("/server5winbattle", game.Request("endazit")["path"]);
			Assert.Equal(ErrorList.GetErrorText(177), game.Message());
			Assert.Equal("0 / 600,000", game.Text("12722"));
			Assert.Equal("2", game.Request("getserver5winbattlereward")["AttackAzitIndex"]);

			// A second attack on territory 12625 uses index 14 both to start the fight and to
			// claim its reward.
			game.Do("click 97002", "click 12711", "click 12625.ClickBtn");
			Assert.Equal("1", game.Text("92009"));
			game.Do("click 92011", "click 14525");
			Fight(game, () => Main.m_Server5WinBattleResultWindow.m_isVisible);
			Assert.Equal("14", game.Request("startazit")["AttackAzitIndex"]);
			Assert.Equal("14", game.Request("getserver5winbattlereward")["AttackAzitIndex"]);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void H17_RubyDungeonDonationAndALostRun()
	{
		using (TestGame game = OpenArena("15319"))
		{
			Assert.Equal("12,000 / 30,000", game.Text("90046"));
			game.Do("click 90048");
			// One donation adds 100 to the pool, 12,000 to 12,100, and leaves 140 medals.
			Assert.Equal("12,100 / 30,000", game.Text("90046"));
			Assert.Equal("50", game.Text("90041"));
			Assert.Equal(140, Main.m_UserData.m_MedalController.GetValue());

			game.Do("click 90049", "click 14525");
			Fight(game, () => Main.m_RubyDungeonResultWindow.m_isVisible);
			Assert.True(Active(15502));
			// The lost run costs 3 medals, so 140 becomes 137, and it reports isClear 0.
			Assert.Equal(137, Main.m_UserData.m_MedalController.GetValue());
			Assert.Equal("0", game.Request("rubydungeonclear")["isClear"]);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void H17_RubyDungeonIsWonWithTheVeteransHeroes()
	{
		using (TestGame game = new TestGame())
		{
			// The veteran login supplies the heroes picked into three slots before the start
			// button 14525.
			game.LogInVeteran();
			game.Do("click 6109", "click 9210", "click 15319", "click 90049",
				"click 14511.ClickChar", "click 14506/14506_0.ClickChar", "click 14512.ClickChar", "click 14506/14506_1.ClickChar",
				"click 14513.ClickChar", "click 14506/14506_10.ClickChar", "click 14525");
			Fight(game, () => Main.m_RubyDungeonResultWindow.m_isVisible);

			Assert.Equal("1", game.Request("rubydungeonclear")["isClear"]);
			Assert.True(Active(15501));
			Assert.Equal("30", game.Text("15503"));
			// The clear reward of 30 jewels is shown in 15503 and added to the balance.
			Assert.Equal(20030, Main.m_UserData.m_JewelController.GetValue());
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void H17_RubyDungeonDonationNeedsTenMedals()
	{
		using (TestGame game = OpenArena("15319", TestGame.Login("`150`3`", "`9`3`")))
		{
			game.Do("click 90048");
			// With these login values, the client refuses the donation with 20565 and sends no
			// donation request.
			Assert.Equal(ErrorList.GetErrorText(20565), game.Message());
			Assert.DoesNotContain("rubydungeongibu", game.Selects());
		}
	}

	[Fact]
	public void H18_PasswordChestIsOpenedThenANewOneRunsOutOfTries()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6118", "click 4307", "click 4312");
			Assert.True(Main.m_PWChestPlayWindow.m_isVisible);
			Assert.Equal("1 / 5", game.Text("4303/4399(Clone)/m_CurMaxCntLabel"));

			game.Do("click 4304", "click 4305", "click 4312");
			// The chest password is sent as comma-separated digits, built from the buttons clicked
			// before 4312.
			Assert.Equal("1,2,2,4", game.Request("trypasswordchest")["ClientPassword"]);
			Assert.Null(game.Message());
			Assert.Equal("2 / 5", game.Text("4303/4399(Clone)#2/m_CurMaxCntLabel"));

			game.Do("click 4305", "click 4307", "click 4312");
			Assert.Equal("1,3,2,5", game.Request("trypasswordchest")["ClientPassword"]);
			// The second try shows message 191 with 20 filled in, and label 4313 shows text 294.
			Assert.Equal(string.Format(ErrorList.GetErrorText(191), 20), game.Message());
			Assert.Equal(ErrorList.GetErrorText(294), game.Text("4313"));

			game.Do("click 97002", "click 4314", "click 6118", "click 4214", "click 4308");
			// The new chest starts with 2 tries, and the controller holds the same count.
			Assert.Equal("2", game.Request("startpasswordchest")["MaxTryCnt"]);
			Assert.Equal(2, Main.m_UserData.m_PasswordChestController.GetValue());

			game.Do("click 4312");
			Assert.Equal("1 / 2", game.Text("4303/4399(Clone)#1/m_CurMaxCntLabel"));

			game.Do("click 4304", "click 4312");
			// Using the second try of two shows 190 and disables the try button 4312.
			Assert.Equal(ErrorList.GetErrorText(190), game.Message());
			Assert.Equal(ErrorList.GetErrorText(292), game.Text("4313"));
			Assert.False(NGUI_IDManager.FindInID<UIButton>(4312).isEnabled);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}
}
