/*
 * Shows one base on the server battle map and refreshes only when SetData runs, since Start and
 * Update do nothing. UpdateWindow writes the level and localized name, the owner label built from
 * the server name and clan name, and a fixed attack button text, and it always hides the balloon
 * tip. Clicking the icon asks the map window to focus on it. The reward button forwards to the map
 * window only when its battle state is not 1.
 */
using UnityEngine;
using System.Security.Cryptography;

public class ServerBattleIcon : MonoBehaviour {

	public ServerBattleTable m_pAZT;
	public UISprite m_BuildingSprite;
	public UILabel m_NameLabel;
	public UILabel m_OwnerClanNameLabel;
	public UILabel m_GuildLevelLabel;
	public UIButton m_EnterBtn;
	public UISprite m_AreaBG;
	public GameObject m_BallonTipRoot;
	public UILabel m_ClanStateLabel;
	public UILabel m_ServerLabel;
	public UIButton m_GetSameServerRubyRewardBtn;
	public UILabel m_GetSameServerRubyRewardLabel;
	public UILabel	m_AttackBtnLabel;
	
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
	public void SetData( ServerBattleTable _pAZT )
	{
		// Must be set before UpdateWindow, which reads all of its values from this row.
		m_pAZT = _pAZT;
		UpdateWindow();
	}
	
	//-------------------------------------------------------------------------------
	// 갱신창.
	//-------------------------------------------------------------------------------
	private void UpdateWindow()
	{	
		// 몬스터.
		m_NameLabel.text = string.Format( "Lv.{0} {1}", m_pAZT.m_AzitMonsterLevel, m_pAZT.m_Name[Main.m_UserData.m_SelectedLanguageIndex] );
		
		// 길드 레벨.
		m_GuildLevelLabel.text = string.Empty;
		
		// 소유자 없으면.
		if ( m_pAZT.m_OwnerServerIndex == -1 )
		{
			// Owner index -1 means no owner, so the label is cleared and the server-name lookup is
			// skipped.
			m_OwnerClanNameLabel.text = string.Empty;
		}
		else
		{
			// 클랜 이름.
			m_OwnerClanNameLabel.text = string.Format( "({0}) {1}", CommonFuctions.GetServerName( m_pAZT.m_OwnerServerIndex ), m_pAZT.m_OwnerClanName );
		}
		
		// 서버에 소속되어 있는지.
		m_ServerLabel.text = string.Empty;
	
		// The clan name field is compared with the current user's ID. A match colours the label
		// yellow and anything else resets it to white.
		if ( m_pAZT.m_OwnerClanName == Main.m_UserData.m_UserInfo.m_ID )
		{
			m_OwnerClanNameLabel.color = new Color32( (byte)255, (byte)255, (byte)0, (byte)255 );
		}
		else
		{
			m_OwnerClanNameLabel.color = new Color32( (byte)255, (byte)255, (byte)255, (byte)255 );
		}
		
		// 말풍선
		m_BallonTipRoot.SetActive( false );
		
		// 전투 진행중..
		m_AttackBtnLabel.text = ErrorList.GetErrorText( 20479 );
	}

	//-------------------------------------------------------------------------------
	void ClickBtn()
	{
		// The map window receives this icon so it can read the row stored in m_pAZT.
		Main.m_ServerBattleMapWindow.SetMapFocus( this );
	}
	
	//-------------------------------------------------------------------------------
	void ClickServerRewardBtn()
	{
		// 전투 중이면 보상을 받을수 없다.
		if ( Main.m_ServerBattleMapWindow.m_AzitBattleState == 1 )
		{
			// 서버 전투 중이라 보상을 받을 수 없습니다.
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText( 20554 ) );
			// Returns after showing the message, so the map window never receives a reward request
			// while the battle state is 1.
			return;
		}
		Main.m_ServerBattleMapWindow.ClickServerRewardBtn( this );
	}
}
