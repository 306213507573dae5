/// <summary>
/// Three achievement type codes, with explicit values 0, 1 and 2.
/// </summary>
public enum enAchievementType
{
	AchievementType_StageTryCnt = 0,
	AchievementType_StageClearCnt = 1,
	AchievementType_ContinueCnt = 2,
}
