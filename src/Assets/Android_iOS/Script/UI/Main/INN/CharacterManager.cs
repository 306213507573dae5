using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The heroes the player owns, the decks, levels and battle points.
/// </summary>
public class CharacterManager : MonoBehaviour
{
	public List<CharInvenData> m_CharInven = new List<CharInvenData>();

	public int m_CurSelectedDeckIndex = 20;
	public ObscuredInt[] m_CurDeckCharUniqueIndex20 = new ObscuredInt[480];
	public ObscuredInt[] m_CurDeckPetIndex = new ObscuredInt[120];

	public int m_CurPrincessCostumIndex;
	public int m_CurKimyongsaCostumIndex;

	public IEnumerator REQ_GetCharInven() { throw new NotImplementedException("SKELETON"); }
	public string RES_GetCharInven(string _Result, string _Text) { throw new NotImplementedException("SKELETON"); }

	public void AddInvenChar(CharInvenData _CharInvenData) { throw new NotImplementedException("SKELETON"); }
	public void RemoveResourceChar(string _UniqueIndexArray) { throw new NotImplementedException("SKELETON"); }
	public CharInvenData FindInvenChar(int _UniqueIndex) { throw new NotImplementedException("SKELETON"); }
	public CharInvenData GetCharacter(int _SlotIndex) { throw new NotImplementedException("SKELETON"); }
	public CharInvenData GetArmyTypeCharInMyChars(ArmyType _ArmyType) { throw new NotImplementedException("SKELETON"); }
	public void SetCharacter(int _SlotIndex, CharInvenData _CharInvenData, bool _isSave) { throw new NotImplementedException("SKELETON"); }
	public void SetCharacterEx(int _SlotIndex, CharInvenData _CharInvenData, bool _isSave) { throw new NotImplementedException("SKELETON"); }
	public bool isExistSelectedChar(int _UniqueIndex) { throw new NotImplementedException("SKELETON"); }
	public void AddExpCurSelectedChars(int _Exp) { throw new NotImplementedException("SKELETON"); }

	public void LoadDeckSetting(int _DeckIndex) { throw new NotImplementedException("SKELETON"); }
	public void LoadDeckStageTypeAndSubType(StageType _StageType, int _SubIndex) { throw new NotImplementedException("SKELETON"); }
	public void LoadCurSelectedCharStateString(string _Data) { throw new NotImplementedException("SKELETON"); }
	public string GetCurSelectedCharString() { throw new NotImplementedException("SKELETON"); }
	public string GetCurDeckString() { throw new NotImplementedException("SKELETON"); }
	public string GetCurPetDeckString() { throw new NotImplementedException("SKELETON"); }
	public string GetChar4Infos() { throw new NotImplementedException("SKELETON"); }

	public int GetLevel(int _CurExp) { throw new NotImplementedException("SKELETON"); }
	public int GetMaxLevel(int _Grade) { throw new NotImplementedException("SKELETON"); }
	public int GetCharMaxLevel() { throw new NotImplementedException("SKELETON"); }
	public int GetCurLevelExpValue(int _CurExp) { throw new NotImplementedException("SKELETON"); }
	public int GetCurLevelMaxExpValue(int _CurExp) { throw new NotImplementedException("SKELETON"); }
	public float GetExpGauge(int _CurExp) { throw new NotImplementedException("SKELETON"); }
	public int GetThisGardeMaxExp(int _Grade) { throw new NotImplementedException("SKELETON"); }
	public bool isMaxLevel(CharInvenData _CharInvenData) { throw new NotImplementedException("SKELETON"); }

	public float GetAttackPoint(CharInvenData _CharInvenData, bool _isNextGrade) { throw new NotImplementedException("SKELETON"); }
	public float GetBattlePoint(CharInvenData _CharInvenData) { throw new NotImplementedException("SKELETON"); }
	public void UpdateMyBattleRating() { throw new NotImplementedException("SKELETON"); }

	public void UpdateExpInvenChar(int _UniqueIndex, int _Exp) { throw new NotImplementedException("SKELETON"); }
	public void UpdateGradeInvenChar(int _UniqueIndex, int _Grade) { throw new NotImplementedException("SKELETON"); }
	public void UpdateEnchantLevelInvenChar(int _UniqueIndex, int _EnchantLevel) { throw new NotImplementedException("SKELETON"); }
	public void UpdateBuffInvenChar(int _UniqueIndex, ObscuredInt[] _BuffIndex, ObscuredInt[] _BuffValue) { throw new NotImplementedException("SKELETON"); }
	public void UpdateCharIndexInvenChar(int _CharIndex, int _UniqueIndex, int _Exp) { throw new NotImplementedException("SKELETON"); }

	public void LoadCharAlbumString(string _Data) { throw new NotImplementedException("SKELETON"); }
	public void UpdateCharAlbum(int _CharIndex) { throw new NotImplementedException("SKELETON"); }

	public void SetWeaponImg(GameObject _CharObj, CharInvenData _CharInvenData) { throw new NotImplementedException("SKELETON"); }
}
