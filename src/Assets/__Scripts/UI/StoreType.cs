public enum StoreType
{
	Normal,
	Insert,
}
