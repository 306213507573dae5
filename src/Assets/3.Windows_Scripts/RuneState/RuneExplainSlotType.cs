public enum RuneExplainSlotType
{
	/// <summary>
	/// Five slot kinds with explicit values 0 to 4; None is 0.
	/// </summary>
	None = 0,
	SettingList = 1,
	Setting = 2,
	ExtractList = 3,
	PetExpList = 4,
}
