/// <summary>
/// Three obstacle kinds numbered 0 to 2, with BothObstacle as 2.
/// </summary>
public enum ObstacleType
{
	DynamicObstacle,
	StaticObstacle,
	BothObstacle,
}
