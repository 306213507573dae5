/// <summary>
/// States of a summon: none, summoning, and its time left ended.
/// </summary>
public enum SummonState
{
	None,
	Summoning,
	SummonLeftTimeEnd,
}
