/*
 * Shows one hero's face, name and level in a panel. Init hides the panel when it gets no hero, and
 * shows the HP gauge on a stage or the exp gauge on a result window. Level and exp gauge come from
 * the hero's current exp and are refreshed by Init and ShowGetExp. In stage mode, Update refreshes
 * HP every frame.
 */
using UnityEngine;

/// <summary>
/// A hero's state window: its HP in the battle, the exp it got on the result windows.
/// </summary>
public class InGameCharStat : MonoBehaviour
{
	public UISprite m_FaceSprite;
	public UILabel m_NameLabel;
	public UILabel m_LevelLabel;
	public UISlider m_HPGauge;
	public UISlider m_ExpGauge;
	public UILabel m_GetExpLabel;

	Heron m_Heron;
	InGameCharStatOpenType m_OpenType;

	public void Init(Heron _Heron, InGameCharStatOpenType _OpenType)
	{
		m_Heron = _Heron;
		m_OpenType = _OpenType;
		gameObject.SetActive(_Heron != null);
		if (_Heron == null)
			return;

		CharTable pCHT = _Heron.m_pCharInvenData.pCHT;
		m_FaceSprite.spriteName = pCHT.m_FaceSpriteName;
		m_NameLabel.text = pCHT.m_CharName[Main.m_UserData.m_SelectedLanguageIndex];
		m_HPGauge.gameObject.SetActive(_OpenType == InGameCharStatOpenType.Stage);
		m_ExpGauge.gameObject.SetActive(_OpenType == InGameCharStatOpenType.ResultWindow);
		UpdateLevel();
	}

	public void ShowGetExp(int _Exp)
	{
		if (m_Heron == null)
			return;

		// N0 groups digits by the current culture and drops decimals, so 12345 shows as "+12,345
		// EXP" under an English culture.
		m_GetExpLabel.text = string.Format("+{0:N0} EXP", _Exp);
		UpdateLevel();
	}

	void UpdateLevel()
	{
		int iExp = m_Heron.m_pCharInvenData.m_CurExp;
		m_LevelLabel.text = string.Format("Lv.{0}", Main.m_CharacterManager.GetLevel(iExp));
		m_ExpGauge.value = Main.m_CharacterManager.GetExpGauge(iExp);
	}

	void Update()
	{
		if (m_OpenType == InGameCharStatOpenType.Stage && m_Heron != null)
		{
			m_HPGauge.value = (float)(m_Heron.m_CharStateValue.m_CurHP / m_Heron.m_CharStateValue.m_BuffDefaultHP);
		}
	}
}
