/// <summary>
/// Slot open contexts; the first ten members have explicit values 0 to 9.
/// </summary>
public enum InnCharListSlotOpenType
{
	SelectedCharSlot = 0,
	InnSelectedCharSlot = 1,
	Inven = 2,
	Collection = 3,
	Lobby = 4,
	EnchantResourceList = 5,
	EnchantResource = 6,
	UpGradeResourceList = 7,
	UpgradeResource = 8,
    OtherUserMasterChar = 9,
    /// <summary>
    /// From here values are implicit, so SellHero is 10 and EnchantLevelResources is 20.
    /// </summary>
    SellHero,
    SellHeroList,
    EnchantOptionResourcesList,
    EnchantOptionResources,
	DefaultGradeUpList,
	DefaultGradeUpresources,
    StoreHouse,
	DeckRecom,
	DeckCharList,
	EnchantLevelList,
	EnchantLevelResources

}
