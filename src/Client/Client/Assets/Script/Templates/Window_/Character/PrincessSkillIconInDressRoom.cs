/*
 * Shows one princess skill in the dress room: SetData sets the icon sprite and fills the
 * description for the selected language with the skill's time and value.
 */
using UnityEngine;

public class PrincessSkillIconInDressRoom : MonoBehaviour 
{
	public UISprite m_SkillIconSprite;
	public UILabel m_SkillEffectLabel;
	
	private PrincessSkillTable m_pPST = null;
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
	
	public void SetData(PrincessSkillTable _pPST)
	{
		m_pPST = _pPST;
		m_SkillIconSprite.spriteName = m_pPST.m_SkillIconFileName;
		m_SkillEffectLabel.text = string.Format(_pPST.m_Explain[Main.m_UserData.m_SelectedLanguageIndex], m_pPST.m_SkillTime, m_pPST.m_SkillValue);
	}
}
