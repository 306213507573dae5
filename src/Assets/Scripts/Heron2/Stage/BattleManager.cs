using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The two sides of a battle: their groups, units, front line, bosses, buffs and the run's counts.
/// Slots of the per-group arrays: ally groups first, then enemy groups from BT_MAX_SLOT_COUNT / 2.
/// </summary>
public class BattleManager : MonoBehaviour
{
	const int ENEMY_SLOT_START = TablePACKAGE.BT_MAX_SLOT_COUNT / 2;

	public GameObject m_StageRoot;
	public Material m_HideMaterial;
	public BattleMPManager m_BattleMPManager;

	public int m_AllyGroupCnt;
	public int m_EnemyGroupCnt;
	public CharInvenData[] m_AllyCharsList = new CharInvenData[TablePACKAGE.BT_ALLY_GROUP_COUNT * TablePACKAGE.BT_GROUP_CHAR_COUNT];
	public CharInvenData[] m_EnemyCharsList = new CharInvenData[TablePACKAGE.BT_ENEMY_GROUP_COUNT * TablePACKAGE.BT_GROUP_CHAR_COUNT];
	public int[] m_PetIndex = new int[TablePACKAGE.BT_MAX_SLOT_COUNT];
	public float[] m_PetExp = new float[TablePACKAGE.BT_MAX_SLOT_COUNT];
	public string[] m_GroupUserName = new string[TablePACKAGE.BT_MAX_SLOT_COUNT];
	public ArtifactState[] m_ArtifactState = new ArtifactState[TablePACKAGE.BT_MAX_SLOT_COUNT];
	public List<Heron> m_UnitList = new List<Heron>();

	public float m_fCurAllyFrontLine;
	public Heron m_CurFrontLineHeron;

	public Heron m_AzitBattleBoss;
	public Heron m_GuildBossBattleBoss;
	public Heron m_PrivateAzitBattleBoss;
	public Heron m_ServerBattleBoss;
	public Heron m_Server5WinBattleBoss;
	public Heron m_WorldBoss;

	public ServerStageStartInfo m_ServerStageStartInfo = new ServerStageStartInfo();
	public ServerStageStartInfo m_ClientStageStartInfo = new ServerStageStartInfo();

	public ObscuredInt m_EleteDungeonAddLevel;
	public float m_fMaxDPS;
	public float m_fAvgDPS;
	public int m_iAvgCnt;

	int m_iKillCnt;
	float m_fDPSTime;
	double m_fDPSDamage;

	void Awake()
	{
		for (int i = 0; i < m_ArtifactState.Length; ++i)
		{
			m_ArtifactState[i] = new ArtifactState();
		}
	}

	// A new battle: the units of the last one go, the counts start again. The groups stay.
	public void Reset()
	{
		for (int i = 0; i < m_UnitList.Count; ++i)
		{
			Destroy(m_UnitList[i].gameObject);
		}
		m_UnitList.Clear();

		m_fCurAllyFrontLine = 0f;
		m_CurFrontLineHeron = null;
		m_AzitBattleBoss = null;
		m_GuildBossBattleBoss = null;
		m_PrivateAzitBattleBoss = null;
		m_ServerBattleBoss = null;
		m_Server5WinBattleBoss = null;
		m_WorldBoss = null;

		m_fMaxDPS = 0f;
		m_fAvgDPS = 0f;
		m_iAvgCnt = 0;
		m_fDPSTime = 0f;
		m_fDPSDamage = 0;
		m_iKillCnt = 0;

		m_ClientStageStartInfo.m_isClear = 0;
		m_ClientStageStartInfo.m_TotalAttackValue = 0;
		m_ClientStageStartInfo.m_DropCoinCnt = 0;
		m_ClientStageStartInfo.m_ExpValue = 0;
		for (int i = 0; i < m_ClientStageStartInfo.m_ItemDropCnt.Length; ++i)
		{
			m_ClientStageStartInfo.m_ItemDropCnt[i] = 0;
		}

		Main.m_ArrowManager.Clear();
	}

	public void ResetGroupInfo()
	{
		for (int i = 0; i < m_AllyCharsList.Length; ++i)
		{
			m_AllyCharsList[i] = null;
			m_EnemyCharsList[i] = null;
		}
		for (int i = 0; i < TablePACKAGE.BT_MAX_SLOT_COUNT; ++i)
		{
			m_PetIndex[i] = -1;
			m_PetExp[i] = 0f;
			m_GroupUserName[i] = string.Empty;
		}
		// My own artifacts (slot 0) are kept: the lobby sets them.
		for (int i = 1; i < m_ArtifactState.Length; ++i)
		{
			m_ArtifactState[i] = new ArtifactState();
		}
		m_AllyGroupCnt = 1;
		m_EnemyGroupCnt = 1;

		ResetMyGroupInfo();
	}

