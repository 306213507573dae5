/// <summary>
/// Three result item type codes, with explicit values 1 to 3.
/// </summary>
public enum ResultItemType
{
	WeaponDress = 1,
	ArmorDress = 2,
	Magiculeduplum = 3,
}
