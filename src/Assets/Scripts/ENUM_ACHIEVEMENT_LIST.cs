/// <summary>
/// Holds one integer achievement constant, 9, usable without an instance.
/// </summary>
public static class ENUM_ACHIEVEMENT_LIST
{
	public const int AchievementPrivateAzit = 9;
}
