/*
 * Shows one private base on the base map and refreshes only when SetData is called, since Start
 * and Update do nothing. SetData stores the table row and immediately runs UpdateWindow, which
 * fills the building sprite, the level and localized name, the owner label and a balloon tip from
 * that row. The balloon reads the map window's battle index and state and the user's clan
 * registration. Clicking passes this icon to the map window so it can focus on it.
 */
using UnityEngine;
using System.Security.Cryptography;

public class PrivateAzitIcon : MonoBehaviour {

	public PrivateAzitTable m_pPAZ;
	public UISprite m_BuildingSprite;
	public UILabel m_NameLabel;
	public UILabel m_OwnerClanNameLabel;
	public UILabel m_GuildLevelLabel;
	public UIButton m_EnterBtn;
	public UISprite m_AreaBG;
	public GameObject m_BallonTipRoot;
	public UILabel m_ClanStateLabel;
	
	// Use this for initialization
	void Start()
	{
	
	}
	

	// Update is called once per frame
	void Update()
	{
	
	}
	
	//-------------------------------------------------------------------------------
	// 사냥터 정보를 셋팅한다.
	//-------------------------------------------------------------------------------
	public void SetData( PrivateAzitTable _pPAZ )
	{
		// Stored before UpdateWindow runs, because every value that method shows is read back from
		// this field.
		m_pPAZ = _pPAZ;
		UpdateWindow();
	}
	
	//-------------------------------------------------------------------------------
	// 갱신창.
	//-------------------------------------------------------------------------------
	private void UpdateWindow()
	{
		// 마을 이미지
		m_BuildingSprite.spriteName = string.Format( "ui_personalworld_{0}", m_pPAZ.m_ImageIndex );
		// Resizes the sprite to its source pixel size, because different image indexes can have
		// different dimensions.
		m_BuildingSprite.MakePixelPerfect();
		
		// The name array is indexed by the selected language, so it needs an entry for every
		// language index the user can pick.
		m_NameLabel.text = string.Format( "Lv.{0} {1}", m_pPAZ.m_AzitMonsterLevel, m_pPAZ.m_Name[Main.m_UserData.m_SelectedLanguageIndex] );
		
		// 길드 레벨.
		m_GuildLevelLabel.text = string.Empty;
		
		// 클랜 이름.
		m_OwnerClanNameLabel.text = string.Format( "{0}", m_pPAZ.m_OwnerUserName );
		// The owner name is compared with the current user's ID. A match colours the label yellow
		// and anything else resets it to white, so a reused icon does not keep the old colour.
		if ( m_pPAZ.m_OwnerUserName == Main.m_UserData.m_UserInfo.m_ID )
		{
			m_OwnerClanNameLabel.color = new Color32( (byte)255, (byte)255, (byte)0, (byte)255 );
		}
		else
		{
			m_OwnerClanNameLabel.color = new Color32( (byte)255, (byte)255, (byte)255, (byte)255 );
		}

		// 말풍선
		m_BallonTipRoot.SetActive( false );
		// The tip is hidden first and shown only for the base that the user's clan registered to
		// attack, in the battle that is currently open on the map.
		if ( Main.m_PrivateAzitMapWindow.m_AzitBattleUniqueIndex == Main.m_UserData.m_MyClanData.m_CurRegPrivateAzitBattleUniqueIndex &&
			m_pPAZ.m_Index == Main.m_UserData.m_MyClanData.m_CurRegAttackPrivateAzitIndex )
		{
			m_BallonTipRoot.SetActive( true );
			// States 0 and 1 are checked separately. Any other state leaves the tip visible with
			// whatever text the label already held.
			if ( Main.m_PrivateAzitMapWindow.m_AzitBattleState == 0 )
			{
				// 전투 \n대기중
				m_ClanStateLabel.text = ErrorList.GetErrorText( 20412 );
			}
				
			if ( Main.m_PrivateAzitMapWindow.m_AzitBattleState == 1 )
			{
				// 전투 \n진행중
				if ( m_pPAZ.m_OwnerUserIndex == -1)
				{
					// In state 1 the tip stays only while the base has no owner (owner index -1).
					// An owned base hides it again.
					m_ClanStateLabel.text = ErrorList.GetErrorText( 20413 );
				}
				else
				{
					m_BallonTipRoot.SetActive( false );
				}
			}
		}
	}

	//-------------------------------------------------------------------------------
	void ClickBtn()
	{
		Main.m_PrivateAzitMapWindow.SetMapFocus( this );
	}
}
