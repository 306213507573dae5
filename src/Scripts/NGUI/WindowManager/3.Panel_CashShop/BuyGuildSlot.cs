using UnityEngine;

public class BuyGuildSlot : MonoBehaviour
{
	public bool m_isUse;
	public GuildShopTable m_pGST;
	public GameObject m_FocusFrameObj;

	public void SetData(GuildShopTable _pGST) { throw new System.NotImplementedException("SKELETON"); }
}
