/*
 * Tests CharacterManager on its own. It parses a canned inventory reply, does level math from the
 * level table, stores decks as flat index arrays that survive a round trip through
 * PHPServerLayer's deck loader, and chooses a stage's area deck. The constructor loads the tables
 * before any reply is parsed, since each parsed hero carries its pCHT row. It registers the
 * manager in Main.m_CharacterManager and keeps it in m_Chars.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class CharacterManagerTests
{
	readonly CharacterManager m_Chars;

	// Two heroes: unique 501 (Squire, char 1) and 502 (Paladin, char 5, attack rune 0, locked).
	const string INVEN_REPLY =
		"501`1`0`1`-1`-1`-1`-1`0`0`0`0`-1`-1`-1`-1`-2`0`-1`-1`0`0&" +
		"502`5`4500`5`18`-1`-1`-1`10`0`0`0`0`-1`-1`-1`-2`3`0`1`2`1&";

	public CharacterManagerTests()
	{
		PlayerLoop.Reset();
		Main.m_GameTableManager = new GameObject("GameTableManager").AddComponent<GameTableManager>();
		Main.m_GameTableManager.LoadGameTable();
		Main.m_UserData = new GameObject("UserData").AddComponent<UserData>();
		m_Chars = new GameObject("CharacterManager").AddComponent<CharacterManager>();
		Main.m_CharacterManager = m_Chars;
	}

	[Fact]
	public void TheInventoryReplyFillsTheHeroes()
	{
		// Records are split on '&' and fields on '`'. The call returns the result code it was
		// given, "1" here.
		Assert.Equal("1", m_Chars.RES_GetCharInven("1", INVEN_REPLY));

		Assert.Equal(2, m_Chars.m_CharInven.Count);
		CharInvenData pPaladin = m_Chars.FindInvenChar(502);
		Assert.Equal("Paladin", pPaladin.pCHT.m_CharName[1]);
		Assert.Equal(4500, (int)pPaladin.m_CurExp);
		Assert.Equal(18, (int)pPaladin.m_BuffIndex[0]);
		Assert.Equal(10, (int)pPaladin.m_BuffValue[0]);
		// In the second record, fields 4–7 hold the buff indexes and 8–11 the buff values. Fields
		// 12–16 are the runes 0,-1,-1,-1,-2. Fields 17–21 are skill level 3, special weapon 0,
		// passive 1, enchant 2 and lock 1.
		Assert.Equal(new ObscuredInt[] { 0, -1, -1, -1, -2 }, pPaladin.m_RuneIndexes);
		Assert.Equal(3, pPaladin.m_SkillLevel);
		Assert.Equal(0, pPaladin.m_SpecialWeaponIndex);
		Assert.Equal(1, pPaladin.m_PassiveIndex);
		Assert.Equal(2, pPaladin.m_EnchantLevel);
		Assert.Equal(1, pPaladin.m_isLock);
	}

	[Fact]
	public void LevelAndExpComeFromTheLevelTable()
	{
		int Level10Exp = Main.m_GameTableManager.Find_LVT_Table(10).m_iMinExp;

		// One exp below level 10's minimum still counts as level 9.
		Assert.Equal(9, m_Chars.GetLevel(Level10Exp - 1));
		Assert.Equal(10, m_Chars.GetLevel(Level10Exp));
		Assert.Equal(0, m_Chars.GetCurLevelExpValue(Level10Exp));
		// GetCurLevelMaxExpValue returns the level's next-level need wherever the exp falls inside
		// that level, here 5 exp in.
		Assert.Equal((int)Main.m_GameTableManager.Find_LVT_Table(10).m_iNextLevelNeedExp, m_Chars.GetCurLevelMaxExpValue(Level10Exp + 5));
		// For grade 1 the exp cap equals level 10's minimum, so a grade-1 hero tops out at level
		// 10.
		Assert.Equal(Level10Exp, m_Chars.GetThisGardeMaxExp(1));

		m_Chars.RES_GetCharInven("1", INVEN_REPLY);
		CharInvenData pSquire = m_Chars.FindInvenChar(501);
		pSquire.m_CurExp = Level10Exp - 1;
		Assert.False(m_Chars.isMaxLevel(pSquire));
		// Only 501 is selected. Adding 1000 exp starting one below the cap stops exactly at the
		// cap.
		m_Chars.LoadCurSelectedCharStateString("501,-1,-1,-1");
		m_Chars.AddExpCurSelectedChars(1000);
		Assert.Equal(Level10Exp, (int)pSquire.m_CurExp);
		Assert.True(m_Chars.isMaxLevel(pSquire));
	}

	[Fact]
	public void TheDeckStringIsReadBackByTheLoginParser()
	{
		m_Chars.RES_GetCharInven("1", INVEN_REPLY);
		PHPServerLayer pServer = new GameObject("PHPServerLayer").AddComponent<PHPServerLayer>();
		// Each flat array is sized by the third argument from an empty string. Deck 41 slot 3 sits
		// at index 41 * 4 + 3, so there are four slots per deck.
		pServer.LoadVer2Deck(ref m_Chars.m_CurDeckCharUniqueIndex20, string.Empty, 480);
		pServer.LoadVer2Deck(ref m_Chars.m_CurDeckPetIndex, string.Empty, 120);

		m_Chars.LoadDeckSetting(21);
		m_Chars.SetCharacter(0, m_Chars.FindInvenChar(502), true);
		m_Chars.SetCharacterEx(2, m_Chars.FindInvenChar(501), true);
		// Putting 501 into slot 0 moves 502 to slot 2, which produces "501,-1,502,-1".
		m_Chars.SetCharacterEx(0, m_Chars.FindInvenChar(501), true);
		Main.m_UserData.iSelectedPetIndex = 3;
		Assert.Equal("501,-1,502,-1", m_Chars.GetCurSelectedCharString());
		string Deck = m_Chars.GetCurDeckString();
		string PetDeck = m_Chars.GetCurPetDeckString();

		// Deck 20 is empty. Both arrays are then reloaded from the saved strings before deck 21 is
		// reopened, which proves the strings alone restore the deck and the pet.
		m_Chars.LoadDeckSetting(20);
		Assert.Null(m_Chars.GetCharacter(0));
		pServer.LoadVer2Deck(ref m_Chars.m_CurDeckCharUniqueIndex20, Deck, 480);
		pServer.LoadVer2Deck(ref m_Chars.m_CurDeckPetIndex, PetDeck, 120);
		m_Chars.LoadDeckSetting(21);

		Assert.Equal(501, m_Chars.GetCharacter(0).m_UniqueIndex);
		Assert.Equal(502, m_Chars.GetCharacter(2).m_UniqueIndex);
		Assert.Equal(3, Main.m_UserData.iSelectedPetIndex);
		Assert.True(m_Chars.isExistSelectedChar(502));
		// Records are joined with '|' and fields with ','. Each record ends at the enchant field,
		// without the lock field of the reply.
		Assert.Equal("501,1,0,1,-1,-1,-1,-1,0,0,0,0,-1,-1,-1,-1,-2,0,-1,-1,0|502,5,4500,5,18,-1,-1,-1,10,0,0,0,0,-1,-1,-1,-2,3,0,1,2",
			m_Chars.GetChar4Infos());
	}

	[Fact]
	public void ANormalStageTakesItsAreaDeckOnlyWhenItHasHeroes()
	{
		m_Chars.RES_GetCharInven("1", INVEN_REPLY);
		PHPServerLayer pServer = new GameObject("PHPServerLayer").AddComponent<PHPServerLayer>();
		pServer.LoadVer2Deck(ref m_Chars.m_CurDeckCharUniqueIndex20, string.Empty, 480);
		pServer.LoadVer2Deck(ref m_Chars.m_CurDeckPetIndex, string.Empty, 120);
		m_Chars.LoadDeckSetting(20);
		m_Chars.SetCharacter(0, m_Chars.FindInvenChar(501), true);

		// Area deck 41 is still empty, so the stage keeps deck 20.
		m_Chars.LoadDeckStageTypeAndSubType(StageType.Normal, 1);
		Assert.Equal(20, m_Chars.m_CurSelectedDeckIndex);
		Assert.Equal(501, m_Chars.GetCharacter(0).m_UniqueIndex);

		// Writing 502 into deck 41 slot 3 makes that area deck non-empty, so the next load
		// switches to it.
		m_Chars.m_CurDeckCharUniqueIndex20[41 * 4 + 3] = 502;
		m_Chars.LoadDeckStageTypeAndSubType(StageType.Normal, 1);
		Assert.Equal(41, m_Chars.m_CurSelectedDeckIndex);
		Assert.Null(m_Chars.GetCharacter(0));
		Assert.Equal(502, m_Chars.GetCharacter(3).m_UniqueIndex);
	}
}
