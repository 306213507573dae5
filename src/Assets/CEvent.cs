/// <summary>
/// Declares an empty event class, a delegate that receives it, and deck indices.
/// </summary>
public class CEvent
{
}

public delegate void DataEventHandlerFunction(CEvent e);
public enum DeckIndexType
{
	ServerBattle		= 0,
	Infinity			= 1,
	Logbridge			= 2,
	PvP					= 3,
	Azit				= 4,
	Raid				= 5,
	PrivateBattle		= 6,
	Bingo				= 7,
	TestTower			= 8,
	Day0				= 9,
	Day1				= 10,
	Day2				= 11,
	Day3				= 12,
	Day4				= 13,
	Day5				= 14,
	Day6				= 15,
	GuildBoss			= 16,
	RubyDungeon			= 17,
	MaxDPSBattle		= 18,
	AvgDPSBattle		= 19,
	WorldBoss			= 20,
	/// <summary>
	/// Values jump from 20 to 30 and 40, so the indices are not contiguous.
	/// </summary>
	InnDeck				= 30,
	Normal				= 40,
}
