/*
 * Shows one special weapon's icon, its name with the army type, and its enchant level. Passing
 * null clears the slot and hides the icon. The enchant label is optional, and each branch checks
 * it before use.
 */
using UnityEngine;

public class SpecialWeaponSlot : MonoBehaviour
{
	[HideInInspector]public bool m_isUse = false;
	public SpecialWeaponTable m_pSWT;
	public UISprite m_ItemImageSprite;
	public UILabel m_ItemCntLabel;
	public UISprite m_GradeBG;
	public UILabel m_EnchantLabel;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void SetData(SpecialWeaponTable _pSWT)
	{
		m_pSWT = _pSWT;


		if(m_pSWT == null)
		{
			// The sprite name is left as it was. Hiding the icon's object is what clears it.
			m_ItemImageSprite.gameObject.SetActive(false);
			m_ItemCntLabel.text = string.Empty;
			if(m_EnchantLabel != null){m_EnchantLabel.text = string.Empty;}
		}
		else
		{
            // The army type text comes from message id 20061 plus m_ArmyType. For example, army
            // type 2 uses text 20063.
            m_ItemCntLabel.text = string.Format("{0} ({1})" , m_pSWT.m_Name[Main.m_UserData.m_SelectedLanguageIndex] , ErrorList.GetErrorText(20061 + m_pSWT.m_ArmyType));
			m_ItemImageSprite.spriteName = string.Format("{0}" , m_pSWT.m_IconFileName);
			m_ItemImageSprite.gameObject.SetActive(true);
			if(m_EnchantLabel != null)
			{
				// The label shows "+N" only for a positive enchant, such as "+3". At 0 or below it
				// stays blank.
				if(m_pSWT.m_iEnchant > 0)
				{
					m_EnchantLabel.text = string.Format("+{0}" , m_pSWT.m_iEnchant);
				}
				else
				{
					m_EnchantLabel.text = string.Empty;
				}
			}
		}
	}
}
