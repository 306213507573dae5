using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The game tables, loaded from Resources/Table/.
/// </summary>
public class GameTableManager : MonoBehaviour
{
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

	public void LoadGameTable() { throw new System.NotImplementedException("SKELETON"); }
	public AchievementTable Find_ACV_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public AzitTable Find_AZT_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public BuffTable Find_BUF_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public CharTable Find_CHT_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public CharTable Find_Default7Grade_CHT_Table(int _CharIndex) { throw new System.NotImplementedException("SKELETON"); }
	public FarmTable Find_FAT_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public FarmTable Find_FAT_Table_by_MITIndex(int _MITIndex) { throw new System.NotImplementedException("SKELETON"); }
	public GuildBossTable Find_GBT_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public CharLevelTable Find_LVT_Table(int _Level) { throw new System.NotImplementedException("SKELETON"); }
	public MonsterGroupTable Find_MGT_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public MaterialItemTable Find_MIT_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public MaterialMixTable Find_MIX_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public RuneTable Find_NextEnchat_RNT_Table(int _RuneEffects, int _RuneGrade, int _Enchant) { throw new System.NotImplementedException("SKELETON"); }
	public SpecialWeaponTable Find_NextEnchat_SWT_Table(int _Category, int _Enchant) { throw new System.NotImplementedException("SKELETON"); }
	public MaterialMixTable Find_NextOrPreMIX_Table(ArmyType _ArmyType, int _SlotIndex, int _ArrayIndex) { throw new System.NotImplementedException("SKELETON"); }
	public MaterialMixTable Find_PartMaxMIX_Table(bool _isAlly, int _Group, ArmyType _ArmyType, int _SlotIndex) { throw new System.NotImplementedException("SKELETON"); }
	public PrivateAzitTable Find_PAZ_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public PetTable Find_PET_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public PetTable Find_PET_Table_Category(int _Category, int _Level) { throw new System.NotImplementedException("SKELETON"); }
	public PetLevelTable Find_PLT_Table(int _Level) { throw new System.NotImplementedException("SKELETON"); }
	public PrincessSkillTable Find_PST_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public PrincessSkillTable Find_PST_Table(int _SkillType, int _Level) { throw new System.NotImplementedException("SKELETON"); }
	public PassiveTable Find_PSV_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public RuneEnchantPercentTable Find_REP_Table(int _Grade, int _Enchant) { throw new System.NotImplementedException("SKELETON"); }
	public RuneTable Find_RNT_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public RuneTable Find_RNT_Table_EffectIndex(int _RuneEffects) { throw new System.NotImplementedException("SKELETON"); }
	public ServerBattleTable Find_SBT_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public SoundDataTable Find_SDT_Table(string _FileName) { throw new System.NotImplementedException("SKELETON"); }
	public Server5WinBattleTable Find_SFB_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public SkillTable Find_SKT_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public StageStateTable Find_SST_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public SummonStoneTable Find_SUT_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public SpecialWeaponTable Find_SWT_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public TalkTable Find_TKT_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public TestTowerTable Find_TST_Table(int _Floor) { throw new System.NotImplementedException("SKELETON"); }
	public WorldBossTable Find_WBT_Table(int _Level) { throw new System.NotImplementedException("SKELETON"); }
	public WeaponEnchantPercentTable Find_WEP_Table(int _Grade, int _Enchant) { throw new System.NotImplementedException("SKELETON"); }
	public WorldMapTable Find_WMT_Table(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public int Find_MIX_MaxDressArrayIndex() { throw new System.NotImplementedException("SKELETON"); }
	public int Find_MIX_MaxKimyongsaArrayIndex() { throw new System.NotImplementedException("SKELETON"); }
	public ObscuredLong Get_SLU_NeedPrice(int _CurLevel, int _TargetLevel) { throw new System.NotImplementedException("SKELETON"); }
	public void DotSplit(ref int[] _Values, string _Text) { throw new System.NotImplementedException("SKELETON"); }
	public void DotSplit2(ref ObscuredInt[] _Values, string _Text) { throw new System.NotImplementedException("SKELETON"); }
	public void LoadCharCardStateServerData(string _Data) { throw new System.NotImplementedException("SKELETON"); }
	public void LoadEliteDungeonEnterStateServerData(string _Data) { throw new System.NotImplementedException("SKELETON"); }
	public void LoadEliteDungeonResetStateServerData(string _Data) { throw new System.NotImplementedException("SKELETON"); }
}
