/// <summary>
/// Five dialog results numbered 0 to 4, with YES as 0.
/// </summary>
public enum IOSDialogResult
{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED
}
