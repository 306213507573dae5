/// <summary>
/// Three arrow states numbered 0 to 2, with None as 0.
/// </summary>
public enum ArrowState
{
	None,
	Move,
	Arrive
}
