/// <summary>
/// Holds one material item index, rune_piece, as the value 108.
/// </summary>
public enum MaterialItemIndex_tempIndex
{
	rune_piece = 108,
}
