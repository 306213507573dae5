/// <summary>
/// Target search modes; None is -1, so Near is 0 and WeekAlly 3.
/// </summary>
public enum SearchTargetType
{
	None = -1,
	Near,
	WeekEnemy,
	StrongEnemy,
	WeekAlly
}
