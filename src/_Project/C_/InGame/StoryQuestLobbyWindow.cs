using UnityEngine;

public class StoryQuestLobbyWindow : MonoBehaviour
{
	public void SetServerLastGetSQTIndex(int _Index) { throw new System.NotImplementedException("SKELETON"); }
	public void UpdateWindow() { throw new System.NotImplementedException("SKELETON"); }
}
