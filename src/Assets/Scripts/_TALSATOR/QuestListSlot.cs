/*
 * Shows one daily quest row. SetData stores the quest record and redraws the title, progress,
 * reward icon, reward count and claim state. ClickGetRewardBtn checks the same record and rejects
 * an already claimed or unfinished quest with a message. Otherwise it passes the record to the
 * quest window to claim the reward. SetData must run before the button is used, because the record
 * starts unset.
 */
using UnityEngine;


public class QuestListSlot : MonoBehaviour
{
	[HideInInspector] public bool m_isUse = false;
	public UISprite m_QuestTypeSprite;
	public UILabel m_TitleLabel;
	public UISprite m_RewardTypeSprite;
	public UILabel m_RewardCntLabel;

	DayQuestTable m_pDQT;

	public UILabel m_QuestStateLabel;
	public GameObject m_CompleteMaskObj;


	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void ClickGetRewardBtn()
	{
		// A nonzero m_CurGetState means the reward was already taken.
		if(m_pDQT.m_CurGetState != 0)
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(113));//이미 받으신 퀘스트 입니다.
		}
		else
		{
			// Progress below the required count, for example 3 of 5, means the quest is not
			// finished.
			if(m_pDQT.m_iRequestCnt > m_pDQT.m_CurState)
			{
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20390));
			}
			else
			{
				Main.m_QuestWindow.ClickGetRewardBtn(m_pDQT);
			}
		}	
	}

	void UpdateWindow()
	{
		// Progress is capped at the request count for display, so 7 done of 5 shows 5/5.
		int iMax = m_pDQT.m_CurState;
		if (iMax > m_pDQT.m_iRequestCnt)
			iMax = m_pDQT.m_iRequestCnt;
		m_TitleLabel.text = string.Format("{0} ([22ff22]{1}[-]/{2})", m_pDQT.m_QuestName[Main.m_UserData.m_SelectedLanguageIndex], iMax, m_pDQT.m_iRequestCnt);
		m_QuestTypeSprite.spriteName = m_pDQT.m_iIconImageFileName;


		// A reward type other than 0, 1 or 2 keeps the previous sprite name.
		switch(m_pDQT.m_iRewardType)
		{
		case 0:
			m_RewardTypeSprite.spriteName = string.Format("loby_icon_coin");
			break;
		case 1:
			m_RewardTypeSprite.spriteName = string.Format("loby_icon_ruby");
			break;
		case 2:
			m_RewardTypeSprite.spriteName = string.Format("loby_icon_EnchantStone");
			break;
		}

		m_RewardTypeSprite.MakePixelPerfect();
		m_QuestTypeSprite.MakePixelPerfect();
		m_RewardCntLabel.text = string.Format("{0:N0}", m_pDQT.m_iRewardCnt);

		// An unclaimed row hides the mask and shows the claim text. That text is swapped for the
		// completion text once progress reaches the goal.
		if(m_pDQT.m_CurGetState == 0)
		{
			m_QuestStateLabel.text = ErrorList.GetErrorText(20391);//보상받기
			m_CompleteMaskObj.SetActive(false);
			if(m_pDQT.m_iRequestCnt <= m_pDQT.m_CurState)
			{
				m_QuestStateLabel.text = ErrorList.GetErrorText(20392);//완료
			}
		}
		else
		{
			m_QuestStateLabel.text = ErrorList.GetErrorText(20393);//완료
			m_CompleteMaskObj.SetActive(true);
		}
	}

	public void SetData(DayQuestTable _pDQT)
	{
		m_pDQT = _pDQT;
		UpdateWindow();
	}
}
