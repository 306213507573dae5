/*
 * Draws a rune icon: the frame by grade, the image by effect, the owned count and the enchant
 * level. A null rune shows an empty grade-1 frame with no image or text.
 */
using UnityEngine;

public class RuneSlot : MonoBehaviour 
{
	[HideInInspector] public bool m_isUse = false;

	public RuneTable m_pRNT;
	public UISprite m_ItemImageSprite;
	public UILabel m_ItemCntLabel;
	public UISprite m_GradeBG;
	public UILabel m_EnchantLabel;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () {
	}
	

	public void SetData(RuneTable _pRNT)
	{
		m_pRNT = _pRNT;
		if(m_pRNT == null)
		{
			m_GradeBG.spriteName = string.Format("rune_frame1");
			m_ItemImageSprite.gameObject.SetActive(false);
			m_ItemCntLabel.text = string.Empty;
			if(m_EnchantLabel != null)
			{
				m_EnchantLabel.text = string.Format(string.Empty);
			}
		}
		else
		{
			m_GradeBG.spriteName = string.Format("rune_frame{0}", m_pRNT.RuneGrade);
			// The effect value plus one picks the sprite, so effect 2 uses rune3.
			m_ItemImageSprite.spriteName = string.Format("rune{0}", m_pRNT.RuneEffects +1);
			m_ItemCntLabel.text = string.Format("{0}", m_pRNT.m_CurCnt);
			m_ItemImageSprite.gameObject.SetActive(true);

			if(m_EnchantLabel != null)
			{
				// The enchant level shows as +N only above zero. The label is optional and skipped
				// when unassigned.
				if(m_pRNT.iEnchant > 0)
				{
					m_EnchantLabel.text = string.Format("+{0}", m_pRNT.iEnchant);
				}
				else
				{
					m_EnchantLabel.text = string.Format(string.Empty);
				}
			}
		}		
	}
}
