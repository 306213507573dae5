/*
 * Shows one catalog character as a portrait and star sprite built from its table index and base
 * grade. The slot hides itself when given no table.
 */
using UnityEngine;

public class CharListSlot : MonoBehaviour {
	[HideInInspector]
	public bool m_isUse;
	public UISprite m_CharSprite;
	public CharTable m_pCHT;
	public UISprite m_StarSprite;
	public GameObject m_ShowRoot;
	public GameObject m_HideRoot;

	void Start () {

	}

	void Update () {
	}
	public void UpdateWindow()
	{
		if(m_pCHT == null)
		{
			gameObject.SetActive(false);
			return;
		} 
	}
	void ClickChar()
	{

	}

	public void SetData(CharTable _pCHT)
	{
		m_pCHT = _pCHT;
		if(m_pCHT != null)
		{
			// Names come from the table, e.g. index 12 gives chr_12. A null table skips the
			// sprites, and UpdateWindow hides the slot.
			m_CharSprite.spriteName = string.Format("chr_{0}", m_pCHT.m_Index);
			m_StarSprite.spriteName = string.Format("ui_star{0:00}", m_pCHT.m_DefaultGrade);
		}
		UpdateWindow();
	}
}
