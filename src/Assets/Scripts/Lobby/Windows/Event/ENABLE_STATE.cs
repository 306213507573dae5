/// <summary>
/// Two-valued on/off state: DISABLE is 0 and ENABLE is 1.
/// </summary>
public enum ENABLE_STATE
{
	DISABLE,
	ENABLE,
}
