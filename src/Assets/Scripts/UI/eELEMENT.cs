/// <summary>
/// Five elements numbered 1 to 5, with no member for 0.
/// </summary>
public enum eELEMENT
{
	eELEMENT_1 = 1,
	eELEMENT_2 = 2,
	eELEMENT_3 = 3,
	eELEMENT_4 = 4,
	eELEMENT_5 = 5,
}
