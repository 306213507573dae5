/*
 * Runs the 1:1 PvP window: the player's own character in one slot and up to nine opponents in
 * fixed slots filled from the server's list. Entering a battle is blocked until
 * m_LastPvPElapsedTime reaches the 1800-second cooldown. Update adds real elapsed time to it each
 * frame and refreshes the countdown label and the reset button once a second. A reset request that
 * succeeds sets the elapsed time past the cooldown and applies the jewel count the server returns.
 * The other members rely on the controls and slot array that InitGUI looks up first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class PvPWindowData
{
    public int   m_isWin = 0;   // 결투 승리 여부    
    public int   m_CurPvPRanking = 0;
    public int   m_CurStraightVictoriesCnt = 0;
    public int   m_MaxStraightVictoriesCnt = 0;
    public int   m_CurPvPPoint = 0;
    public int m_RewardKriptoniteCnt = 0;   // 결투 승리시 내가 얻은 아이템 수
    public int m_iRewardRubyCnt = 0;
}


/// <summary>
/// 1:1 PvP 겨루기
/// 서버와 통신한다.
/// </summary>
public class PvPWindow : MonoBehaviour
{
    public bool m_isVisible = false;
    public System.DateTime m_LastCheckTime;
    private NGUI_MyPanelManager m_MainPanel;
    private bool m_InitGUI = false;

    private StageStateTable m_CurSST = null;

    private float m_UpdateInvenLefeTime = 1000000000f;

    private NewPVPCharSlot m_PvPMyCharSlot;
    /// <summary>
    /// Nine opponent slots; the first field of each server record picks which one is filled.
    /// </summary>
    private NewPVPCharSlot[] m_NewPVPCharSlot = new NewPVPCharSlot[9];

    // 다음 공격 시간
    private UILabel m_LeftAttackCoolTimeLabel;
    /// <summary>
    /// Cooldown in seconds between attacks, compared against m_LastPvPElapsedTime.
    /// </summary>
    private int m_AttackCoolTime = 1800;
    
    private PvPWindowData m_pPvPWindowData = new PvPWindowData();

    /// <summary>
    /// Seconds since the last attack. Zero stops Update from counting, and m_LastCheckTime must be
    /// set along with it, since the first delta is measured from that time.
    /// </summary>
    public double m_LastPvPElapsedTime = 0;    

    private bool m_ScoreOnce = true;

    private GameObject m_ResetAttackTimeBtnObj;

    /// <summary>
    /// Counts down to the next label refresh, so the label changes at most once a second.
    /// </summary>
    private float m_fUpdateTime;


    public void InitGUI()
    {
        if (m_InitGUI == true)
        {
            return;
        }
        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>((int)ControlID.PVP_MainPanel);
        NGUI_IDManager.SetButtonEvent((int)ControlID.PVP_CloseBtn, gameObject, "CloseWindow");
        m_LeftAttackCoolTimeLabel = NGUI_IDManager.FindInID<UILabel>((int)ControlID.PVP_LeftAttackCoolTimeLabel);

        m_PvPMyCharSlot = NGUI_IDManager.FindInID<NewPVPCharSlot>((int)ControlID.PVP_MyCharSlot);
        
        for (int i = 0; i < 9; ++i)
        {
            // 몇번째 슬롯이냐 0~8
            // 몇번쨰 등급이냐 0~8
            m_NewPVPCharSlot[i] = NGUI_IDManager.FindInID<NewPVPCharSlot>((int)ControlID.PVP_PvP0CharSlot + i);
            // This assumes the nine slot control IDs run in order from PVP_PvP0CharSlot, so slot i
            // lands at index i.
            m_NewPVPCharSlot[i].m_iSlotIndex = i;
        }

        NGUI_IDManager.SetButtonEvent((int)ControlID.PVP_ResetAttackTimeBtn, gameObject, "ClickResetAttackTime");
        m_ResetAttackTimeBtnObj = NGUI_IDManager.FindInID<Transform>((int)ControlID.PVP_ResetAttackTimeBtn).gameObject;
    }


    private void ClickResetAttackTime()
    {
        // 다시 공격할 수 있는 시간을 초기 화 할 것인지 물어 본다..
        string strMessage = string.Format(ErrorList.GetErrorText(291), 100);
        // Queues a confirmation box of type PvPAttackReset whose text is message 291 formatted
        // with 100; this method sends no request itself.
        Main.m_MessageBoxManager.Add_Message(GameMessageType.PvPAttackReset, strMessage);
    }


    public void ClickEnterBattle(NewPVPCharSlot _NewPvPCharSlot)
    {
        // 입장...
        if (m_LastPvPElapsedTime < m_AttackCoolTime)
        {
            // For example, with 1200 seconds elapsed and a cooldown of 1800, message 188 is shown
            // and the enemy is not set.
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(188));
            return;
        }

        Main.m_PVPManager.SetEnemyInfo(_NewPvPCharSlot);
    }

    private IEnumerator Req_Info()
    {
        // Started by name so this coroutine can also be stopped by name.
        yield return StartCoroutine("REQ_getpvpchairlist");
    }
    
    public void OpenWindow()
    {        
        StartCoroutine("Req_Info");

        // Only the player's own slot is filled here; the opponent slots fill when the list
        // response is parsed.
        UpdateWindow();        
        m_MainPanel.BringIn();
        m_isVisible = true;

        Main.m_OptionWindow.ShowTutorialTalk(TutorialType.PVP, false);
    }

    public void CloseWindow()
    {
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

    #region 마스터캐릭터 정보를 세팅해준다,
    private void ShowMyMasterChar()
    {
        // Both data objects are built from local user data, with no server request.
        FriendData friendData = new FriendData();
        friendData.m_UserID = Main.m_UserData.m_UserInfo.m_ID;
        friendData.m_UserName = Main.m_UserData.m_UserInfo.m_NickName;
        friendData.m_ClanLevel = Main.m_UserData.m_MyClanData.m_ClanLevel;
        friendData.m_ClanName = Main.m_UserData.m_MyClanData.m_ClanName;
        friendData.m_MaxBattleRating = Main.m_UserData.m_UserInfo.m_BattleRating;

        CharInvenData charInvenData = new CharInvenData();
        charInvenData.m_CurExp = (int)Main.m_UserData.m_UserInfo.m_Exp;
        charInvenData.m_CharIndex = Main.m_UserData.m_UserInfo.m_CurExpCharTableIndex;
        charInvenData.pCHT = Main.m_GameTableManager.Find_CHT_Table(charInvenData.m_CharIndex);

        m_PvPMyCharSlot.SetData(friendData, charInvenData);
    }
    #endregion

    public void UpdateWindow()
    {
        ShowMyMasterChar();        
    }

    private IEnumerator REQ_getpvpchairlist()
    {
        while (Main.m_PHPServerLayer.isSending() == true)
        {
            yield return new WaitForSeconds(0.1f);
        }
        {
            WWWForm form = new WWWForm();

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("select", "getpvpchairlist");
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
    }

    public string RES_getpvpchairlist(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2":
                break;
            case "1":
                {
                    string[] strLine = _text.Split('&');
                    var values = new string[strLine.Length][];
                    for (int i = 0; i < strLine.Length; ++i)
                    {
                        values[i] = strLine[i].Split('`');
                    }

                    // As in the other responses, the last piece after the final '&' is skipped, so
                    // the text must end with '&'.
                    for (int i = 0; i < values.Length - 1; ++i)
                    {
                        int valueIndex = 0;
                        
                        // 등급 인덱스.
                        int SlotIndex       = int.Parse(values[i][valueIndex++]);

                        FriendData newFriendData            = new FriendData();
                        newFriendData.m_UserID              = values[i][valueIndex++];
                        newFriendData.m_UserName            = values[i][valueIndex++];
                        newFriendData.m_MaxBattleRating     = (int)int.Parse(values[i][valueIndex++]);
                        newFriendData.m_CurSelectedChar     = values[i][valueIndex++];
                        newFriendData.m_strChar4Infos       = values[i][valueIndex++];
                        newFriendData.m_CurPrincessCostumIndex = int.Parse(values[i][valueIndex++]);
                        newFriendData.m_CurKimyongsaCostumIndex = int.Parse(values[i][valueIndex++]);
                        newFriendData.m_iPetIndex           = int.Parse(values[i][valueIndex++]);
                        // Pet experience is parsed with the invariant culture, so the decimal
                        // point is '.' whatever the device locale.
                        newFriendData.m_fPetExp             = float.Parse(values[i][valueIndex++], System.Globalization.CultureInfo.InvariantCulture);
                        newFriendData.m_ArtifactState       = values[i][valueIndex++];
                        newFriendData.m_FriendMessage       = values[i][valueIndex++];
                        newFriendData.m_ClanLevel           = int.Parse(values[i][valueIndex++]);
                        newFriendData.m_ClanName            = values[i][valueIndex++];
                        newFriendData.m_LastPvPChangeTime   = int.Parse(values[i][valueIndex++]);

                        // 일단 캐릭정보를 읽어온다.                        
                        CharInvenData charInvenData    = new CharInvenData();
                        // Fields 15 to 17 give the character's experience, table index and grade,
                        // after 15 opponent fields counting the slot index.
                        charInvenData.m_CurExp         = (int)int.Parse(values[i][valueIndex++]);
                        charInvenData.m_CharIndex      = (int)int.Parse(values[i][valueIndex++]);
                        charInvenData.m_CurGrade       = (int)int.Parse(values[i][valueIndex++]);
                        charInvenData.pCHT = Main.m_GameTableManager.Find_CHT_Table((int)charInvenData.m_CharIndex);
                             
                        m_NewPVPCharSlot[SlotIndex].SetData(newFriendData, charInvenData);
                    }
                    // 내 아이디가 있으면 도전을 막는다.
                    for (int i = 0; i < m_NewPVPCharSlot.Length; i++)
                    {
                        // If any slot holds the player's own ID, the challenge button is hidden on
                        // all nine slots; otherwise it is shown on all of them.
                        if (Main.m_PvPWindow.m_FindMyID())
                            m_NewPVPCharSlot[i].m_ChangeBtn.gameObject.SetActive(false);
                        else
                            m_NewPVPCharSlot[i].m_ChangeBtn.gameObject.SetActive(true);
                    }
                }
                break;
        }
        return _Result;
    }

    private void Update()
    {
        if (m_LastPvPElapsedTime == 0)
        {
            return;
        }
        // Elapsed time comes from the wall clock, not Time.deltaTime, so Time.timeScale does not
        // change it.
        System.TimeSpan TimeCompare = System.DateTime.Now - m_LastCheckTime;
        double Compare = TimeCompare.TotalSeconds;
        m_LastPvPElapsedTime += TimeCompare.TotalSeconds;
        m_LastCheckTime = System.DateTime.Now;

        m_fUpdateTime -= Time.deltaTime;

        if (m_fUpdateTime <= 0f)
        {
            m_fUpdateTime = 1f;

            // Once the cooldown has passed, the label shows a ready message chosen by level (above
            // 25 gets 20428, else 20429) and the reset button is hidden.
            if (m_LastPvPElapsedTime >= m_AttackCoolTime)
            {
                // 시간 리셋시 시간 리셋 구매 버튼 비활성화..
                // 공격 가능 시간을 표시해준다.
                int MyLevel = Main.m_CharacterManager.GetLevel((int)Main.m_UserData.m_UserInfo.m_Exp);
                if (MyLevel > 25)
                {
                    m_LeftAttackCoolTimeLabel.text = ErrorList.GetErrorText(20428);
                }
                else
                {
                    m_LeftAttackCoolTimeLabel.text = ErrorList.GetErrorText(20429);
                }
                m_ResetAttackTimeBtnObj.SetActive(false);
            }
            else
            {
                // 남은시간을 계산해준다.
                UpdateLeftTimeLabel();
                m_ResetAttackTimeBtnObj.SetActive(true);
            }
        }
    }

    private void UpdateLeftTimeLabel()
    {
        // 초단위로 출력
        int TotalSecond = (int)(m_AttackCoolTime - m_LastPvPElapsedTime);
        int RemainSecond = TotalSecond;

        int Minute = RemainSecond / 60;
        int Second = RemainSecond % 60;
        int Hour = Minute / 60;
        Minute = Minute % 60;

        m_LeftAttackCoolTimeLabel.text = string.Format("{0:00} : {1:00}",
            Minute,
            Second);
    }

    public IEnumerator REQ_resetpvpattacktime()
    {
        while (Main.m_PHPServerLayer.isSending() == true)
        {
            yield return new WaitForSeconds(0.1f);
        }
        {
            WWWForm form = new WWWForm();

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("select", "resetpvpattacktime");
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
    }

    public string RES_resetpvpattacktime(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1":
                {
                    string[] strLine = _text.Split('&');
                    var values = new string[strLine.Length][];
                    for (int i = 0; i < strLine.Length; ++i)
                    {
                        values[i] = strLine[i].Split('`');
                    }

                    for (int i = 0; i < values.Length - 1; ++i)
                    {
                        // Field 0 is skipped; field 1 is the new jewel total after paying for the
                        // reset.
                        int valueIndex = 1;
                        
                        long NowRubyCnt     = long.Parse(values[i][valueIndex++]);
                        
                        // 사용시간을 맥스로 바꿔준다.
                        m_LastPvPElapsedTime = 99999;
                        
                        Main.m_UserData.m_JewelController.SetValue(NowRubyCnt);
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(189));
                    }
                }
                break;
        }
        return _Result;
    }


    public bool m_FindMyID()
    {
        // Null slots and slots without user data are skipped; the first match with the player's ID
        // returns true.
        for (int i = 0; i < m_NewPVPCharSlot.Length; i++)
        {
            if (m_NewPVPCharSlot[i] != null)
            {
                if (m_NewPVPCharSlot[i].m_UserData != null)
                {
                    if (m_NewPVPCharSlot[i].m_UserData.m_UserID == Main.m_UserData.m_UserInfo.m_ID)
                        return true;
                }
            }
        }
        return false;
    }
}
