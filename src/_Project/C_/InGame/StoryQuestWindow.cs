using UnityEngine;

public class StoryQuestWindow : MonoBehaviour
{
	public string RES_getstoryquestreward(string _Result, string _Text) { throw new System.NotImplementedException("SKELETON"); }
}
