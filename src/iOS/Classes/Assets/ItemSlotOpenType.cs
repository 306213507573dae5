/// <summary>
/// Three slot open contexts with explicit values 0 to 2.
/// </summary>
public enum ItemSlotOpenType
{
	StageList = 0,
	MakingPopUp = 1,
	StageResult = 2
}
