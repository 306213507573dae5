using UnityEngine;

public class PasswardChestPlayingbtn : MonoBehaviour
{
	public int m_CurNum;

	public void SetLastState(int _Num, int _State) { throw new System.NotImplementedException("SKELETON"); }
}
