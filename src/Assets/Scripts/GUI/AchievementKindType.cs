/// <summary>
/// Two achievement kind codes, with explicit values 21 and 22.
/// </summary>
public enum AchievementKindType
{
	Make_Dress = 21,
	Make_Equip = 22,
}
