/*
 * Checks the game tables after a full load: lookups by index and by other keys, parsed cell
 * contents, and the loaders that fill rows from login strings. xUnit runs the constructor before
 * each test, which resets PlayerLoop, creates a new GameTableManager component and loads the
 * tables again. Some tests set m_isHave flags on rows before calling the lookups that read those
 * flags.
 */
using System;
using UnityEngine;
using Xunit;

public class TablesTests
{
	readonly GameTableManager m_Tables;

	public TablesTests()
	{
		PlayerLoop.Reset();
		m_Tables = new GameObject("GameTableManager").AddComponent<GameTableManager>();
		m_Tables.LoadGameTable();
	}

	[Fact]
	public void RowsAreFoundByTheirIndexAndMissedOutsideTheTable()
	{
		Assert.Equal("Rune Powder", m_Tables.Find_MIT_Table(108).m_ItemName[1]);
		Assert.Equal(10000, m_Tables.Find_SST_Table(10000).m_Floor);
		// An index of 0, a negative index and an index beyond the table all return null rather
		// than throwing.
		Assert.Null(m_Tables.Find_CHT_Table(0));
		Assert.Null(m_Tables.Find_CHT_Table(-1));
		Assert.Null(m_Tables.Find_CHT_Table(100000));
	}

	[Fact]
	public void TablesTheWindowsWalkWithoutNullChecksHaveEveryRow()
	{
		// Code walks these tables without null checks, so every slot must hold a row.
		Array[] Walked = { m_Tables.m_ACV, m_Tables.m_AZT, m_Tables.m_BUF, m_Tables.m_DQT, m_Tables.m_DRT, m_Tables.m_LVB, m_Tables.m_MIT, m_Tables.m_MIX,
			m_Tables.m_PET, m_Tables.m_PLT, m_Tables.m_RNT, m_Tables.m_SBT, m_Tables.m_SFB, m_Tables.m_SUT, m_Tables.m_SWT, m_Tables.m_TST };
		foreach (Array pTable in Walked)
		{
			foreach (object pRow in pTable)
				Assert.NotNull(pRow);
		}
		// The character table is only required to be filled from index 26 to 115.
		for (int i = 26; i < 116; ++i)
			Assert.NotNull(m_Tables.m_CHT[i]);
	}

	[Fact]
	public void CellsFillArraysListsAndTexts()
	{
		StageStateTable pSST = m_Tables.Find_SST_Table(10000);
		Assert.Equal("charindex=1", pSST.StageIntroTalk[1][0]);
		// The intro talk is stored as two parallel lists, so both must have the same count; stage
		// 1 has no talk at all.
		Assert.Equal(pSST.StageIntroTalk[1].Count, pSST.StageIntroTalk[0].Count);
		Assert.Empty(m_Tables.Find_SST_Table(1).StageIntroTalk[0]);
		// Drop slots with no item hold -1.
		Assert.Equal(new[] { 0, 1, -1, -1 }, m_Tables.Find_SST_Table(10000).m_DropItemIndex);

		MonsterGroupTable pMGT = m_Tables.Find_MGT_Table(100);
		Assert.False(pMGT.m_MonsterLines[0].m_isEndLine);
		Assert.True(pMGT.m_MonsterLines[pMGT.m_MonsterLines.Count - 1].m_isEndLine);

		Assert.Equal("plant0_3", m_Tables.Find_FAT_Table(0).StepImages[3]);
		// The value is cast to float before comparing, so its stored type does not matter for the
		// check.
		Assert.Equal(5f, (float)m_Tables.Find_PSV_Table(0).m_iPSVValue[1]);
	}