	// Ally group 0: my current deck and pet.
	public void ResetMyGroupInfo()
	{
		for (int i = 0; i < TablePACKAGE.BT_GROUP_CHAR_COUNT; ++i)
		{
			m_AllyCharsList[i] = Main.m_CharacterManager.GetCharacter(i);
		}
		m_PetIndex[0] = Main.m_UserData.iSelectedPetIndex;
		m_PetExp[0] = Main.m_UserData.fPetExp;
		m_GroupUserName[0] = Main.m_UserData.m_UserInfo.m_NickName;
	}

	public void SetGroupInfo(bool _isAlly, int _Group, CharInvenData[] _CharList, int _PrincessCostumIndex, string _UserName, int _PrincessLevel, string _ArtifactState, int _PetIndex, float _PetExp)
	{
		CharInvenData[] pCharsList = _isAlly ? m_AllyCharsList : m_EnemyCharsList;
		for (int i = 0; i < TablePACKAGE.BT_GROUP_CHAR_COUNT; ++i)
		{
			pCharsList[_Group * TablePACKAGE.BT_GROUP_CHAR_COUNT + i] = _CharList[i];
		}

		int iSlot = GetSlot(_isAlly, _Group);
		m_PetIndex[iSlot] = _PetIndex;
		m_PetExp[iSlot] = _PetExp;
		m_GroupUserName[iSlot] = _UserName;

		if (_isAlly)
			m_AllyGroupCnt = Math.Max(m_AllyGroupCnt, _Group + 1);
		else
			m_EnemyGroupCnt = Math.Max(m_EnemyGroupCnt, _Group + 1);

		SetArtifactState(_isAlly, _Group, _ArtifactState);
	}

	int GetSlot(bool _isAlly, int _Group)
	{
		return _isAlly ? _Group : ENEMY_SLOT_START + _Group;
	}

	public Heron AddChar(CharInvenData _CharInvenData, bool _isAlly, int _Group, bool _isEndLine = false)
	{
		CharTable pCHT = _CharInvenData.pCHT;

		// A monster has the stage's monster level (as the deck window shows it).
		if (!_isAlly && pCHT.m_isMonster == 1)
		{
			int iLevel = Main.m_Stage.GetCurStageTable().m_iMonsterLevel;
			if (Main.m_Stage.m_isEliteNormalDungeon)
				iLevel += (int)(iLevel * 1.9) + (int)m_EleteDungeonAddLevel;
			if (Main.m_Stage.m_isEliteDungeon)
				iLevel += 5;
			if (pCHT.m_SkillIndexs[3] != -1)
				iLevel += 2;

			CharLevelTable pLVT = Main.m_GameTableManager.Find_LVT_Table(iLevel);
			if (pLVT != null)
				_CharInvenData.m_CurExp = pLVT.m_iMinExp;
		}

		// Allies line up behind the front line; enemies come in ahead of it.
		int iAllyCnt = 0;
		for (int i = 0; i < m_UnitList.Count; ++i)
		{
			if (m_UnitList[i].m_isAlly)
				iAllyCnt++;
		}
		float fX = _isAlly ? m_fCurAllyFrontLine - 100f * iAllyCnt : m_fCurAllyFrontLine + 900f;

		GameObject pObj = new GameObject(pCHT.m_ModelName);
		pObj.transform.parent = m_StageRoot.transform;
		pObj.transform.localPosition = new Vector3(fX, 0f, 0f);
		Heron pHeron = pObj.AddComponent<Heron>();
		pHeron.InitSimple(_CharInvenData, _isAlly, _Group, _isEndLine);
		pHeron.m_State = Main.m_Stage.GetState() == GAMEROOMSTATE.PLAYING ? HeronState.Battle : HeronState.Idle;
		m_UnitList.Add(pHeron);

		if (_isEndLine)
		{
			switch (Main.m_Stage.m_StageType)
			{
				case StageType.Azit:
				case StageType.TestAzit: m_AzitBattleBoss = pHeron; break;
				case StageType.GuildBoss: m_GuildBossBattleBoss = pHeron; break;
				case StageType.PrivateAzit: m_PrivateAzitBattleBoss = pHeron; break;
				case StageType.ServerBattle: m_ServerBattleBoss = pHeron; break;
				case StageType.Server5WinBattle: m_Server5WinBattleBoss = pHeron; break;
				case StageType.WorldBoss: m_WorldBoss = pHeron; break;
			}

			// A boss shared with other players has the HP the server gave.
			if (m_ServerStageStartInfo.m_RaidBossMaxHP > 0)
			{
				pHeron.m_CharStateValue.m_DefaultHP = m_ServerStageStartInfo.m_RaidBossMaxHP;
				pHeron.m_CharStateValue.m_BuffDefaultHP = m_ServerStageStartInfo.m_RaidBossMaxHP;
				pHeron.m_CharStateValue.m_CurHP = m_ServerStageStartInfo.m_RaidBossMaxHP;
			}
			pHeron.UpdateHPBarHeight();
		}

		if (_isAlly)
			UpdateFrontXAllyHeron();

		return pHeron;
	}

