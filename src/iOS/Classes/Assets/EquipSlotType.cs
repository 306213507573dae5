/// <summary>
/// Three equipment slots numbered 0 to 2, with SWORD as 0.
/// </summary>
public enum EquipSlotType
{
	SWORD,
	SHIELD,
	ACCESSORY
}
