/// <summary>
/// Five class filters numbered 0 to 4, with All as 0.
/// </summary>
public enum INNWindowManagerFilterType
{
	All,
	Knight,
	Archer,
	Magician,
	Healer
}