	[Fact]
	public void SpecialLookUpsFindTheRowTheirCallersExpect()
	{
		// This lookup returns a row with a different index from its argument: 26 gives row 25,
		// while 25 gives nothing.
		Assert.Equal(25, (int)m_Tables.Find_Default7Grade_CHT_Table(26).m_Index);
		Assert.Null(m_Tables.Find_Default7Grade_CHT_Table(25));

		RuneTable pRNT = m_Tables.Find_RNT_Table(0);
		// The next enchant row must match the rune's effect and grade and have the requested
		// level; level 99 has no such row.
		RuneTable pNext = m_Tables.Find_NextEnchat_RNT_Table(pRNT.RuneEffects, pRNT.RuneGrade, pRNT.iEnchant + 1);
		Assert.Equal(pRNT.iEnchant + 1, pNext.iEnchant);
		Assert.Null(m_Tables.Find_NextEnchat_RNT_Table(pRNT.RuneEffects, pRNT.RuneGrade, 99));
		Assert.Equal(m_Tables.Find_SWT_Table(4), m_Tables.Find_NextEnchat_SWT_Table(1, 1));

		Assert.Equal(4, m_Tables.Find_PET_Table_Category(1, 2).m_iIndex);
		Assert.Equal(2, m_Tables.Find_PST_Table(2, 3).m_SkillType);
		Assert.Equal(99, m_Tables.Find_FAT_Table_by_MITIndex(99).MITIndex);
		Assert.Equal("Lobby", m_Tables.Find_SDT_Table("Lobby").m_SoundFileName);
		Assert.Null(m_Tables.Find_SDT_Table("victory_2"));
		// The price is summed over the level range: levels 0 to 2 give 1000 + 2000 = 3000.
		Assert.Equal(1000 + 2000, (long)m_Tables.Get_SLU_NeedPrice(0, 2));
	}

	[Fact]
	public void EquipmentLookUpsFollowThePartAndWhatTheGroupOwns()
	{
		// Before any step is marked as owned, the max lookup finds nothing.
		Assert.Null(m_Tables.Find_PartMaxMIX_Table(true, 0, ArmyType.Archer, 2));
		MaterialMixTable pStep3 = m_Tables.Find_NextOrPreMIX_Table(ArmyType.Archer, 2, 3);
		MaterialMixTable pStep7 = m_Tables.Find_NextOrPreMIX_Table(ArmyType.Archer, 2, 7);
		// Marking steps 3 and 7 as owned in slot 0 makes step 7 the highest one found; with the
		// first argument false, no row is returned.
		pStep3.m_isHave[0] = true;
		pStep7.m_isHave[0] = true;
		Assert.Equal(pStep7, m_Tables.Find_PartMaxMIX_Table(true, 0, ArmyType.Archer, 2));
		Assert.Null(m_Tables.Find_PartMaxMIX_Table(false, 0, ArmyType.Archer, 2));
		// Step 10 has no row for this army type and part.
		Assert.Null(m_Tables.Find_NextOrPreMIX_Table(ArmyType.Archer, 2, 10));

		// Marking row 92 as owned makes it the result for the Princess, part 0.
		m_Tables.Find_MIX_Table(92).m_isHave[0] = true;
		Assert.Equal(m_Tables.Find_MIX_Table(92), m_Tables.Find_PartMaxMIX_Table(true, 0, ArmyType.Princess, 0));
		Assert.Equal(13, m_Tables.Find_MIX_MaxDressArrayIndex());
	}

	[Fact]
	public void LoginStateStringsFillTheRowsByIndex()
	{
		// Comma-separated values fill the rows by position, so rows 0 and 2 receive 3 and 7.
		m_Tables.LoadEliteDungeonEnterStateServerData("3,,7");
		m_Tables.LoadEliteDungeonResetStateServerData("1");
		// The card string begins at row 0, so its second value, 12, lands on row 1.
		m_Tables.LoadCharCardStateServerData("0,12");

		Assert.Equal(3, m_Tables.Find_WMT_Table(0).m_TodayEliteDungeonEnterCnt);
		Assert.Equal(7, m_Tables.Find_WMT_Table(2).m_TodayEliteDungeonEnterCnt);
		Assert.Equal(1, m_Tables.Find_WMT_Table(0).m_TodayEliteDungeonResetCnt);
		Assert.Equal(12, m_Tables.Find_CHT_Table(1).m_CharCardCnt);

		int[] Values = new int[4];
		// DotSplit fills the array from the front and leaves the remaining slots at zero.
		m_Tables.DotSplit(ref Values, "5.6");
		Assert.Equal(new[] { 5, 6, 0, 0 }, Values);
	}
}
