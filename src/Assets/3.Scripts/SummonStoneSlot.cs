using UnityEngine;

public class SummonStoneSlot : MonoBehaviour
{
	public SummonStoneTable m_pSUT;

	public void SetData(SummonStoneTable _pSUT, int _Cnt) { throw new System.NotImplementedException("SKELETON"); }
}
