/*
 * Draws one azit entry. It shows the name with the monster level in the selected language and the
 * owner clan name, plus a balloon tip for the clan's registered attack. SetData stores the entry
 * and redraws it, and ClickBtn focuses the map on this icon.
 */
using UnityEngine;
using System;


public class AzitIcon : MonoBehaviour
{
	public AzitTable m_pAZT;

	public UISprite m_BuildingSprite;
	public UILabel m_NameLabel;
	public UILabel m_OwnerClanNameLabel;

	public UILabel m_GuildLevelLabel;

	public UIButton m_EnterBtn;
	public UISprite m_AreaBG;

	public GameObject m_BallonTipRoot;
	public UILabel m_ClanStateLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetData( AzitTable _pAZT )
	{
		m_pAZT = _pAZT;
		UpdateWindow();
	}


	void UpdateWindow()
	{

		m_NameLabel.text      = string.Format("Lv.{0} {1}", m_pAZT.m_AzitMonsterLevel, m_pAZT.m_Name[Main.m_UserData.m_SelectedLanguageIndex] );												  
		m_GuildLevelLabel.text = string.Empty;


		m_OwnerClanNameLabel.text = string.Format("{0}", m_pAZT.m_OwnerClanName);

		// The owner name turns yellow when it equals the user's ID, and white otherwise.
		if (m_pAZT.m_OwnerClanName == Main.m_UserData.m_UserInfo.m_ID)
		{
			m_OwnerClanNameLabel.color = new Color32(255, 255, 0, 255);
		}
		else
		{
			m_OwnerClanNameLabel.color = new Color32(255, 255, 255, 255);
		}


		// The tip is hidden by default. It shows only when the map's battle index matches the
		// clan's registered battle and this azit is the registered target.
		m_BallonTipRoot.SetActive(false);

		if( Main.m_AzitMapWindow.m_AzitBattleUniqueIndex == Main.m_UserData.m_MyClanData.m_CurRegAzitBattleUniqueIndex &&
			m_pAZT.m_Index == Main.m_UserData.m_MyClanData.m_CurRegAttackAzitIndex )
		{
			m_BallonTipRoot.SetActive(true);
			if( Main.m_AzitMapWindow.m_AzitBattleState == AzitBattleState.WaitTime )
			{
				m_ClanStateLabel.text = ErrorList.GetErrorText(20412);
			}

			if( Main.m_AzitMapWindow.m_AzitBattleState == AzitBattleState.Progress )
			{
				// During Progress, the tip keeps its text only when the owner index is -1.
				// Otherwise it is hidden again.
				if( m_pAZT.m_OwnerClanIndex == -1 )
				{
					m_ClanStateLabel.text = ErrorList.GetErrorText(20413);
				}
				else
				{
					m_BallonTipRoot.SetActive(false);
				}
			}
		}
	}



	void ClickBtn()
	{
		Main.m_AzitMapWindow.SetMapFocus(this);
	}

}
