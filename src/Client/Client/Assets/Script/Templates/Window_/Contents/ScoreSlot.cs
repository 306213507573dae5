/*
 * Holds the label, sprite and texture references for one score row, with an in-use flag and no
 * logic of its own.
 */
using UnityEngine;

public class ScoreSlot : MonoBehaviour 
{
	public bool m_isUse;
	public UILabel m_RankNumLabel;
	public UISprite m_FaceIcon;
	public UILabel m_TitleLabel;
	public UILabel m_UserIDLabel;
	public UILabel m_FloorNumLabel;
	public UILabel m_PlayTimeLabel;
	public GameObject m_FriendFaceObj;
	public UITexture m_FriendFace;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
