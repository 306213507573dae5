/*
 * Runs the guild boss screen: an NGUI panel with 13 boss icons, the player's remaining attack
 * count and a countdown to the next attack-count reset, plus the server round trips for the guild
 * boss battle. Each REQ_ coroutine waits until the shared PHP server layer is idle, posts a
 * dictionary whose "select" entry names the server action, and waits for the reply. The matching
 * RES_ method takes a result code and a text body made of '&'-separated records with '`'-separated
 * fields. The requests fetch boss info, start a battle (success opens the guild boss stage),
 * report damage during the fight, end it (which opens the result window) and buy an extra try.
 * Most state is written into shared Main objects (user data, clan data, battle manager), and
 * InitGUI must run before the window or its timer is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class GuildBossWindow : MonoBehaviour
{

    /// <summary>
    /// Found by ID 11800 in InitGUI; OpenWindow brings it in and CloseWindow dismisses it, so both
    /// need InitGUI to have run first.
    /// </summary>
    private NGUI_MyPanelManager m_MainPanel;
    public bool m_isVisible;

    /// <summary>
    /// Guard so widgets are looked up and button events wired only once, however often InitGUI is
    /// called.
    /// </summary>
    private bool m_InitGUI = false;
    /// <summary>
    /// One icon per slot; the count of 13 matches the group size UpdateWindow uses when choosing
    /// which boss tables to show.
    /// </summary>
    private GuildBossIcon[] m_AzitMapIcons = new GuildBossIcon[13];
    /// <summary>
    /// Sent as LastMessageTime with each damage report.
    /// </summary>
    private long m_LastMessageTime = 0;

    /// <summary>
    /// Stage table most recently built by OpenGuildBossStage.
    /// </summary>
    public StageStateTable m_pSST;


    public int m_AzitBattleState = 0;
    public int m_AzitBattleUniqueIndex = 0;
    /// <summary>
    /// Next reset time and end time from the info reply, both converted by
    /// CommonFuctions.strToTime.
    /// </summary>
    public int m_NextAzitBattleTime = 0;
    public int m_NextAzitBattleEndTime = 0;

    /// <summary>
    /// A single result record that each end-battle response refills and hands to the guild boss
    /// result window.
    /// </summary>
    AzitResultInfo m_AzitResultInfo = new AzitResultInfo();



    /// <summary>
    /// Time of the last attack-count reset, on the same scale as Main.m_ServerTime; the countdown
    /// label targets this value plus 7200.
    /// </summary>
    public double m_LastGuildBossAttackCntResetTime = 0;
    public System.DateTime m_LastCheckTime;
    UILabel m_LeftAddResetTimeLabel;
    UILabel m_TodayTryCntLabel;
    UILabel m_LeftTryCntLabel;


    /// <summary>
    /// Counts down by frame time; at zero the countdown label refreshes and the timer goes back to
    /// 1, so the label updates about once a second.
    /// </summary>
    float m_UpdatTime = 1.0f;
    /// <summary>
    /// Throttles the end-of-attack text in RES_reportreducehp.
    /// </summary>
    float m_ShowDelayTime = 3.0f;


    /// <summary>
    /// Looks up widgets by fixed NGUI IDs and passes "CloseWindow" and "ClickAddTryCnt" as method
    /// names in strings, so those methods must keep these names. The icons bind to IDs 11810
    /// through 11822, one per array slot.
    /// </summary>
    public void InitGUI()
    {
        if (m_InitGUI == true)
            return;

        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(11800);
        NGUI_IDManager.SetButtonEvent(11802, this.gameObject, "CloseWindow");

        m_LeftAddResetTimeLabel = NGUI_IDManager.FindInID<UILabel>(11803);
        m_LeftAddResetTimeLabel.text = string.Empty;

        m_TodayTryCntLabel = NGUI_IDManager.FindInID<UILabel>(11804);
        m_LeftTryCntLabel = NGUI_IDManager.FindInID<UILabel>(11805);
        NGUI_IDManager.SetButtonEvent(11806, this.gameObject, "ClickAddTryCnt");

        

        for (int i = 0; i < m_AzitMapIcons.Length; i++)
            m_AzitMapIcons[i] = NGUI_IDManager.FindInID<GuildBossIcon>(11810 + i);

    }

    /// <summary>
    /// Only queues a confirmation message of type AddGuildBossTryCnt; no purchase request is sent
    /// here.
    /// </summary>
    void ClickAddTryCnt() {
        string tempstr = string.Format("100 루비로 시도횟수를 +1 하시겠습니까?");
        Main.m_MessageBoxManager.Add_Message(GameMessageType.AddGuildBossTryCnt, tempstr);
    }

    /// <summary>
    /// Remaining time is the reset time plus 7200 seconds minus server time, split into hours,
    /// minutes and seconds. Example: reset 1000 and server 3000 give 5200 s, so 86 min 40 s, then 1
    /// h 26 min, shown as "01:26:40".
    /// </summary>
    void UpdateLeftAddResetTimeLabel() {
        int LeftSecond = (int)(this.m_LastGuildBossAttackCntResetTime + 7200 - Main.m_ServerTime);
        int iMinute = LeftSecond / 60;
        int iSecond = LeftSecond % 60;
        int iHour = iMinute / 60;
        iMinute = iMinute % 60;

        m_LeftAddResetTimeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", iHour, iMinute, iSecond);
    }

    /// <summary>
    /// Builds the fixed guild boss stage table (map 15, table index 1000, monster level 50) and
    /// passes it to the deck window with StageType.GuildBoss and text 20501.
    /// </summary>
    public void ClickAttackBtn(GuildBossIcon _pGuildBossIcon)
    {
        StageStateTable NewSST = new StageStateTable();

        NewSST.m_UseMapIndex = 15;
        NewSST.m_iMGT_Index = 1000;
        NewSST.m_iMonsterLevel = 50;

        Main.m_DeckWindowManager.OpenWindow(NewSST, ErrorList.GetErrorText(20501), StageType.GuildBoss, 0);
    }

    public void OpenWindow()
    {
        if (Main.m_UserData.m_MyClanData.m_ClanIndex == -1)
        {
            //클랜이 없다면...
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20502));
            return;
        }

        // The info request runs as a coroutine, so the panel opens at once; the icons and
        // try-count label are filled only when a success reply reaches RES_getguildbossinfo.
        StartCoroutine(REQ_getguildbossinfo());

        Main.m_LobbyWindowManager.ShowGoldPanel(true);
        m_MainPanel.BringIn();
        this.m_isVisible = true;
    }

    /// <summary>
    /// Rounds the clan's current boss index down to a multiple of 13, so the icons show the group
    /// that contains that boss. Example: index 29 gives 26, so tables 26 to 38 fill the 13 icons.
    /// An icon whose table is not found keeps its previous data.
    /// </summary>
    void UpdateWindow()
    {
        int CurBossIdx = (Main.m_UserData.m_MyClanData.m_iGuildBossAttackIndex / 13) * 13;

        for (int i = 0; i < m_AzitMapIcons.Length; i++)
        {
            GuildBossTable pGBT = Main.m_GameTableManager.Find_GBT_Table(i + CurBossIdx);
            if (pGBT != null)
                m_AzitMapIcons[i].SetData(pGBT);
        }

        // Text 20425 is used as a format string, with the remaining attack count as its first
        // argument.
        m_LeftTryCntLabel.text = string.Format(ErrorList.GetErrorText(20425),Main.m_UserData.m_iLeftGuildBossAttackCnt);
    }
    /// <summary>
    /// Uses the same fixed stage values as ClickAttackBtn. It stores the table in m_pSST and as the
    /// stage's current table before opening it, then closes the PvP window.
    /// </summary>
    void OpenGuildBossStage()
    {
        Main.m_Stage.m_StageType = StageType.GuildBoss;
        StageStateTable NewSST = new StageStateTable();
        NewSST.m_UseMapIndex = 15;
        NewSST.m_iMGT_Index = 1000;
        NewSST.m_iMonsterLevel = 50;
        m_pSST = NewSST;
        Main.m_Stage.m_CurSST = NewSST;
        Main.m_Stage.OpenStage(Main.m_Stage.m_CurSST);
        Main.m_PvPWindow.CloseWindow();

    }

    /// <summary>
    /// Resets the world map focus before dismissing the panel.
    /// </summary>
    public void CloseWindow()
    {
        Main.m_WorldMapWindow.SetResetFocus();
        m_MainPanel.Dismiss();
        this.m_isVisible = false;
    }

    /// <summary>
    /// Runs every frame whether or not m_isVisible is set, so it relies on InitGUI having bound the
    /// countdown label.
    /// </summary>
    void Update() {

        m_UpdatTime -= Time.deltaTime;
        if(m_UpdatTime <= 0.0f) {
            m_UpdatTime = 1.0f;
            UpdateLeftAddResetTimeLabel();
        }
    }

    #region 통신


    /// <summary>
    /// Polls every 0.1 s until the server layer is free, because every request shares the layer's
    /// single www field.
    /// </summary>
    IEnumerator REQ_getguildbossinfo() {

        while (Main.m_PHPServerLayer.isSending())  // 체크
            yield return new WaitForSeconds(0.1f);

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "getguildbossinfo");

        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());

        // The whole dictionary goes through AES256.GetEncryptString and is posted as one "data"
        // field.
        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();

        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }

    public string RES_getguildbossinfo(string _Result, string _text)
    {
        // "0" shows an empty message and "1" parses the reply; any other code changes nothing and
        // is returned unchanged.
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1":
                string[] split = _text.Split('&');
                string[][] _value = new string[split.Length][];
                for (int i = 0; i < split.Length; i++)
                    _value[i] = split[i].Split('`');

                // Stops one short of the record count, so the segment after the last '&' is not
                // read. Fields are read in fixed order: state, next reset time, end time, boss
                // index, boss current HP, boss max HP, attacks left, last reset time.
                for (int i = 0; i < _value.Length-1; i++)
                {
                    int index = 0;
                    m_AzitBattleState = int.Parse(_value[0][index++]);                                          //상태
                    m_NextAzitBattleTime = CommonFuctions.strToTime(_value[0][index++]);                        //다음 리셋 시간
                    m_NextAzitBattleEndTime = CommonFuctions.strToTime(_value[0][index++]);

                    Main.m_UserData.m_MyClanData.m_iGuildBossAttackIndex = int.Parse(_value[0][index++]);      //현재 보스 인덱스...
                    Main.m_UserData.m_MyClanData.m_CurGuildBossLeftHP = long.Parse(_value[0][index++]);        //현재 보스 HP
                    Main.m_UserData.m_MyClanData.m_CurGuildBossMaxHP = long.Parse(_value[0][index++]);        //보스 최대 HP

                    Main.m_UserData.m_iLeftGuildBossAttackCnt = int.Parse(_value[0][index++]);                 //보스를 공격 할 수 있는 횟수
                    m_LastGuildBossAttackCntResetTime = int.Parse(_value[0][index++]);                                //보스의 상태가 바뀐 시간

                    m_LastCheckTime = System.DateTime.Now;
                }

                UpdateWindow();


                break;
        }


        return _Result;
    }
    /// <summary>
    /// Sends the player's StageStartCnt with the clan index; a success reply carries the updated
    /// count.
    /// </summary>
    public IEnumerator REQ_startguildboss(int _ClanIndex)
    {
        while (Main.m_PHPServerLayer.isSending())  // 체크
            yield return new WaitForSeconds(0.1f);

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "startguildboss");

        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());

        dic.Add("ClanIndex", _ClanIndex.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();

        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }

    public string RES_startguildboss(string _Result, string _text)
    {
        switch (_Result)
        {
            // Codes "0" and "2" to "5" only show a message and change no state.
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(170));
                break;
            case "3":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(171));
                break;
            case "4":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20502));
                break;
            case "5":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20558));
                break;
            case "1":
                string[] split = _text.Split('&');
                string[][] _value = new string[split.Length][];
                for (int i = 0; i < split.Length; i++)
                    _value[i] = split[i].Split('`');

                // Each record gives start count, attacks left, boss max HP and gold in fields 1 to
                // 4; field 0 is not read here.
                for (int i = 0; i < _value.Length - 1; i++)
                {
                    Main.m_Stage.m_StageType = StageType.GuildBoss;
                    Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(_value[i][1]);
                    Main.m_UserData.m_iLeftGuildBossAttackCnt = int.Parse(_value[i][2]);
                    long MaxHP = long.Parse(_value[i][3]);
                    int iGold = int.Parse(_value[i][4]);
                    Main.m_UserData.m_MedalController.SetValue(iGold);

                    //서버에 보낸 스테이지를 일단 저장해 놨다가 서버의 응답이 오면 실행시키면 된다.
                    ServerStageStartInfo pSSSI = new ServerStageStartInfo();
                    // Start info with stage index 0, -1 in all three item-drop slots, no coins and
                    // no exp; only the boss max HP comes from the reply.
                    pSSSI.m_StageIndex = 0;
                    pSSSI.m_ItemDropCnt[0] = -1;
                    pSSSI.m_ItemDropCnt[1] = -1;
                    pSSSI.m_ItemDropCnt[2] = -1;
                    pSSSI.m_DropCoinCnt = 0;
                    pSSSI.m_ExpValue = 0;
                    pSSSI.m_RaidBossMaxHP = MaxHP;


                    Main.m_BattleManager.SetServerStageStartInfo(pSSSI);
                }
                // After the records are read, this closes the azit map and this window, resets
                // battle groups, then opens the stage as StageType.GuildBoss.
                Main.m_AzitMapWindow.CloseWindow();
                CloseWindow();
                Main.m_BattleManager.ResetGroupInfo();
                OpenGuildBossStage();
                break;
        }


        return _Result;
    }

    /// <summary>
    /// Sends the local total attack and the battle boss's remaining HP. The challenge achievement
    /// count goes up before the request is sent, so it rises whatever the server answers.
    /// </summary>
    public IEnumerator REQ_endguildboss()
    {
        while (Main.m_PHPServerLayer.isSending())  // 체크
            yield return new WaitForSeconds(0.1f);

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "endguildboss");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
        dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());

        ServerStageStartInfo pSSSI = Main.m_BattleManager.GetClientStageStartInfo();
        dic.Add("AttackPoint", pSSSI.m_TotalAttackValue.ToString());                                                 // 총공격량
        dic.Add("CurBossHP", Main.m_BattleManager.m_GuildBossBattleBoss.m_CharStateValue.m_CurHP.ToString());       //남은 체력

        Main.m_AchievementListWindow.AddAchievementCnt((int)ObscuredAchievementType.GuildChallengeCnt, 1);          //길드 보스 도전 업적 증가

        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();

        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }

    public string RES_endguildboss(string _Result, string _text)
    {
        // For codes "0" and "2" to "5" the client raises StageStartCnt itself, because these
        // replies carry no new count; for "1" the count is read from the reply.
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                Main.m_UserData.m_UserInfo.m_StageStartCnt++;
                break;
            case "2":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(170));
                Main.m_UserData.m_UserInfo.m_StageStartCnt++;
                break;
            case "3":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(173));
                Main.m_UserData.m_UserInfo.m_StageStartCnt++;
                break;
            case "4":
                //보스 클리어
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(172));
                Main.m_UserData.m_UserInfo.m_StageStartCnt++;
                break;
            case "5":
                //시간 초과
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(171));
                Main.m_UserData.m_UserInfo.m_StageStartCnt++;
                break;
            case "1":
                string[] split = _text.Split('&');
                string[][] _value = new string[split.Length][];
                for (int i = 0; i < split.Length; i++)
                    _value[i] = split[i].Split('`');

                for (int i = 0; i < _value.Length - 1; i++)
                {
                    int index = 0;
                    // Field order: result, start count, left HP, max HP, attacked azit index,
                    // conquered flag, attack point.
                    string Result = _value[i][index++];
                    Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(_value[i][index++]);


                    // Left HP is parsed as an invariant-culture double and then truncated to long,
                    // so "1234.9" gives 1234.
                    m_AzitResultInfo.iLeftHP = (long)double.Parse(_value[i][index++], System.Globalization.CultureInfo.InvariantCulture);
                    m_AzitResultInfo.iMaxHP = long.Parse(_value[i][index++]);
                    m_AzitResultInfo.iAttackAzitIndex = int.Parse(_value[i][index++]);
                    m_AzitResultInfo.iIsMyConqure = int.Parse(_value[i][index++]);
                    m_AzitResultInfo.iAttackPoint = long.Parse(_value[i][index++]);

                    if (m_AzitResultInfo.iIsMyConqure == 1)
                    {
                        //점령을 하면 내가 준 데미지를 보여 줄 필요는 없다.
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(177));
                    }
                    else
                    {
                        // Text 178 is formatted with the remaining boss HP as its first argument.
                        string tempString = string.Format(ErrorList.GetErrorText(178), m_AzitResultInfo.iLeftHP);
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, tempString);
                    }

                    Main.m_GuildBossResultWindow.OpenWindow(m_AzitResultInfo);
                }

                break;
        }

        // For any code other than "1", including unknown ones, the result window still opens. It
        // is filled from local battle state: the boss's current and default HP, the registered
        // attack azit index, the local total attack, and a conquered flag of 0.
        if (_Result != "1")
        {
            m_AzitResultInfo.iLeftHP = (long)Main.m_BattleManager.m_GuildBossBattleBoss.m_CharStateValue.m_CurHP;
            m_AzitResultInfo.iMaxHP = (long)Main.m_BattleManager.m_GuildBossBattleBoss.m_CharStateValue.m_DefaultHP;
            m_AzitResultInfo.iAttackAzitIndex = Main.m_UserData.m_MyClanData.m_CurRegAttackAzitIndex;

            ServerStageStartInfo pSSSI = Main.m_BattleManager.GetClientStageStartInfo();

            m_AzitResultInfo.iIsMyConqure = 0;
            m_AzitResultInfo.iAttackPoint = (long)pSSSI.m_TotalAttackValue;

            Main.m_GuildBossResultWindow.OpenWindow(m_AzitResultInfo);
        }

        return _Result;
    }


    /// <summary>
    /// Unlike the other requests, this one sets m_isSending directly around the wait instead of
    /// calling SentPacket and ReceivePacket.
    /// </summary>
    public IEnumerator REQ_reportreducehp()
    {

        while (Main.m_PHPServerLayer.isSending())  // 체크
            yield return new WaitForSeconds(0.1f);

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "reportreducehpguildboss");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("ClanIndex", Main.m_UserData.m_MyClanData.m_ClanIndex.ToString());
        dic.Add("LastMessageTime", m_LastMessageTime.ToString());

        ServerStageStartInfo pSSSI = Main.m_BattleManager.GetClientStageStartInfo();
        // The accumulated report value is sent and then cleared, so each report carries only the
        // damage dealt since the previous one. The check value is set to int.MaxValue and the play
        // start time restarts.
        dic.Add("reportAttackPoint", pSSSI.m_ReportAttackValue.ToString());
        pSSSI.m_ReportAttackValue = 0;
        pSSSI.m_ReportAttackValueForCheck = int.MaxValue;
        pSSSI.m_PlayStartTime = Time.time;

        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.m_isSending = true;

        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.m_isSending = false;

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }

    }
    public string RES_reportreducehp(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1":
                string[] split = _text.Split('&');
                string[][] _value = new string[split.Length][];
                for (int i = 0; i < split.Length; i++)
                    _value[i] = split[i].Split('`');

                for (int i = 0; i < _value.Length - 1; i++)
                {
                    //여기서는 별도로 공격을 받지 않는다
                    //계속 공격만 한다.
                    long iLeftHP = long.Parse(_value[i][1]);
                    long iAttackEnd = long.Parse(_value[i][2]);            //1이면 이게 반영 되고 난 후 죽은 것. 

                    // m_ShowDelayTime starts at 3 and loses 1 for each record with an end flag of
                    // 1; the text appears when it drops below 0, then the value resets to 3. So 3,
                    // 2, 1, 0, -1 shows the text on the fourth such record, then on every fourth
                    // after that.
                    if (iAttackEnd == 1)
                    {
                        m_ShowDelayTime -= 1;
                        if(m_ShowDelayTime < 0.0f) {
                            m_ShowDelayTime = 3.0f;
                            Main.m_RewardTextManager.AddRewardText(ErrorList.GetErrorText(171));
                        }
                    }
                    // Server HP is applied only when a battle boss exists and its local HP is at
                    // least the server value, so a report can lower the shown HP but never raise
                    // it.
                    if ((Main.m_BattleManager.m_GuildBossBattleBoss != null) && ((double)Main.m_BattleManager.m_GuildBossBattleBoss.m_CharStateValue.m_CurHP >= iLeftHP))
                    {
                        //현재 체력이 반영돈 체력보다 많을때만 반영한다.
                        Main.m_BattleManager.m_GuildBossBattleBoss.m_CharStateValue.m_CurHP = (double)iLeftHP;
                        Main.m_BattleManager.m_GuildBossBattleBoss.UpdateHPBarHeight();
                    }
                }
                break;
        }
        return _Result;
    }

    /// <summary>
    /// Sends only the user ID; the reply carries the new jewel balance and attack count.
    /// </summary>
    public IEnumerator REQ_addguildbosstrycnt()
    {
        while (Main.m_PHPServerLayer.isSending())  // 체크
            yield return new WaitForSeconds(0.1f);

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "addguildbosstrycnt");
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
    public string RES_addguildbosstrycnt(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1":
                string[] split = _text.Split('&');
                string[][] _value = new string[split.Length][];
                for (int i = 0; i < split.Length; i++)
                    _value[i] = split[i].Split('`');

                // Fields 1 and 2 are the jewel balance and the attack count. The window is
                // refreshed through Main.m_GuildBossWindow, then text 20559 is shown for each
                // record.
                for (int i = 0; i < _value.Length - 1; i++)
                {
                    int Jewel = int.Parse(_value[i][1]);
                    int TryCnt = int.Parse(_value[i][2]);
                    Main.m_UserData.m_JewelController.SetValue(Jewel);
                    Main.m_UserData.m_iLeftGuildBossAttackCnt = TryCnt;
                    Main.m_GuildBossWindow.UpdateWindow();
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20559));
                }

                break;
        }
        return _Result;
    }


        #endregion
    }

/// <summary>
/// Holds per-player boss data; the ranking and last killed boss level use ObscuredInt, and the
/// other fields are plain numbers.
/// </summary>
public class InfinityDungeonBossData
{
    public ObscuredInt m_iCurRanking = 0;
    public ObscuredInt m_iLastKillBossLevel = 0;
    public long m_AttackPoint = 0;
    public int m_AttackCnt = 0;

    public int m_iTotalCnt = 0;
}
