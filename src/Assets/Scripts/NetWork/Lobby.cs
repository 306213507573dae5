/*
 * Drives the front-end flow from login through intro, nickname creation, lobby and stage as a
 * state machine run by one coroutine. init starts FSM, which wakes at the end of every frame and
 * switches on m_CurState. SetState changes the state and clears m_StateLoop, so the next FSM pass
 * runs the new state's entry block once; later passes run only its waiting logic. ClickLogin sets
 * a flag in m_EventState that the LOGIN state polls. The entry blocks open and close windows on
 * the shared Main objects and chain server requests in a fixed order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds input flags that FSM reads on later frames. m_ClickLoginBtn is set by ClickLogin and
/// cleared by the LOGIN state.
/// </summary>
public class EventState
{
    public bool m_ClickLoginBtn;
}
public class Lobby : MonoBehaviour{

    EventState          m_EventState    = new EventState();
    LOBBYSTATE          m_CurState      = LOBBYSTATE.NONE;
    /// <summary>
    /// False means the entry block of m_CurState has not run yet. SetState clears it, and each
    /// entry block sets it first.
    /// </summary>
    bool                m_StateLoop     = false;
    /// <summary>
    /// Set in CREATENICKNAME when a nickname is created. The next LOBBY entry consumes it once to
    /// show the first-lobby talk instead of the daily reward.
    /// </summary>
    public bool         m_FirstLogin    = false;
    
    public void SetState(LOBBYSTATE _State)
    {
        // Moving between LOBBY and STAGE in either direction forces a garbage collection and
        // unloads unused assets. Other transitions do not.
        if (m_CurState == LOBBYSTATE.STAGE && _State == LOBBYSTATE.LOBBY)
        {
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
        }
        if (m_CurState == LOBBYSTATE.LOBBY && _State == LOBBYSTATE.STAGE)
        {
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
        }
        print("ChangeLobbyState " + _State);
        // Cleared so that FSM reruns the entry block even when the same state is set again.
        m_StateLoop = false;
        m_CurState = _State;
    }
    public LOBBYSTATE GetState()
    {
        return m_CurState;
    }
    public void init()
    {
        // Each call starts another independent FSM loop over the same state fields.
        StartCoroutine(FSM());
    }
    public void ClickLogin()
    {
        m_EventState.m_ClickLoginBtn = true;
    }
    void LogOut()
    {

    }
    void ExitApplication()
    {
    }
	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    IEnumerator FSM()
    {
        while (true)
        {
            // Each pass waits for the end of a frame, so each pass handles only the state current
            // at that moment.
            yield return new WaitForEndOfFrame();
            switch (m_CurState)
            {
                case LOBBYSTATE.NONE:
                    // The start state moves straight to LOGIN. Because SetState clears
                    // m_StateLoop, LOGIN's entry block runs on the next pass.
                    if (m_StateLoop == false)
                    {
                        m_StateLoop = true;
                        Main.m_LobbyBGWindow.SetLoadingText(string.Empty);
                        SetState(LOBBYSTATE.LOGIN);
                        Main.m_googleAnalytics.LogScreen("Google");
                    }
                    break;
                case LOBBYSTATE.LOGIN:
                    if (m_StateLoop == false)
                    {
                        m_StateLoop = true;
                        Main.m_SFXManager.PlaySound("Battle04", false, 1);
                        
                        Main.m_LobbyBGWindow.OpenWindow();

                        // Clearing the flag here drops any click made before the login window
                        // opened.
                        m_EventState.m_ClickLoginBtn = false;
                    }
                    else
                    {
                        //로그인버튼을 누르면
                        if (m_EventState.m_ClickLoginBtn == true)
                        {
                            // After a click, the login window closes and FSM stays inside this
                            // state until the login request coroutine finishes.
                            Main.m_LoginWindow.CloseWindow();
                            Main.m_LobbyBGWindow.SetLoadingText("Login...");

                            yield return StartCoroutine(Main.m_PHPServerLayer.REQ_Login());
                            // "1" means the login succeeded. Any other result goes to the else
                            // branch, which lets the user click again.
                            if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
                            {
                                Main.m_GameTableManager.LoadGameTable();
                                
                                // A ServerState of 1 queues an ExitApp message with the
                                // maintenance text in the selected language. Neither this nor the
                                // update message below stops the loading steps that follow.
                                if(Main.m_UserData.m_MaintenanceStruct.ServerState == 1)
                                {
                                    string strMessage = Main.m_UserData.m_MaintenanceStruct.MaintenanceMessage[Main.m_UserData.m_SelectedLanguageIndex];
                                    Main.m_MessageBoxManager.Add_Message(GameMessageType.ExitApp, strMessage);
                                }
                                // The server's minimum bundle version is parsed with the invariant
                                // culture, so the decimal point reads the same on every device,
                                // and is then compared with 7.7.
                                if(float.Parse(Main.m_UserData.m_MaintenanceStruct.LimitEnterBundleVersion, System.Globalization.CultureInfo.InvariantCulture) > 7.7f)
                                {
                                    string strMessage = ErrorList.GetErrorText(203);
                                    Main.m_MessageBoxManager.Add_Message(GameMessageType.UpdateApp, strMessage);
                                    
                                    //GUI 앱업데이트로 이동
                                    Main.m_MustUpdate = true;
                                }
                                //맨처음 들어오면
                                bool ShowIntro = false;
                                // An empty nickname marks a new user, who goes to INTRO instead of
                                // LOBBY once loading finishes.
                                if (Main.m_UserData.m_UserInfo.m_NickName == string.Empty)
                                {
                                    ShowIntro = true;
                                }
                                //내길드 정보얻어오기
                                if (Main.m_UserData.m_UserInfo.m_MyClanIndex != -1)
                                {
                                    // Clan info is fetched only when the user has a clan, that is,
                                    // when the index is not -1.
                                    yield return StartCoroutine(Main.m_Clan_MyClanInfo_Window.REQ_myclaninfo());
                                }
                                // Artifact state is set from equip data already loaded with the
                                // login. The requests below run one after another, with
                                // InitServerData between the inventory request and the mail
                                // request.
                                Main.m_BattleManager.SetArtifactState(true, 0, Main.m_UserData.m_EquipHaveStateServerData);
                                
                                //캐릭터 인벤 정보 가져오기
                                yield return StartCoroutine(Main.m_CharacterManager.REQ_GetCharInven());

                                //로비에서 현재게임 상태를 업데이트 한다
                                Main.m_UserData.InitServerData();

                                //메일함 우편 리스트 가져오기
                                yield return StartCoroutine(Main.m_MailBoxWindow.REQ_GetMailList());

                                //과수원 정보 가져오기
                                yield return StartCoroutine(Main.m_FarmWindow.REQ_getfarminfo());


                                // The move to INTRO or LOBBY happens only after every request
                                // above has finished.
                                if (ShowIntro)
                                {
                                    SetState(LOBBYSTATE.INTRO);
                                }
                                else
                                {
                                    SetState(LOBBYSTATE.LOBBY);
                                }
                            }
                            else
                            {
                                //실패
                                m_EventState.m_ClickLoginBtn = false;
                                // On failure the click flag is reset and the login window reopens,
                                // so this state keeps polling for another click.
                                Main.m_LoginWindow.OpenWindow(false);
                            }
                        }
                    }
                break;
                case LOBBYSTATE.INTRO:
                    // The entry plays lobby music, closes the login windows and opens the intro
                    // talk from stage table key 9999 in the selected language. Nothing here sets
                    // the next state, so FSM stays in INTRO until SetState is called.
                    if (m_StateLoop == false)
                    {
                        m_StateLoop = true;
                        
                        Main.m_SFXManager.PlaySound("Lobby", false, 1);
                        Main.m_LobbyBGWindow.CloseWindow();
                        Main.m_LoginWindow.CloseWindow();

                        //Start Screen
                        List<string> IntroTalk = new List<string> { };

                        StageStateTable pSST = Main.m_GameTableManager.Find_SST_Table(9999);

                        Main.m_TalkWindowManager.OpenWindow(TalkType.Intro, pSST.StageIntroTalk[Main.m_UserData.m_SelectedLanguageIndex]);

                    }
                    break;
                case LOBBYSTATE.CREATENICKNAME:
                    if (m_StateLoop == false)
                    {
                        m_StateLoop = true;
                        // Only a user who still has no nickname gets the window. Otherwise the
                        // entry block does nothing and the state stays CREATENICKNAME.
                        if (Main.m_UserData.m_UserInfo.m_NickName == string.Empty)
                        {
                            m_FirstLogin = true;
                            Main.m_CreateNickName.OpenWindow();

                            //닉네임 생성까지 기다림.
                            yield return StartCoroutine(Main.m_CreateNickName.courtnCreateNickName());

                            //PlayStart
                            StageStateTable pSST = Main.m_GameTableManager.Find_SST_Table(10000);
                            // After the nickname coroutine returns, the stage from table key 10000
                            // opens as a Normal stage. The FSM state itself is not changed here.
                            Main.m_Stage.m_StageType = StageType.Normal;
                            Main.m_Stage.OpenStage(pSST);
                        }

                    }
                    break;
                case LOBBYSTATE.LOBBY:
                    if (m_StateLoop == false)
                    {
                        // The entry resets battle and stage data and sets the stage to NONE
                        // alongside opening the lobby windows.
                        m_StateLoop = true;
                        //사용안되는 드로우콜 릴리즈
                        UIDrawCall.ReleaseInactive();

                        Main.m_RealtimeChatting_Window.ShowStart();

                        Main.m_AchievementListWindow.UpdateNoticeOnly();

                        Main.m_Stage.m_StageType = StageType.Normal;
                        Main.m_BattleManager.Reset();
                        Main.m_SFXManager.PlaySound("Lobby", false, 1);
                        Main.m_Stage.Clear();

                        //하루에 한번있는 쿠폰얻는 윈도우도 오픈한다
                        Main.m_UsePotionWindow.OpenBuffWindow();

                        Main.m_LobbyWindowManager.OpenWindow();
                        Main.m_LobbyBGWindow.CloseWindow();
                        Main.m_LoginWindow.CloseWindow();

                        Main.m_LobbyWindowManager.OpenWindow();
                        Main.m_StageWindowManager.CloseWindow();

                        //업적 상태 업데이트
                        Main.m_AchievementListWindow.SummitAchievement();

                        Main.m_TalkWindowManager.CloseWindow();

                        Main.m_Stage.SetState(GAMEROOMSTATE.NONE);

                        // A first login shows the talk from table key 10001 in place of the daily
                        // reward. The flag is cleared so this happens only once.
                        if (m_FirstLogin == true)
                        {
                            m_FirstLogin = false;
                            StageStateTable pSST = Main.m_GameTableManager.Find_SST_Table(10001);
                            Main.m_TalkWindowManager.OpenWindow(TalkType.FirstLobbyTalk, pSST.StageIntroTalk[Main.m_UserData.m_SelectedLanguageIndex]);
                        }
                        else
                        {
                            // -1 means no daily reward is pending. It is reset to -1 after the
                            // window opens, so a later LOBBY entry does not open the same reward
                            // again.
                            if (Main.m_UserData.iGetDayRewardArrayIndex != -1)
                            {
                                Main.m_DayRawardWindow.OpenWindow(Main.m_UserData.iGetDayRewardArrayIndex);
                                Main.m_UserData.iGetDayRewardArrayIndex = -1;
                            }
                        }
                    }
                    break;
                case LOBBYSTATE.STAGE:
                if (m_StateLoop == false)
                {
                    // The entry closes the lobby-side windows, shows the stage intro and puts the
                    // stage into READY. Leaving STAGE happens only through SetState.
                    m_StateLoop = true;

                    Main.m_LobbyWindowManager.CloseWindow();
                    Main.m_WorldMapWindow.CloseWindow();
                    Main.m_StageListWindow.CloseWindow();
                    Main.m_DayDungeonWindow.CloseWindow();

                    Main.m_StageWindowManager.ShowStageIntro();
                    Main.m_Stage.SetState(GAMEROOMSTATE.READY);

                 }
                 break;
            }
        }
    }
}
