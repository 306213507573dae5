/// <summary>
/// Languages numbered from 0 in this order: Korean, English, Japanese.
/// </summary>
public enum LANGUAGE
{
	KOREAN,
	ENGLISH,
	JAPAN,
}
