/// <summary>
/// Four shop categories numbered 0 to 3, with Item as 0.
/// </summary>
public enum ShopCategory
{
	Item,
	Ruby,
	Gold,
	Money
}
