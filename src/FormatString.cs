/// <summary>
/// Text indexes counting up from 30101, so the next members take 30102, 30103 and 30104.
/// </summary>
public enum FormatString
{
	Ruby_ShortAge = 30101,
	Gold_ShortAge,
	HaveNotMaterialItem,
	Get_Rune_Str,
}
