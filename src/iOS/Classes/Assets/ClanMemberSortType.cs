/// <summary>
/// Five member sort keys numbered 0 to 4, with ClanPoint as 0.
/// </summary>
public enum ClanMemberSortType
{
	ClanPoint,
	AzitPoint,
	ServerPoint,
	GuildBossPoint,
	RubyDungeonPoint
}