	public void SetArmyState(bool _isAlly, HeronState _State)
	{
		for (int i = 0; i < m_UnitList.Count; ++i)
		{
			if (m_UnitList[i].m_isAlly == _isAlly && !m_UnitList[i].isDie())
				m_UnitList[i].m_State = _State;
		}

		// The fight starts: full MP, the clock of the run.
		if (_isAlly && _State == HeronState.Battle)
		{
			m_BattleMPManager.Reset();
			m_ClientStageStartInfo.m_PlayStartTime = Time.time;
		}
	}

	// Does a fighter (not the princess nor a pet) of that side still stand?
	public bool isAliveGroup(bool _isAlly)
	{
		for (int i = 0; i < m_UnitList.Count; ++i)
		{
			Heron pUnit = m_UnitList[i];
			if (pUnit.m_isAlly == _isAlly && !pUnit.isDie() && pUnit.isFighter())
				return true;
		}
		return false;
	}

	// The front line follows the foremost living ally.
	public void UpdateFrontXAllyHeron()
	{
		m_CurFrontLineHeron = null;
		for (int i = 0; i < m_UnitList.Count; ++i)
		{
			Heron pUnit = m_UnitList[i];
			if (pUnit.m_isAlly && !pUnit.isDie() && pUnit.isFighter()
				&& (m_CurFrontLineHeron == null || pUnit.transform.localPosition.x > m_CurFrontLineHeron.transform.localPosition.x))
			{
				m_CurFrontLineHeron = pUnit;
			}
		}
	}

	// The units an area arrow at that point reaches: the master's enemies, or its own side for a heal.
	public List<Heron> GetArrowNearUnits(AttackData _AttackData, Vector3 _Position)
	{
		bool isTargetAlly = _AttackData.m_MasterHeron.m_isAlly;
		if (_AttackData.m_pSKT.m_SearchTargetType != SearchTargetType.WeekAlly)
			isTargetAlly = !isTargetAlly;

		List<Heron> pList = new List<Heron>();
		for (int i = 0; i < m_UnitList.Count; ++i)
		{
			Heron pUnit = m_UnitList[i];
			if (pUnit.m_isAlly == isTargetAlly && !pUnit.isDie() && pUnit.isFighter()
				&& Mathf.Abs(pUnit.transform.localPosition.x - _Position.x) <= _AttackData.m_pSKT.m_MultiTargetRange)
			{
				pList.Add(pUnit);
			}
		}
		return pList;
	}

	public void SetServerStageStartInfo(ServerStageStartInfo _Info)
	{
		m_ServerStageStartInfo = _Info;
		m_ClientStageStartInfo.m_StageIndex = _Info.m_StageIndex;
		m_ClientStageStartInfo.Reset();
	}

	public ServerStageStartInfo GetClientStageStartInfo()
	{
		return m_ClientStageStartInfo;
	}

	public void StageEnd()
	{
		if (Main.m_Stage.GetState() == GAMEROOMSTATE.STAGECLEAR)
		{
			m_ClientStageStartInfo.m_isClear = 1;
		}

		SetArmyState(true, HeronState.Idle);
		SetArmyState(false, HeronState.Idle);
		Main.m_ArrowManager.Clear();
	}

	// Damage my side did to the enemy: the run's attack points and the DPS.
	public void AddAttackValue(double _Damage)
	{
		m_ClientStageStartInfo.m_TotalAttackValue += (long)_Damage;
		m_ClientStageStartInfo.m_ReportAttackValue += (long)_Damage;
		m_fDPSDamage += _Damage;
	}

