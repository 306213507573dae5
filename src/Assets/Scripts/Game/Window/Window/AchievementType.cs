/// <summary>
/// Two integer achievement type constants, 3 and 4, held statically.
/// </summary>
public static class AchievementType
{
	public const int TICKET = 3;
	public const int CharLevelUpCnt = 4;
}
