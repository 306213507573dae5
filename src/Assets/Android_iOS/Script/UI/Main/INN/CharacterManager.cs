using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The heroes the player owns, the decks, levels and battle points.
/// Decks: m_CurDeckCharUniqueIndex20[deck*4 + slot] holds unique indexes (-1 empty), m_CurDeckPetIndex[deck] the pet;
/// decks 20-35 are the player's 16 decks, 40 + world map area the deck of that area's normal stages.
/// </summary>
public class CharacterManager : MonoBehaviour
{
	public List<CharInvenData> m_CharInven = new List<CharInvenData>();

	public int m_CurSelectedDeckIndex = 20;
	/// <summary>
	/// 480 = 120 decks of 4 slots, so a deck index stays within 0-119, as for m_CurDeckPetIndex.
	/// </summary>
	public ObscuredInt[] m_CurDeckCharUniqueIndex20 = new ObscuredInt[480];
	public ObscuredInt[] m_CurDeckPetIndex = new ObscuredInt[120];

	public int m_CurPrincessCostumIndex;
	public int m_CurKimyongsaCostumIndex;

	// The 4 heroes that go to battle.
	CharInvenData[] m_CurSelectedChar = new CharInvenData[4];

	/// <summary>
	/// Area n's normal stages use deck 40 + n, so with 120 decks n stays below 80.
	/// </summary>
	const int STAGE_DECK_START = 40;

	#region 서버 통신
	public IEnumerator REQ_GetCharInven()
	{
		// The layer holds a single www; waiting keeps this request from replacing one still in
		// flight.
		while (Main.m_PHPServerLayer.isSending()) { yield return new WaitForSeconds(0.1f); }

		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "getcharinven");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

		Main.m_PHPServerLayer.SentPacket();

		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();

