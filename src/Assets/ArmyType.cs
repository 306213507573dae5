/// <summary>
/// Seven army kinds numbered 0 to 6, Knight first and Kimyongsa last.
/// </summary>
public enum ArmyType
{
	Knight,
	Archer,
	Magician,
	Healer,
	Princess,
	Pet,
	Kimyongsa,
}
