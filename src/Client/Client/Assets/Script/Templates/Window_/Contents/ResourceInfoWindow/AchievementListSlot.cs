/*
 * Displays one achievement row. SetData stores the table entry and calls UpdateWindow, which works
 * out progress in the current cycle, the rewards not yet claimed and a sort name, adds those
 * rewards to the achievement window's notice count, and sets up the reward button; the button
 * passes this slot back to that window.
 */
using UnityEngine;

public class AchievementListSlot : MonoBehaviour 
{
	[HideInInspector]
	public bool m_isUse = false;
	
	public AchievementTable m_pACV = null;							//업적 정보
	public UILabel m_AchievementNameLabel;							//업적 이름
	public UISlider m_CurProgressGauge;								//업적 퍼센트 게이지
	public UILabel m_ProgressTextLabel;								//업적 진행율
	public UILabel m_AchievementExpLabel;							//업적 보상 누적 양
	public UILabel m_RewardRubyCntLabel;							//보상 루비 개수
	public UIButton m_RewardBtn;									//보상 받기 버튼
	public UILabel m_RewardBtnLabel;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	public void SetData(AchievementTable _pACV)
	{
		m_pACV = _pACV;
		
		UpdateWindow();
	}
	
	public void UpdateWindow()
	{
		m_AchievementNameLabel.text = string.Format("{0}. {1}",
														m_pACV.index,
														m_pACV.AchievementTitle[Main.m_UserData.m_SelectedLanguageIndex]);
		
		// Only progress within the current cycle counts: with m_CurCnt 25 and NeedCnts 10, the
		// gauge shows 5/10 = 0.5.
		m_CurProgressGauge.value = (float)((int)m_pACV.m_CurCnt % m_pACV.NeedCnts) / (float)m_pACV.NeedCnts;
		
		m_ProgressTextLabel.text = string.Format("{0}/{1}",
														(int)((int)m_pACV.m_CurCnt % m_pACV.NeedCnts),
														m_pACV.NeedCnts);
		
		m_AchievementExpLabel.text = string.Format("{0:N0}",
														m_pACV.m_CurCnt);
		
		m_RewardRubyCntLabel.text = string.Format("{0:N0}",
														m_pACV.RewardGoldCnts);
		
		
		// Rewards earned but not claimed: with one reward already taken, (25 - 1*10) / 10 = 1; a
		// result below 1 disables the button.
		int RewardCount = (int)((int)m_pACV.m_CurCnt - m_pACV.m_CurGetRewardCnt * m_pACV.NeedCnts) / m_pACV.NeedCnts;
		
		int iRewardCount = RewardCount;
		if(iRewardCount < 0) iRewardCount = 0;
		
		// Packs rewards, then percent, then index into a seven-digit name, so larger values give
		// smaller names: 1 reward, 50% and index 3 give 9999999 - 1053 = 9998946.
		int iSortBtnIndex = 9999999 - (iRewardCount * 1000 + (int)(m_CurProgressGauge.value * 100.0f) + m_pACV.index);
		gameObject.name = string.Format("{0:0000000}", iSortBtnIndex);
		
		if(RewardCount >= 1)
		{
			// Adds to the window's running total each time this runs, rather than setting it.
			Main.m_AchievementListWindow.m_LobbyNoticeCnt += RewardCount;
			m_RewardBtnLabel.text = string.Format(ErrorList.GetErrorText(210), RewardCount);
			m_RewardBtn.isEnabled = true;
		}
		else
		{
			m_RewardBtnLabel.text = string.Format(ErrorList.GetErrorText(211));
			m_RewardBtn.isEnabled = false;
		}
		
		CommonFuctions.ActiveSubBtnState(m_RewardBtn);
	}
	
	private void ClickRewardBtn()
	{
		Main.m_AchievementListWindow.ClickRewardBtn(this);
	}
}