		if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
		}
	}

	// One row a hero: the 21 Char4Infos fields (unique index, char index, exp, grade, 4 buff indexes, 4 buff values, 5 runes,
	// skill level, special weapon, passive, enchant level), then lock (0 none, 1 locked, 2 storehouse).
	public string RES_GetCharInven(string _Result, string _Text)
	{
		switch (_Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "1":
			{
				string[] Rows = _Text.Split('&');
				// The reply replaces the whole inventory; on "0" the old one stays.
				m_CharInven.Clear();
				// Every row ends with '&', so the part after the last '&' is not a row.
				for (int i = 0; i < Rows.Length - 1; ++i)
				{
					string[] Fields = Rows[i].Split('`');
					CharInvenData pCharInvenData = ParseCharInfo(Fields);
					// ParseCharInfo reads 4 + 4 + 4 + BT_CHAR_RUNE_SIZE + 4 fields; the lock is
					// field 21 only while that sum is 21.
					pCharInvenData.m_isLock = int.Parse(Fields[21]);
					AddInvenChar(pCharInvenData);
				}
			}
			break;
		}
		return _Result;
	}
	#endregion

	/// <summary>
	/// The field order must match GetCharInfoString and the server row.
	/// </summary>
	CharInvenData ParseCharInfo(string[] _Fields)
	{
		CharInvenData pCharInvenData = new CharInvenData();
		int iField = 0;
		pCharInvenData.m_UniqueIndex = int.Parse(_Fields[iField++]);
		pCharInvenData.m_CharIndex = int.Parse(_Fields[iField++]);
		pCharInvenData.m_CurExp = int.Parse(_Fields[iField++]);
		pCharInvenData.m_CurGrade = int.Parse(_Fields[iField++]);
		for (int i = 0; i < 4; ++i)
			pCharInvenData.m_BuffIndex[i] = int.Parse(_Fields[iField++]);
		for (int i = 0; i < 4; ++i)
			pCharInvenData.m_BuffValue[i] = int.Parse(_Fields[iField++]);
		for (int i = 0; i < TablePACKAGE.BT_CHAR_RUNE_SIZE; ++i)
			pCharInvenData.m_RuneIndexes[i] = int.Parse(_Fields[iField++]);
		pCharInvenData.m_SkillLevel = int.Parse(_Fields[iField++]);
		pCharInvenData.m_SpecialWeaponIndex = int.Parse(_Fields[iField++]);
		pCharInvenData.m_PassiveIndex = int.Parse(_Fields[iField++]);
		pCharInvenData.m_EnchantLevel = int.Parse(_Fields[iField++]);
		return pCharInvenData;
	}

	/// <summary>
	/// ParseCharInfo's order, split by ',' and without the lock.
	/// </summary>
	string GetCharInfoString(CharInvenData _CharInvenData)
	{
		List<string> Fields = new List<string>();
		Fields.Add(_CharInvenData.m_UniqueIndex.ToString());
		Fields.Add(_CharInvenData.m_CharIndex.ToString());
		Fields.Add(_CharInvenData.m_CurExp.ToString());
		Fields.Add(_CharInvenData.m_CurGrade.ToString());
		for (int i = 0; i < 4; ++i)
			Fields.Add(_CharInvenData.m_BuffIndex[i].ToString());
		for (int i = 0; i < 4; ++i)
			Fields.Add(_CharInvenData.m_BuffValue[i].ToString());
		for (int i = 0; i < TablePACKAGE.BT_CHAR_RUNE_SIZE; ++i)
			Fields.Add(_CharInvenData.m_RuneIndexes[i].ToString());
		Fields.Add(_CharInvenData.m_SkillLevel.ToString());
		Fields.Add(_CharInvenData.m_SpecialWeaponIndex.ToString());
		Fields.Add(_CharInvenData.m_PassiveIndex.ToString());
		Fields.Add(_CharInvenData.m_EnchantLevel.ToString());
		return string.Join(",", Fields);
	}

	#region 인벤
	public void AddInvenChar(CharInvenData _CharInvenData)
	{
		// A pCHT already set is kept. m_CharIndex needs a CharTable row, since GetBattlePoint
		// reads pCHT.
		if (_CharInvenData.pCHT == null)
			_CharInvenData.pCHT = Main.m_GameTableManager.Find_CHT_Table(_CharInvenData.m_CharIndex);
		// m_CurBP is set before the hero joins the list.
		GetBattlePoint(_CharInvenData);
		m_CharInven.Add(_CharInvenData);
	}

	// _UniqueIndexArray: unique indexes split by ','.
	public void RemoveResourceChar(string _UniqueIndexArray)
	{
		// Only the inventory changes; a removed hero stays in m_CurSelectedChar and the decks.
		foreach (string UniqueIndex in _UniqueIndexArray.Split(','))
		{
			// Empty parts are skipped; an unknown index gives null, and removing null takes
			// nothing out.
			if (UniqueIndex != string.Empty)
				m_CharInven.Remove(FindInvenChar(int.Parse(UniqueIndex)));
		}
	}

	public CharInvenData FindInvenChar(int _UniqueIndex)
	{
		return m_CharInven.Find(p => p.m_UniqueIndex == _UniqueIndex);
	}

	public CharInvenData GetCharacter(int _SlotIndex)
	{
		return m_CurSelectedChar[_SlotIndex];
	}

	public CharInvenData GetArmyTypeCharInMyChars(ArmyType _ArmyType)
	{
		return Array.Find(m_CurSelectedChar, p => p != null && p.pCHT.m_ArmyType == (int)_ArmyType);
	}

	// _isSave: also write the hero into the current deck.
	public void SetCharacter(int _SlotIndex, CharInvenData _CharInvenData, bool _isSave)
	{
		m_CurSelectedChar[_SlotIndex] = _CharInvenData;
		// Deck 20, slot 2 is entry 82. Without _isSave only the selection changes until
		// GetCurDeckString stores it.
		if (_isSave)
			m_CurDeckCharUniqueIndex20[m_CurSelectedDeckIndex * 4 + _SlotIndex] = _CharInvenData != null ? _CharInvenData.m_UniqueIndex : -1;
	}

	// As SetCharacter; a hero already in another slot changes places with the slot's hero.
	public void SetCharacterEx(int _SlotIndex, CharInvenData _CharInvenData, bool _isSave)
	{
		// IndexOf with null finds the first empty slot, so a null hero is kept out of the swap.
		int OldSlot = Array.IndexOf(m_CurSelectedChar, _CharInvenData);
		// The slot's hero is read before the next line overwrites it; a null one empties the old
		// slot.
		if (_CharInvenData != null && OldSlot != -1 && OldSlot != _SlotIndex)
			SetCharacter(OldSlot, m_CurSelectedChar[_SlotIndex], _isSave);
		SetCharacter(_SlotIndex, _CharInvenData, _isSave);
	}

	public bool isExistSelectedChar(int _UniqueIndex)
	{
		return Array.Exists(m_CurSelectedChar, p => p != null && p.m_UniqueIndex == _UniqueIndex);
	}

	public void AddExpCurSelectedChars(int _Exp)
	{
		foreach (CharInvenData pCharInvenData in m_CurSelectedChar)
		{
			// Grade 3 caps exp at level 30's min exp; CharLevelTable needs that row.
			if (pCharInvenData != null)
				pCharInvenData.m_CurExp = Math.Min(pCharInvenData.m_CurExp + _Exp, GetThisGardeMaxExp(pCharInvenData.m_CurGrade));
		}
	}

	public void UpdateExpInvenChar(int _UniqueIndex, int _Exp)
	{
		// The hero must be owned, or this throws. The Update methods leave m_CurBP as it was.
		FindInvenChar(_UniqueIndex).m_CurExp = _Exp;
	}

	public void UpdateGradeInvenChar(int _UniqueIndex, int _Grade)
	{
		FindInvenChar(_UniqueIndex).m_CurGrade = _Grade;
	}

	public void UpdateEnchantLevelInvenChar(int _UniqueIndex, int _EnchantLevel)
	{
		FindInvenChar(_UniqueIndex).m_EnchantLevel = _EnchantLevel;
	}

	public void UpdateBuffInvenChar(int _UniqueIndex, ObscuredInt[] _BuffIndex, ObscuredInt[] _BuffValue)
	{
		CharInvenData pCharInvenData = FindInvenChar(_UniqueIndex);
		// The arrays are held, not copied: later changes by the caller show in the hero.
		pCharInvenData.m_BuffIndex = _BuffIndex;
		pCharInvenData.m_BuffValue = _BuffValue;
	}

	// The hero becomes another hero of the table (default grade up), at that hero's default grade.
	public void UpdateCharIndexInvenChar(int _CharIndex, int _UniqueIndex, int _Exp)
	{
		CharInvenData pCharInvenData = FindInvenChar(_UniqueIndex);
		pCharInvenData.m_CharIndex = _CharIndex;
		// Army type and battle points read pCHT, so it must follow m_CharIndex.
		pCharInvenData.pCHT = Main.m_GameTableManager.Find_CHT_Table(_CharIndex);
		// The old grade gives way to the new hero's default grade.
		pCharInvenData.m_CurGrade = pCharInvenData.pCHT.m_DefaultGrade;
		pCharInvenData.m_CurExp = _Exp;
	}
	#endregion

	#region 덱
	public void LoadDeckSetting(int _DeckIndex)
	{
		// Later _isSave writes and the deck strings go to this deck.
		m_CurSelectedDeckIndex = _DeckIndex;
		// -1, or a hero no longer owned, leaves the slot empty.
		for (int i = 0; i < m_CurSelectedChar.Length; ++i)
			m_CurSelectedChar[i] = FindInvenChar(m_CurDeckCharUniqueIndex20[_DeckIndex * 4 + i]);
		Main.m_UserData.iSelectedPetIndex = m_CurDeckPetIndex[_DeckIndex];
	}

	// A normal stage takes its area's deck when that deck has heroes; otherwise the current heroes stay.
	public void LoadDeckStageTypeAndSubType(StageType _StageType, int _SubIndex)
	{
		if (_StageType != StageType.Normal)
			return;
		// Area 3 uses deck 43, entries 172-175.
		int DeckIndex = STAGE_DECK_START + _SubIndex;
		for (int i = 0; i < 4; ++i)
		{
			// One filled slot is enough; a deck of four -1 entries is never loaded.
			if (m_CurDeckCharUniqueIndex20[DeckIndex * 4 + i] != -1)
			{
				LoadDeckSetting(DeckIndex);
				return;
			}
		}
	}

	// The selected heroes' unique indexes split by ',' (-1 for an empty slot).
	public void LoadCurSelectedCharStateString(string _Data)
	{
		if (_Data == string.Empty)
			return;
		string[] UniqueIndexes = _Data.Split(',');
		// Values past the fourth are ignored; slots past the last value keep their hero.
		for (int i = 0; i < UniqueIndexes.Length && i < m_CurSelectedChar.Length; ++i)
			m_CurSelectedChar[i] = FindInvenChar(int.Parse(UniqueIndexes[i]));
	}

	public string GetCurSelectedCharString()
	{
		string[] UniqueIndexes = new string[m_CurSelectedChar.Length];
		for (int i = 0; i < m_CurSelectedChar.Length; ++i)
			UniqueIndexes[i] = m_CurSelectedChar[i] != null ? m_CurSelectedChar[i].m_UniqueIndex.ToString() : "-1";
		return string.Join(",", UniqueIndexes);
	}

	// Stores the selected heroes into the current deck, then every deck slot split by ','.
	public string GetCurDeckString()
	{
		// Stored first so the string holds slots set without _isSave.
		for (int i = 0; i < m_CurSelectedChar.Length; ++i)
			m_CurDeckCharUniqueIndex20[m_CurSelectedDeckIndex * 4 + i] = m_CurSelectedChar[i] != null ? m_CurSelectedChar[i].m_UniqueIndex : -1;
		return string.Join(",", m_CurDeckCharUniqueIndex20);
	}

	// Stores the selected pet into the current deck, then every deck's pet split by ','.
	public string GetCurPetDeckString()
	{
		m_CurDeckPetIndex[m_CurSelectedDeckIndex] = Main.m_UserData.iSelectedPetIndex;
		return string.Join(",", m_CurDeckPetIndex);
	}

	// The selected heroes, one a part split by '|', their fields split by ',' (the order of RES_GetCharInven without the lock).
	public string GetChar4Infos()
	{
		List<string> Infos = new List<string>();
		foreach (CharInvenData pCharInvenData in m_CurSelectedChar)
		{
			// Empty slots are left out, so part i is not always slot i.
			if (pCharInvenData != null)
				Infos.Add(GetCharInfoString(pCharInvenData));
		}
		return string.Join("|", Infos);
	}
	#endregion

	#region 레벨
	public int GetLevel(int _CurExp)
	{
		// With row 2 at 100 and row 3 at 250, exp 180 is level 2. The first missing row caps the
		// level.
		int Level = 1;
		CharLevelTable pLVT = Main.m_GameTableManager.Find_LVT_Table(Level + 1);
		while (pLVT != null && _CurExp >= pLVT.m_iMinExp)
		{
			Level++;
			pLVT = Main.m_GameTableManager.Find_LVT_Table(Level + 1);
		}
		return Level;
	}

	public int GetMaxLevel(int _Grade)
	{
		return _Grade * 10;
	}

	// The highest level among the owned heroes.
	public int GetCharMaxLevel()
	{
		int MaxLevel = 1;
		foreach (CharInvenData pCharInvenData in m_CharInven)
			MaxLevel = Math.Max(MaxLevel, GetLevel(pCharInvenData.m_CurExp));
		return MaxLevel;
	}

	public int GetCurLevelExpValue(int _CurExp)
	{
		// Needs a row for every reachable level, level 1 included. Exp 180 at level 2 (min 100)
		// gives 80.
		return _CurExp - Main.m_GameTableManager.Find_LVT_Table(GetLevel(_CurExp)).m_iMinExp;
	}

	public int GetCurLevelMaxExpValue(int _CurExp)
	{
		return Main.m_GameTableManager.Find_LVT_Table(GetLevel(_CurExp)).m_iNextLevelNeedExp;
	}

	public float GetExpGauge(int _CurExp)
	{
		// Float division: 80 of 150 gives 0.533; a need of 0 gives infinity or NaN, not an
		// exception.
		return (float)GetCurLevelExpValue(_CurExp) / GetCurLevelMaxExpValue(_CurExp);
	}

	// The exp at which a hero of this grade reaches its max level.
	public int GetThisGardeMaxExp(int _Grade)
	{
		return Main.m_GameTableManager.Find_LVT_Table(GetMaxLevel(_Grade)).m_iMinExp;
	}

	public bool isMaxLevel(CharInvenData _CharInvenData)
	{
		return GetLevel(_CharInvenData.m_CurExp) >= GetMaxLevel(_CharInvenData.m_CurGrade);
	}
	#endregion

	#region 전투력
	// MaxNorATK +10% a level above 1, +5% an enchant level; unless _isDefault, plus the attack % of the hero's
	// option buffs (BuffArrayType.KnightAddATK + army type), runes and special weapon (RuneBuffArrayType.AddATK).
	public float GetAttackPoint(CharInvenData _CharInvenData, bool _isDefault)
	{
		CharTable pCHT = _CharInvenData.pCHT;
		// MaxNorATK 100, level 5, enchant 2: 100 * 1.4 * 1.1 = 154.
		float Attack = pCHT.MaxNorATK * (1f + (GetLevel(_CharInvenData.m_CurExp) - 1) * 0.1f) * (1f + _CharInvenData.m_EnchantLevel * 0.05f);
		if (_isDefault)
			return Attack;

		float Percent = 0f;
		for (int i = 0; i < 4; ++i)
		{
			// Relies on the per-army attack buffs following KnightAddATK in ArmyType order.
			if (_CharInvenData.m_BuffIndex[i] == (int)BuffArrayType.KnightAddATK + pCHT.m_ArmyType)
				Percent += _CharInvenData.m_BuffValue[i];
		}
		for (int i = 0; i < TablePACKAGE.BT_CHAR_RUNE_SIZE; ++i)
		{
			RuneTable pRNT = Main.m_GameTableManager.Find_RNT_Table(_CharInvenData.m_RuneIndexes[i]);
			if (pRNT != null && pRNT.RuneEffects == (int)RuneBuffArrayType.AddATK)
				Percent += pRNT.RuneEffectsValue;
		}
		SpecialWeaponTable pSWT = Main.m_GameTableManager.Find_SWT_Table(_CharInvenData.m_SpecialWeaponIndex);
		if (pSWT != null && pSWT.m_WeaponEffect == (int)RuneBuffArrayType.AddATK)
			Percent += pSWT.m_WeaponEffectValue;
		// Percents add, not compound: 10 from buffs and 5 from a rune give 154 * 1.15 = 177.1.
		return Attack * (1f + Percent / 100f);
	}

	// Attack times (1 + skill multiple); kept in m_CurBP.
	public float GetBattlePoint(CharInvenData _CharInvenData)
	{
		// Truncated: 177.1 with skill multiple 0.5 gives 265.65, stored as 265.
		_CharInvenData.m_CurBP = (int)(GetAttackPoint(_CharInvenData, false) * (1f + _CharInvenData.m_SkillMultiple));
		return _CharInvenData.m_CurBP;
	}

	// The rating is the sum of the selected heroes' battle points.
	public void UpdateMyBattleRating()
	{
		// Recomputed first, since the Update methods leave m_CurBP stale.
		foreach (CharInvenData pCharInvenData in m_CharInven)
			GetBattlePoint(pCharInvenData);

		int Rating = 0;
		foreach (CharInvenData pCharInvenData in m_CurSelectedChar)
		{
			if (pCharInvenData != null)
				Rating += (int)pCharInvenData.m_CurBP;
		}
		Main.m_UserData.m_UserInfo.m_BattleRating = Rating;
		// The max only rises; an empty selection sets the rating to 0.
		if (Rating > Main.m_UserData.m_UserInfo.m_MaxBattleRating)
			Main.m_UserData.m_UserInfo.m_MaxBattleRating = Rating;
	}
	#endregion

	#region 도감
	// One value a CharTable index split by ',' (above 0: in the album).
	public void LoadCharAlbumString(string _Data)
	{
		string[] Values = _Data.Split(',');
		for (int i = 0; i < Values.Length; ++i)
		{
			// Position i is CharTable index i; missing rows and empty values are skipped.
			CharTable pCHT = Main.m_GameTableManager.Find_CHT_Table(i);
			if (pCHT != null && Values[i] != string.Empty)
				pCHT.m_InAlbum = int.Parse(Values[i]);
		}
	}

	public void UpdateCharAlbum(int _CharIndex)
	{
		CharTable pCHT = Main.m_GameTableManager.Find_CHT_Table(_CharIndex);
		// Only the first time sets m_isNew; any value but 0 is left alone.
		if (pCHT != null && pCHT.m_InAlbum == 0)
		{
			pCHT.m_InAlbum = 1;
			pCHT.m_isNew = true;
		}
	}
	#endregion

	// Puts the special weapon's image on the model's sprite named "Weapon".
	public void SetWeaponImg(GameObject _CharObj, CharInvenData _CharInvenData)
	{
		SpecialWeaponTable pSWT = Main.m_GameTableManager.Find_SWT_Table(_CharInvenData.m_SpecialWeaponIndex);
		// With no weapon row an earlier weapon image stays.
		if (pSWT == null)
			return;
		// true includes inactive children, so a hidden "Weapon" renderer is also set.
		foreach (SpriteRenderer pRenderer in _CharObj.GetComponentsInChildren<SpriteRenderer>(true))
		{
			// A missing image loads as null and clears the sprite.
			if (pRenderer.name == "Weapon")
				pRenderer.sprite = Resources.Load<Sprite>(pSWT.m_ImgFileName);
		}
	}
}
