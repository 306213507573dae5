/// <summary>
/// Four slot states numbered 0 to 3, with None as the default 0.
/// </summary>
public enum PrincessSkillSlotState
{
	None,
	Enable,
	UseSkill,
	CoolTime
}
