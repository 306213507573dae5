/// <summary>
/// Names the grade values 3 and 9 as C and I.
/// </summary>
public enum CharGrade
{
	C = 3,
	I = 9,
}
