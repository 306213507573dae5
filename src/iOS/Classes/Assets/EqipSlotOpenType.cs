/// <summary>
/// Five slot open contexts with explicit values 0 to 4.
/// </summary>
public enum EqipSlotOpenType
{
	EquipSlot = 0,
	EquipExplain = 1,
	EquipUpgradeWindow = 2,
	EquipMakeCommonRewardWindow = 3,
	EquipAlbum = 4
}
