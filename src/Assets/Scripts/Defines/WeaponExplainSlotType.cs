/// <summary>
/// Two explain-slot modes with implicit values: Setting 0, SettingList 1.
/// </summary>
public enum WeaponExplainSlotType
{
	Setting,
	SettingList,
}
