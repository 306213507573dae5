/// <summary>
/// An achievement type with one member, whose value 20 matches its name.
/// </summary>
public enum EAchievementType
{
	_20 = 20,
}
