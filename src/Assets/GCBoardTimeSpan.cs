/// <summary>
/// Explicit values run in reverse of declaration: TODAY 0, WEEK 1, ALL_TIME 2.
/// </summary>
public enum GCBoardTimeSpan
{
	ALL_TIME = 2,
	WEEK	 = 1,
	TODAY 	 = 0
}
