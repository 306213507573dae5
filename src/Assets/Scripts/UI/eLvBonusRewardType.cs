/// <summary>
/// Kinds of level bonus reward, numbered from 0 in this order.
/// </summary>
public enum eLvBonusRewardType
{
	CRS,
	Ticket5,
	Ticket6,
	Ticket7,
}
