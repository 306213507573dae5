/*
 * Shows one base on the five-win server battle map and refreshes only when SetData runs, since
 * Start and Update do nothing. UpdateWindow picks the owner texts and a server icon from the
 * owning server index, highlights the owner name when it matches the current user's ID, and shows
 * the map number. It also raises a balloon tip from the map window's battle state when this base
 * is the one the user's clan registered to attack. Clicking passes this icon to that map window
 * for focusing.
 */
using UnityEngine;

public class Server5WinBattleIcon : MonoBehaviour {

	public Server5WinBattleTable m_pAZT;
	public UISprite m_BuildingSprite;
	public UILabel m_OwnerNameLabel;
	public UIButton m_EnterBtn;
	public UISprite m_AreaBG;
	public GameObject m_BallonTipRoot;
	public UILabel m_MapNumLabel;
	public UILabel m_ServerNameLabel;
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
	public void SetData( Server5WinBattleTable _pAZT )
	{
		// Must be set before UpdateWindow, which reads every field from this row.
		m_pAZT = _pAZT;
		UpdateWindow();
	}
	
	//-------------------------------------------------------------------------------
	// 갱신창.
	//-------------------------------------------------------------------------------
	private void UpdateWindow()
	{
		// 소유자 없으면
		if ( m_pAZT.m_OwnerServerIndex == -1 ) 
		{
			// With no owner server (index -1), both texts are cleared and the fixed "serverempty"
			// sprite is shown, so server lookups never run with -1.
			m_ServerNameLabel.text = string.Empty;
			m_OwnerNameLabel.text = string.Empty;
			m_BuildingSprite.spriteName = "serverempty";
		}
		else	// 소유자 있으면.
		{
			// 서버 이름
			m_ServerNameLabel.text = string.Format( "({0})", CommonFuctions.GetServerName( m_pAZT.m_OwnerServerIndex ) );
			
			// 클랜 이름.
			m_OwnerNameLabel.text = string.Format( "{0}", m_pAZT.m_OwnerUserName );
			
			// 서버 아이콘.
			m_BuildingSprite.spriteName = string.Format( "server{0}", m_pAZT.m_OwnerServerIndex );
		}
		
		// Runs for owned and unowned bases alike. An empty owner name matches only if the user ID
		// is also empty.
		if ( m_pAZT.m_OwnerUserName == Main.m_UserData.m_UserInfo.m_ID )
		{
			m_OwnerNameLabel.color = new Color32( (byte)255, (byte)255, (byte)0, (byte)255 );
		}
		else
		{
			m_OwnerNameLabel.color = new Color32( (byte)255, (byte)255, (byte)255, (byte)255 );
		}
	
		// 말풍선
		m_BallonTipRoot.SetActive( false );
		// The map number label always shows the table index, whatever the balloon state is.
		m_MapNumLabel.text = string.Format( "{0}", m_pAZT.m_Index );
		// The tip is shown only when the map's current battle index equals the clan's registered
		// five-win battle and this base is the registered attack target.
		if ( Main.m_Server5WinBattleMapWindow.m_AzitBattleUniqueIndex == Main.m_UserData.m_MyClanData.m_CurRegServer5WinBattleUniqueIndex &&
			m_pAZT.m_Index == Main.m_UserData.m_MyClanData.m_CurRegAttackServer5WinAzitIndex )
		{
			m_BallonTipRoot.SetActive( true );
			// Only states 0 and 1 change anything. Other states keep the tip visible with its
			// previous text.
			if ( Main.m_Server5WinBattleMapWindow.m_AzitBattleState == 0 )
			{
				// 전투 \n대기중
				m_ClanStateLabel.text = ErrorList.GetErrorText( 20412 );
			}
				
			if ( Main.m_Server5WinBattleMapWindow.m_AzitBattleState == 1 )
			{
				// 전투 \n진행중
				if ( m_pAZT.m_OwnerUserIndex == -1)
				{
					// During state 1 the tip stays only for an unowned base (owner index -1).
					// Otherwise it is hidden again.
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
		Main.m_Server5WinBattleMapWindow.SetMapFocus( this );
	}
}
