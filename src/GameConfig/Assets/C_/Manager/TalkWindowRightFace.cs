using UnityEngine;

/// <summary>
/// One side of the talk window: the speaker's face (under m_NPCTalkSortOrderController), name and speech.
/// </summary>
public class TalkWindowRightFace : MonoBehaviour
{
	public UILabel m_CharName;
	public UILabel m_Speech;
	public GameObject m_NPCTalkSortOrderController;

	public void ShowWindow(bool _isShow)
	{
		gameObject.SetActive(_isShow);
	}
}
