/// <summary>
/// Five arrival position modes numbered 0 to 4, with Fixed as 0.
/// </summary>
public enum ArrowArrivePosType
{
	Fixed,
	TargetPos,
	AllyCenter,
	EnemyCenter,
	EnemyEnd,
}
