/// <summary>
/// Four sorting categories numbered 0 to 3, with SummonStone as 0.
/// </summary>
public enum MakingRoomSortingType
{
	SummonStone,
	PrincessCustom,
	Artifact,
	ETC
}
