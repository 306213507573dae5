/// <summary>
/// A hero's battle values, worked out from its table row, grade, level, buffs, runes and enchant level.
/// </summary>
public class CharStateValue
{
	/// <summary>
	/// Full HP after every percentage bonus, set last by SetDefaultState.
	/// </summary>
	public double m_CurHP;
	public double m_DefaultHP;
	/// <summary>
	/// Set equal to m_CurHP when SetDefaultState ends.
	/// </summary>
	public double m_BuffDefaultHP;
	public float m_CurCriticalPercent;
	public float m_DefaultCriticalPercent;
	public float m_CurSkillAttackMultiple;
	public float m_CurSkillNeedMP;
	public float m_DefaultiSkillNeedMP;
	public int m_CuriSkillAttackCountUp;
	public float m_CurSuckPercent;
	public float m_fCurCriDamUp;

	/// <summary>
	/// Sum of HP percentages from options, group buffs, runes, the weapon and the passive, applied
	/// once at the end.
	/// </summary>
	float m_fAddHPPercent;

	/// <summary>
	/// Every field is reset or recomputed first, so a second call does not stack on the last one's
	/// bonuses; bonuses then add in order: fourth skill, options, group buffs, runes and weapon,
	/// passive, and HP last.
	/// </summary>
	public void SetDefaultState(CharInvenData _CharInvenData, bool _isAlly, int _Group = 0, bool _isSample = false)
	{
		CharTable pCHT = _CharInvenData.pCHT;
		int iLevel = Main.m_CharacterManager.GetLevel((int)_CharInvenData.m_CurExp);
		// Example: MaxHP 1000, level 3, grade 2, enchant level 1 gives 1000 × 1.10 × 1.25 × 1.1 =
		// 1512.5 base HP.
		int iGrade = _CharInvenData.m_CurGrade;

		// The table's HP grows 5% a level, 25% a star and 10% an enchant level.
		m_DefaultHP = (double)pCHT.MaxHP * (1.0 + (iLevel - 1) * 0.05) * (1.0 + (iGrade - 1) * 0.25) * (1.0 + _CharInvenData.m_EnchantLevel * 0.1);
		// One critical percent a grade on top of 5: grade 3 starts at 8.
		m_DefaultCriticalPercent = 5f + iGrade;
		m_DefaultiSkillNeedMP = pCHT.SkillMP;

		m_fAddHPPercent = 0f;
		m_CurCriticalPercent = m_DefaultCriticalPercent;
		m_CurSkillNeedMP = m_DefaultiSkillNeedMP;
		m_CurSkillAttackMultiple = 0f;
		m_CuriSkillAttackCountUp = 0;
		m_CurSuckPercent = 0f;
		// Critical damage multiplier; a CriticalDamageUp of 50 adds 0.5, making it 2.5.
		m_fCurCriDamUp = 2f;

		// Only the fourth skill slot sets the skill multiple; -1 means none, leaving it at 0 for
		// runes and the passive to raise.
		if (pCHT.m_SkillIndexs[3] != -1)
		{
			SkillTable pSKT = Main.m_GameTableManager.Find_SKT_Table(pCHT.m_SkillIndexs[3]);
			if (pSKT != null)
			{
				// Adds 0.05 a skill level: a table multiple of 1.5 at skill level 4 gives 1.7.
				m_CurSkillAttackMultiple = pSKT.m_AttackMultiple + _CharInvenData.m_SkillLevel * 0.05f;
			}
		}

		// Options of the hero
		for (int i = 0; i < 4; ++i)
		{
			// -1 marks an empty option slot.
			if (_CharInvenData.m_BuffIndex[i] == -1)
				continue;

			BuffTable pBUF = Main.m_GameTableManager.Find_BUF_Table(_CharInvenData.m_BuffIndex[i]);
			if (pBUF != null)
			{
				AddBuffEffect((BuffArrayType)pBUF.m_BuffIndex, _CharInvenData.m_BuffValue[i]);
			}
		}

		// Buffs of the group (artifacts), for the hero's army type
		if (pCHT.m_ArmyType <= (int)ArmyType.Healer)
		{
			// Adding the army type to the Knight member picks this hero's class member, so type 0
			// takes the Knight buff and each higher type a later member.
			AddBuffEffect(BuffArrayType.KnightCriticalPercentUp + pCHT.m_ArmyType, Main.m_BattleManager.GetBuffStateValue(BuffArrayType.KnightCriticalPercentUp + pCHT.m_ArmyType, _isAlly, _Group));
			AddBuffEffect(BuffArrayType.KnightSkillMpReduceValue + pCHT.m_ArmyType, Main.m_BattleManager.GetBuffStateValue(BuffArrayType.KnightSkillMpReduceValue + pCHT.m_ArmyType, _isAlly, _Group));
			AddBuffEffect(BuffArrayType.KnightAddHP + pCHT.m_ArmyType, Main.m_BattleManager.GetBuffStateValue(BuffArrayType.KnightAddHP + pCHT.m_ArmyType, _isAlly, _Group));
			if (pCHT.m_ArmyType == (int)ArmyType.Knight)
			{
				// Only knights take the group's lifesteal buff.
				AddBuffEffect(BuffArrayType.KnightSuckbloodPercent, Main.m_BattleManager.GetBuffStateValue(BuffArrayType.KnightSuckbloodPercent, _isAlly, _Group));
			}
		}

		// Runes and the special weapon
		for (int i = 0; i < TablePACKAGE.BT_CHAR_RUNE_SIZE; ++i)
		{
			// A slot whose index finds no rune row adds nothing.
			RuneTable pRNT = Main.m_GameTableManager.Find_RNT_Table(_CharInvenData.m_RuneIndexes[i]);
			if (pRNT != null)
			{
				AddRuneEffect((RuneBuffArrayType)pRNT.RuneEffects, pRNT.RuneEffectsValue);
			}
		}
		SpecialWeaponTable pSWT = Main.m_GameTableManager.Find_SWT_Table(_CharInvenData.m_SpecialWeaponIndex);
		if (pSWT != null)
		{
			// The weapon's effect is read with the rune effect kinds.
			AddRuneEffect((RuneBuffArrayType)pSWT.m_WeaponEffect, pSWT.m_WeaponEffectValue);
		}

		// Passive
		PassiveTable pPSV = Main.m_GameTableManager.Find_PSV_Table(pCHT.m_PassiveIndex);
		if (pPSV != null)
		{
			for (int i = 0; i < 2; ++i)
			{
				float fValue = pPSV.m_iPSVValue[i];
				// Two passive entries; a type with no case here changes nothing.
				switch ((PassiveArrayType)pPSV.m_iPSVType[i])
				{
					case PassiveArrayType.ReduceSkillMP: m_CurSkillNeedMP -= fValue; break;
					case PassiveArrayType.IncreaseSkillMP: m_CurSkillNeedMP += fValue; break;
					case PassiveArrayType.AddHP: m_fAddHPPercent += fValue; break;
					case PassiveArrayType.SkillAttackMultiple: m_CurSkillAttackMultiple += fValue; break;
					case PassiveArrayType.CriticalPercentUp: m_CurCriticalPercent += fValue; break;
					case PassiveArrayType.CriticalDamageUp: m_fCurCriDamUp += fValue / 100f; break;
				}
			}
		}

		// Percentages add before applying: 20 and 10 give 30, so 1512.5 base HP becomes 1966.25.
		m_CurHP = m_DefaultHP * (1.0 + m_fAddHPPercent / 100.0);
		m_BuffDefaultHP = m_CurHP;
	}

