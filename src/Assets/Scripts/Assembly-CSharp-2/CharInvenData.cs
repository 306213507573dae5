using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A hero the player owns (or an enemy's hero in a battle).
/// </summary>
public class CharInvenData
{
	public int m_UniqueIndex;
	public ObscuredInt m_CharIndex;
	public CharTable pCHT;

	public ObscuredInt m_CurExp;
	public ObscuredInt m_CurGrade;
	public int m_EnchantLevel;
	public int m_SkillLevel;
	public int m_PassiveIndex = -1;
	public int m_SpecialWeaponIndex = -1;
	public int m_isLock;

	public ObscuredInt[] m_BuffIndex = new ObscuredInt[] { -1, -1, -1, -1 };
	public ObscuredInt[] m_BuffValue = new ObscuredInt[4];
	public ObscuredInt[] m_RuneIndexes = new ObscuredInt[] { -1, -1, -1, -1, -1 };

	public PetTable m_pPET;

	public float m_CurBP;
	public float m_Percent;
	public long m_SortPoint;

	// The active skill's attack multiple (SkillTable of m_SkillIndexs[3]), +0.05 a skill level; 0 without an active skill.
	public float m_SkillMultiple
	{
		get
		{
			SkillTable pSKT = Main.m_GameTableManager.Find_SKT_Table(pCHT.m_SkillIndexs[3]);
			if (pSKT == null)
				return 0f;
			return pSKT.m_AttackMultiple + m_SkillLevel * 0.05f;
		}
	}
}
