/*
 * Drives a TestGame through the lobby features: nickname, options, tutorials, language, lobby
 * labels, day reward, level bonus, daily quests, collection and achievements, mail, mines, event
 * codes and auto-play. Tests read sent requests through Sent, which returns each matching
 * request's fields, and then call Single, Last or Empty on the result. Several tests check error
 * texts through ErrorList.GetErrorText rather than literal strings. Some games start from altered
 * canned replies passed to the TestGame constructor, and one test restarts the player mid-test. As
 * in the item tests, the constructor resets PlayerLoop before every test, and most tests end by
 * requiring no logged exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyJobTests
{
	public LobbyJobTests()
	{
		PlayerLoop.Reset();
	}


	[Fact]
	public void A4_TheNicknameChangesForRubies()
	{
		// Unlike the refused test below, this game is built from TestGame.Login with these two
		// fragments, and here the nickname change goes through.
		using (TestGame game = new TestGame(TestGame.Login("`0`500`120000`", "`0`10500`120000`")))
		{
			game.LogIn();
			game.Do("click 6105", "click 96004", "type 96001 Bryn", "click 96002");
			// The name Bryn is refused with error 131; Kaya then succeeds with error text 134 as
			// its message.
			Assert.Equal(ErrorList.GetErrorText(131), game.Message());

			game.Do("click 97002", "type 96001 Kaya", "click 96002");
			Assert.Equal(ErrorList.GetErrorText(134), game.Message());
			Assert.Equal("Kaya", game.Text("6152"));
			Assert.Equal("500", game.Text("6141"));
			// Last is used because the refused attempt may also have sent a changenickname.
			Assert.Equal("Kaya", game.Sent("changenickname").Last()["NickName"]);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void A4_WithoutTenThousandRubiesNothingIsSent()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6105", "click 96004", "type 96001 Kaya", "click 96002");
			Assert.Equal(ErrorList.GetErrorText(123), game.Message());
			// The ruby check happens before sending, so no changenickname request exists at all.
			Assert.Empty(game.Sent("changenickname"));
		}
	}

	[Fact]
	public void A5_OptionsTakeEffectAndAreReadBackAtTheNextStart()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6105", "toggle 5310/m_OnOffToggle", "toggle 5317/m_OnOffToggle");
			// After the two toggles, RealTimeChat reads off.
			Assert.False(Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.RealTimeChat));
			game.Do("click 5301");

			string url = Main.m_PHPServerLayer.url;
			// Resetting the loop and booting against the same server url starts a new client, so
			// the checks below can only pass if the settings were saved when 5301 was clicked.
			PlayerLoop.Reset();
			game.Player.Boot(url);
			Assert.False(Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.BGM));
			Assert.False(NGUI_IDManager.FindInID<OptionLine>(5317).m_OnOffToggle.value);
			Assert.True(Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.SoundFx));
		}
	}

	[Fact]
	public void A5_ATutorialTalkShowsOnceAndIsReported()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6102", "click 15210");
			Assert.Equal("The collection lists every hero.", game.Text("4701/m_Speech"));
			// TutorialState is a comma list indexed by TutorialType; the COLLECTION entry must be
			// 1, and Single requires exactly one report.
			Assert.Equal("1", game.Sent("summittutorial").Single()["TutorialState"].Split(',')[(int)TutorialType.COLLECTION]);

			// Reopening the same view must show no talk and send no second report.
			game.Do("tap", "click 15201", "click 6102", "click 15210");
			Assert.False(Main.m_TalkWindowManager.m_isVisible);
			Assert.Single(game.Sent("summittutorial"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void A5_TheLanguageIsChosenInTheOptions()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6105", "click 5303", "click 8101", "click 8104");
			Assert.Equal(0, Main.m_UserData.m_SelectedLanguageIndex);
			Assert.Equal("0", game.Sent("changelanguage").Single()["SelectedLanguageIndex"]);
		}
	}

	[Fact]
	public void B1_TheLobbyShowsTheAccountAndAsksForTheTimeTicket()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			Assert.Equal("Arin", game.Text("6152"));
			Assert.Equal("150", game.Text("6143"));
			Assert.Equal("Adept", game.Text("6172/m_CharNameLabel"));
			Assert.Equal("White Dress", game.Text("6155/m_NameLabel"));
			Assert.Equal("Fox", game.Text("6193/m_NameLabel"));
			Assert.Single(game.Sent("gettimeticket"));
			Assert.Equal("6", game.Text("6145"));
			Assert.StartsWith("0", game.Text("6196"));

			game.Do("toggle 6161", "click 6109");
			// Turning off toggle 6161 sends GiftBoxToggle 0 exactly once.
			Assert.Equal("0", game.Sent("changegiftboxtoggle").Single()["GiftBoxToggle"]);
			Assert.Single(game.Sent("getservertime"));
			Assert.Equal(1796900600d, Main.m_ServerTime);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void B1_TheDeckHeroesAndThePrincessTalkInTheLobby()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			// Each speaker says a line of its own in the talk table: Footman..Cleric (army types 0-3), the princess (4);
			// its balloon, and the line with it, goes away 2 s later.
			string[] pLines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Table", "CharTalkTable.txt"));
			// A speaker's position in this array is its type in the talk table, and each table
			// line ends with tab, type, tab, text.
			string[] pSpeakers = { "6170", "6171", "6172", "6173", "6155" };
			List<string> pSaid = new List<string>();
			// The loop waits at most 40 one-second ticks and stops after the first tick in which
			// any balloon was seen.
			for (int t = 0; t < 40 && pSaid.Count == 0; ++t)
			{
				game.Do("wait 1");
				for (int i = 0; i < pSpeakers.Length; ++i)
				{
					string sAddress = pSpeakers[i] + "/TalkObj/TalkLabel";
					if (game.Shows(sAddress))
					{
						// Assert.Single both requires exactly one table line to match this speaker
						// and text, and returns that line.
						pSaid.Add(Assert.Single(pLines, l => l.EndsWith("\t" + i + "\t" + game.Text(sAddress))));
						// The three-second wait runs inside the speaker loop, so speakers later in
						// the array are checked after it.
						game.Do("wait 3");
						Assert.False(game.Shows(sAddress));
					}
				}
			}
			Assert.NotEmpty(pSaid);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void B2_TheDayRewardWindowOpensOnceAfterLogin()
	{
		using (TestGame game = new TestGame())
		{
			// No LogIn here; the clicks 1042 and 1021 alone bring up the day reward window.
			game.Do("click 1042", "click 1021");
			Assert.True(Main.m_DayRawardWindow.m_isVisible);
			Assert.Equal("20", game.Text("4111/m_ItemNameLabel"));
			Assert.Equal("10000G", game.Text("4112/m_ItemNameLabel"));
			// The index reads -1 once the reward window has opened.
			Assert.Equal(-1, Main.m_UserData.iGetDayRewardArrayIndex);

			game.Do("click 4101");
			Assert.False(Main.m_DayRawardWindow.m_isVisible);
		}
	}

	[Fact]
	public void B3_TheLevelBonusIsClaimedAndReset()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			// Counter 4402 shows one claimable bonus: claiming row 4410 adds rubies (600) and
			// drops it to 0, and 4405 brings it back to 1.
			Assert.Equal("1", game.Text("4402"));
			game.Do("click 4404", "click 4410.ClickGetBtn");
			Assert.Equal("600", game.Text("6141"));
			Assert.Equal("0", game.Text("4402"));

			game.Do("click 4405");
			Assert.Equal("6/7", game.Text("4406"));
			Assert.Equal("1", game.Text("4402"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
		using (TestGame game = new TestGame())
		{
			game.LogInVeteran();
			game.Do("click 4404", "click 4422.ClickGetBtn");
			// The veteran's claim raises rubies to 21,300, shown with a thousands separator.
			Assert.Equal("21,300", game.Text("6141"));

			game.Do("click 4424.ClickGetBtn");
			Assert.Equal("Ranger", game.Text("90001/m_Root/m_NameLabel"));
			Assert.NotNull(Main.m_CharacterManager.FindInvenChar(1034));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void B3_ABonusAboveTheLevelOrClaimedIsRefused()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 4404");
			// All 14 rows above the new account's level, 4411 through 4424, are refused with error
			// 114, and 97002 is clicked after each one.
			for (int i = 4411; i <= 4424; ++i)
			{
				game.Do("click " + i + ".ClickGetBtn");
				Assert.Equal(ErrorList.GetErrorText(114), game.Message());
				game.Do("click 97002");
			}

			// The second click on the same row gets error 113, and only the first sends
			// getlevelbonus.
			game.Do("click 4410.ClickGetBtn", "click 4410.ClickGetBtn");
			Assert.Equal(ErrorList.GetErrorText(113), game.Message());
			Assert.Single(game.Sent("getlevelbonus"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void B4_ADoneDailyQuestIsClaimed()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6194");
			Assert.Equal("Clear 5 stages ([22ff22]5[-]/5)", game.Text("94002/94003(Clone)#1/m_TitleLabel"));
			Assert.Equal("Summon 2 heroes ([22ff22]2[-]/2)", game.Text("94002/94003(Clone)#4/m_TitleLabel"));

			// Row #2 isn't finished, so error 20390 is shown.
			game.Do("click 94002/94003(Clone)#2.ClickGetRewardBtn");
			Assert.Equal(ErrorList.GetErrorText(20390), game.Message());

			game.Do("click 97002", "click 94002/94003(Clone)#1.ClickGetRewardBtn");
			// Row #1 sends DayQuestIndex 0, so the index is one less than the row number.
			Assert.Equal("0", game.Sent("getquestreward").Single()["DayQuestIndex"]);
			Assert.Equal("125,000", game.Text("6140"));
			Assert.Equal(ErrorList.GetErrorText(20393), game.Text("94002/94003(Clone)#3/m_QuestStateLabel"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void B5_TheCollectionShowsWhatIsOwnedAndAnAchievementIsClaimed()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6102", "click 9905/9905_0.ClickBtn");
			// The collection counter is given as owned / total.
			Assert.Equal("4 / 178", game.Text("9902"));
			Assert.Equal("Knight Weapon I", game.Text("9921"));

			game.Do("click 9931", "click 15210", "tap");
			Assert.Equal("6 / 32", game.Text("9102"));

			game.Do("click 15201", "click 6107");
			// One achievement reward is ready; claiming it sends ACVIndex 0 and raises the claim
			// count of table entry 0 to 1.
			Assert.Equal("Receive (1)", game.Text("9998979/m_RewardBtnLabel"));
			game.Do("click 9999906/m_RewardBtn", "click 9998979/m_RewardBtn");	// the ticket miner's 9 of 10 earns nothing yet
			Assert.Equal("0", game.Sent("getachievementreward").Single()["ACVIndex"]);
			Assert.Equal("121,000", game.Text("6140"));
			Assert.Equal(1, Main.m_GameTableManager.Find_ACV_Table(0).m_CurGetRewardCnt);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void B6_MailIsClaimedOneByOneAllAtOnceAndReadFromAPlayer()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			// Claiming mail row 2 adds to 6143 (180) and leaves 4 on the mail counter.
			game.Do("click 6114", "click 3206/3206_2.ClickGetRewardBtn");
			Assert.Equal("180", game.Text("6143"));
			Assert.Equal("4", game.Text("3208"));

			game.Do("click 3207");
			// Claim-all sends the remaining reward mails' unique indexes joined with commas.
			Assert.Equal("504,505", game.Sent("getmailboxreward").Last()["MailUniqueIndexArray"]);
			Assert.Equal("125,000", game.Text("6140"));

			// Row 0 is a player's mail, so clicking it shows its text and 3254 collects its
			// rubies.
			game.Do("click 3206/3206_0.ClickGetRewardBtn");
			Assert.Equal("Welcome back, hero!", game.Text("3252"));
			game.Do("click 3254");
			Assert.Equal("620", game.Text("6141"));
			Assert.Equal("Bryn", game.Text("3206/3206_0/m_SenderLabel"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void B6_ClaimAllWithOnlyPlayerMailSendsNothing()
	{
		// The canned getmaillist reply holds a single player mail, so claim-all finds no reward
		// mail and sends nothing.
		using (TestGame game = new TestGame("getmaillist\t1\tBryn`Arin`2026-12-10 11:30:00`Mail`0`0`502`See you at the guild boss.&"))
		{
			game.LogIn();
			game.Do("click 6114", "click 3207");
			Assert.Empty(game.Sent("getmailboxreward"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void B7_TheMinesAreEmptied()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			Assert.Equal(ErrorList.GetErrorText(20360), game.Text("5102"));
			// Emptying the mine gives error 144 as its message, sets 6146 to 4 and brings the
			// ticket achievement count to 10.
			game.Do("click 5103", "click 6920");
			Assert.Equal(ErrorList.GetErrorText(144), game.Message());
			Assert.Equal("4", game.Text("6146"));
			Assert.Equal(10, (int)Main.m_GameTableManager.Find_ACV_Table(AchievementType.TICKET).m_CurCnt);

			game.Do("click 97002", "click 5103");
			// Clicking 5103 again hides 6920.
			Assert.False(NGUI_IDManager.FindObject(6920).activeInHierarchy);

			Assert.Equal("2", game.Text("4601"));
			// Emptying the vault holding 2 raises 6144 to 42 and resets its counter to 0.
			game.Do("click 6921", "click 4603");
			Assert.Equal("42", game.Text("6144"));
			Assert.Equal("0", game.Text("4601"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void B7_AnEmptyVaultIsNotAskedFor()
	{
		// The altered login fragments leave the vault empty, so the message comes from the client
		// and no request is sent.
		using (TestGame game = new TestGame(TestGame.Login("`1`7200`", "`1`600`")))
		{
			game.LogIn();
			game.Do("click 4603");
			Assert.Equal("수거할 크립토 나이트가 없습니다.", game.Message());
			Assert.Empty(game.Sent("getminingkriptonite"));
		}
	}

	[Fact]
	public void B8_OnlyTheRightEventCodeIsRewarded()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6159", "type 90088 free-rubies", "click 90089");
			// A wrong code is refused without any geteventruby being sent; the right one raises
			// rubies to 10,500 and hides the event button 6159.
			Assert.Equal(ErrorList.GetErrorText((int)RESPONSECODE.WRONG_EVENT_CODE), game.Message());
			Assert.Empty(game.Sent("geteventruby"));

			game.Do("click 97002", "type 90088 fingercat", "click 90089");
			Assert.Equal(ErrorList.GetErrorText((int)RESPONSECODE.CONGRATULATION), game.Message());
			Assert.Equal("10,500", game.Text("6141"));
			Assert.False(game.Shows("97104"));	// the login's ticket text goes with the next reward
			Assert.False(NGUI_IDManager.FindObject(6159).activeSelf);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void B9_AutoPlaySettingsAreSavedInBattle()
	{
		using (TestGame game = new TestGame())
		{
			// This test reaches battle through its own clicks, taps and typed names instead of
			// LogIn.
			game.Do("click 1043", "type 8261 newbie", "click 8262", "click 1021", "tap", "tap", "tap", "type 8201 Kaya", "click 8203");
			game.Do("click 4523", "toggle 4530/m_AutoToggle", "slide 4505/m_UseTimingSlider 0.5", "click 4510");
			// AutoState is ten semicolon-terminated groups; the first has three values and the
			// rest four, and the slider's 0.5 appears as the last value of the seventh group.
			Assert.Equal("0,0,0;1,0,0,0;0,0,0,1;0,0,0,1;0,0,0,1;0,0,0,1;0,0,0,0.5;0,0,0,1;0,0,0,1;0,0,0,1;", game.Sent("changeautostate").Single()["AutoState"]);
			Assert.False(NGUI_IDManager.FindObject(4500).activeSelf);

			// The second toggle goes through 4511 instead of 4510, so after reopening, slot 1's
			// toggle reads false and saving again sends no second changeautostate.
			game.Do("click 4523", "toggle 4531/m_AutoToggle", "click 4511", "click 4523", "click 4510");
			Assert.False(Main.m_AutoWindow.m_StageAutoRepeatSlot[1].m_AutoToggle.value);
			Assert.Single(game.Sent("changeautostate"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}
}
