/// <summary>
/// Three drop kinds numbered 0 to 2, with GOLD as 0.
/// </summary>
public enum DropItemType
{
	GOLD,
	ITEM,
	FARM
}
