/// <summary>
/// Rune slot count, five, the same as TablePACKAGE.BT_CHAR_RUNE_SIZE.
/// </summary>
public enum eCH_RUNE
{
	eMAX = 5,
}
