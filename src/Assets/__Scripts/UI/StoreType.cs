// The lock value setcharstore gives a hero (RES_setcharstore): 1 out of the storehouse (locked), 2 in it.
public enum StoreType
{
	/// <summary>
	/// Values start at 1, so a cast from 0 gives no named member.
	/// </summary>
	Normal = 1,
	Insert = 2,
}
