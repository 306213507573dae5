/// <summary>
/// Four button states numbered 0 to 3, with NONE as 0.
/// </summary>
public enum InGameSkillBtnState
{
	NONE,
	RESTORE,
	RESTORECOMPLETE,
	ENABLE
}
