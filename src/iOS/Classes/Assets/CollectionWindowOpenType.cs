/// <summary>
/// Window open kinds; None is -1, so Hero is 0 and Trophy 5.
/// </summary>
public enum CollectionWindowOpenType
{
	None = -1,
	Hero,
	Equip,
	Weapon,
	Pet,
	Rune,
	Trophy
}
