/// <summary>
/// Kinds of talk scene, valued 0 to 4 in order.
/// </summary>
public enum TalkType
{
	StageIntro,
	StageEnd,
	Intro,
	FirstLobbyTalk,
	TutorialTalk,
}
