/*
 * Shows one tower ranking row: the rank, the nickname, the points with an "F" suffix and, when the
 * reward label is present, a jewel reward fixed by rank. SetData does all the drawing. The reward
 * table covers ranks 1 to 16, starting at 1000 and falling to 20. Any other rank, including 0,
 * negative ranks and ranks above 16, shows 0.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public class TestTowerRankingSlot : MonoBehaviour
{
	[HideInInspector]public bool m_isUse = false;

	public UILabel m_RankingLabel;
	public UILabel m_NameLabel;
	public UILabel m_PointLabel;
	public UILabel m_RewardJewelCntLabel;

	SimpleRankingData m_SimpleRankingData;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void UpdateWindow()
	{
	}

	public void SetData(SimpleRankingData _SimpleRankingData)
	{
		m_SimpleRankingData = _SimpleRankingData;

		m_RankingLabel.text  = string.Format("{0}" , m_SimpleRankingData.m_Ranking );
		m_NameLabel.text     = string.Format("{0}" , m_SimpleRankingData.m_UserNickName );
		// The N0 format adds group separators and no decimals. For example, 12345 shows as
		// "12,345F".
		m_PointLabel.text    = string.Format("{0:N0}F" , m_SimpleRankingData.m_Point );
        // The reward label is optional, so rows without it skip the whole reward lookup.
        if(m_RewardJewelCntLabel != null)
        {
            // Starts at 0, so ranks outside 1 to 16 show "0". The checks below are separate ifs,
            // and at most one of them can match a rank.
            int BonusJewel = 0;
            if(m_SimpleRankingData.m_Ranking == 1)
            {
                BonusJewel = 1000;
            }
            if(m_SimpleRankingData.m_Ranking == 2)
            {
                BonusJewel = 700;
            }
            if(m_SimpleRankingData.m_Ranking == 3)
            {
                BonusJewel = 600;
            }
            // From rank 4 to rank 8, each step down lowers the reward by 100.
            if(m_SimpleRankingData.m_Ranking == 4)
            {
                BonusJewel = 500;
            }
            if(m_SimpleRankingData.m_Ranking == 5)
            {
                BonusJewel = 400;
            }
            if(m_SimpleRankingData.m_Ranking == 6)
            {
                BonusJewel = 300;
            }
            if(m_SimpleRankingData.m_Ranking == 7)
            {
                BonusJewel = 200;
            }
            if(m_SimpleRankingData.m_Ranking == 8)
            {
                BonusJewel = 100;
            }
            // From rank 9 on, each step down lowers the reward by 10, ending at 20 for rank 16.
            if(m_SimpleRankingData.m_Ranking == 9)
            {
                BonusJewel = 90;
            }
            if(m_SimpleRankingData.m_Ranking == 10)
            {
                BonusJewel = 80;
            }
            if(m_SimpleRankingData.m_Ranking == 11)
            {
                BonusJewel = 70;
            }
            if(m_SimpleRankingData.m_Ranking == 12)
            {
                BonusJewel = 60;
            }
            if(m_SimpleRankingData.m_Ranking == 13)
            {
                BonusJewel = 50;
            }
            if(m_SimpleRankingData.m_Ranking == 14)
            {
                BonusJewel = 40;
            }
            if(m_SimpleRankingData.m_Ranking == 15)
            {
                BonusJewel = 30;
            }
            if(m_SimpleRankingData.m_Ranking == 16)
            {
                BonusJewel = 20;
            }
            m_RewardJewelCntLabel.text = string.Format("{0:N0}" , BonusJewel );
        }
	}
}
