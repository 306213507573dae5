/// <summary>
/// Window open kinds; None is -1, so DayDungeon is 0 and WorldBoss is 14.
/// </summary>
public enum ArenaWindowOpenType
{
	None = -1,
	DayDungeon,
	Raid,
	LogBridge,
	PVP,
	InfinityDungeon,
	TestTower,
	PrivateAzit,
	Azit,
	GuildBoss,
    RubyDungeon,
    ServerBattle,
    Server5WinBattle,
    MaxDPSBattle,
    AvgDPSBattle,
    WorldBoss,
}
