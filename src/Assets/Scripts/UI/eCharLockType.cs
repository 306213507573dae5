/// <summary>
/// Lock kinds with one member, lock, valued 1; 0 has no member.
/// </summary>
public enum eCharLockType
{
	eCharLockType_Lock = 1,
}
