/// <summary>
/// Two collection scopes with explicit values: FRIENDS is 0, GLOBAL is 1.
/// </summary>
public enum GCCollectionType
{
	GLOBAL = 1,
	FRIENDS = 0
}
