/// <summary>
/// Five skill kinds numbered 0 to 4, with NONE as 0.
/// </summary>
public enum InGameSkillType
{
	NONE,
	ICE,
	FIREBALL,
	RETREAT,
	MYUNIT
}
