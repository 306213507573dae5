/*
 * Shows one princess skill row and handles its upgrade button. SetData stores the skill table
 * entry and redraws the row, so it must run before ClickLevelUpBtn, which reads the same entry.
 * Level 29 is the cap: the button is hidden there, and a click does nothing. An upgrade only
 * starts when the player has enough gold for m_UpgradePrice. Otherwise an error message is queued.
 */
using UnityEngine;

public class SkillListSlot : MonoBehaviour
{
	[HideInInspector]public bool m_isUse = false;

	public UISprite m_SkillTypeSprite;
	public UILabel m_SkillNameLabel;
	public UILabel m_ExplainLabel;
	public UILabel m_PriceLabel;
	public GameObject m_UpgradeBtnObj;
	public UILabel m_BtnLabel;


	PrincessSkillTable m_pPST;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void ClickLevelUpBtn()
    {
        // Matches the cap in UpdateWindow, so a click that arrives at the cap is ignored.
        if(m_pPST.m_Level >= 29)
        {
            return;
        }

		if(Main.m_UserData.m_GoldController.isEnoughValue(m_pPST.m_UpgradePrice) == true)
		{
			// The upgrade request runs as a coroutine hosted on this slot, so it only keeps
			// running while this object stays active.
			StartCoroutine(Main.m_SkillLevelUpWindow.REQ_PrincessSkillUpgrade(m_pPST.m_SkillType));
		}
		else
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage , ErrorList.GetErrorText(125));
			return;
		}
	}
	

	void UpdateWindow()
	{
		// m_Level starts from zero for display, so level 0 shows as "Lv.1". The name and
		// explanation are indexed by the selected language.
		m_SkillNameLabel.text = string.Format("Lv.{0} {1}", (m_pPST.m_Level + 1) , m_pPST.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
		
		m_PriceLabel.text = string.Format("{0:N0}" , m_pPST.m_UpgradePrice);
		m_ExplainLabel.text = string.Format("{0}" , m_pPST.m_Explain[Main.m_UserData.m_SelectedLanguageIndex]);

        if(m_pPST.m_Level >= 29)
        {
            m_UpgradeBtnObj.SetActive(false);
        }
        else
        {
            m_UpgradeBtnObj.SetActive(true);
        }

		m_BtnLabel.text = ErrorList.GetErrorText(20075);
		
	}

	public void SetData(PrincessSkillTable _pPST)
	{
		m_pPST = _pPST;
		UpdateWindow();
	}
}
