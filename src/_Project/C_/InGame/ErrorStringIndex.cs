/// <summary>
/// CHAT_INFO_MESSAGE14 is 30201, and GOBATTLE_WARNING02 follows as 30202.
/// </summary>
public enum ErrorStringIndex
{
	CHAT_INFO_MESSAGE14 = 30201,
	GOBATTLE_WARNING02,
}
