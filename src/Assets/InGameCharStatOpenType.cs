/// <summary>
/// Two open contexts: Stage is 0, the default, and ResultWindow is 1.
/// </summary>
public enum InGameCharStatOpenType
{
	Stage,
	ResultWindow,
}
