using UnityEngine;

public class BuyGoldSlot : MonoBehaviour
{
	public bool m_isUse;
	public ShopTable m_pSHT;
	public GameObject m_FocusFrameObj;

	public void SetData(ShopTable _pSHT) { throw new System.NotImplementedException("SKELETON"); }
}
