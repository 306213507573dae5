/// <summary>
/// One item of a UIReuseGrid list: whichever of its fields the list's cells show.
/// </summary>
public class ItemCellData : IReuseCellData
{
	public int m_Index;

	public CharInvenData m_pCharInvenData;
	public InnCharListSlotOpenType m_InnCharListSlotOpenType;
	public FriendData m_pFriendData;
	public MailBoxData m_pMailBoxData;
	public ChatData m_pClanChatData;
	public CharNoticeData m_pCharNoticeData;
	public DeckNoticeData m_pDeckNoticeData;
	public MaterialMixTable m_pMaterialMixTable;
	public EqipSlotOpenType m_EqipSlotOpenType;
	public SpecialWeaponTable m_SpecialWeaponTable;
	public WeaponExplainSlotType m_WeaponExplainSlotType;
	public int m_RuneIndex;
	public RuneExplainSlotType m_RuneExplainSlotType;

	public int Index
	{
		get { return m_Index; }
		set { m_Index = value; }
	}
}
