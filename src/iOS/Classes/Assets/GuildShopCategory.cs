/// <summary>
/// Two shop categories: Item is 0 and Weapon is 1.
/// </summary>
public enum GuildShopCategory
{
	Item,
	Weapon
}
