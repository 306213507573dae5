/// <summary>
/// Six element filters numbered 0 to 5, with All as 0.
/// </summary>
public enum INNWindowManagerElementFilterType
{
	All,
	Water,
	Fire,
	Wind,
	Light,
	Dark
}
