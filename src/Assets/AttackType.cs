/// <summary>
/// Two attack kinds: Normal is 0, the default, and Skill is 1.
/// </summary>
public enum AttackType
{
	Normal,
	Skill
}
