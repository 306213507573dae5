/*
 * Drives the lobby screen: InitGUI binds NGUI ids to fields and to handler method names once, and
 * OpenWindow refreshes the user info, hero count, character slots and costume displays before
 * bringing the panel in. While the lobby is visible, Update moves the decorative birds and
 * advances a raid-ticket time counter, asking the server for tickets once that counter reaches
 * GET_TIMETICKET_TIME. Most button handlers play a sound and open another window held in the
 * static Main registry. The three server requests share one pattern: each waits until
 * Main.m_PHPServerLayer is idle, posts an encrypted dictionary and lets the layer read the reply.
 * The RES_ methods split a reply into '&' records and '`' fields. InitGUI must run before any
 * other method, because they all use the fields it fills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using GooglePlayGames;

public class LobbyWindowManager : MonoBehaviour
{
    /// <summary>
    /// Seconds the time-ticket counter must reach before a ticket request is sent; it is also the
    /// base of the countdown shown in the label.
    /// </summary>
    const double GET_TIMETICKET_TIME = 300d;

    NGUI_MyPanelManager m_MainPanel;

	/// <summary>
	/// Set by OpenWindow and cleared by CloseWindow; Update does nothing while it is false.
	/// </summary>
	bool m_isVisible;

    bool m_InitGUI;

    UITexture m_MyFaceTexture;

    /// <summary>
    /// Seconds left before the next bird flight. It starts at 0, so the first visible frame
    /// launches the birds.
    /// </summary>
    float m_isBirdsFlyDelay;

    GameObject[] m_Brids = new GameObject[3];

    /// <summary>
    /// The four lobby character slots (ids 6170-6173), filled by UpdateCharStateWindow from
    /// CharacterManager.GetCharacter(0..3).
    /// </summary>
    LobbyCharSlot[] m_CurCharSlot = new LobbyCharSlot[4];

    InnCharListSlot m_ExpCharSlot;

	UILabel m_CurHeroCntLabel;

    UILabel m_UserNickNameLabel;
    UILabel m_ClanNameLabel;

    UISlider m_UserExpGauge;
    public UILabel m_BattleRatingLabel;

    public LobbyPrincessCostumInfo m_LobbyPrincessCostumInfo;
    public LobbyPetCostumInfo m_LobbyPetCostumInfo;

	GameObject m_GoldPanel;

    UISlider m_BoxGauge;
    GameObject m_FaceBookRubyEventBtn;
    UILabel m_GiftGaugeValueLabel;

    public UIToggle m_GiftGaugeOnOffToggle;

	UILabel m_TimeTicketLeftTimeLabel;
	
	/// <summary>
	/// On each frame the ticket counter is active, the time elapsed since this instant is added to
	/// the counter and this value is reset to now.
	/// </summary>
	public DateTime m_LastCheckTime;
	
	/// <summary>
	/// True while a gettimeticket request is pending, so the once-per-second check does not start a
	/// second coroutine while the counter stays above the limit.
	/// </summary>
	bool m_SendGetTimeTicketPacket;

    GameObject m_EventTimeRoot;
    

    GameObject m_GooglePlayAchBtn;
    GameObject m_GooglePlayRankingBtn;
    /// <summary>
    /// Flipped by ClickGooglePlayBtn; it decides whether the Google Play sub buttons slide out or
    /// back.
    /// </summary>
    public bool m_isLobbyGooglePlaySubBtnShow;

    /// <summary>
    /// Handlers are bound by method-name strings on this GameObject, so renaming any Click method
    /// also means changing its string here.
    /// </summary>
    public void InitGUI()
    {
        // A repeated call returns at once, so buttons are never bound twice and fields are not
        // looked up again.
        if (m_InitGUI)
            return;

        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>( 6100 );

		//맨위
        NGUI_IDManager.SetButtonEvent( 6101, gameObject, "ClickPortal" );
        NGUI_IDManager.SetButtonEvent( 6102, gameObject, "ClickLibrary" );
        NGUI_IDManager.SetButtonEvent( 6103, gameObject, "ClickINN" );
        NGUI_IDManager.SetButtonEvent( 6104, gameObject, "ClickMakingRoom" );
        NGUI_IDManager.SetButtonEvent( 6105, gameObject, "ClickOption" );
        NGUI_IDManager.SetButtonEvent( 6106, gameObject, "ClickFriend" );
        NGUI_IDManager.SetButtonEvent( 6107, gameObject, "ClickQuest" );
        NGUI_IDManager.SetButtonEvent( 6108, gameObject, "ClickMaterialInven" );
        NGUI_IDManager.SetButtonEvent( 6109, gameObject, "ClickDungeon" );
        NGUI_IDManager.SetButtonEvent( 6110, gameObject, "ClickRanking" );
        NGUI_IDManager.SetButtonEvent( 6111, gameObject, "ClickArrive" );
        NGUI_IDManager.SetButtonEvent( 6112, gameObject, "ClickEqip" );
        NGUI_IDManager.SetButtonEvent( 6113, gameObject, "ClickDefenseTown" );
        NGUI_IDManager.SetButtonEvent( 6114, gameObject, "ClickMail" );
        NGUI_IDManager.SetButtonEvent( 6115, gameObject, "ClickShop" );
        NGUI_IDManager.SetButtonEvent( 6116, gameObject, "ClickPvP" );
        NGUI_IDManager.SetButtonEvent( 6117, gameObject, "ClickLogbridge" );
        NGUI_IDManager.SetButtonEvent( 6118, gameObject, "ClickPasswordChest" );
		NGUI_IDManager.SetButtonEvent( 6119, gameObject, "ClickClan" );
		

        for (int i = 0; i < 3; i++)
        {
            // Ids 6130-6132 are the three birds moved by SetFlyBirds.
            m_Brids[i] = NGUI_IDManager.FindInID<Transform>(6130 + i).gameObject;
        }





		m_ExpCharSlot = NGUI_IDManager.FindInID<InnCharListSlot>(6151);
		m_CurHeroCntLabel = NGUI_IDManager.FindInID<UILabel>( 6142 );

        m_UserNickNameLabel = NGUI_IDManager.FindInID<UILabel>( 6152 );
        m_ClanNameLabel = NGUI_IDManager.FindInID<UILabel>(6153);
        m_UserExpGauge = NGUI_IDManager.FindInID<UISlider>( 6154 );
        m_BattleRatingLabel = NGUI_IDManager.FindInID<UILabel>( 6156 );

        NGUI_IDManager.SetButtonEvent( 6157, gameObject, "ClickBoxBtn" );
        m_BoxGauge = NGUI_IDManager.FindInID<UISlider>( 6158 );
        NGUI_IDManager.SetButtonEvent( 6159, gameObject, "ClickEventBtn" );
        // Id 6159 is both the event-code button and the object that ShowFaceBookRubyEventBtn shows
        // or hides.
        m_FaceBookRubyEventBtn = NGUI_IDManager.FindInID<Transform>( 6159 ).gameObject;
        m_GiftGaugeValueLabel = NGUI_IDManager.FindInID<UILabel>( 6160 );
        // The toggle at 6161 is also bound as a button; ClickRubyGiftBoxOnOffToggle reads its
        // value after the click.
        m_GiftGaugeOnOffToggle = NGUI_IDManager.FindInID<UIToggle>( 6161 );
        NGUI_IDManager.SetButtonEvent( 6161, gameObject, "ClickRubyGiftBoxOnOffToggle" );
		
		// Placeholder values, replaced when OpenWindow calls UpdateUserInfo and
		// UpdateHeroCntLabel.
		m_CurHeroCntLabel.text = "0/0";

		m_UserNickNameLabel.text = string.Empty;
        m_ClanNameLabel.text = string.Empty;
        m_UserExpGauge.value = 0f;
        
		for ( int i = 0; i < 4; i++ )
		{
			m_CurCharSlot[i] = NGUI_IDManager.FindInID<LobbyCharSlot>(6170 + i);
			// Each slot stores its own position 0-3.
			m_CurCharSlot[i].m_CharSlotIndex = i;
			
			m_CurCharSlot[i].SetOpenType(InnCharListSlotOpenType.Lobby);
		}

		m_LobbyPrincessCostumInfo = NGUI_IDManager.FindInID<LobbyPrincessCostumInfo>(6155 );

		m_GoldPanel = NGUI_IDManager.FindInID<Transform>( 6180 ).gameObject;
        
        NGUI_IDManager.SetButtonEvent( 6181, gameObject, "ClickLobbyChatBtn" );
        NGUI_IDManager.SetButtonEvent( 6182, gameObject, "ClickFarmBtn" );
		NGUI_IDManager.SetButtonEvent( 6183, gameObject, "ClickDungeonShortcut" );


        //로비 종합 구글플레이
		NGUI_IDManager.SetButtonEvent( 6184, gameObject, "ClickGooglePlayBtn" );
        NGUI_IDManager.SetButtonEvent(6185, gameObject, "ClickGooglePlayAchievementBtn");
        NGUI_IDManager.SetButtonEvent(6186, gameObject, "ClickGooglePlayRankingBtn");
        NGUI_IDManager.SetButtonEvent(6186, gameObject, "ClickGooglePlayRankingBtn");

        NGUI_IDManager.SetButtonEvent( 6187, gameObject, "ClickOption" );
        NGUI_IDManager.SetButtonEvent( 6188, gameObject, "ClickSpecialSummon" );
        NGUI_IDManager.SetButtonEvent( 6189, gameObject, "ClickInfinityDungeonBtn" );
		NGUI_IDManager.SetButtonEvent( 6190, gameObject, "ClickDayDungeonBtn" );
        NGUI_IDManager.SetButtonEvent(6191, gameObject, "ClickMakeRuneBtn");
		
		NGUI_IDManager.SetButtonEvent( 6192, gameObject, "ClickPetBtn" );
		m_LobbyPetCostumInfo = NGUI_IDManager.FindInID<LobbyPetCostumInfo>(6193 );
        
		NGUI_IDManager.SetButtonEvent( 6194, gameObject, "ClickQuest2" );

        // Cached so ShowLobbyLeftTimePanel and HideGoogleBtn can tween and hide them.
        m_GooglePlayAchBtn = NGUI_IDManager.FindInID<Transform>(6185).gameObject;
        m_GooglePlayRankingBtn = NGUI_IDManager.FindInID<Transform>(6186).gameObject;

        NGUI_IDManager.SetButtonEvent( 6195, gameObject, "ClickEliteDungeon" );

        // Called with false, so both Google Play sub buttons tween to x 0 and are hidden at start.
        // It reads the two buttons cached above, so it must stay after them.
        ShowLobbyLeftTimePanel(false);

		m_TimeTicketLeftTimeLabel = NGUI_IDManager.FindInID<UILabel>( 6196 );

		 m_EventTimeRoot = NGUI_IDManager.FindInID<Transform>(6197).gameObject;		
    }

	/// <summary>
	/// m_isEventTime equal to 1 shows the event-time root; any other value hides it.
	/// </summary>
	public void UpdateEventTime()
	{
        print("UpdateEventTime " + Main.m_UserData.m_isEventTime);
	    if (Main.m_UserData.m_isEventTime == 1)
	    {
            //이벤트 중
            m_EventTimeRoot.SetActive(true);
	    }
	    else
	    {
            //이벤트 끝
            m_EventTimeRoot.SetActive(false);
	    }
	}

    void ClickPetBtn()
    {
        Main.m_PetWindow.OpenWindow();
    }
    public void ClickEventBtn()
    {
        Main.m_EventCodeWindow.OpenWindow();
    }

    /// <summary>
    /// The value is inverted: a state of 1 hides the button and any other value shows it.
    /// </summary>
    public void ShowFaceBookRubyEventBtn(int _isState)
    {
        if (_isState == 1)
        {
            m_FaceBookRubyEventBtn.SetActive(false);
        }
        else
        {
            m_FaceBookRubyEventBtn.SetActive(true);
        }
    }

    /// <summary>
    /// The gauge fills in reverse. For example, _BoxGauge 250 gives a slider of 0.75 and the label
    /// "750/1000". Inputs above 1000 give negative values.
    /// </summary>
    public void SetBoxGaugeValue(int _BoxGauge)
    {
        m_BoxGauge.value = 1f - ((float)_BoxGauge / 1000f);
        m_GiftGaugeValueLabel.text = string.Format("{0}/{1}", 1000 - _BoxGauge, 1000);
    }

    /// <summary>
    /// Sends 1 when the toggle is on and 0 when it is off; the toggle already shows its new state
    /// before the server replies.
    /// </summary>
    void ClickRubyGiftBoxOnOffToggle()
    {
        if (m_GiftGaugeOnOffToggle.value)
        {
            StartCoroutine(REQ_ChangeGiftBoxToggle(1));
        }
        else
        {
            StartCoroutine(REQ_ChangeGiftBoxToggle(0));
        }
    }

    void ClickBoxBtn()
    {
        // This button only shows a fixed info message; it opens no window.
        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText((int)ErrorStringIndex.CHAT_INFO_MESSAGE14));
    }

    /// <summary>
    /// Each click flips the flag, so the first click slides the buttons out and the second slides
    /// them back.
    /// </summary>
    public void ClickGooglePlayBtn()
    {
        m_isLobbyGooglePlaySubBtnShow = !m_isLobbyGooglePlaySubBtnShow;
        ShowLobbyLeftTimePanel(m_isLobbyGooglePlaySubBtnShow);
    }

    public void ClickSpecialSummon()
    {
        Main.m_SpecialSummonWindow.OpenWindow();
    }

    /// <summary>
    /// When shown, both buttons are activated and tween over 0.25 s to local x 65 and 130. When
    /// hidden, both tween back to x 0, and HideGoogleBtn deactivates both when each tween ends, so
    /// it runs twice.
    /// </summary>
    public void ShowLobbyLeftTimePanel(bool _isShow)
    {
        if (_isShow)
        {
            m_GooglePlayAchBtn.SetActive(true);
            m_GooglePlayRankingBtn.SetActive(true);

            LeanTween.moveLocalX(m_GooglePlayAchBtn, 65f, 0.25f).setEase(LeanTweenType.easeInQuart).setLoopClamp().setRepeat(1);
            LeanTween.moveLocalX(m_GooglePlayRankingBtn, 130f, 0.25f).setEase(LeanTweenType.easeInQuart).setLoopClamp().setRepeat(1);
        }
        else
        {
            LeanTween.moveLocalX(m_GooglePlayAchBtn, 0f, 0.25f).setEase(LeanTweenType.easeInQuart).setLoopClamp().setRepeat(1).setOnComplete(HideGoogleBtn);
            LeanTween.moveLocalX(m_GooglePlayRankingBtn, 0f, 0.25f).setEase(LeanTweenType.easeInQuart).setLoopClamp().setRepeat(1).setOnComplete(HideGoogleBtn);
        }
    }

    void HideGoogleBtn()
    {
        m_GooglePlayAchBtn.SetActive(false);
        m_GooglePlayRankingBtn.SetActive(false);
    }

	/// <summary>
	/// Returns the first of the four slots, in index order, whose character has the requested army
	/// type. Empty slots are skipped, and null is returned when no slot matches.
	/// </summary>
	public LobbyCharSlot GetTalkChar( ArmyType _TalkArmyType )
	{

		for ( int i = 0; i < m_CurCharSlot.Length; i++ )
		{
            LobbyCharSlot pSlot = m_CurCharSlot[i];
			
			if ( pSlot.m_pCharInvenData == null )
				continue;
			
			if ( pSlot.m_pCharInvenData.pCHT.m_ArmyType != (int)_TalkArmyType )
				continue;

			return pSlot;

		}

		return null;
	}

    /// <summary>
    /// If the player is not signed in, this only starts authentication and ignores the result, so
    /// the player must click again after signing in to see the achievements.
    /// </summary>
    void ClickGooglePlayAchievementBtn()
    {
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            Social.localUser.Authenticate((bool success) =>
            {
            });
        }

        else
        {

            Social.ShowAchievementsUI();

        }
    }

    /// <summary>
    /// Same sign-in handling as the achievement button, but this opens the leaderboard UI.
    /// </summary>
    void ClickGooglePlayRankingBtn()
    {
        if (!PlayGamesPlatform.Instance.IsAuthenticated())
        {
            Social.localUser.Authenticate((bool success) =>
            {
            });
        }

        else
        {

            Social.ShowLeaderboardUI();
        }
    }

	void ClickFarmBtn()
    {
        Main.m_FarmWindow.OpenWindow();
    }

	void ClickLobbyChatBtn()
    {

		Main.m_ChatWindow.OpenWindow();
    }

	/// <summary>
	/// Both AddRubyBtn and AddGoldBtn open the general shop window.
	/// </summary>
	void AddRubyBtn()
	{
		Main.m_ShopWindow.OpenWindow();
	}
	
	void AddGoldBtn()
	{
		Main.m_ShopWindow.OpenWindow();
	}
	
	public void ShowGoldPanel( bool _isShow )
	{
		m_GoldPanel.SetActive(_isShow);
	}
	/// <summary>
	/// Builds a temporary CharInvenData from the user's current exp character and exp, with
	/// m_UniqueIndex -1 instead of an inventory id, and shows it in the exp slot. If the table
	/// lookup fails, the slot is cleared and the gauge is set to 0. The nickname and clan labels
	/// are written in both cases.
	/// </summary>
	public void UpdateUserInfo()
	{
		CharTable pExpCHT = Main.m_GameTableManager.Find_CHT_Table(Main.m_UserData.m_UserInfo.m_CurExpCharTableIndex);

		if ( pExpCHT != null )
		{
			CharInvenData pExpCharInvenData = new CharInvenData();
			
			pExpCharInvenData.m_CharIndex = Main.m_UserData.m_UserInfo.m_CurExpCharTableIndex;
			// Exp is cast to int here and again for GetExpGauge below.
			pExpCharInvenData.m_CurExp = (int)Main.m_UserData.m_UserInfo.m_Exp;
			pExpCharInvenData.m_CurGrade = Main.m_UserData.m_UserInfo.m_CurExpCharCurGrade;
			pExpCharInvenData.m_UniqueIndex = -1;
			
			pExpCharInvenData.pCHT = pExpCHT;
			
			m_ExpCharSlot.SetOpenType( InnCharListSlotOpenType.Lobby );
			m_ExpCharSlot.SetData( pExpCharInvenData );
			
			m_UserExpGauge.value = Main.m_CharacterManager.GetExpGauge( (int)Main.m_UserData.m_UserInfo.m_Exp );

		}
		
		else
		{

		    m_ExpCharSlot.SetData(null);
            m_UserExpGauge.value = 0f;
            m_ClanNameLabel.text = string.Empty;
		}

		
        // Runs after either branch, so the clan label always ends up holding m_MyClanName.
        m_UserNickNameLabel.text = string.Format("{0}", Main.m_UserData.m_UserInfo.m_NickName);
        m_ClanNameLabel.text = Main.m_UserData.m_UserInfo.m_MyClanName;
	}

	/// <summary>
	/// Capacity is 50 plus m_AddInnSlot. For example, 10 extra slots and 37 heroes give "37 / 60".
	/// </summary>
	public void UpdateHeroCntLabel()
	{
		// ObscuredInt comes from the anti-cheat library and keeps the value obscured in memory.
		ObscuredInt iTotalSlotCount = 50 + Main.m_UserData.m_AddInnSlot;

		m_CurHeroCntLabel.text = string.Format("{0} / {1}",Main.m_CharacterManager.m_CharInven.Count, iTotalSlotCount );
	}

    void ClickClan()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_ClanWindow.OpenWindow();
    }

    void ClickPasswordChest()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_PasswordChestWindowManager.OpenWindow();
    }

    void ClickMaterialInven()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_MaterialInvenWindow.OpenWindow();
    }

    void ClickMail()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_MailBoxWindow.OpenWindow();
    }

    void ClickEqip()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_EquipWindow.OpenWindow();
    }

    void ClickPortal()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_SummonManager.OpenWindow();
    }

    void ClickLibrary()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_CollectionWindow.OpenWindow(CollectionWindowOpenType.None);
    }

    void ClickINN()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_INNWindowManager.OpenWindow();
    }
    void ClickMakingRoom()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_MakingWindow.OpenWindow();
    }

    void ClickOption()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_OptionWindow.OpenWindow();
    }

    void ClickFriend()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_FriendListWindow.OpenWindow();
    }

    /// <summary>
    /// The quest button opens the collection window on its Trophy tab, while ClickQuest2 opens the
    /// quest window.
    /// </summary>
    void ClickQuest()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_CollectionWindow.OpenWindow(CollectionWindowOpenType.Trophy);
    }

    void ClickQuest2()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_QuestWindow.OpenWindow();
    }

    void ClickShop()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_ShopWindow.OpenWindow();
    }

    /// <summary>
    /// Looks up the stage after the highest cleared one (index + 1) and asks for confirmation with
    /// its ticket cost and name. m_EnterSST records the stage for the EnterStage message box. If no
    /// such stage exists, only the sound plays.
    /// </summary>
    void ClickDungeonShortcut()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);

	    StageStateTable sst = Main.m_GameTableManager.Find_SST_Table(Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex+1);

	    if (sst != null)
	    {
	        string sTemp = string.Format( ErrorList.GetErrorText((int)ErrorStringIndex.GOBATTLE_WARNING02),
			    sst.m_NeedTicketCnt, sst.m_StageName);
	        Main.m_MessageBoxManager.Add_Message(GameMessageType.EnterStage, sTemp);
	        Main.m_MessageBoxManager.m_EnterSST = sst;
	    }
    }

    /// <summary>
    /// Clears both elite flags and copies the normal-progress index into the shared
    /// m_iMaxClearStageIndex, which ClickDungeonShortcut reads. It then opens the world map and
    /// requests the server time.
    /// </summary>
    void ClickDungeon()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
		Main.m_Stage.SetEliteNormalDungeon(false);
		Main.m_Stage.SetEliteDungeon(false);

        Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex = Main.m_UserData.m_UserInfo.m_iMaxClearNormalStageIndex;

        Main.m_WorldMapWindow.OpenWindow();

        StartCoroutine(REQ_GetServerTime());
    }

    /// <summary>
    /// Entry requires a normal max-clear index of at least 699; otherwise a message is shown and
    /// the method returns before the sound plays. It sets only the elite-normal flag and copies the
    /// elite progress into the shared index, so the dungeon shortcut then targets the next elite
    /// stage.
    /// </summary>
    public void ClickEliteDungeon()
    {
        if (Main.m_UserData.m_UserInfo.m_iMaxClearNormalStageIndex < 699)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "일반 던전을 올 클리어 하셔야 입장 가능합니다.");
            return;
        }
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_Stage.SetEliteNormalDungeon(true);
        Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex = Main.m_UserData.m_UserInfo.m_iMaxClearEliteStageIndex;

        Main.m_WorldMapWindow.OpenWindow();
        StartCoroutine(REQ_GetServerTime());
    }

    void ClickRanking()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_ScoreWindow.OpenWindow();
    }

    void ClickArrive()
    {
        Main.m_SFXManager.PlaySound("menu_open", false, 1.0f);
        Main.m_SummonManager.ClickArriveBtn();
    }
    

    public void SetMyPicture( Texture2D _pTexture )
    {
        m_MyFaceTexture.mainTexture = _pTexture;
    }

    /// <summary>
    /// Counts the delay down each frame. When it runs out, it picks a new delay of 10-200 s and a
    /// shared start and end line, then gives each bird one random offset that is added to both its
    /// start and end. The three birds therefore fly in parallel formation.
    /// </summary>
    void SetFlyBirds()
    {
        m_isBirdsFlyDelay -= Time.deltaTime;

        if (m_isBirdsFlyDelay > 0f)
            return;

        // With integer arguments, Random.Range excludes the maximum, so the start x is 900-999 and
        // the offsets are -100..99 and -30..29.
        m_isBirdsFlyDelay = UnityEngine.Random.Range( 10f, 200f );

        

        Vector3 vStartPos = new Vector3(UnityEngine.Random.Range( 900, 1000 ), UnityEngine.Random.Range( 300, 180 ), 0f); 
        Vector3 vEndPos = new Vector3( -1000f, UnityEngine.Random.Range( 300, 180 ), 0f);

        for ( int i = 0; i < m_Brids.Length; i++ )
        {
            Vector3 vOffsetPos = new Vector3( UnityEngine.Random.Range( -100, 100 ), UnityEngine.Random.Range( -30, 30 ), 0f);
            
            m_Brids[i].transform.localPosition = vStartPos + vOffsetPos;
            
            Hashtable hashtable = new Hashtable();
            hashtable.Add( "position", vEndPos + vOffsetPos );
            hashtable.Add( "easetype", iTween.EaseType.linear );
            // Each bird gets its own linear flight time of about 18.25-22.25 s, so the formation
            // spreads out a little as it crosses.
            hashtable.Add( "time", 20.25f + UnityEngine.Random.Range( -2f, 2f ) );
            hashtable.Add( "delay", 0f );
            hashtable.Add( "islocal" , true );
            
            iTween.MoveTo( m_Brids[i], hashtable );
        }
    }

    /// <summary>
    /// Data is refreshed before BringIn, so the panel never animates in with stale labels or slots.
    /// </summary>
    public void OpenWindow()
    {
        UpdateUserInfo();
        UpdateHeroCntLabel();
        Main.m_LevelBonusWindow.UpdateList();

        m_isVisible = true;

        m_MainPanel.BringIn();

        Main.m_SummonManager.SummonEffectOn();

        UpdateCharStateWindow();
        UpdatePrincessDress();
        UpdatePetDress();
        Main.m_StoryQuestLobbyWindow.UpdateWindow();
        Main.m_LobbyWindowManager.ShowGoldPanel(true);
    }

    /// <summary>
    /// If no table row matches, the display keeps whatever costume it showed before; UpdatePetDress
    /// behaves the same way.
    /// </summary>
    public void UpdatePrincessDress()
    {
        MaterialMixTable pMixTable = Main.m_GameTableManager.Find_MIX_Table(Main.m_CharacterManager.m_CurPrincessCostumIndex);

        if (pMixTable != null)
        {
            m_LobbyPrincessCostumInfo.SetData(pMixTable);
        }
    }

    public void UpdatePetDress()
    {
        PetTable pPetTable = Main.m_GameTableManager.Find_PET_Table(Main.m_UserData.iSelectedPetIndex);
        if (pPetTable != null)
        {
            m_LobbyPetCostumInfo.SetData(pPetTable);
        }
    }

    /// <summary>
    /// Fills slots 0-3 from the character manager, then recalculates the battle rating.
    /// </summary>
    public void UpdateCharStateWindow()
    {
        for ( int i = 0; i < 4; i++ )
        {
            m_CurCharSlot[i].SetData(Main.m_CharacterManager.GetCharacter(i));
        }

        Main.m_CharacterManager.UpdateMyBattleRating();
    }

    /// <summary>
    /// Clearing m_isVisible stops the bird and ticket-timer work in Update until the lobby opens
    /// again.
    /// </summary>
    public void CloseWindow()
    {
        m_LobbyPrincessCostumInfo.CloseWindow();
        m_isVisible = false;
        m_MainPanel.Dismiss();

	}

    /// <summary>
    /// Per-frame work runs only while the lobby is visible.
    /// </summary>
    public void Update()
    {
        if (!m_isVisible)
            return;

        SetFlyBirds();
        UpdateTimeTicketLeftTime();
    }

    public void ClickMakeRuneBtn()
    {
        Main.m_RuneMakeWindow.OpenWindow();
    }

    /// <summary>
    /// The coroutine polls every 0.1 s until the shared server layer is free. It then posts the
    /// "select" action and its parameters, encrypted by AES256.GetEncryptString, as the "data"
    /// field. SentPacket and ReceivePacket bracket the wait on the shared WWW, and
    /// ParseDownloadData reads the reply.
    /// </summary>
    public IEnumerator REQ_ChangeGiftBoxToggle(int _On1Off0)
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "changegiftboxtoggle");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("GiftBoxToggle", _On1Off0.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();

        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {

        }
    }

    /// <summary>
    /// A result of "0" shows an empty message box. A result of "1" splits the text into '&amp;'
    /// records of '`' fields. Any result is returned unchanged.
    /// </summary>
    public string RES_ChangeGiftBoxToggle(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0": //실패
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1": //성공
                string[] tempText1 = _text.Split('&');
                string[][] tempText2 = new string[tempText1.Length][];

                for (int i = 0; i < tempText1.Length; i++)
                {
                    tempText2[i] = tempText1[i].Split('`');
                }

                break;
        }

        return _Result;
    }

    //서버시간 얻어오기 요청 시작
    public IEnumerator REQ_GetServerTime()
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "getservertime");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();

        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {

        }
    }

    /// <summary>
    /// On "1", field 1 of the first record is parsed as the server time. For example,
    /// "t`12345.5&amp;" splits into ["t","12345.5"] and [""], the loop runs once and
    /// Main.m_ServerTime becomes 12345.5.
    /// </summary>
    public string RES_GetServerTime(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0": //실패
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1": //성공
                string[] tempText1 = _text.Split('&');
                string[][] tempText2 = new string[tempText1.Length][];

                for (int i = 0; i < tempText1.Length; i++)
                {
                    tempText2[i] = tempText1[i].Split('`');
                }

                for (int i = 0; i < tempText2.Length - 1; i++)
                {
                    // The invariant culture keeps '.' as the decimal point whatever the device
                    // locale is.
                    Main.m_ServerTime = double.Parse(tempText2[0][1], System.Globalization.CultureInfo.InvariantCulture);
                }

                break;
        }

        return _Result;
    }
    //서버시간 얻어오기 요청 끝

    //입장 티켓 종합 요청 시작
    public IEnumerator REQ_gettimeticket()
    {
        m_SendGetTimeTicketPacket = true;
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "gettimeticket");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();

        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {

        }
        m_SendGetTimeTicketPacket = false;
    }

    /// <summary>
    /// Every record except the last, which is the empty piece after the trailing '&amp;', carries
    /// the current ticket count in field 1 and the counter in field 2. For example, "r`3`120&amp;"
    /// sets the tickets to 3 and the counter to 120, which the label shows as 03:00. If there are
    /// several records, the last one wins.
    /// </summary>
    public string RES_gettimeticket(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0": //실패
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1": //성공
                string[] tempText1 = _text.Split('&');
                string[][] tempText2 = new string[tempText1.Length][];

                for (int i = 0; i < tempText1.Length; i++)
                {
                    tempText2[i] = tempText1[i].Split('`');
                }

                for (int i = 0; i < tempText2.Length - 1; i++)
                {
                    int iCurRaidTicket = int.Parse(tempText2[i][1]);     //지금 갖고 있는 횟수
					Main.m_UserData.iTimeRaidTicketLastGetTime = int.Parse(tempText2[i][2]);  //시간 제한

                    Main.m_UserData.m_RaidTicketController.SetValue(iCurRaidTicket);
					m_SendGetTimeTicketPacket = false;
                }
                break;
        }
        return _Result;

    }
    //입장 티켓 종합 요청 끝
	
	void UpdateTimeTicketLeftTimeLabel()
	{
		int iSecCnt = (int)(LobbyWindowManager.GET_TIMETICKET_TIME - Main.m_UserData.iTimeRaidTicketLastGetTime );
		int iTempSecCnt = iSecCnt;
		int iSec;
		int iMin;

		iMin = iTempSecCnt / 60;
		iSec = iTempSecCnt % 60;
		
		iMin = iMin % 60;

		m_TimeTicketLeftTimeLabel.text = string.Format( "{0:00}:{1:00}", iMin, iSec );
	}
	
	/// <summary>
	/// Seconds until the next once-per-second check; it starts at 0, so the first active frame
	/// checks at once.
	/// </summary>
	float m_fUpdateTime;
	/// <summary>
	/// Runs only when GetiTimeRaidTicketLastGetTime is true. The counter advances by wall-clock
	/// time every frame, but the limit check and the label refresh happen only once per second.
	/// </summary>
	void UpdateTimeTicketLeftTime()
	{
	    if (Main.m_UserData.GetiTimeRaidTicketLastGetTime == false)
	        return;
		
        // Within this class m_LastCheckTime only advances here. The first active frame after the
        // lobby becomes visible again therefore adds the whole time the lobby was hidden.
        TimeSpan timeSinceLastCheck = DateTime.Now - m_LastCheckTime;
		
		Main.m_UserData.iTimeRaidTicketLastGetTime += timeSinceLastCheck.TotalSeconds;
		
		m_LastCheckTime = DateTime.Now;
		
		m_fUpdateTime -= Time.deltaTime;

		if ( m_fUpdateTime <= 0f )
		{
			m_fUpdateTime = 1f;
			
		    // While a request is pending, the label is not refreshed and keeps its last value
		    // until the reply resets the counter.
		    if ( Main.m_UserData.iTimeRaidTicketLastGetTime >= LobbyWindowManager.GET_TIMETICKET_TIME )
		    {
		        if (m_SendGetTimeTicketPacket == false)
		            StartCoroutine(REQ_gettimeticket());
		    }
		    else
		    {
				UpdateTimeTicketLeftTimeLabel();
			}
		}
	}
}
