/*
 * Holds one user's face and title indices, ID, floor and play time.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

// 아지트 개인 점수판
public class ScoreData
{
	public int	m_FaceIndex;
	public int	m_TitleIndex;
	public string	m_UserID;
	public int	m_FloorNum;
	public int	m_PlayTime;
}
