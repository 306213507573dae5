/*
 * Fills one elite stage row from its stage and world map entries, and opens the deck window when
 * the row is entered. SetData must run first. It stores both table entries and sets m_isEnterable.
 * Until then, ClickEnterStage only shows a message. The row shows the stage number, the monster
 * level and its color, the feather sprite, the ticket cost and today's entry counts.
 */
using UnityEngine;

public class StageListSlot_Boss : MonoBehaviour
{
	[HideInInspector]public bool m_isUse = false;

	public StageStateTable m_pSST;
	public WorldMapTable m_pWMT;

	public UILabel m_StageNameLabel;
	public UILabel m_StageMonsterLevelLabel;
	public UILabel m_NeedTicketCntLabel;
	
	public GameObject m_LockRoot;
	public GameObject m_NoLockRoot;

    public UIButton m_Btn;
	public GameObject m_NewMark;

	public UISprite m_DropSummonStoneTypeSprite;

	public UISprite m_BGFrame;
	public UILabel m_BonusLabel;
	public GameObject m_ClearMarkObj;
	public GameObject m_MarkObj;

	/// <summary>
	/// Only SetData sets this to true. Before SetData runs, entering is refused.
	/// </summary>
	bool m_isEnterable = false;
	public UILabel m_EnterAbleCntLabel;
    
	public ItemSlot[] m_DropItemsSlot = new ItemSlot[3];

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	private void ClickEnterStage()
	{
		if(m_isEnterable == false)
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage , ErrorList.GetErrorText(117));
			return;
		}

		// The elite flag is set before the deck window opens. The stage itself is still passed as
		// StageType.Normal, along with this world map's index.
		Main.m_Stage.SetEliteDungeon(true);
		
        string StageName = Main.m_Stage.GetNormalStageName(m_pSST);
		Main.m_DeckWindowManager.OpenWindow(m_pSST , StageName , StageType.Normal , m_pWMT.m_Index);
	}

	public void SetData(StageStateTable _pSST , WorldMapTable _pWMT)
	{
		m_pSST = _pSST;
		m_pWMT = _pWMT;

		// The loop runs only for index 0, so only the first drop slot is filled or hidden here.
		// The other array entries keep their current state.
		for(int PI = 0; PI < 1; ++PI)
		{
			// A drop index of -1 means no drop, and the slot is hidden.
			if(m_pSST.m_DropItemIndex[PI] != -1)
			{
				MaterialItemTable pMIT = Main.m_GameTableManager.Find_MIT_Table(m_pSST.m_DropItemIndex[PI]);
				m_DropItemsSlot[PI].SetData(pMIT , ItemSlotOpenType.StageList , -1);
				m_DropItemsSlot[PI].gameObject.SetActive(true);
				if(pMIT != null)
				{
					int NorStageSweepNeedFeatherValue = (int)Mathf.Pow((float)m_pSST.m_iMonsterLevel , 0.8f);
					m_DropItemsSlot[PI].m_ItemNameLabel.text = string.Format("{0}" , 
					pMIT.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex]);
				}
			}
			else
			{
				m_DropItemsSlot[PI].gameObject.SetActive(false);
			}
		}
		
		m_isEnterable = true;
		
		// The map and sub indexes start from zero. For example, 0 and 2 show as "1 - 3".
		m_StageNameLabel.text = string.Format("{0} - {1}" , (m_pSST.m_UseMapIndex+1) , (m_pSST.m_MapSubIndex+1));

        m_StageMonsterLevelLabel.text = string.Format("Lv. {0}" , m_pSST.m_iMonsterLevel);

		// A period is added to the level text when the stage's first intro talk list has any
		// entries.
		if(m_pSST.StageIntroTalk[0].Count > 0)
		{
			m_StageMonsterLevelLabel.text += ".";
		}
		m_StageMonsterLevelLabel.color = CommonFuctions.GetLevelDiffEnemyLevelColor(m_pSST.m_iMonsterLevel);


		// Grade 0 maps to sprite "item_feather_1".
		m_DropSummonStoneTypeSprite.spriteName = string.Format("item_feather_{0}" , m_pSST.m_DropSummonStoneGrade+1);

		m_NeedTicketCntLabel.text = string.Format("-{0}" , m_pSST.m_NeedTicketCnt);


		// One grade per 10 monster levels, capped at 7. Level 45 gives 5, and level 80 gives 9,
		// which is cut to 7.
		int NowBonusGrade = (m_pSST.m_iMonsterLevel / 10) + 1;
		if(NowBonusGrade > 7)
		{
			NowBonusGrade = 7;
		}
		
		int StageBonusValue = Main.m_BattleManager.CalculateStageBonusValue(m_pSST.m_iMonsterLevel);
		m_BonusLabel.text = string.Format("Bonus {0}%" , StageBonusValue);

		m_BonusLabel.text = string.Empty;
		// The text shows today's entry count out of 10 and the reset count out of 5. For example,
		// 3 entries and 1 reset show as "3/10 (1/5)".
		m_EnterAbleCntLabel.text = string.Format("{0}/10 ({1}/5)" , m_pWMT.m_TodayEliteDungeonEnterCnt , m_pWMT.m_TodayEliteDungeonResetCnt);

	}
}
