using UnityEngine;

public class TalkWindowRightFace : MonoBehaviour
{
	public UILabel m_CharName;
	public UILabel m_Speech;
	public GameObject m_NPCTalkSortOrderController;

	public void ShowWindow(bool _isShow) { throw new System.NotImplementedException("SKELETON"); }
}
