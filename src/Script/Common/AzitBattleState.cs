/// <summary>
/// Two int states of an azit battle: waiting (0) and in progress (1).
/// </summary>
public static class AzitBattleState
{
	public const int WaitTime = 0;
	public const int Progress = 1;
}
