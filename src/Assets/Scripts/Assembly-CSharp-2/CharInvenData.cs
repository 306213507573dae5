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
	public int m_PassiveIndex;
	public int m_SpecialWeaponIndex;
	public int m_isLock;

	public ObscuredInt[] m_BuffIndex = new ObscuredInt[] { -1, -1, -1, -1 };
	public ObscuredInt[] m_BuffValue = new ObscuredInt[4];
	public ObscuredInt[] m_RuneIndexes = new ObscuredInt[TablePACKAGE.BT_CHAR_RUNE_SIZE];

	public PetTable m_pPET;

	public float m_CurBP;
	public float m_Percent;
	public long m_SortPoint;

	public float m_SkillMultiple
	{
		get { throw new System.NotImplementedException("SKELETON"); }
	}
}
