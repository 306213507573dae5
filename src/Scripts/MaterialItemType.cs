/// <summary>
/// A material item type with one member, SEED, whose value is 1.
/// </summary>
public enum MaterialItemType
{
	SEED = 1,
}
