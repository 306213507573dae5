/*
 * Loads every game table from tab-separated text resources into arrays indexed by each row's index
 * field, then answers lookups on them. LoadTable reads the header to map columns to public fields
 * of the row class by reflection, turns each cell into a field value through ParseCell, and puts
 * each row in the slot named by its index. The Find methods read these arrays either by slot
 * through FindByIndex or by a first-match scan in slot order. The login state loaders write counts
 * into rows already loaded, so LoadGameTable, run from Awake, must come before them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The game tables, loaded from Resources/Table/.
/// One file per table, named after its row class: a header line of field names, one row a line, cells split by TAB.
/// Each table array is indexed by the row's index field (null where no row).
/// Cells: int arrays split by '.', float arrays by ',', text arrays (string[4]) take the cell in every element (or one part each, split by '|'),
/// talk lists (List of string[4]) split lines by '|', MIX buffs "buff:value|buff:value", MGT lines "a.b.c|d.e" (the last line is the boss line),
/// Color32 "r.g.b.a".
/// </summary>
public class GameTableManager : MonoBehaviour
{
	/// <summary>
	/// Public tables that other classes read directly; a slot is null where the file has no row
	/// with that index.
	/// </summary>
	public AchievementTable[] m_ACV;
	public AzitTable[] m_AZT;
	public BuffTable[] m_BUF;
	public CharTable[] m_CHT;
	public DayQuestTable[] m_DQT;
	public DayRewardTable[] m_DRT;
	public GuildShopTable[] m_GST;
	public LevelBonusTable[] m_LVB;
	public MaterialItemTable[] m_MIT;
	public MaterialMixTable[] m_MIX;
	public PrivateAzitTable[] m_PAZ;
	public PetTable[] m_PET;
	public PetLevelTable[] m_PLT;
	public RaidBossTable[] m_RBT;
	public RuneTable[] m_RNT;
	public ServerBattleTable[] m_SBT;
	public Server5WinBattleTable[] m_SFB;
	public ShopTable[] m_SHT;
	public StageStateTable[] m_SST;
	public SummonStoneTable[] m_SUT;
	public SpecialWeaponTable[] m_SWT;
	public TestTowerTable[] m_TST;
	public WorldMapTable[] m_WMT;

	/// <summary>
	/// Private tables, read only through the methods of this class.
	/// </summary>
	FarmTable[] m_FAT;
	GuildBossTable[] m_GBT;
	CharLevelTable[] m_LVT;
	MonsterGroupTable[] m_MGT;
	PrincessSkillTable[] m_PST;
	PassiveTable[] m_PSV;
	RuneEnchantPercentTable[] m_REP;
	SoundDataTable[] m_SDT;
	SkillTable[] m_SKT;
	SkillLevelUpTable[] m_SLU;
	TalkTable[] m_TKT;
	WorldBossTable[] m_WBT;
	WeaponEnchantPercentTable[] m_WEP;

	// MIX equipment part: Knight..Healer parts 0-3 are ArmyType*10+part; part numbers from 10 up (princess dress 40, Kimyongsa 50) are the part itself.
	const int MIX_PRINCESS_DRESS_POS = 40;
	/// <summary>
	/// Like the dress position, this is 10 or more, so MixPos passes it through unchanged.
	/// </summary>
	const int MIX_KIMYONGSA_POS = 50;

	// The tables are there from the start: the login reply already writes into their rows.
	void Awake()
	{
		LoadGameTable();
	}

	public void LoadGameTable()
	{
		// Only m_CHT is tested because all tables are filled in the same call, so a second call
		// returns at once.
		if (m_CHT != null)
			return;

		// The second argument names the field whose value is the row's slot in the array; it must
		// be an int or ObscuredInt field, as ToInt requires.
		m_ACV = LoadTable<AchievementTable>("AchievementTable", "index");
		m_AZT = LoadTable<AzitTable>("AzitTable", "m_Index");
		m_BUF = LoadTable<BuffTable>("BuffTable", "m_BuffIndex");
		m_CHT = LoadTable<CharTable>("CharTable", "m_Index");
		m_DQT = LoadTable<DayQuestTable>("DayQuestTable", "m_iIndex");
		m_DRT = LoadTable<DayRewardTable>("DayRewardTable", "m_Index");
		m_GST = LoadTable<GuildShopTable>("GuildShopTable", "index");
		m_LVB = LoadTable<LevelBonusTable>("LevelBonusTable", "m_Index");
		m_MIT = LoadTable<MaterialItemTable>("MaterialItemTable", "m_iIndex");
		m_MIX = LoadTable<MaterialMixTable>("MaterialMixTable", "m_iIndex");
		m_PAZ = LoadTable<PrivateAzitTable>("PrivateAzitTable", "m_Index");
		m_PET = LoadTable<PetTable>("PetTable", "m_iIndex");
		// Level tables such as PLT, LVT and SLU are slotted by level, so a lookup for level L
		// reads slot L directly.
		m_PLT = LoadTable<PetLevelTable>("PetLevelTable", "m_iLevel");
		m_RBT = LoadTable<RaidBossTable>("RaidBossTable", "m_Index");
		m_RNT = LoadTable<RuneTable>("RuneTable", "m_iIndex");
		m_SBT = LoadTable<ServerBattleTable>("ServerBattleTable", "m_Index");
		m_SFB = LoadTable<Server5WinBattleTable>("Server5WinBattleTable", "m_Index");
		m_SHT = LoadTable<ShopTable>("ShopTable", "index");
		m_SST = LoadTable<StageStateTable>("StageStateTable", "m_Floor");
		m_SUT = LoadTable<SummonStoneTable>("SummonStoneTable", "m_iIndex");
		m_SWT = LoadTable<SpecialWeaponTable>("SpecialWeaponTable", "m_iIndex");
		m_TST = LoadTable<TestTowerTable>("TestTowerTable", "m_iIndex");
		m_WMT = LoadTable<WorldMapTable>("WorldMapTable", "m_Index");

		m_FAT = LoadTable<FarmTable>("FarmTable", "m_Index");
		m_GBT = LoadTable<GuildBossTable>("GuildBossTable", "m_Index");
		m_LVT = LoadTable<CharLevelTable>("CharLevelTable", "m_iLevel");
		m_MGT = LoadTable<MonsterGroupTable>("MonsterGroupTable", "m_iIndex");
		m_PST = LoadTable<PrincessSkillTable>("PrincessSkillTable", "m_iIndex");
		m_PSV = LoadTable<PassiveTable>("PassiveTable", "m_iIndex");
		m_REP = LoadTable<RuneEnchantPercentTable>("RuneEnchantPercentTable", "m_iIndex");
		m_SDT = LoadTable<SoundDataTable>("SoundDataTable", "m_iIndex");
		m_SKT = LoadTable<SkillTable>("SkillTable", "m_Index");
		m_SLU = LoadTable<SkillLevelUpTable>("SkillLevelUpTable", "m_iLevel");
		m_TKT = LoadTable<TalkTable>("TalkTable", "m_Index");
		m_WBT = LoadTable<WorldBossTable>("WorldBossTable", "m_Index");
		m_WEP = LoadTable<WeaponEnchantPercentTable>("WeaponEnchantPercentTable", "m_iIndex");
	}

	// A row of CharTalkTable: a lobby talk line said by an army type (ArmyType Knight..Healer) or the princess (4).
	public class CharTalkLine
	{
		public int m_Index;
		public int m_CharTypeIndex;
		/// <summary>
		/// The initializer fixes four texts, and ParseCell reads that length as the number of texts
		/// to fill from the cell.
		/// </summary>
		public string[] m_Message = new string[4];
	}

	// The lobby talks of CharTalkManager, one line each, in the language set when the game starts.
	public void Load_CTT_Table(List<CharTalkTable> _pCTT)
	{
		// Rows come in slot order; slots with no row are null and are skipped.
		foreach (CharTalkLine pLine in LoadTable<CharTalkLine>("CharTalkTable", "m_Index"))
		{
			if (pLine == null)
				continue;
			CharTalk pTalk = new CharTalk();
			pTalk.m_CharTypeIndex = pLine.m_CharTypeIndex;
			// The language index picks one of the four texts, so it must lie in 0..3.
			pTalk.m_Message = pLine.m_Message[Main.m_UserData.m_SelectedLanguageIndex];
			// Each line becomes its own CharTalkTable holding a single talk, appended after
			// whatever the list already holds.
			CharTalkTable pCTT = new CharTalkTable();
			pCTT.Talk.Add(pTalk);
			_pCTT.Add(pCTT);
		}
	}

	T[] LoadTable<T>(string _Name, string _IndexField) where T : class, new()
	{
		// The asset Table/<name> must exist; if the load returns null, the next line throws.
		TextAsset pText = (TextAsset)Resources.Load("Table/" + _Name);
		// Carriage returns are dropped so that files with CRLF line ends split the same way as
		// files with LF.
		string[] Lines = pText.text.Replace("\r", string.Empty).Split('\n');
		string[] Header = Lines[0].Split('\t');
		FieldInfo[] Fields = new FieldInfo[Header.Length];
		for (int i = 0; i < Header.Length; ++i)
		{
			// Each header name must be a public field of T, because GetField(string) finds only
			// public fields and a null entry makes the parse loop throw.
			Fields[i] = typeof(T).GetField(Header[i]);
		}
		FieldInfo IndexField = typeof(T).GetField(_IndexField);

		List<T> Rows = new List<T>();
		int MaxIndex = -1;
		for (int i = 1; i < Lines.Length; ++i)
		{
			if (Lines[i] == string.Empty)
				continue;
			string[] Cells = Lines[i].Split('\t');
			T pRow = new T();
			// A short row fills only its first cells, and cells past the header's width are
			// ignored.
			for (int j = 0; j < Fields.Length && j < Cells.Length; ++j)
			{
				// The field's current value from T's initializers is passed in so that arrays keep
				// their declared length.
				object Value = ParseCell(Fields[j].FieldType, Cells[j], Fields[j].GetValue(pRow));
				if (Value != null)
					Fields[j].SetValue(pRow, Value);
			}
			Rows.Add(pRow);
			MaxIndex = Math.Max(MaxIndex, ToInt(IndexField.GetValue(pRow)));
		}

		// Example: rows with indexes 1 and 3 give an array of length 4 with slots 0 and 2 null; a
		// file with no rows gives length 0.
		T[] Table = new T[MaxIndex + 1];
		for (int i = 0; i < Rows.Count; ++i)
		{
			// A later row with the same index replaces an earlier one, and a negative index throws
			// here.
			Table[ToInt(IndexField.GetValue(Rows[i]))] = Rows[i];
		}
		return Table;
	}

	static int ToInt(object _Value)
	{
		// ObscuredInt converts implicitly to int; a field of any other type than int throws on the
		// unbox.
		if (_Value is ObscuredInt)
			return (ObscuredInt)_Value;
		return (int)_Value;
	}

	// Returns the field value for a cell, or null to leave the field as it is.
	object ParseCell(Type _Type, string _Cell, object _Old)
	{
		// The string and list cases come before the empty-cell check, so an empty cell still
		// yields a value: an empty string, four empty texts or empty lists. For other arrays it
		// yields a copy of the old contents.
		if (_Type == typeof(string))
			return _Cell;
		if (_Type == typeof(string[]))
		{
			string[] Parts = _Cell.Split('|');
			// The length comes from the initializer, or is 4 when the field starts null. A single
			// part fills every slot, so "Hi" gives four "Hi"; otherwise there must be at least as
			// many parts as slots, and any extra parts are dropped.
			string[] Texts = new string[_Old != null ? ((string[])_Old).Length : 4];
			for (int i = 0; i < Texts.Length; ++i)
				Texts[i] = Parts.Length == 1 ? _Cell : Parts[i];
			return Texts;
		}
		if (_Type == typeof(List<string>[]))
		{
			// Each of the four lists gets the same full split: "A|B" gives ["A","B"] in every
			// list, and an empty cell gives four empty lists.
			List<string>[] Talks = new List<string>[4];
			for (int i = 0; i < Talks.Length; ++i)
			{
				Talks[i] = new List<string>();
				if (_Cell != string.Empty)
					Talks[i].AddRange(_Cell.Split('|'));
			}
			return Talks;
		}
		if (_Type == typeof(List<MaterialMixTable_BuffInfo>))
		{
			List<MaterialMixTable_BuffInfo> BuffInfo = new List<MaterialMixTable_BuffInfo>();
			if (_Cell != string.Empty)
			{
				// Example: "3:1.5|7:2" gives buff 3 with 1.5 and buff 7 with 2; the invariant
				// culture makes '.' the decimal point on every device.
				foreach (string Pair in _Cell.Split('|'))
				{
					string[] Values = Pair.Split(':');
					MaterialMixTable_BuffInfo pInfo = new MaterialMixTable_BuffInfo();
					pInfo.m_BuffIndex = int.Parse(Values[0]);
					pInfo.m_EffectValue = float.Parse(Values[1], System.Globalization.CultureInfo.InvariantCulture);
					BuffInfo.Add(pInfo);
				}
			}
			return BuffInfo;
		}
		if (_Type == typeof(List<MGTLine>))
		{
			List<MGTLine> MonsterLines = new List<MGTLine>();
			if (_Cell != string.Empty)
			{
				string[] LineCells = _Cell.Split('|');
				for (int i = 0; i < LineCells.Length; ++i)
				{
					MGTLine pLine = new MGTLine();
					// Example: "1.2.3|4.5" gives two lines, [1,2,3] and [4,5], and only the last
					// is marked as the end line.
					pLine.m_isEndLine = (i == LineCells.Length - 1);
					foreach (string Monster in LineCells[i].Split('.'))
						pLine.m_MonsterIndexes.Add(int.Parse(Monster));
					MonsterLines.Add(pLine);
				}
			}
			return MonsterLines;
		}
		if (_Type == typeof(Color32))
		{
			string[] Values = _Cell.Split('.');
			// There must be four parts, each 0..255, or the parse throws.
			return new Color32(byte.Parse(Values[0]), byte.Parse(Values[1]), byte.Parse(Values[2]), byte.Parse(Values[3]));
		}
		if (_Type.IsArray)
		{
			Type ElementType = _Type.GetElementType();
			// Float arrays split by ',' because '.' is their decimal point; every other element
			// type splits by '.'.
			char Separator = (ElementType == typeof(float) || ElementType == typeof(ObscuredFloat)) ? ',' : '.';
			string[] Values = _Cell == string.Empty ? new string[0] : _Cell.Split(Separator);
			Array pOld = (Array)_Old;
			// The array keeps at least its initialized length. With old length 5 and the cell
			// "3.4", slots 0 and 1 become 3 and 4 and slots 2 to 4 keep their old values; seven
			// values grow it to length 7, and an empty cell keeps the old contents.
			Array pArray = Array.CreateInstance(ElementType, Math.Max(pOld != null ? pOld.Length : 0, Values.Length));
			if (pOld != null)
				Array.Copy(pOld, pArray, pOld.Length);
			for (int i = 0; i < Values.Length; ++i)
				pArray.SetValue(ParseCell(ElementType, Values[i], null), i);
			return pArray;
		}
		// For scalar types an empty cell returns null, which leaves the field at its initialized
		// value.
		if (_Cell == string.Empty)
			return null;
		if (_Type == typeof(int)) return int.Parse(_Cell);
		if (_Type == typeof(long)) return long.Parse(_Cell);
		if (_Type == typeof(float)) return float.Parse(_Cell, System.Globalization.CultureInfo.InvariantCulture);
		if (_Type == typeof(double)) return double.Parse(_Cell, System.Globalization.CultureInfo.InvariantCulture);
		// Only "1" and lowercase "true" count as true; "TRUE", "0" or anything else is false.
		if (_Type == typeof(bool)) return _Cell == "1" || _Cell == "true";
		if (_Type == typeof(ObscuredInt)) return (ObscuredInt)int.Parse(_Cell);
		if (_Type == typeof(ObscuredLong)) return (ObscuredLong)long.Parse(_Cell);
		if (_Type == typeof(ObscuredFloat)) return (ObscuredFloat)float.Parse(_Cell, System.Globalization.CultureInfo.InvariantCulture);
		// Enum.Parse accepts either a member name or its number.
		if (_Type.IsEnum) return Enum.Parse(_Type, _Cell);
		// A field type with no case above stops the load with this exception.
		throw new FormatException("Table field type " + _Type);
	}

	/// <summary>
	/// Returns null for a missing table, an index out of range or an empty slot, so callers must
	/// check for null rather than catch an exception.
	/// </summary>
	static T FindByIndex<T>(T[] _Table, int _Index) where T : class
	{
		if (_Table == null || _Index < 0 || _Index >= _Table.Length)
			return null;
		return _Table[_Index];
	}

	public AchievementTable Find_ACV_Table(int _Index) { return FindByIndex(m_ACV, _Index); }
	public AzitTable Find_AZT_Table(int _Index) { return FindByIndex(m_AZT, _Index); }
	public BuffTable Find_BUF_Table(int _Index) { return FindByIndex(m_BUF, _Index); }
	public CharTable Find_CHT_Table(int _Index) { return FindByIndex(m_CHT, _Index); }
	public FarmTable Find_FAT_Table(int _Index) { return FindByIndex(m_FAT, _Index); }
	public GuildBossTable Find_GBT_Table(int _Index) { return FindByIndex(m_GBT, _Index); }
	public CharLevelTable Find_LVT_Table(int _Level) { return FindByIndex(m_LVT, _Level); }
	public MonsterGroupTable Find_MGT_Table(int _Index) { return FindByIndex(m_MGT, _Index); }
	public MaterialItemTable Find_MIT_Table(int _Index) { return FindByIndex(m_MIT, _Index); }
	public MaterialMixTable Find_MIX_Table(int _Index) { return FindByIndex(m_MIX, _Index); }
	public PrivateAzitTable Find_PAZ_Table(int _Index) { return FindByIndex(m_PAZ, _Index); }
	public PetTable Find_PET_Table(int _Index) { return FindByIndex(m_PET, _Index); }
	public PetLevelTable Find_PLT_Table(int _Level) { return FindByIndex(m_PLT, _Level); }
	public PrincessSkillTable Find_PST_Table(int _Index) { return FindByIndex(m_PST, _Index); }
	public PassiveTable Find_PSV_Table(int _Index) { return FindByIndex(m_PSV, _Index); }
	public RuneTable Find_RNT_Table(int _Index) { return FindByIndex(m_RNT, _Index); }
	public ServerBattleTable Find_SBT_Table(int _Index) { return FindByIndex(m_SBT, _Index); }
	public Server5WinBattleTable Find_SFB_Table(int _Index) { return FindByIndex(m_SFB, _Index); }
	public SkillTable Find_SKT_Table(int _Index) { return FindByIndex(m_SKT, _Index); }
	public StageStateTable Find_SST_Table(int _Index) { return FindByIndex(m_SST, _Index); }
	public SummonStoneTable Find_SUT_Table(int _Index) { return FindByIndex(m_SUT, _Index); }
	public SpecialWeaponTable Find_SWT_Table(int _Index) { return FindByIndex(m_SWT, _Index); }
	public TalkTable Find_TKT_Table(int _Index) { return FindByIndex(m_TKT, _Index); }
	public TestTowerTable Find_TST_Table(int _Floor) { return FindByIndex(m_TST, _Floor); }
	public WorldBossTable Find_WBT_Table(int _Level) { return FindByIndex(m_WBT, _Level); }
	public WorldMapTable Find_WMT_Table(int _Index) { return FindByIndex(m_WMT, _Index); }

	// The 7-star hero that grows (default grade up) into this 8-star hero.
	public CharTable Find_Default7Grade_CHT_Table(int _CharIndex)
	{
		// Scans in slot order and returns the first row that names this index, or null if none
		// does.
		foreach (CharTable pCHT in m_CHT)
		{
			if (pCHT != null && pCHT.m_DefaultGradeUpCHTIndex == _CharIndex)
				return pCHT;
		}
		return null;
	}

	public FarmTable Find_FAT_Table_by_MITIndex(int _MITIndex)
	{
		// Returns the first farm row in slot order whose MITIndex matches, or null.
		foreach (FarmTable pFAT in m_FAT)
		{
			if (pFAT != null && pFAT.MITIndex == _MITIndex)
				return pFAT;
		}
		return null;
	}

	public RuneTable Find_NextEnchat_RNT_Table(int _RuneEffects, int _RuneGrade, int _Enchant)
	{
		// Only an exact match of effect, grade and enchant is returned; when the next enchant
		// level has no row, the result is null.
		foreach (RuneTable pRNT in m_RNT)
		{
			if (pRNT != null && pRNT.RuneEffects == _RuneEffects && pRNT.RuneGrade == _RuneGrade && pRNT.iEnchant == _Enchant)
				return pRNT;
		}
		return null;
	}

	public SpecialWeaponTable Find_NextEnchat_SWT_Table(int _Category, int _Enchant)
	{
		foreach (SpecialWeaponTable pSWT in m_SWT)
		{
			if (pSWT != null && pSWT.m_iCategory == _Category && pSWT.m_iEnchant == _Enchant)
				return pSWT;
		}
		return null;
	}

	public RuneTable Find_RNT_Table_EffectIndex(int _RuneEffects)
	{
		// Returns the lowest-slot row with this effect, whatever its grade or enchant.
		foreach (RuneTable pRNT in m_RNT)
		{
			if (pRNT != null && pRNT.RuneEffects == _RuneEffects)
				return pRNT;
		}
		return null;
	}

	static int MixPos(ArmyType _ArmyType, int _SlotIndex)
	{
		// Example: an army type value of 2 with slot 3 gives 23, while slot 40 (the dress) gives
		// 40 whatever the army type.
		if (_SlotIndex >= 10)
			return _SlotIndex;
		return (int)_ArmyType * 10 + _SlotIndex;
	}

	// The equipment of this part at this step (m_ArrayIndex).
	public MaterialMixTable Find_NextOrPreMIX_Table(ArmyType _ArmyType, int _SlotIndex, int _ArrayIndex)
	{
		int Pos = MixPos(_ArmyType, _SlotIndex);
		foreach (MaterialMixTable pMIX in m_MIX)
		{
			if (pMIX != null && pMIX.m_Armor_Pos == Pos && pMIX.m_ArrayIndex == _ArrayIndex)
				return pMIX;
		}
		return null;
	}

	// The highest step of this part that the group owns (m_isHave: ally group g at My + g, enemy group g at Enemy + g).
	public MaterialMixTable Find_PartMaxMIX_Table(bool _isAlly, int _Group, ArmyType _ArmyType, int _SlotIndex)
	{
		// The flags of the ally groups and of the enemy groups share one m_isHave array, offset by
		// the two RestorationPartyState values.
		int HaveIndex = _isAlly ? (int)RestorationPartyState.My + _Group : (int)RestorationPartyState.Enemy + _Group;
		int Pos = MixPos(_ArmyType, _SlotIndex);
		MaterialMixTable pMax = null;
		foreach (MaterialMixTable pMIX in m_MIX)
		{
			if (pMIX == null || pMIX.m_Armor_Pos != Pos || pMIX.m_isHave[HaveIndex] == false)
				continue;
			// The test is strictly greater, so among rows with the same step the first in slot
			// order wins; the result is null when the group owns none of this part.
			if (pMax == null || pMIX.m_ArrayIndex > pMax.m_ArrayIndex)
				pMax = pMIX;
		}
		return pMax;
	}

	int Find_MIX_MaxArrayIndex(int _Pos)
	{
		// The maximum starts at 0, so a part with no rows reports 0, the same as a part whose
		// highest step is 0.
		int MaxArrayIndex = 0;
		foreach (MaterialMixTable pMIX in m_MIX)
		{
			if (pMIX != null && pMIX.m_Armor_Pos == _Pos)
				MaxArrayIndex = Math.Max(MaxArrayIndex, pMIX.m_ArrayIndex);
		}
		return MaxArrayIndex;
	}

	public int Find_MIX_MaxDressArrayIndex() { return Find_MIX_MaxArrayIndex(MIX_PRINCESS_DRESS_POS); }
	public int Find_MIX_MaxKimyongsaArrayIndex() { return Find_MIX_MaxArrayIndex(MIX_KIMYONGSA_POS); }

	public PetTable Find_PET_Table_Category(int _Category, int _Level)
	{
		// This and the PST, REP and WEP pair lookups below each return the first row in slot order
		// that matches both values, or null.
		foreach (PetTable pPET in m_PET)
		{
			if (pPET != null && pPET.m_Category == _Category && pPET.m_Level == _Level)
				return pPET;
		}
		return null;
	}

	public PrincessSkillTable Find_PST_Table(int _SkillType, int _Level)
	{
		foreach (PrincessSkillTable pPST in m_PST)
		{
			if (pPST != null && pPST.m_SkillType == _SkillType && pPST.m_Level == _Level)
				return pPST;
		}
		return null;
	}

	public RuneEnchantPercentTable Find_REP_Table(int _Grade, int _Enchant)
	{
		foreach (RuneEnchantPercentTable pREP in m_REP)
		{
			if (pREP != null && pREP.m_iGrade == _Grade && pREP.m_iEnchant == _Enchant)
				return pREP;
		}
		return null;
	}

	public WeaponEnchantPercentTable Find_WEP_Table(int _Grade, int _Enchant)
	{
		foreach (WeaponEnchantPercentTable pWEP in m_WEP)
		{
			if (pWEP != null && pWEP.m_iGrade == _Grade && pWEP.m_iEnchant == _Enchant)
				return pWEP;
		}
		return null;
	}

	public SoundDataTable Find_SDT_Table(string _FileName)
	{
		foreach (SoundDataTable pSDT in m_SDT)
		{
			// The file name must match exactly, including case.
			if (pSDT != null && pSDT.m_SoundFileName == _FileName)
				return pSDT;
		}
		return null;
	}

	// Price of the skill level ups from _CurLevel to _TargetLevel (row L: the price of L -> L+1).
	public ObscuredLong Get_SLU_NeedPrice(int _CurLevel, int _TargetLevel)
	{
		long Price = 0;
		// Example: from 3 to 6 sums the prices of rows 3, 4 and 5; a target at or below the
		// current level gives 0, and a missing row adds nothing.
		for (int i = _CurLevel; i < _TargetLevel; ++i)
		{
			SkillLevelUpTable pSLU = FindByIndex(m_SLU, i);
			if (pSLU != null)
				Price += pSLU.m_LevelUpPrice;
		}
		return Price;
	}

	public void DotSplit(ref int[] _Values, string _Text)
	{
		string[] Values = _Text.Split('.');
		// Fills the caller's array in place without resizing it. With length 3 and "5..7.9", slot
		// 0 becomes 5, slot 1 keeps its value, slot 2 becomes 7 and the 9 is dropped.
		for (int i = 0; i < Values.Length && i < _Values.Length; ++i)
		{
			if (Values[i] != string.Empty)
				_Values[i] = int.Parse(Values[i]);
		}
	}

	public void DotSplit2(ref ObscuredInt[] _Values, string _Text)
	{
		string[] Values = _Text.Split('.');
		for (int i = 0; i < Values.Length && i < _Values.Length; ++i)
		{
			// Works as DotSplit does, with each int converted implicitly to ObscuredInt.
			if (Values[i] != string.Empty)
				_Values[i] = int.Parse(Values[i]);
		}
	}

	// The login state strings: one count per row index, split by ','.
	public void LoadCharCardStateServerData(string _Data)
	{
		string[] Values = _Data.Split(',');
		// Position i in the string is hero row i, so "0,3,,5" sets rows 0, 1 and 3 and leaves row
		// 2 as it is. Values past the table's end or for empty slots are skipped.
		for (int i = 0; i < Values.Length && i < m_CHT.Length; ++i)
		{
			if (m_CHT[i] != null && Values[i] != string.Empty)
				m_CHT[i].m_CharCardCnt = int.Parse(Values[i]);
		}
	}

	public void LoadEliteDungeonEnterStateServerData(string _Data)
	{
		string[] Values = _Data.Split(',');
		// Uses the same positional layout as the card counts, here for the world map rows' elite
		// dungeon entry counts.
		for (int i = 0; i < Values.Length && i < m_WMT.Length; ++i)
		{
			if (m_WMT[i] != null && Values[i] != string.Empty)
				m_WMT[i].m_TodayEliteDungeonEnterCnt = int.Parse(Values[i]);
		}
	}

	public void LoadEliteDungeonResetStateServerData(string _Data)
	{
		string[] Values = _Data.Split(',');
		// Uses the same layout again, for the elite dungeon reset counts.
		for (int i = 0; i < Values.Length && i < m_WMT.Length; ++i)
		{
			if (m_WMT[i] != null && Values[i] != string.Empty)
				m_WMT[i].m_TodayEliteDungeonResetCnt = int.Parse(Values[i]);
		}
	}
}
