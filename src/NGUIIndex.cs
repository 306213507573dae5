// Widget ids of the rune making window: numbers of their own, above every id the code writes as a number.
public enum NGUIIndex
{
	RuneMake_Main = 93000,
	RuneMake_Close = 93001,
	RuneMake_ScrollView = 93002,
	RuneMake_Grid = 93003,
	RuneMake_SlotPrefab = 93004,
	RuneMake_Sort_High = 93005,
	RuneMake_Sort_Low = 93006,
	RuneMake_PieceSlot = 93007,
	RuneMake_MakePrice = 93008,
	RuneMake_MakeBtn = 93009,
	RuneMake_Result = 93010,
	RuneMake_ResultEffect = 93011,
	RuneMake_PremiumMake = 93012,
	RuneMake_MakeCntLabel = 93013,
	RuneMake_MakeCntSlider = 93014,
	RuneMake_PremiumMakePrice = 93015,
	/// <summary>
	/// The ids run one apart with no gap from 93000 to 93016; the next free id is 93017.
	/// </summary>
	RuneMake_RunePieceCnt = 93016,
}
