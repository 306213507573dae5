using UnityEngine;

public class MaterialInvenSlot : MonoBehaviour
{
	public bool m_isUse;
	public UISprite m_IconSprite;
	public UISprite m_GradeBG;
	public UISprite m_CharImageSprite;
	public UISprite m_RuneBGSprite;
	public UILabel m_ItemNameLabel;
	public UILabel m_ItemCntLabel;

	public void SetData(MaterialItemTable _pMIT, MaterialInvenSlotOpenType _OpenType) { throw new System.NotImplementedException("SKELETON"); }
}
