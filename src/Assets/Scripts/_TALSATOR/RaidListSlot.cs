/*
 * Shows one raid boss entry and starts the attack flow from it. SetData stores the boss record and
 * redraws the name, level, grade gauge, reward and result marks. The attack button rejects a boss
 * with a nonzero clear state. Otherwise it records the boss on the deck window manager and opens
 * the friend list for that boss.
 */
using UnityEngine;

public class RaidListSlot : MonoBehaviour 
{
	[HideInInspector] public bool m_isUse = false;
	public RaidBossTable m_pRBT;
	public UILabel m_RaidBossNameLabel;
	public UISlider m_StarGauge;
	public UISprite m_BossImage;
	public UILabel m_GetRewardGoldLabel;
	public UIButton m_AttackBtn;

	public GameObject m_XmarkObj;
	public GameObject m_FailmarkObj;

	public UILabel m_LevelLabel;



	void ClickAttackBtn()
	{
		if(m_pRBT.m_isClear != 0)
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(115));
		}
		else
		{
			Main.m_DeckWindowManager.m_pRaidBossTable = m_pRBT;
			Main.m_DefenseTownWindow.ClickOpenFriendListWindow(Main.m_DeckWindowManager.m_pRaidBossTable);
		}
	}

	public void SetData(RaidBossTable _pRBT)
	{
		m_pRBT = _pRBT;
		UpdateWindow();
	}

	public void UpdateWindow()
	{
		m_RaidBossNameLabel.text = string.Format("{0}", m_pRBT.m_BossName[Main.m_UserData.m_SelectedLanguageIndex]);

		// Grade maps onto a 0 to 1 gauge in fifths, so grade 3 gives 0.6.
		m_StarGauge.value = m_pRBT.m_BossGrade / 5f;
		m_BossImage.spriteName = m_pRBT.m_BossImageFileName;

		// The reward gold is shown with thousands separators, for example 12,500.
		m_GetRewardGoldLabel.text = string.Format("{0:N0}", m_pRBT.m_RewardGold* 1);
		m_LevelLabel.text = string.Format("Lv. {0}", m_pRBT.m_BossLevel);

		// State 1 shows the cross mark, state 2 shows the fail mark, and any other value shows
		// neither.
		if(m_pRBT.m_isClear == 1)//승리
		{
			m_XmarkObj.SetActive(true);
			m_FailmarkObj.SetActive(false);
		}
		else if(m_pRBT.m_isClear == 2)//패배
		{
			m_XmarkObj.SetActive(false);
			m_FailmarkObj.SetActive(true);

		}
		else//미참여
		{
			m_FailmarkObj.SetActive(false);
			m_XmarkObj.SetActive(false);
		}
	}
}