	/// <summary>
	/// The class variants of a buff act alike here, since the caller already picked the hero's
	/// class; unlisted kinds are ignored.
	/// </summary>
	void AddBuffEffect(BuffArrayType _BuffType, float _Value)
	{
		switch (_BuffType)
		{
			case BuffArrayType.KnightCriticalPercentUp:
			case BuffArrayType.ArcherCriticalPercentUp:
			case BuffArrayType.MagicianCriticalPercentUp:
			case BuffArrayType.HealerCriticalPercentUp:
				m_CurCriticalPercent += _Value;
				break;
			case BuffArrayType.KnightSkillMpReduceValue:
			case BuffArrayType.ArcherSkillMpReduceValue:
			case BuffArrayType.MagicianSkillMpReduceValue:
			case BuffArrayType.HealerSkillMpReduceValue:
				m_CurSkillNeedMP -= _Value;
				break;
			case BuffArrayType.KnightAddHP:
			case BuffArrayType.ArcherAddHP:
			case BuffArrayType.MagicianAddHP:
			case BuffArrayType.HealerAddHP:
				m_fAddHPPercent += _Value;
				break;
			case BuffArrayType.KnightSuckbloodPercent:
				m_CurSuckPercent += _Value;
				break;
		}
	}

	void AddRuneEffect(RuneBuffArrayType _RuneType, float _Value)
	{
		switch (_RuneType)
		{
			case RuneBuffArrayType.CriticalPercentUp: m_CurCriticalPercent += _Value; break;
			case RuneBuffArrayType.AddHP: m_fAddHPPercent += _Value; break;
			// Values are whole percents: 50 adds 0.5 to the multiplier.
			case RuneBuffArrayType.CriticalDamageUp: m_fCurCriDamUp += _Value / 100f; break;
			case RuneBuffArrayType.SuckbloodPercent: m_CurSuckPercent += _Value; break;
			case RuneBuffArrayType.SkillAttackMultiple: m_CurSkillAttackMultiple += _Value; break;
			// The count is cut to a whole number: 1.7 adds 1.
			case RuneBuffArrayType.SkillAttackCountUp: m_CuriSkillAttackCountUp += (int)_Value; break;
			case RuneBuffArrayType.MpReduceValue: m_CurSkillNeedMP -= _Value; break;
		}
	}
}
