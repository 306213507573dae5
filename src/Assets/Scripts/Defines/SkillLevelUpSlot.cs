/*
 * Sets up one skill level-up button for a character. The button's step (m_LevelUpBtnType) is added
 * to the current skill level. The button either hides at the level cap or shows the table price
 * for that jump. m_LevelUpPrice, m_LevelUpValue and m_LevelUpEnable hold the result for other code
 * to read.
 */
using UnityEngine;

public class SkillLevelUpSlot : MonoBehaviour
{
	public UIButton m_Btn;
	public UILabel m_PriceLabel;
	public UILabel m_LevelUpText;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredLong m_LevelUpPrice;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_LevelUpValue;
	public bool m_LevelUpEnable;
	/// <summary>
	/// Number of levels this button adds. It is set per button instance and defaults to 0.
	/// </summary>
	public int m_LevelUpBtnType = 0;

	public void SetData(CharInvenData _CharInvenData)
	{
		int CurLevel = _CharInvenData.m_SkillLevel;
		int TargetLevel = _CharInvenData.m_SkillLevel + m_LevelUpBtnType;

		// The cap is 100. For example, level 96 with a step of 5 targets 101, so the button hides
		// and its price and value are zeroed.
		if(TargetLevel >= 100)
		{
			this.gameObject.SetActive(false);
			m_LevelUpEnable = false;
			m_PriceLabel.text = "Max Level";
			
			m_LevelUpPrice = 0;
			m_LevelUpValue = 0;

			return;
		}
		else
		{
			this.gameObject.SetActive(true);
		}

		
		m_LevelUpEnable = true;
		// The price covers the whole jump from the current level to the target, not a single
		// level.
		m_LevelUpPrice = Main.m_GameTableManager.Get_SLU_NeedPrice(CurLevel , TargetLevel);
		// Always equals m_LevelUpBtnType here. For example, 40 to 45 gives 5.
		m_LevelUpValue = TargetLevel - CurLevel;
		
		m_PriceLabel.text = string.Format("{0:N0}" , m_LevelUpPrice);
		
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
