/// <summary>
/// A hero's battle values, worked out from its table row, grade, level, buffs, runes and enchant level.
/// </summary>
public class CharStateValue
{
	public double m_CurHP;
	public double m_DefaultHP;
	public double m_BuffDefaultHP;
	public float m_CurCriticalPercent;
	public float m_DefaultCriticalPercent;
	public float m_CurSkillAttackMultiple;
	public float m_CurSkillNeedMP;
	public float m_DefaultiSkillNeedMP;
	public int m_CuriSkillAttackCountUp;
	public float m_CurSuckPercent;
	public float m_fCurCriDamUp;

	public void SetDefaultState(CharInvenData _CharInvenData, bool _isAlly, int _Group = 0, bool _isSample = false) { throw new System.NotImplementedException("SKELETON"); }
}
