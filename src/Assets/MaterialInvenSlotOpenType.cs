/// <summary>
/// Nine slot open contexts numbered 0 to 8, with Inven as 0.
/// </summary>
public enum MaterialInvenSlotOpenType
{
	Inven,
	SeedList,
	SelectedSeedSlot,
	Sell,
	RefineResult,
	RuneCreate,
	InvenWeapon,
	InvenRune,
	InvenChar,
}
