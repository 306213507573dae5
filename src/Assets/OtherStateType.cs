/// <summary>
/// Five state kinds numbered 0 to 4, with Poisoning as 0.
/// </summary>
public enum OtherStateType
{
	Poisoning,
	haste,
	Slow,
	God,
	BreakShild
}
