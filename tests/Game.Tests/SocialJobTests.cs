using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialJobTests
{
	public SocialJobTests()
	{
		PlayerLoop.Reset();
	}

	// The login line of stubs/GameServer/replies.txt, changed.
	[Fact]
	public void F1_ShopSellsForRubiesAndGoldButNotForUnpaidMoney()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			int iEssence = Main.m_GameTableManager.Find_MIT_Table(88).m_CurCnt;
			game.Do("click 6115", "click 4", "click 5008", "click 5013");
			Assert.Equal("You got 5 tickets.", game.Message());
			Assert.Equal(10, Main.m_UserData.m_RaidTicketController.GetValue());
			Assert.Equal(450, Main.m_UserData.m_JewelController.GetValue());

			game.Do("click 97002", "click 5", "click 5008", "click 5013");
			Assert.Equal("You bought 1 x Common Stone.", game.Message());
			Assert.Equal(4, (int)Main.m_GameTableManager.Find_SUT_Table(0).m_CurCnt);
			Assert.Equal(115000, Main.m_UserData.m_GoldController.GetValue());

			game.Do("click 97002", "click 9", "click 5008", "click 5013");
			Assert.Equal("You bought 10 x Essence I.", game.Message());
			Assert.Equal(iEssence + 10, (int)Main.m_GameTableManager.Find_MIT_Table(88).m_CurCnt);

			// 500 rubies for 60,000 gold: 400 are left.
			game.Do("click 97002", "click 5005", "click 3", "click 5008");
			Assert.Equal("Not enough rubies.", game.Message());

			game.Do("click 97002", "click 5004", "click 0", "click 5008", "click 5013");
			Assert.Equal("The purchase failed.", game.Message());
			Assert.Equal(new[] { "buyticket", "buysummonstone", "buymitbox" }, game.Selects().Where(s => s.StartsWith("buy")));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void F1_PaidRubiesAreGrantedByTheServerAndConsumed()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			Billing.PayForTests = true;
			try
			{
				game.Do("click 6115", "click 5004", "click 1", "click 5008", "click 5013");
			}
			finally
			{
				Billing.PayForTests = false;
			}
			Assert.Equal("ruby_550", game.Server.Requests.Last()["productId"]);
			Assert.Equal("You bought 550 rubies.", game.Message());
			Assert.Equal(1050, Main.m_UserData.m_JewelController.GetValue());
			Assert.Equal(0, Billing.PendingCount);
		}
	}

	[Fact]
	public void F2_GuildShopSellsPotionsAndWeaponsForMedals()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			int iBlade = Main.m_GameTableManager.Find_SWT_Table(0).m_CurCnt;
			game.Do("click 6119", "click 5414", "click 0", "click 11708", "click 11713");
			Assert.Equal("You bought 1 x Rage Potion.", game.Message());
			Assert.Equal(120, Main.m_UserData.m_MedalController.GetValue());

			game.Do("click 97002", "click 4", "click 11708");
			Assert.Equal("Not enough rubies.", game.Message());

			game.Do("click 97002", "click 11705", "click 2", "click 11708", "click 11713");
			Assert.Equal("You bought Knight's Blade +0.", game.Message());
			Assert.Equal(iBlade + 1, (int)Main.m_GameTableManager.Find_SWT_Table(0).m_CurCnt);
			Assert.Equal(new[] { "buyguildpotion", "buyguildweapon" }, game.Selects().Where(s => s.StartsWith("buy")));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void G1_FriendsAreListedFoundRequestedAddedRemovedAndMailed()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6106");
			Assert.Equal("Cora", game.Text("2206/2206_2/m_FriendNameLabel"));
			Assert.Equal("5 / 30", game.Text("2211"));

			game.Do("click 2206/2206_2/m_FriendOutObjRoot");
			Assert.Equal("Remove Cora from your friends?", game.Message());
			game.Do("click 97002");
			Assert.Equal("4 / 30", game.Text("2211"));

			game.Do("click 2206/2206_0/m_MessageEditObjRoot", "type 2221 Looking for a raid team", "click 2222", "click 97002");
			Assert.Equal("Looking for a raid team", game.Text("2206/2206_0/m_MessageLabel"));

			game.Do("click 2206/2206_1.ClickMessageBtn", "type 5632 Thanks!", "type 5633 50", "click 5634");
			Assert.Equal("Mail sent.", game.Message());
			Assert.Equal(450, Main.m_UserData.m_JewelController.GetValue());

			game.Do("click 97002", "click 2202", "click 2406/2499(Clone)#1/m_FriendOutObjRoot");
			Assert.Equal("Friend request sent to Hale.", game.Message());
			game.Do("click 97002", "type 2402 Jory", "click 2404");
			Assert.Equal("Jory", game.Text("2406/2499(Clone)#1/m_FriendNameLabel"));

			game.Do("click 2403", "click 2203", "click 2302/2399(Clone)#2/m_FriendOutObjRoot");
			Assert.Equal("Gale is now your friend.", game.Message());
			Assert.True(Main.m_FriendManager.isFriend("10007"));
			game.Do("click 97002", "click 2305");
			Assert.Equal("0 / 50", game.Text("2304"));
			game.Do("click 2305");
			Assert.Equal("There are no requests to remove.", game.Message());

			string[] pSends = { "removefriend", "changefriendmessage", "sendmail", "getrecommandfriendlist", "requestfriend", "searchfriend", "addfriend", "removeallfriendrequest" };
			Assert.Equal(pSends, game.Selects().Where(s => pSends.Contains(s)));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void G1_MailRefusesANegativeGiftAndABadWord()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6106", "click 2206/2206_1.ClickMessageBtn", "type 5632 Thanks!", "type 5633 -5", "click 5634");
			Assert.Equal("ruby error", game.Message());
			game.Do("click 97002", "type 5632 you shit", "type 5633 0", "click 5634");
			Assert.Equal("This text is not allowed.", game.Message());
			Assert.DoesNotContain("sendmail", game.Selects());
		}
	}

	[Fact]
	public void G2_ChatShowsWorldClanAndServerLinesSendsOnChannelsAndBans()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6181");
			Assert.Equal("Cora: Good morning!", game.Text("8802/8802_0/m_MessageLabel"));
			Assert.Equal("Bryn: Anyone up for the raid?", game.Text("8802/8802_1/m_MessageLabel"));

			game.Do("type 8815 3", "type 8811 Count me in");
			Assert.Equal("You joined channel 3.", game.Text("8802/8802_2/m_MessageLabel"));
			Assert.Equal("[Ch.3] Arin: Count me in", game.Server.Requests.Single(r => r["select"] == "addnormalchat")["Message"]);
			game.Do("type 8811 you shit");
			Assert.Equal("This text is not allowed.", game.Message());

			game.Do("click 97002", "click 8411", "type 5811 Donated!");
			Assert.Equal("[Clan] Bryn: Donate today, please!", game.Text("5802/5802_1/m_MessageLabel"));
			Assert.Equal("[Clan] Arin: Donated!", game.Server.Requests.Single(r => r["select"] == "addclanchat")["Message"]);

			game.Do("click 8412", "type 13315 2", "type 13311 Any runes?");
			Assert.Equal("[Server 2] Zed: Hello from server 2!", game.Text("13302/13302_1/m_MessageLabel"));
			Assert.Equal("[Server 1 Ch.2] Arin: Any runes?", game.Server.Requests.Single(r => r["select"] == "addserverchat")["Message"]);

			game.Do("click 8410", "click 8802/8802_1.ClickBanBtn");
			Assert.Equal("Block chat from this user? \"Bryn: Anyone up for the raid?\"", game.Message());
			game.Do("click 97002");
			Assert.Equal("This user's chat is now blocked.", game.Message());
			Assert.Equal("10002", game.Server.Requests.Last()["BanUserID"]);
			Assert.False(Main.m_ChatWindow.m_isVisible);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void G2_LobbyTickerShowsNewLinesEveryHalfMinute()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			for (int i = 0; i < 40 && !Main.m_RealtimeChatting_Window.m_isVisible; ++i)
				game.Do("wait 1");
			Assert.Equal("Dain: Guild boss at nine!", game.Text("8851/m_MessageLabel"));
			game.Do("wait 30");
			Assert.Equal("[Clan] Bryn: Guild shop has potions.", NGUI_IDManager.FindInID<ClanChatLine>(8851).m_MessageLabel.text);
			game.Do("wait 5");
			Assert.False(Main.m_RealtimeChatting_Window.m_isVisible);
		}
	}

	[Fact]
	public void G3_MasterRunsTheClan()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6119", "click 5548");
			Assert.Equal("10/100", game.Text("5545"));
			Assert.Equal(110000, Main.m_UserData.m_GoldController.GetValue());
			game.Do("click 5543");
			Assert.Equal("Already done.", game.Message());
			game.Do("click 97002", "click 5549", "type 5561 Raid at nine", "click 5562", "click 97002");
			Assert.Equal("Raid at nine", game.Text("5550"));

			game.Do("click 5413", "click 6211/6299(Clone)#1.ClickJoinOK");
			Assert.Equal("The new member has joined the clan.", game.Message());
			Assert.Equal("Lark", game.Text("6211/6299(Clone)#1/m_WantMemberNameLabel"));
			game.Do("click 97002", "click 6211/6299(Clone)#1.ClickJoinNo", "click 6202");
			Assert.Equal("All join requests have been removed.", game.Message());

			// Members by clan points, then by siege points.
			game.Do("click 97002", "click 5411");
			Assert.Equal(new[] { "Arin", "Bryn", "Dain", "Cora", "Eda" }, Enumerable.Range(1, 5).Select(i => game.Text("5602/5699(Clone)#" + i + "/m_MemberNameLabel")));
			Assert.True(game.Shows("5602/5699(Clone)#1/m_InfoRoot/m_ClanJoinDayLabel"));
			Assert.False(game.Shows("5602/5699(Clone)#1/m_AzitBattleInfoRoot/m_AzitBattlePointLabel"));
			game.Do("click 5611");
			Assert.Equal("Cora", game.Text("5602/5699(Clone)#1/m_MemberNameLabel"));
			Assert.Equal("3,100", game.Text("5602/5699(Clone)#1/m_AzitBattleInfoRoot/m_AzitBattlePointLabel"));
			Assert.False(game.Shows("5602/5699(Clone)#1/m_InfoRoot/m_ClanJoinDayLabel"));
			Assert.False(game.Shows("5602/5699(Clone)#1/m_ServerBattleInfoRoot/m_ServerBattlePointLabel"));

			// The expel, master and co-master buttons sit in the row's menu, in place of the member's heroes.
			game.Do("click 5610");
			Assert.Throws<ArgumentException>(() => game.Do("click 5602/5699(Clone)#3/m_MenuBtnRoot/ChangeCoMasterBtn"));
			game.Do("click 5602/5699(Clone)#3.ClickMenuBtn");
			Assert.False(game.Shows("5602/5699(Clone)#3/m_CharRoot/m_FriendMasterCharSlot[0]/m_CharNameLabel"));
			game.Do("click 5602/5699(Clone)#3/m_MenuBtnRoot/ChangeCoMasterBtn", "click 97002");
			Assert.Equal("The new clan co-master is Dain.", game.Message());
			Assert.Equal("Dain", Main.m_UserData.m_MyClanData.m_CoMasterUserNickName);
			Assert.Equal("10001", Main.m_UserData.m_MyClanData.m_MasterUserID);
			Assert.True(game.Player.Find("5602/5699(Clone)#5").GetComponent<ClanMemberListSlot>().OutMemberBtn.gameObject.activeSelf);

			game.Do("click 97002", "click 5602/5699(Clone)#5.ClickMenuBtn", "click 5602/5699(Clone)#5/m_MenuBtnRoot/OutMemberBtn");
			Assert.Equal("Expel Eda from the clan?", game.Message());
			game.Do("click 97002");
			Assert.Equal("The member has been expelled from the clan.", game.Message());
			game.Do("click 97002", "click 5602/5699(Clone)#2.ClickMenuBtn", "click 5602/5699(Clone)#2/m_MenuBtnRoot/ChangeMasterBtn", "click 97002");
			Assert.Equal("The new clan master is Bryn.", game.Message());
			Assert.Equal("10002", Main.m_UserData.m_MyClanData.m_MasterUserID);

			string[] pSends = { "clangibu", "getclanreward", "changeclannotice", "addclanmember", "removewantclanmember", "removewantclanmemberall", "changeclancomaster", "removeclanmember", "changeclanmaster" };
			Assert.Equal(pSends, game.Selects().Where(s => pSends.Contains(s)));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void G3_LeaverSeesOnlyTheCreateFormFindsAndAppliesToAClanButCannotPayForANewOne()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6119");
			Assert.Throws<ArgumentException>(() => game.Do("click 5541"));
			Assert.Throws<ArgumentException>(() => game.Text("5540"));
			game.Do("click 5542", "click 97002");
			Assert.Equal("You have left the clan.", game.Message());
			Assert.Equal(-1, Main.m_UserData.m_UserInfo.m_MyClanIndex);
			Assert.Equal("500,000", game.Text("5540"));
			Assert.Throws<ArgumentException>(() => game.Text("5501"));
			Assert.Throws<ArgumentException>(() => game.Do("click 5548"));

			// Old Oaks' master was last seen over a day ago: it is not listed.
			game.Do("click 97002", "click 5412");
			Assert.Equal(new[] { "Iron Wolves", "Dawn Guard", "Silver Oaks" }, Main.m_Clan_ClanList_Window.m_ClanList.Select(c => c.m_ClanName));
			game.Do("type 5701 Iron", "click 5702");
			Assert.Equal("Iron Wolves", Assert.Single(Main.m_Clan_ClanList_Window.m_ClanList).m_ClanName);
			game.Do("click 5704/5799(Clone)#1/m_JoinBtnRoot");
			Assert.Equal("Join request sent to Iron Wolves.", game.Message());

			game.Do("click 97002", "click 5410", "click 5541", "type 6301 Night Owls", "click 6302");
			Assert.Equal("Not enough gold to create a clan.", game.Message());
			Assert.Equal(-1, Main.m_UserData.m_UserInfo.m_MyClanIndex);
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void G3_TheVeteranLeavesItsClanAndFoundsANewOne()
	{
		using (TestGame game = new TestGame())
		{
			game.LogInVeteran();
			game.Do("click 6119", "click 5542", "click 97002", "click 97002");
			game.Do("click 5541", "type 6301 Night Owls", "click 6302");
			Assert.Equal("Your clan has been created.", game.Message());
			Assert.Equal("Night Owls", game.Request("createclan")["ClanName"]);
			Assert.Equal(5, Main.m_UserData.m_UserInfo.m_MyClanIndex);
			Assert.Equal("Night Owls", game.Text("5501"));
			Assert.Equal("Vera", game.Text("5503"));
			Assert.Equal("100,000", game.Text("6140"));
			Assert.Throws<ArgumentException>(() => game.Text("5540"));
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}

	[Fact]
	public void G4_ScoreBoardRanksThePlayers()
	{
		using (TestGame game = new TestGame())
		{
			game.LogIn();
			game.Do("click 6110");
			Assert.Equal(new[] { "1 Bryn", "2 Arin", "3 Cora" }, Enumerable.Range(4850, 3).Select(i => game.Text(i + "/m_RankNumLabel") + " " + game.Text(i + "/m_UserIDLabel")));
			Assert.False(NGUI_IDManager.FindObject(4853).activeSelf);
			Assert.Contains("score", game.Selects());
			Assert.Empty(PlayerLoop.LoggedExceptions);
		}
	}
}
