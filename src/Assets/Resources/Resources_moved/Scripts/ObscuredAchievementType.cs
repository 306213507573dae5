/// <summary>
/// A single achievement type code whose value is fixed at 5.
/// </summary>
public enum ObscuredAchievementType
{
	GuildChallengeCnt = 5,
}
