/// <summary>
/// Two azit battle states with implicit values: None 0, Reg 1.
/// </summary>
public enum EAzitBattleState
{
	None,
	Reg,
}
