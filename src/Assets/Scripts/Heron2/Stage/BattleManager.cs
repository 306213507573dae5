using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The two sides of a battle: their groups, units, front line, bosses, buffs and the run's counts.
/// </summary>
public class BattleManager : MonoBehaviour
{
	public GameObject m_StageRoot;
	public Material m_HideMaterial;

	public int m_AllyGroupCnt;
	public int m_EnemyGroupCnt;
	public CharInvenData[] m_AllyCharsList = new CharInvenData[TablePACKAGE.BT_ALLY_GROUP_COUNT * TablePACKAGE.BT_GROUP_CHAR_COUNT];
	public CharInvenData[] m_EnemyCharsList = new CharInvenData[TablePACKAGE.BT_ENEMY_GROUP_COUNT * TablePACKAGE.BT_GROUP_CHAR_COUNT];
	public int[] m_PetIndex = new int[TablePACKAGE.BT_MAX_SLOT_COUNT];
	public float[] m_PetExp = new float[TablePACKAGE.BT_MAX_SLOT_COUNT];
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

	public void Reset() { throw new NotImplementedException("SKELETON"); }
	public void ResetGroupInfo() { throw new NotImplementedException("SKELETON"); }
	public void ResetMyGroupInfo() { throw new NotImplementedException("SKELETON"); }
	public void SetGroupInfo(bool _isAlly, int _Group, CharInvenData[] _CharList, int _PrincessCostumIndex, string _UserName, int _PrincessLevel, string _ArtifactState, int _PetIndex, float _PetExp) { throw new NotImplementedException("SKELETON"); }
	public Heron AddChar(CharInvenData _CharInvenData, bool _isAlly, int _Group, bool _isEndLine = false) { throw new NotImplementedException("SKELETON"); }
	public void SetArmyState(bool _isAlly, HeronState _State) { throw new NotImplementedException("SKELETON"); }
	public bool isAliveGroup(bool _isAlly) { throw new NotImplementedException("SKELETON"); }
	public void UpdateFrontXAllyHeron() { throw new NotImplementedException("SKELETON"); }
	public List<Heron> GetArrowNearUnits(AttackData _AttackData, Vector3 _Position) { throw new NotImplementedException("SKELETON"); }
	public void SetServerStageStartInfo(ServerStageStartInfo _Info) { throw new NotImplementedException("SKELETON"); }
	public ServerStageStartInfo GetClientStageStartInfo() { throw new NotImplementedException("SKELETON"); }
	public void StageEnd() { throw new NotImplementedException("SKELETON"); }
	public int CalculateStageBonusValue(int _MonsterLevel) { throw new NotImplementedException("SKELETON"); }
	public int GetSelectCurCharSortIndex(int _UniqueIndex, string _CurSelectedChar) { throw new NotImplementedException("SKELETON"); }
	public void SetArtifactState(bool _isAlly, int _Group, string _EquipHaveState) { throw new NotImplementedException("SKELETON"); }
	public float GetArtifactAttackDamageMultiple(Heron _Heron) { throw new NotImplementedException("SKELETON"); }
	public float GetBuffStateValue(BuffArrayType _BuffType, bool _isAlly, int _Group) { throw new NotImplementedException("SKELETON"); }
	public float GetTeamGradeAddMP(bool _isAlly, int _Group) { throw new NotImplementedException("SKELETON"); }
}
