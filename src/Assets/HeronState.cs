/// <summary>
/// Four states numbered 0 to 3, with None as the default 0.
/// </summary>
public enum HeronState
{
	None,
	Idle,
	Battle,
	Die,
}
