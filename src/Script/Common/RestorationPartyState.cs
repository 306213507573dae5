/// <summary>
/// My is 0 and Enemy is 4; no member holds 1 to 3.
/// </summary>
public enum RestorationPartyState
{
	My = 0,
	Enemy = 4,
}
