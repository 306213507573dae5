/// <summary>
/// Two sort orders: HighLevel is 0 and LowLevel is 1.
/// </summary>
public enum RuneSortingType
{
	HighLevel,
	LowLevel
}