	// The stage's gold, exp and items (as the server counted them) come kill by kill.
	public void OnEnemyDie(Heron _Heron)
	{
		m_iKillCnt++;

		StageStateTable pSST = Main.m_Stage.GetCurStageTable();
		MonsterGroupTable pMGT = Main.m_GameTableManager.Find_MGT_Table(pSST.m_iMGT_Index);
		if (pMGT == null)
			return;

		int iMonsterCnt = 0;
		for (int i = 0; i < pMGT.m_MonsterLines.Count; ++i)
		{
			iMonsterCnt += pMGT.m_MonsterLines[i].m_MonsterIndexes.Count;
		}
		int iKill = Mathf.Min(m_iKillCnt, iMonsterCnt);
		Vector3 vPos = _Heron.transform.position;

		int iGold = m_ServerStageStartInfo.m_DropCoinCnt * iKill / iMonsterCnt - m_ClientStageStartInfo.m_DropCoinCnt;
		if (iGold > 0)
		{
			m_ClientStageStartInfo.m_DropCoinCnt += iGold;
			Main.m_UserData.m_InGamePlusGoldController.AddValue(iGold);
			Main.m_FarmDropItemManager.CreateEnemyDieDropItem(DropItemType.GOLD, 0, vPos);
		}

		m_ClientStageStartInfo.m_ExpValue = m_ServerStageStartInfo.m_ExpValue * iKill / iMonsterCnt;

		for (int i = 0; i < m_ClientStageStartInfo.m_ItemDropCnt.Length; ++i)
		{
			int iDrop = m_ServerStageStartInfo.m_ItemDropCnt[i] * iKill / iMonsterCnt;
			while (m_ClientStageStartInfo.m_ItemDropCnt[i] < iDrop)
			{
				m_ClientStageStartInfo.m_ItemDropCnt[i]++;
				Main.m_FarmDropItemManager.CreateEnemyDieDropItem(DropItemType.ITEM, pSST.m_DropItemIndex[i], vPos);
			}
		}
	}

	void Update()
	{
		if (Main.m_Stage.GetState() != GAMEROOMSTATE.PLAYING)
			return;

		UpdateFrontXAllyHeron();

		m_fDPSTime += Time.deltaTime;
		if (m_fDPSTime >= 1f)
		{
			float fDPS = (float)(m_fDPSDamage / m_fDPSTime);
			m_fMaxDPS = Math.Max(m_fMaxDPS, fDPS);
			m_fAvgDPS += fDPS;
			m_iAvgCnt++;
			m_fDPSTime = 0f;
			m_fDPSDamage = 0;
		}
	}

	// Bonus % of a stage whose monsters are above my best hero's level: 10% a level.
	public int CalculateStageBonusValue(int _MonsterLevel)
	{
		int iDiff = _MonsterLevel - Main.m_CharacterManager.GetCharMaxLevel();
		return iDiff > 0 ? iDiff * 10 : 0;
	}

	// Where a hero stands in a deck string (its unique indexes, comma separated, in slot order); -1 if not in it.
	public int GetSelectCurCharSortIndex(int _UniqueIndex, string _CurSelectedChar)
	{
		string[] pSplit = _CurSelectedChar.Split(',');
		for (int i = 0; i < pSplit.Length; ++i)
		{
			if (pSplit[i] == _UniqueIndex.ToString())
				return i;
		}
		return -1;
	}

	public void SetArtifactState(bool _isAlly, int _Group, string _EquipHaveState)
	{
		ArtifactState pState = m_ArtifactState[GetSlot(_isAlly, _Group)];
		pState.Reset();
		pState.MakeBuffMultipleValue(_isAlly, _Group, _EquipHaveState);
	}

	// The group's artifacts: their damage multiple and the add-attack % of the unit's army type.
	public float GetArtifactAttackDamageMultiple(Heron _Heron)
	{
		ArtifactState pState = m_ArtifactState[GetSlot(_Heron.m_isAlly, _Heron.m_iGroup)];
		float fMultiple = pState.m_DamageMultiple;
		if (_Heron.m_ArmyType <= ArmyType.Healer)
		{
			fMultiple *= 1f + pState.m_fMultiple[(int)BuffArrayType.KnightAddATK + (int)_Heron.m_ArmyType] / 100f;
		}
		return fMultiple;
	}

	public float GetBuffStateValue(BuffArrayType _BuffType, bool _isAlly, int _Group)
	{
		return m_ArtifactState[GetSlot(_isAlly, _Group)].m_fMultiple[(int)_BuffType];
	}

	// Each star of the group's heroes adds 5 MP to the group's MP.
	public float GetTeamGradeAddMP(bool _isAlly, int _Group)
	{
		CharInvenData[] pCharsList = _isAlly ? m_AllyCharsList : m_EnemyCharsList;
		float fAddMP = 0f;
		for (int i = 0; i < TablePACKAGE.BT_GROUP_CHAR_COUNT; ++i)
		{
			CharInvenData pChar = pCharsList[_Group * TablePACKAGE.BT_GROUP_CHAR_COUNT + i];
			if (pChar != null)
				fAddMP += (int)pChar.m_CurGrade * 5f;
		}
		return fAddMP;
	}
}
