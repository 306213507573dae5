/*
 * Drives the start of the game through TestGame, which takes clicks, typed text, taps and waits as
 * script steps. After the steps, the tests check the server requests in the order they were
 * recorded, labels found by widget ID, the lobby state and the exceptions PlayerLoop logged. Each
 * test builds its own TestGame in a using block, so it is disposed when the test ends. Arguments
 * to the constructor change what the server answers, which drives the maintenance, key error, ban
 * and unreadable-reply cases.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Runs up to 60 rounds of one tap and a wait of 5, stopping early once the lobby state is
	/// reached. It asserts nothing, so the caller must check the state afterwards.
	/// </summary>
	static void PlayUntilLobby(TestGame _Game)
	{
		for (int i = 0; i < 60 && Main.m_Lobby.GetState() != LOBBYSTATE.LOBBY; ++i)
			_Game.Do("tap", "wait 5");
	}

	[Fact]
	public void A1_GuestLogsInToTheLobbyWithTheRepliesData()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("click 1042", "click 1021");

			// The login select comes first, followed by the four lobby loads in this exact order;
			// Take(5) ignores any selects made after them.
			Assert.Equal(new[] { "login", "myclaninfo", "getcharinven", "getmaillist", "getfarminfo" }, game.Selects().Take(5));
			// With no typed account ID, the login sends the device UDID as GoogleID.
			Assert.Equal(OpenUDID.GetUDID(), game.Server.Requests[0]["GoogleID"]);
			Assert.Equal(LOBBYSTATE.LOBBY, Main.m_Lobby.GetState());
			Assert.Equal("Arin", game.Text("6152"));
			Assert.Equal("Dawn Guard", game.Text("6153"));
			Assert.Equal("120,000", game.Text("6140"));
			Assert.Equal("500", game.Text("6141"));
			Assert.Equal("Footman", game.Text("6170/m_CharNameLabel"));
			Assert.Equal("Cleric", game.Text("6173/m_CharNameLabel"));
			Assert.Equal(6, Main.m_CharacterManager.m_CharInven.Count);
			// Asserting this list is empty catches exceptions that were logged during a step
			// rather than thrown out of it.
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void A1_ADecimalCommaLocaleReadsTheServersVersionAsWritten()
	{
		// Saves the current culture and switches to German, which uses a comma as its decimal
		// separator, so a version such as 7.7 is parsed under that separator; the finally block
		// restores the culture even when an assert fails.
		CultureInfo pCulture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			using (TestGame game = new TestGame())
			{
				game.Do("click 1042", "click 1021");
				Assert.Null(game.Message());	// version 7.7 asks for no update
				Assert.Equal(LOBBYSTATE.LOBBY, Main.m_Lobby.GetState());
				Assert.Empty(PlayerLoop.LoggedExceptions);
			}
		}
		finally
		{
			CultureInfo.CurrentCulture = pCulture;
		}
	}

	[Fact]
	public void A1_TheServerButtonsShowOnlyAfterALoginChoice()
	{
		using (TestGame game = new TestGame())
		{
			// Before a login choice is made, the server button cannot be clicked: TestGame throws
			// ArgumentException and no request is sent.
			Assert.Throws<ArgumentException>(() => game.Do("click 1021"));
			Assert.Empty(game.Selects());
			game.Do("click 1042");
			// After choosing 1042, the other login button 1043 is no longer clickable either.
			Assert.Throws<ArgumentException>(() => game.Do("click 1043"));
			game.Do("click 1021");
			Assert.Equal(OpenUDID.GetUDID(), game.Request("login")["GoogleID"]);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void A1_MaintenanceEndsInTheExitMessage()
	{
		// Login builds replacement values for the login reply; with these values, the client shows
		// the maintenance message instead of entering the lobby.
		using (TestGame game = new TestGame(TestGame.Login("`0`7.7`", "`1`7.7`")))
		{
			game.Do("click 1042", "click 1021");
			Assert.Equal("The server is under maintenance.", game.Text("97001"));

			game.Do("click 97002");
			Assert.True(Application.isQuitting);
		}
	}

	[Fact]
	public void A1_KeyErrorAndBanRepliesStopTheLoginWithAnExitMessage()
	{
		// A scripted reply line holding the select, the reply and trailing text. A key error shows
		// error 118 and leaves the state at LOGIN.
		using (TestGame game = new TestGame("login\tkeyerror?0\t"))
		{
			game.Do("click 1042", "click 1021");
			Assert.Equal(ErrorList.GetErrorText(118), game.Text("97001"));
			Assert.Equal(LOBBYSTATE.LOGIN, Main.m_Lobby.GetState());
		}
		using (TestGame game = new TestGame("login\tbanuser?0\tcheating"))
		{
			game.Do("click 1042", "click 1021");
			// The ban message ends with the reason text taken from the reply.
			Assert.Equal("ban user  .cheating", game.Text("97001"));
			game.Do("click 97002");
			Assert.True(Application.isQuitting);
		}
	}

	[Fact]
	public void A1_AnUnreadableReplyLeavesTheLoginScreen()
	{
		// With no scripted replies and a 32-character key, the reply cannot be decrypted. Exactly
		// one CryptographicException is logged, and the state stays at LOGIN.
		using (TestGame game = new TestGame(new string[0], new string('k', 32)))
		{
			game.Do("click 1042", "click 1021");
			Assert.Equal(LOBBYSTATE.LOGIN, Main.m_Lobby.GetState());
			Assert.IsAssignableFrom<CryptographicException>(Assert.Single(PlayerLoop.LoggedExceptions));
		}
	}

	[Fact]
	public void A2_TypedAccountIdLogsInAndIsKept()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("click 1043", "type 8261 hero-77", "click 8262", "click 1021");

			Assert.Equal("hero-77", game.Server.Requests[0]["GoogleID"]);
			// The typed account ID is both sent as GoogleID and written to the UDID file.
			Assert.Equal("hero-77", Main.m_FileIO.readStringFromFile("UDID"));
			Assert.Equal(LOBBYSTATE.LOBBY, Main.m_Lobby.GetState());
		}
	}

	[Fact]
	public void A3_FirstLoginNamesTheHeroAndPlaysTheTutorial()
	{
		using (TestGame game = new TestGame())
		{
			game.Do("click 1043", "type 8261 newbie", "click 8262", "click 1021");
			// This new account goes to INTRO instead of LOBBY; three taps then reach nickname
			// creation.
			Assert.Equal(LOBBYSTATE.INTRO, Main.m_Lobby.GetState());

			game.Do("tap", "tap", "tap");
			Assert.Equal(LOBBYSTATE.CREATENICKNAME, Main.m_Lobby.GetState());

			// The client refuses this name with error 129 before it sends any createnickname
			// request.
			game.Do("type 8201 shit", "click 8203");
			Assert.Equal(ErrorList.GetErrorText(129), game.Text("97001"));
			Assert.DoesNotContain("createnickname", game.Selects());

			// Each message must be closed with 97002 before the next name is typed. Arin, the name
			// the guest account shows in the lobby, is refused with 131.
			game.Do("click 97002", "type 8201 Arin", "click 8203");
			Assert.Equal(ErrorList.GetErrorText(131), game.Text("97001"));

			game.Do("click 97002", "type 8201 Kaya", "click 8203");
			Assert.Equal(LOBBYSTATE.STAGE, Main.m_Lobby.GetState());
			// The tutorial stage is the stage table row whose floor is 10000.
			Assert.Equal(10000, Main.m_Stage.GetCurStageTable().m_Floor);

			PlayUntilLobby(game);
			Assert.Equal(LOBBYSTATE.LOBBY, Main.m_Lobby.GetState());
			Assert.Equal("Kaya", game.Text("6152"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}
}
