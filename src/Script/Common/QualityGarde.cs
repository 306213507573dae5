/// <summary>
/// N is 0 and Max is 4; no member holds 1 to 3.
/// </summary>
public enum QualityGarde
{
	N,
	Max = 4,
}
