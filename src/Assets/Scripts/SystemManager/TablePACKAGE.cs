/// <summary>
/// Battle sizes: groups of four heroes on each side; MP slots, the first half for the ally groups and the second half for the enemy groups.
/// </summary>
public static class TablePACKAGE
{
	public const int BT_GROUP_CHAR_COUNT = 4;
	public const int BT_ALLY_GROUP_COUNT = 4;
	public const int BT_ENEMY_GROUP_COUNT = 4;
	public const int BT_MAX_SLOT_COUNT = BT_ALLY_GROUP_COUNT + BT_ENEMY_GROUP_COUNT;
	public const int BT_MY_MP_START = 0;
	public const int BT_ENEMY_MP_START = BT_MAX_SLOT_COUNT / 2;
	public const int BT_DEFAULT_MP = 100;
	public const int BT_CHAR_RUNE_SIZE = 5;
}
