/*
 * Runs one battle unit. InitSimple fills its side, group, army type, stats and attack point from
 * inventory data and spawns its model. In the Battle state, Update does one of two things. If an
 * attack is under way, it moves that attack along a one-second clock, firing AttackEvent at half
 * time and AttackEndEvent at the end. Otherwise it walks toward the nearest living enemy fighter
 * by x distance and calls StartAttack once in range. StartAttack may spend the group's MP on the
 * skill and builds the AttackData that AttackEvent hands to the arrow manager. The unit hit takes
 * it in AddDamage, and UpdateHPBarHeight turns HP at or below zero into death.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One fighting unit: a hero, a monster, a boss, the princess or a pet.
/// </summary>
public class Heron : MonoBehaviour
{
	const float MOVE_SPEED = 300f;
	const float ATTACK_TIME = 1f;		// an attack takes a second; its arrow leaves half way
	/// <summary>
	/// Read at (int)m_ArmyType. A unit attacks once the nearest enemy is this far or nearer on x,
	/// so 0 means only an enemy at the same x.
	/// </summary>
	static readonly float[] ATTACK_RANGE = { 150f, 500f, 450f, 400f, 0f, 150f, 150f }; // by ArmyType

	public CharInvenData m_pCharInvenData;
	public CharStateValue m_CharStateValue = new CharStateValue();
	public ArmyType m_ArmyType;
	public int m_iGroup;
	public bool m_isAlly;
	public bool m_isSample;
	public bool m_isBoss;
	public HeronState m_State = HeronState.None;
	public bool m_isAutoSkill = true;		// uses its skill as soon as the group's MP allows
	public bool m_isSkillReserve;			// the skill button was pressed
	public EffectPack m_PrincessEffectPack;

	GameObject m_Model;
	AttackData m_AttackData;
	float m_fAttackPoint;
	/// <summary>
	/// Below zero means no attack is under way; otherwise it counts the seconds since StartAttack.
	/// </summary>
	float m_fAttackTime = -1f;
	bool m_isAttackEvent;

	public void InitSimple(CharInvenData _CharInvenData, bool _isAlly, int _Group, bool _isBoss)
	{
		m_pCharInvenData = _CharInvenData;
		m_isAlly = _isAlly;
		m_iGroup = _Group;
		m_isBoss = _isBoss;
		// A unit with pet data is a pet, whatever its character table says.
		m_ArmyType = _CharInvenData.m_pPET != null ? ArmyType.Pet : (ArmyType)_CharInvenData.pCHT.m_ArmyType;
		m_CharStateValue.SetDefaultState(_CharInvenData, _isAlly, _Group);
		// Worked out once here; StartAttack only multiplies it.
		m_fAttackPoint = Main.m_CharacterManager.GetAttackPoint(_CharInvenData, false);
		m_fAttackTime = -1f;

		if (m_isSample)
			return;

		if (m_Model != null)
			Destroy(m_Model);
		m_Model = (GameObject)Instantiate(Resources.Load(_CharInvenData.pCHT.m_ModelName));
		m_Model.transform.parent = transform;
		m_Model.transform.localPosition = Vector3.zero;
		m_Model.GetComponentInChildren<HeronAniEventTrigger>().SetParentHeron(this);
	}

	public bool isDie()
	{
		return m_State == HeronState.Die;
	}

	// The princess and the pets do not fight, nor are they fought.
	public bool isFighter()
	{
		return m_ArmyType != ArmyType.Princess && m_ArmyType != ArmyType.Pet;
	}

	public void AddHP(ObscuredInt _HP)
	{
		if (isDie())
			return;

		// Capped at the buffed max: 80 of 100 healed by 50 gives 100.
		m_CharStateValue.m_CurHP = System.Math.Min(m_CharStateValue.m_CurHP + _HP, m_CharStateValue.m_BuffDefaultHP);
		UpdateHPBarHeight();
	}

	// Called on the unit hit; an attack from its own side heals it.
	public void AddDamage(AttackData _AttackData, Heron _Target, int _AttackCnt)
	{
		if (isDie())
			return;

		// Truncates toward zero, so 123.9 deals 123.
		int iValue = (int)(double)_AttackData.m_fAttackStr;
		// Runs before the side check, so heals show their number too.
		if (Main.m_OptionWindow.GetOptionOnOffState(OptionTypeIndex.ShowNormalDamage) || _AttackData.m_isCritical)
		{
			Main.m_DamageNumManager.CreateDamageNum(_AttackData, iValue, this);
		}

		if (_AttackData.m_MasterHeron.m_isAlly == m_isAlly)
		{
			AddHP(iValue);
			return;
		}

		if (_AttackData.m_MasterHeron.m_isAlly)
		{
			// Credits at most the HP left: a unit with 50 HP hit for 120 counts 50.
			Main.m_BattleManager.AddAttackValue(System.Math.Min(iValue, m_CharStateValue.m_CurHP));
		}

		// May go below zero; UpdateHPBarHeight sets it back to 0.
		m_CharStateValue.m_CurHP -= iValue;
		UpdateHPBarHeight();
	}

	// Shows the HP (after damage, or after another player's hits on a shared boss); no HP left is death.
	public void UpdateHPBarHeight()
	{
		// The isDie check makes death, and the OnEnemyDie report, happen once.
		if (m_CharStateValue.m_CurHP <= 0 && !isDie())
		{
			m_CharStateValue.m_CurHP = 0;
			m_State = HeronState.Die;
			if (!m_isAlly)
			{
				Main.m_BattleManager.OnEnemyDie(this);
			}
		}

		if (m_isBoss)
		{
			Main.m_StageWindowManager.UpdateStageBossHP(this, true);
		}
	}

	// The arrow leaves (the attack animation's event).
	public void AttackEvent()
	{
		m_isAttackEvent = true;
		// The flag is set first, so a dead target costs the arrow without a retry, and the timer
		// still runs out.
		if (m_AttackData.m_TargetHeron.isDie())
			return;

		Main.m_ArrowManager.CreateArrow(m_AttackData);
	}

	// The attack animation is over.
	public void AttackEndEvent()
	{
		m_fAttackTime = -1f;
	}

	void Update()
	{
		if (m_State != HeronState.Battle || !isFighter())
			return;

		// Nothing animates here: the attack's events follow time.
		if (m_fAttackTime >= 0f)
		{
			// A frame taking the clock from 0.4 to 1.1 fires the arrow and ends the attack
			// together. Until the end the unit stays still on its target.
			m_fAttackTime += Time.deltaTime;
			if (!m_isAttackEvent && m_fAttackTime >= ATTACK_TIME / 2f)
				AttackEvent();
			if (m_fAttackTime >= ATTACK_TIME)
				AttackEndEvent();
			return;
		}

		Heron pNear = null;
		float fNearDist = float.MaxValue;
		for (int i = 0; i < Main.m_BattleManager.m_UnitList.Count; ++i)
		{
			Heron pUnit = Main.m_BattleManager.m_UnitList[i];
			float fDist = Mathf.Abs(pUnit.transform.localPosition.x - transform.localPosition.x);
			if (isTargetEnemy(pUnit) && fDist < fNearDist)
			{
				pNear = pUnit;
				fNearDist = fDist;
			}
		}

		if (pNear == null)
		{
			// Nobody left ahead: the heroes walk on.
			if (m_isAlly)
				Move(1f);
			return;
		}

		// With range 500, an enemy 520 away is walked to and one 500 away is attacked.
		if (fNearDist > ATTACK_RANGE[(int)m_ArmyType])
		{
			Move(pNear.transform.localPosition.x > transform.localPosition.x ? 1f : -1f);
			return;
		}

		StartAttack(pNear);
	}

	bool isTargetEnemy(Heron _Unit)
	{
		return _Unit.m_isAlly != m_isAlly && !_Unit.isDie() && _Unit.isFighter();
	}

	void Move(float _Dir)
	{
		Vector3 vPos = transform.localPosition;
		vPos.x += _Dir * MOVE_SPEED * Time.deltaTime;
		transform.localPosition = vPos;
	}

	void StartAttack(Heron _Near)
	{
		CharTable pCHT = m_pCharInvenData.pCHT;
		SkillTable pSKT = Main.m_GameTableManager.Find_SKT_Table(pCHT.m_SkillIndexs[0]);
		float fMultiple = pSKT.m_AttackMultiple;
		bool isSkill = false;

		// The MP comes from the unit's own side and group; a pressed skill button is cleared once
		// the skill goes.
		if (pCHT.m_SkillIndexs[3] != -1 && (m_isAutoSkill || m_isSkillReserve)
			&& Main.m_BattleManager.m_BattleMPManager.isMpEnough(m_isAlly, m_iGroup, m_CharStateValue.m_CurSkillNeedMP))
		{
			Main.m_BattleManager.m_BattleMPManager.AddMP(m_isAlly, m_iGroup, -m_CharStateValue.m_CurSkillNeedMP);
			m_isSkillReserve = false;
			pSKT = Main.m_GameTableManager.Find_SKT_Table(pCHT.m_SkillIndexs[3]);
			fMultiple = m_CharStateValue.m_CurSkillAttackMultiple;
			isSkill = true;
		}

		m_AttackData = new AttackData();
		m_AttackData.m_AttackType = isSkill ? AttackType.Skill : AttackType.Normal;
		m_AttackData.m_isSkill = isSkill;
		m_AttackData.m_pSKT = pSKT;
		m_AttackData.m_MasterHeron = this;
		m_AttackData.m_TargetHeron = FindTarget(pSKT.m_SearchTargetType, _Near);
		m_AttackData.m_fCriPercent = m_CharStateValue.m_CurCriticalPercent;
		// Attack point 200 at multiple 1.5 gives 300.
		m_AttackData.m_fDefalutAttackStr = (double)m_fAttackPoint * fMultiple;
		m_AttackData.m_fAttackStr = m_AttackData.m_fDefalutAttackStr;

		m_fAttackTime = 0f;
		m_isAttackEvent = false;
	}

	Heron FindTarget(SearchTargetType _SearchTargetType, Heron _Near)
	{
		Heron pTarget = _Near;
		for (int i = 0; i < Main.m_BattleManager.m_UnitList.Count; ++i)
		{
			Heron pUnit = Main.m_BattleManager.m_UnitList[i];
			switch (_SearchTargetType)
			{
				case SearchTargetType.WeekEnemy:
					// Picks the lowest current HP; the strict comparison keeps the earlier unit on
					// a tie.
					if (isTargetEnemy(pUnit) && pUnit.m_CharStateValue.m_CurHP < pTarget.m_CharStateValue.m_CurHP)
						pTarget = pUnit;
					break;
				case SearchTargetType.StrongEnemy:
					if (isTargetEnemy(pUnit) && pUnit.m_CharStateValue.m_CurHP > pTarget.m_CharStateValue.m_CurHP)
						pTarget = pUnit;
					break;
				case SearchTargetType.WeekAlly:
					// The first living allied fighter replaces the enemy starting target; after
					// that, only a lower HP rate replaces the pick.
					if (pUnit.m_isAlly == m_isAlly && !pUnit.isDie() && pUnit.isFighter()
						&& (pTarget.m_isAlly != m_isAlly || GetHPRate(pUnit) < GetHPRate(pTarget)))
						pTarget = pUnit;
					break;
			}
		}
		return pTarget;
	}

	static double GetHPRate(Heron _Unit)
	{
		return _Unit.m_CharStateValue.m_CurHP / _Unit.m_CharStateValue.m_BuffDefaultHP;
	}
}
