/// <summary>
/// Grades six to nine, each member's value equal to its number.
/// </summary>
public enum Grade
{
	SIX = 6,
	SEVEN = 7,
	EIGHT = 8,
	NINE = 9,
}
