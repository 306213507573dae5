/// <summary>
/// Six tab kinds numbered 0 to 5, with MIT as 0.
/// </summary>
public enum MaterialInvenWindowTabType
{
	MIT,
	ITEM,
	WEAPON,
	RUNE,
	CHARPIECE,
	SEED
}
