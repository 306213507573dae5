/*
 * Plain data holders, one class per kind of game table row, with public fields and no methods of
 * their own; other code fills and reads them. Most text fields are four-slot string arrays, and
 * many counts and stats use the anti-cheat Obscured types, which keep the value encoded in memory
 * and convert implicitly to and from the matching plain numeric type. Most array and list fields
 * are allocated at construction, so the container exists from the start, but string slots and
 * list-array slots hold null until assigned. Several classes mix fixed table values with runtime
 * state such as owned counts, owners and flags.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

////////////////////////////////////// 일반 테이블 Form
public class StageStateTable
{
	public int m_Floor;
	/// <summary>
	/// Fixed at four slots, all 0 at first; storing more drop indices needs a new array, and
	/// reading past index 3 throws.
	/// </summary>
	public int[] m_DropItemIndex = new int[4];
	public int m_SecurityCode;
	public int m_iMonsterLevel;
	public int m_WMTCategory;
	public int m_hurdleType;
	public int m_UseMapIndex; 
	public int m_MapSubIndex;
	public int m_iMGT_Index; //몬스터그룹 인덱스.
	public int m_DropSummonStoneGrade;
	public int m_NeedTicketCnt;
	public int m_SpecialBossIndex;
	/// <summary>
	/// Only the outer array exists at construction; each of the four List slots is null, so code
	/// adding lines must create the list for that slot first.
	/// </summary>
	public List< string >[] StageIntroTalk = new List<string>[4];
	public List< string >[] StageEndTalk = new List<string>[4];
	public List< string >[] TutorialTalk = new List<string>[4];

	public string m_StageName;
}

public class WorldMapTable
{
	public int m_Index;
	/// <summary>
	/// Four name slots, each null until set, so callers reading a slot that was never filled get
	/// null rather than an empty string.
	/// </summary>
	public string[] m_Name = new string[4];
	public int m_EnterMinLevel;
	public int m_NeedTicketCnt;
	public int m_Diff;
	public int m_UseMGTIndex;
	public int m_UseMapIndex;
	public int m_DropCardIndex;
	public int m_EnterMaxLevel;

	//골드던전용, 리소스는 마법별,곡괭이별
	public int m_TodayEliteDungeonEnterCnt;
	/// <summary>
	/// Both elite dungeon counters start at 0 and are plain ints, unlike the Obscured counters
	/// elsewhere in this file.
	/// </summary>
	public int m_TodayEliteDungeonResetCnt;
};

public class RaidBossTable
{
	public int m_Index;
	public string[] m_BossName = new string[4];
	public int m_BossLevel;
	public int m_MapIndex;
	public int m_BossCHTIndex;
	public string m_BossImageFileName;
	public int m_isClear;
	public int m_NeedCouponCnt;
	public int m_RewardGold;
	public int m_BossGrade;
};

public class StoryQuestTable
{
	public int m_Index;
	public int m_NeedClearStageIndex; 
	public string[] m_Title = new string[4];
	public string[] m_SimpleStory = new string[4];
	public string m_Rewards;
};

public class FarmTable
{
	public int m_Index;
	public int PlantNeedMin;
	public string[] StepImages = new string[4];
	public string[] PlantName = new string[4];
	public int seedGrade;
	public int MITIndex;
};

public class TalkTable
{
	public int m_Index;
	public string ImageFileName;
	public string[] CharName = new string[4];
};

public class DayRewardTable
{
	public int m_Index;
	public int RewardType;
	public int RewardCnt;

}
public class LevelBonusTable
{
	public int m_Index;
	public int m_Level;

	public int RewardType;
	public int RewardCnt;

	/// <summary>
	/// Both flags start false, so a freshly created bonus row reads as neither claimed nor
	/// claimable until something sets them.
	/// </summary>
	public bool m_AlreadyGet;
	public bool m_isGetAble;
}

public class AzitTable
{
	public int m_Index;
	public int m_AzitMonsterLevel;
	public int m_MITDropBonus;
	public int m_GoldDropBonus;
	public int m_ExpBonus;
	public string[] m_Name = new string[4];
	public int m_MaxHP;
	public int m_RewardRubyCnt;
	public int m_OwnerClanIndex;
	public string m_OwnerClanName;
	public int m_RegClanCnt;
	public string m_OldOwnerClanName;
}
public class PrivateAzitTable
{
	public int m_Index;
	public int m_AzitMonsterLevel;
	/// <summary>
	/// Held as long here, while AzitTable and ServerBattleTable keep m_MaxHP as int, so copying
	/// between them can overflow an int above 2,147,483,647.
	/// </summary>
	public long m_MaxHP;
	public int m_RewardRuby;
	public int m_RewardWeaponPoint;
	public int m_ImageIndex;

	public int m_OwnerUserIndex;
	public string m_OwnerUserName;
	public int m_RegUserCnt;
	public string m_OldOwnerUserName;

	public string[] m_Name = new string[4];
}

public class ServerBattleTable
{
	public int 		m_Index;
	public int 		m_AzitMonsterLevel;
	public string 	m_ImageFileName;

	public int 		m_MaxHP;
	public int 		m_RewardRubyCnt;
	public int 		m_OwnerClanIndex;
	public string 	m_OwnerClanName;
	public int 		m_RegClanCnt;
	public string 	m_OldOwnerClanName;

	public int 		m_RewardServerRubyCnt;
	public string[] m_Name = new string[4];
	/// <summary>
	/// Starts at -1 rather than 0, so a row with no assigned owner server can be told apart from
	/// one owned by server index 0.
	/// </summary>
	public int 		m_OwnerServerIndex= -1; //점령서버인덱스. 
}

public class Server5WinBattleTable
{
	public int 		m_Index;
	public int 		m_MaxHP;

	public int 		m_OwnerUserIndex;
	public string 	m_OwnerUserName;
	public int 		m_RegUserCnt;
	public string 	m_OldOwnerUserName;

	/// <summary>
	/// Same -1 starting value as ServerBattleTable, keeping 0 free as a real server index.
	/// </summary>
	public int 		m_OwnerServerIndex= -1; //점령서버인덱스. 
}

//////////////// 아이템 테이블 
public class WeaponTable
{
	public int weapon_id;
	public string weapon_name;
	public int wear_unit_id;
	public int weapon_lv;
	public int weapon_multipleAdd;
	public int sell_price;
	public int weapon_type;
	public string weapon_file_name;

	public int temp;


}

public class SpecialWeaponTable
{
	public int m_iIndex;
	public string[] m_Name = new string[4];
	public int m_DropGrade; //드래그
	public int m_iCategory; //종족. 이게결국 건물의 종류가 됨.
	public int m_iEnchant;
	public int m_isUse;
	public int m_ArmyType;
	public int m_WeaponEffect;
	public float m_WeaponEffectValue; 
	public string m_Effect_Exp;
	public string m_ImgFileName;
	public string m_IconFileName;
	/// <summary>
	/// The owned count is stored encoded; reads and writes go through implicit conversion, so ++ or
	/// += works but the stored bits are not the plain number.
	/// </summary>
	public ObscuredInt m_CurCnt; //보유수
}

public class AchievementTable
{
	public int index;
	public string[] AchievementTitle = new string[4];
	public int NeedCnts;
	public int RewardGoldCnts;
	public ObscuredInt m_CurCnt; //보유수
	public int m_CurGetRewardCnt; //업적 달성보상횟수.
}


public class MaterialItemTable
{
	public int m_iIndex;
	public int m_Grade;
	public int m_ItemType; //ITEMTYPE_NONE~
	public string[] m_ItemName = new string[4];
	public string[] m_Explain = new string[4];
	public string m_ItemImageFileName;
	public ObscuredInt m_CurCnt; //보유수
	public int m_RefineCurCnt;
	public double m_BuffStarTime;
	public long m_SortPoint;
	public string m_FaceSpriteName;
	public int RuneGrade;
};

public class MaterialMixTable_BuffInfo
{
	public int m_BuffIndex;
	public float m_EffectValue;
};


public class MaterialMixTable
{
	public int m_iIndex;
	public int m_iResultType;	// 제작하는 방식이 무기냐 방어구냐 에 대한 15100~15200
	public int m_iResultTypeArryIndex; //결과값을 어디에 저장하는지에 대한것 예: 힘무기면 15100엔 iPowerWeaponCraftIndex가 와야지 무기를 받을수 있음.
	/// <summary>
	/// Unlike most arrays here, this and m_NeedItemsCnt have no initializer and stay null until
	/// assigned; nothing in this class keeps their lengths equal.
	/// </summary>
	public int[] m_NeedItemsIndex;	// 필요한재료들
	public int[] m_NeedItemsCnt; // 필요한 개수.
	public long m_NeedGold;		// 비용
	public int m_iSortValue;
	public int m_Armor_Pos;			// 제작 무기나 방어구의 부위.
	public int[] m_PrincessSkillList = new int[4];
	/// <summary>
	/// Starts as an empty list, so iterating it before loading is safe and simply does nothing.
	/// </summary>
	public List< MaterialMixTable_BuffInfo > m_BuffInfo = new List< MaterialMixTable_BuffInfo >();
	public string[] m_ItemName = new string[4];
	public string[] m_ItemExplain = new string[4];
	public int m_ArrayIndex; //이 아이템이 제작목록 리스트 배열(powerweapon, guildorderweapon등.. 이런 배열)에서 몇번째 값인지를 의미. 
	public int m_Grade; //드래그
	/// <summary>
	/// Five slots, unlike the four-slot text arrays in the same class; all start false.
	/// </summary>
	public bool[] m_isHave = new bool[5];
	public string m_ItemImageFileName;
}

public class BuffTable
{
	public int m_BuffIndex;
	public int m_isUse;
	public int m_ArmyType;
	public int m_RangeMin;
	public int m_RangeMax;
	public string m_MiniShow;
	public string m_ExplainForDev;

	public string[] m_OptionDisplayText = new string[4];
	public string[] m_BuffDisplayText = new string[4];
};

///////////////////////////////// 유니트 테이블
public class CharTable
{
	public ObscuredInt m_Index;
	public int m_PassiveIndex; //패시브인덱스
	public string[] m_CharName = new string[4];
	public string[] m_Exp = new string[4];//대사
	public int m_Elements; //속성(빛암물불바람전기) : 1~5
	public int m_FamilyIndex; //가족인덱스(야수,악마,등등)
	public int MaxNorATK;
	public int MaxHP;
	public int SkillMP;
	public int MaxMP;
	public int m_OpenGrade;
	public int m_DefaultGradeUpCHTIndex;
	public string m_FaceSpriteName;
	public int m_HPBarHeight;
	public int[] m_SkillIndexs = new int[4];
	public ObscuredInt	m_DefaultGrade;
	public int m_CardDropPercent;
	public int m_isMonster;
	public string m_ModelName;
	public int m_ArmyType;
	public int m_Sex;
	public bool m_isNew;
	public int m_InAlbum; 

	public int m_CharCardCnt;
}

public class SkillTable
{
	public int m_Index;
	public int m_iSkillType;
	public int m_DefaultAttackMultiple;
	public int m_SkillTargetArmyType;
	/// <summary>
	/// Color32 is a struct, so both gradient colours start as all-zero channels, fully transparent,
	/// until set.
	/// </summary>
	public UnityEngine.Color32 m_SkillTextGradientTopColor;
	public UnityEngine.Color32 m_SkillTextGradientBottomColor;
	/// <summary>
	/// Enum fields start at whichever member has the value 0 until the table sets them.
	/// </summary>
	public SearchTargetType m_SearchTargetType;
	public float m_NeedMP;
	public ArrowArrivePosType m_ArrivePosType;
	public int m_ArrowSpeed;

	public int m_isCurved;
	public string[] m_SkillName = new string[4];

	/// <summary>
	/// Attack multiple, count and interval are encoded in memory; the other numeric skill fields
	/// stay plain.
	/// </summary>
	public ObscuredFloat m_AttackMultiple;
	public ObscuredInt	m_AttackCnt;
	public ObscuredFloat m_fAttackInterval;
	public int m_isArriveFollowTarget;
	public int m_isMultiTarget;
	public int m_MultiTargetType;
	public int m_MultiTargetRange;
	public string m_FireEffectName;
	public string m_ArrowEffectName;
	public string m_HitEffectName;
	public string[] m_Exp = new string[4];
	public string m_SkillIconName;
	public int m_HitBackForce; 
}

////////////테이블 
//오브젝트
public class ObjTable
{
	public int m_SortType; 	//정렬타입
	public string m_ObjTypeName; //이름
	public int m_SubIndex;		//타입
	public int m_MapIndex;		//맵인덱스 (0~1), 0 : 필드, 1 : 전투맵
	public string m_FileName;
	public int m_AniFrameRate;
	public int m_Depth;	
	public int m_Loop;	
	public int m_Reverse;	
}

//보스
public class BossTable
{
	public int Bossindex;
	public int showfloor;
	public int isBoss;
	public string name;
	public int challengeLevel;
	public int challengeIndex;
	public string strJobText;
	/// <summary>
	/// Starts at Vector3.zero until assigned.
	/// </summary>
	public Vector3 FirePos;
	public string WeaponType;
	public float AttackAniSpeed;
	public float WalkAniSpeed;
	public int AniType;
	public string StackImageName;
	public float WalkingTime;
	public float AttackRange;
	public float AttackTime;
	public string AttckSound;
	public int isMyUnitAble;
	public string SeletctTalk;
	public string ExportTalk;

	//소환비용.
	public int m_CallPrice;
	public bool m_isCall;//소환여부.
}

//상점
public class ShopTable
{
	public int index;
	public string[] itemname = new string[4];
	public int Category;
	public int needpricetype;
	/// <summary>
	/// A float price here, while GuildShopTable.needprice is an int, so moving a price from this
	/// class to the guild shop truncates any fraction.
	/// </summary>
	public float needprice;
	public int gettype;
	public int getvalue;
	public string googlecode;
	public string onestorecode;

	public string ShopImageName;
	public int m_UnlockStageIndex;
}


public class GuildShopTable
{
	public int index;
	public string[] itemname = new string[4];
	public int Category;
	public int needpricetype;
	public int needprice;
	public int gettype;
	public int getvalue;
	public string googlecode;
	public string ShopImageName;
	public int m_UnlockStageIndex;
}

// 캐릭 말풍선에 관한 구조.
public class CharTalk
{
	public int m_CharTypeIndex;
	public string m_Message;
}
public class CharTalkTable
{
	public int m_UseCnt;
	/// <summary>
	/// The talk list starts empty; m_UseCnt is a separate counter and is not derived from the
	/// list's Count.
	/// </summary>
	public List< CharTalk > Talk = new List< CharTalk >();
}

public class SoundDataTable
{
	public int m_iIndex;
	public string m_SoundFileName;
	public int m_isBGM;
	public float m_fDefaultVolume;
}

public class TutorialTable
{
	public int m_iFloor;
	public List< string > TutorialScript = new List<string>();
}

public class SummonStoneTable
{
	public int m_iIndex;
	public string[] m_Name = new string[4];
	public string[] m_Exp = new string[4];
	public int m_SummonTimeSecond;
	public ObscuredInt m_CurCnt; //보유수
}

public class MGTLine
{
	public bool m_isEndLine;
	/// <summary>
	/// Starts empty; the monster indices for one line are appended here.
	/// </summary>
	public List< int > m_MonsterIndexes = new List< int >();
};

public class MonsterGroupTable
{
	public int m_iIndex;
	public string m_Name;
	/// <summary>
	/// Neither this count nor m_MonsterCnt is computed from m_MonsterLines; nothing in this class
	/// keeps them in step, so code filling the lines must set both itself.
	/// </summary>
	public int m_ActiveLineCnt; //사용해야할 몬스터 라인 수.  Line0 Line1 Line2... 
	public int m_MonsterCnt; //사용해야할 몬스터 총수 Line0의 몬스터수 Line1의 몬스터 수...
	public List< MGTLine > m_MonsterLines = new List< MGTLine >();
}

public class CharLevelTable
{
	/// <summary>
	/// Every level field is encoded in memory, so each read goes through implicit conversion to
	/// int.
	/// </summary>
	public ObscuredInt m_iLevel; 
	public ObscuredInt m_iNextLevelNeedExp;
	public ObscuredInt m_iMinExp; //현재 레벨내에서 최하간격.
	public ObscuredInt m_iRecommandPlayTime;
	public ObscuredInt m_iOneBattleGetExp;
	public ObscuredInt m_iDropLoop;
	public ObscuredInt m_iOneBattleGetGold;
}

public class PrincessSkillTable
{
	public int m_iIndex;
	public int m_SkillType;
	public int m_Level;
	public long m_UpgradePrice;
	/// <summary>
	/// Value, duration and cool time are encoded; the upgrade price is a plain long.
	/// </summary>
	public ObscuredFloat m_SkillValue;
	public ObscuredFloat m_SkillTime;
	public ObscuredFloat m_CoolTime;
	public string m_SkillIconFileName;
	public string[] m_Name = new string[4];
	public string[] m_Explain = new string[4];
}

public class RuneTable
{
	public int m_iIndex;
	public string[] m_Name = new string[4];
	public string[] m_Explain = new string[4];
	public int RuneGrade; //드래그
	public int isUse;
	public int iEnchant; //인첸트단계.
	public int OtherCharOverlap; //다른캐릭터에 중복적용되냐
	public int RuneEffects; //효과종류
	public ObscuredFloat RuneEffectsValue; //효과값
	public string m_ItemImageFileName;
	public ObscuredInt m_CurCnt; //보유수
	/// <summary>
	/// Both m_CurCnt and m_NewCnt are encoded counts starting at 0.
	/// </summary>
	public ObscuredInt m_NewCnt; //보유수
}

public class SkillLevelUpTable
{
	public int m_iLevel;
	/// <summary>
	/// Level-up price is an encoded long, so prices above the int range are kept.
	/// </summary>
	public ObscuredLong m_LevelUpPrice;
};

public class PetTable
{
	public int m_iIndex;
	public string[] m_Name = new string[4];
	public int m_Category;
	/// <summary>
	/// Passive types and values have three slots each, fewer than the four text slots used by
	/// m_Name and m_BuffString.
	/// </summary>
	public int[] m_PassiveType = new int[3];
	public float[] m_PassiveValue = new float[3];

	public int m_Level;
	public ObscuredInt m_NeedLevel;
	public ObscuredInt m_NeedRuby;
	public int m_iCHT_Index;
	public string m_PetSpriteFileName;
	public string m_PetModelName;
	/// <summary>
	/// Six int slots, all 0 at first.
	/// </summary>
	public int[] TempValue = new int[6];
	public int m_iUse;

	public int m_isUnlock;
	public string[] m_BuffString = new string[4];
}

public class PetLevelTable
{
	public ObscuredInt m_iLevel; 
	public ObscuredInt m_iNextLevelNeedExp;
	public ObscuredInt m_iMinExp; //현재 레벨내에서 최하간격.
	/// <summary>
	/// Every field here is encoded in memory, the MP-per-second value included.
	/// </summary>
	public ObscuredFloat m_fAddSecMP;	// 이펫을 착용했을때의 초당MP회복양.
};

/// <summary>
/// Same six encoded fields as WeaponEnchantPercentTable, but a separate type, so one cannot be
/// passed where the other is expected.
/// </summary>
public class RuneEnchantPercentTable
{
	public ObscuredInt m_iIndex;
	public ObscuredInt m_iGrade;
	public ObscuredInt m_iEnchant; //인첸트단계.
	public ObscuredInt m_iSuccesspercent;
	public ObscuredInt m_iNeedJewelCnt;
	public ObscuredInt m_iNeedEnchantStone;
};

/// <summary>
/// Mirrors RuneEnchantPercentTable field for field; a change to one layout is not carried over to
/// the other.
/// </summary>
public class WeaponEnchantPercentTable
{
	public ObscuredInt m_iIndex;
	public ObscuredInt m_iGrade;
	public ObscuredInt m_iEnchant; //인첸트단계.
	public ObscuredInt m_iSuccesspercent;
	public ObscuredInt m_iNeedJewelCnt;
	public ObscuredInt m_iNeedEnchantStone;
};
