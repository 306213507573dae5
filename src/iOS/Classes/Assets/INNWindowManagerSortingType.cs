/// <summary>
/// Three sort modes: Level is 0, Grade 1 and Multiple 2.
/// </summary>
public enum INNWindowManagerSortingType
{
	Level,
	Grade,
	Multiple
}
