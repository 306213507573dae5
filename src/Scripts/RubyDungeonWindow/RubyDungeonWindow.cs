/*
 * Drives a clan ruby-dungeon window that donates medals to fill a mine gauge, shows the clan's and
 * player's ruby-dungeon numbers, and starts the dungeon. InitGUI looks the widgets up once by NGUI
 * id, and it has to run before OpenWindow or UpdateWindow, because both of those write to the
 * cached widget fields. Each REQ_ coroutine waits until Main.m_PHPServerLayer is idle, then posts
 * one AES-encrypted form. The matching RES_ methods take a result code and a payload of
 * '&'-separated records with '`'-separated fields. They write the parsed values into
 * Main.m_UserData, which UpdateWindow then reads to redraw the labels, gauge and sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RubyDungeonWindow : MonoBehaviour
{
    private NGUI_MyPanelManager m_MainPanel;
    /// <summary>
    /// Set to true by OpenWindow and to false by CloseWindow; no other code in this class reads or
    /// writes it.
    /// </summary>
    public bool m_isVisible;
    /// <summary>
    /// Guard flag that makes repeated InitGUI calls return early, so the widget lookups and button
    /// bindings run only once.
    /// </summary>
    private bool m_InitGUI;
    public StageStateTable m_CurSST;

    private UILabel m_CurRubyDungeonLevelLabel; // 던전 레벨
    private UILabel m_UseMedalCntLabel; // 포인트 충전에 사용된 훈장 수
    private UILabel m_GetRubyCntLabel; // 포인트 충전으로 획득한 루비
    private UISprite m_MineRubyImg; // 루비 이미지
    private UILabel m_MineLeftRubyCntLabel; // 광산 남은 루비
    private UISlider m_MineOpenGauge; // 광산 개방 게이지 슬라이더
    private UILabel m_MineOpenGibuPointLabel; // 광산 개방 게이지 슬라이더 상태 
    private UILabel m_MineOpenGibuPercentLabel; // 광산 개방 게이지 슬라이더 퍼센트 
    /// <summary>
    /// UpdateWindow toggles this root and m_GibuRoot as a pair: the enter button shows while the
    /// mine still has rubies, and the donation gauge shows otherwise.
    /// </summary>
    private GameObject m_EnterDungeonRoot;
    private GameObject m_GibuRoot;

    public void InitGUI()
    {
        if (m_InitGUI) // 이미 셋팅 했으면
            return;
        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>((int)NGUI_ID.ID_RubyDungeonWindowMainPanel);
        m_CurRubyDungeonLevelLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUI_ID.ID_RubyDungeonWindow_LevelLabel);
        m_UseMedalCntLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUI_ID.ID_RubyDungeonWindow_UseMedalCntLabel);
        m_GetRubyCntLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUI_ID.ID_RubyDungeonWindow_GetRubyCntLabel);
        m_MineRubyImg = NGUI_IDManager.FindInID<UISprite>((int)NGUI_ID.ID_RubyDungeonWindow_CurMineRubyImg);
        m_MineLeftRubyCntLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUI_ID.ID_RubyDungeonWindow_MineLeftRubyCntLabel);
        m_MineOpenGauge = NGUI_IDManager.FindInID<UISlider>((int)NGUI_ID.ID_RubyDungeonWindow_MineOpenGauge);
        m_MineOpenGibuPointLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUI_ID.ID_RubyDungeonWindow_MineOpenGibuPointLabel);
        m_MineOpenGibuPercentLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUI_ID.ID_RubyDungeonWindow_MineOpenGibuPercentLabel);

        // The handlers are bound by their method names as strings, so renaming ClickMedalGibu or
        // ClickEnterRubyDungeon means updating these strings as well.
        NGUI_IDManager.SetButtonEvent((int)NGUI_ID.ID_RubyDungeonWindow_MedalGibu, gameObject, "ClickMedalGibu");
        NGUI_IDManager.SetButtonEvent((int)NGUI_ID.ID_RubyDungeonWindow_EnterRubyDungeonBtn, gameObject, "ClickEnterRubyDungeon");

        // The roots are the GameObjects of the enter button and the gauge widgets, so SetActive on
        // them hides or shows those whole objects.
        m_EnterDungeonRoot = NGUI_IDManager.FindInID<Transform>((int)NGUI_ID.ID_RubyDungeonWindow_EnterRubyDungeonBtn).gameObject;
        m_GibuRoot = NGUI_IDManager.FindInID<Transform>((int)NGUI_ID.ID_RubyDungeonWindow_MineOpenGauge).gameObject;
    }

    /// <summary>
    /// A clan index of -1 counts as having no clan, and that case shows error text 20564. Without
    /// at least 10 medals it shows 20565. The donation request is sent only when both checks pass.
    /// </summary>
    private void ClickMedalGibu()
    {
        if(Main.m_UserData.m_MyClanData.m_ClanIndex==-1)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,
                ErrorList.GetErrorText(20564));
            return;
        }
        
        // 훈장이 10개이상 인지
        if (!Main.m_UserData.m_MedalController.isEnoughValue(10))
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,
                ErrorList.GetErrorText(20565));      
            return;
        }

        StartCoroutine(REQ_rubydungeongibu());
    }

    /// <summary>
    /// Uses the same clan check as donation but needs only 3 medals. It builds the stage descriptor
    /// and hands it to the deck window instead of opening the stage directly.
    /// </summary>
    public void ClickEnterRubyDungeon()
    {
        if (Main.m_UserData.m_MyClanData.m_ClanIndex == -1)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,
                ErrorList.GetErrorText(20564));
            return;
        }

        // 훈장이 3개이상 인지
        if (!Main.m_UserData.m_MedalController.isEnoughValue(3))
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,
                ErrorList.GetErrorText(20565));
            return;
        }

        // The ruby-dungeon level is the table key, and a level with no table row falls back to row
        // 202.
        TestTowerTable tbl = Main.m_GameTableManager.Find_TST_Table((int)Main.m_UserData.m_iRubyDungeonLevel);
        if(tbl==null)
            tbl = Main.m_GameTableManager.Find_TST_Table(202); 

        StageStateTable sst = new StageStateTable();
        sst.m_UseMapIndex = tbl.m_iMapIndex;
        sst.m_iMGT_Index = 1000; // 인덱스초과 하지 않고 칼럼 카운트임을 알려주기 위해
        // The monster level is the dungeon level plus 30, so a stored level of 5 gives monsters of
        // level 35.
        sst.m_iMonsterLevel = 30 + (int)Main.m_UserData.m_iRubyDungeonLevel;

        Main.m_DeckWindowManager.OpenWindow(sst, ErrorList.GetErrorText(20338), StageType.RubyDungeon,0);
    }

    /// <summary>
    /// Without a clan it fills placeholder values: "Lv.1", zero counts, "0 / 30,000", 0%, an empty
    /// gauge and the ruby5 sprite. With a clan it starts the info request, and the labels keep
    /// their previous values until that data is applied. Both branches then show the panel.
    /// </summary>
    public void OpenWindow()
    {
        if (Main.m_UserData.m_MyClanData.m_ClanIndex == -1)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,
                ErrorList.GetErrorText(20564));

            m_CurRubyDungeonLevelLabel.text = string.Format("Lv.{0}", 1);
            m_UseMedalCntLabel.text = string.Format("{0:N0}", 0);
            m_GetRubyCntLabel.text = string.Format("{0:N0}", 0);
            m_MineLeftRubyCntLabel.text = string.Format("{0:N0}", 0);
            // N0 formatting inserts the current culture's group separator, so 30000 can display as
            // "30,000".
            m_MineOpenGibuPointLabel.text = string.Format("{0:N0} / {1:N0}", 0, 30000);
            float fOpenGauge = 0;
            int ncurGaugePercent = (int)(fOpenGauge * 100);
            m_MineOpenGibuPercentLabel.text = string.Format("{0}%", ncurGaugePercent);
            m_MineOpenGauge.value = fOpenGauge;
            m_MineRubyImg.spriteName = string.Format("ui_shop_ruby{0}", 5);
        }
        else
        {
            this.StartCoroutine(REQ_getrubydungeoninfo());
        }

        m_MainPanel.BringIn();
        m_isVisible = true;
    }
    
    public void CloseWindow()
    {
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

    /// <summary>
    /// Redraws everything from the cached user and clan data without calling the server. The shown
    /// level is the stored level plus one, so a stored 0 reads "Lv.1", which matches the no-clan
    /// placeholder.
    /// </summary>
    public void UpdateWindow()
    {
        m_CurRubyDungeonLevelLabel.text = string.Format("Lv.{0}", (int)Main.m_UserData.m_iRubyDungeonLevel + 1);
        m_UseMedalCntLabel.text = string.Format("{0:N0}", (int)Main.m_UserData.m_iRubyDungeonMyGibuPoint);
        m_GetRubyCntLabel.text = string.Format("{0:N0}", (int)Main.m_UserData.m_iRubyDungeonMyGetRubyCnt);
        m_MineLeftRubyCntLabel.text = string.Format("{0:N0}", (int)Main.m_UserData.m_MyClanData.m_iRubyDungeonLeftRuby);
        m_MineOpenGibuPointLabel.text = string.Format("{0:N0} / {1:N0}", (int)Main.m_UserData.m_MyClanData.m_iRubyDungeonGauge,30000);
        // The gauge is a fraction of a fixed 30000. For example, 12000 gives 0.4 and "40%", and
        // 2999 gives 0.09997, which the int cast truncates to 9%.
        float fOpenGauge = ((int)Main.m_UserData.m_MyClanData.m_iRubyDungeonGauge / 30000.0f);
        int ncurGaugePercent = (int)(fOpenGauge * 100);
        m_MineOpenGibuPercentLabel.text = string.Format("{0}%", ncurGaugePercent);
        // The threshold checks below run in order with a strict ">", so the last one that passes
        // wins. At 40%, ruby1 is set and then replaced by ruby2. At 10% or less none of them
        // match, and the sprite keeps whatever it had before, such as ruby5 from the no-clan path.
        m_MineOpenGauge.value = fOpenGauge;
        // 10%구간
        if(ncurGaugePercent>10)
            m_MineRubyImg.spriteName = string.Format("ui_shop_ruby{0}", 1);
        // 30%구간
        if (ncurGaugePercent > 30)
            m_MineRubyImg.spriteName = string.Format("ui_shop_ruby{0}", 2);
        // 50%구간
        if (ncurGaugePercent > 50)
            m_MineRubyImg.spriteName = string.Format("ui_shop_ruby{0}", 3);
        // 70%구간
        if (ncurGaugePercent > 70)
            m_MineRubyImg.spriteName = string.Format("ui_shop_ruby{0}", 4);
        // 90%구간
        if (ncurGaugePercent > 90)
            m_MineRubyImg.spriteName = string.Format("ui_shop_ruby{0}", 5);
        
        // A left-ruby count of zero or below switches the window back to the donation gauge.
        if(Main.m_UserData.m_MyClanData.m_iRubyDungeonLeftRuby>0)
        {
            m_EnterDungeonRoot.SetActive(true);
            m_GibuRoot.SetActive(false);
        }
        else
        {
            m_EnterDungeonRoot.SetActive(false);
            m_GibuRoot.SetActive(true);
        }
    }

    /// <summary>
    /// Builds the same descriptor as ClickEnterRubyDungeon (same table fallback, the 1000 marker
    /// and level+30), names it "RubyDungeon" and opens the stage directly. The two builders must be
    /// kept in step.
    /// </summary>
    public void EnterStage()
    {
        Main.m_Stage.m_StageType = StageType.RubyDungeon;

        TestTowerTable tbl = Main.m_GameTableManager.Find_TST_Table((int)Main.m_UserData.m_iRubyDungeonLevel);
        if (tbl == null)
            tbl = Main.m_GameTableManager.Find_TST_Table(202);

        StageStateTable sst = new StageStateTable();
        sst.m_UseMapIndex = tbl.m_iMapIndex;
        sst.m_iMGT_Index = 1000;   // 인덱스초과 하지 않고 칼럼 카운트임을 알려주기 위해
        sst.m_iMonsterLevel = 30 + (int)Main.m_UserData.m_iRubyDungeonLevel; 

        sst.m_StageName = "RubyDungeon";
        Main.m_Stage.OpenStage(sst);
    }

    #region 출전
    public IEnumerator REQ_StartRubyDungeon()
    {
        // Polls every 0.1 seconds until the server layer reports it is no longer sending, so this
        // request does not replace a www that is still in flight.
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "startrubydungeon");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        // The clan index sent here comes from m_UserInfo.m_MyClanIndex, while the click checks
        // read m_MyClanData.m_ClanIndex.
        dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());

        // The whole dictionary is encrypted into a single "data" form field.
        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

        Main.m_PHPServerLayer.SentPacket();

        // The timeout adds Time.deltaTime once per frame, so it counts scaled game time. The loop
        // gives up once that total passes 10 seconds.
        float m_TimeOut = 0.0f;

        // 10초 동안 응답하지 않으면 중지시킨다
        while (!Main.m_PHPServerLayer.www.isDone)
        {
            m_TimeOut += Time.deltaTime;

            if (m_TimeOut > 10.0f)
                break;

            yield return null;
        }

        // Runs even after a timeout, so the server layer's receive step always follows SentPacket.
        Main.m_PHPServerLayer.ReceivePacket();

        print(m_TimeOut);

        // Because the conditions short-circuit, ParseDownloadData runs only when there was no
        // error and the wait stayed under 10 seconds.
        if (Main.m_PHPServerLayer.www.error == null && m_TimeOut < 10.0f && Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }

    /// <summary>
    /// Code "0" shows an empty-text message, code "2" does nothing, and any other code falls
    /// through. In every case _Result is returned unchanged.
    /// </summary>
    public string RES_StartRubyDungeon(string _Result, string _text)
    {
        switch (_Result)
        {
            // 통신 실패
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            // DB 업데이트 실패
            case "2":
                break;
            // 진행 가능
            case "1":                
                // The payload is split into records on '&' and then into fields on '`'. The loop
                // stops at Length-1, which skips the last piece. For example, "a`7&" splits into
                // ["a`7", ""] and yields one record with a medal count of 7.
                string[] temp = _text.Split('&');

                string[][] dt = new string[temp.Length][];

                for (int i = 0; i < temp.Length; i++)
                {
                    dt[i] = temp[i].Split('`');
                }

                for (int i = 0; i < dt.Length - 1; i++)
                {                    
                    Main.m_Stage.m_StageType = StageType.RubyDungeon;

                    int NewMedal = int.Parse(dt[i][1]);

                    // Replaces the local medal count with the server's value rather than
                    // subtracting the cost locally.
                    Main.m_UserData.m_MedalController.SetValue(NewMedal);

                    // The battle group info is reset before EnterStage builds and opens the new
                    // stage.
                    Main.m_BattleManager.ResetGroupInfo();
                    Main.m_RubyDungeonWindow.EnterStage();
                }

                break;
        }
        return _Result;
    }
    #endregion

    #region 루비던전 클리어

    // 루비던전 클리어
    public IEnumerator REQ_RubyDungeonClear()
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "rubydungeonclear");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());
        
        // The clear flag and stage index come from the battle manager's client start info and are
        // sent as strings.
        ServerStageStartInfo pClientStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
        dic.Add("isClear", pClientStageStartInfo.m_isClear.ToString());
        dic.Add("StageIndex", pClientStageStartInfo.m_StageIndex.ToString());

        
        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

        Main.m_PHPServerLayer.SentPacket();

        float m_TimeOut = 0.0f;

        // 10초 동안 응답하지 않으면 중지시킨다
        while (!Main.m_PHPServerLayer.www.isDone)
        {
            m_TimeOut += Time.deltaTime;

            if (m_TimeOut > 10.0f)
                break;

            yield return null;
        }

        Main.m_PHPServerLayer.ReceivePacket();

        print(m_TimeOut);

        // Uses the same gating as the start request; when parsing succeeds, this coroutine itself
        // does nothing further.
        if (Main.m_PHPServerLayer.www.error == null && m_TimeOut < 10.0f && Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {            
        }
    }
    #endregion

    #region 루비던전 관련 정보 가져오기

    public IEnumerator REQ_getrubydungeoninfo()
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "getrubydungeoninfo");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());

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
    /// Fields 1 to 5 of each record are the dungeon level, the player's donated points, the rubies
    /// the player has gained, the mine's remaining rubies and the gauge. For example,
    /// "x`3`120`40`500`15000&amp;" gives "Lv.4" and a 50% gauge. UpdateWindow runs once after the
    /// loop, even when there are no records.
    /// </summary>
    public string RES_getrubydungeoninfo(string _Result, string _text)
    {
        switch (_Result)
        {
            // 통신 실패
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            // 진행 가능
            case "1":
                string[] temp = _text.Split('&');

                string[][] dt = new string[temp.Length][];

                for (int i = 0; i < temp.Length; i++)
                {
                    dt[i] = temp[i].Split('`');
                }
                for (int i = 0; i < dt.Length - 1; i++)
                {
                    Main.m_UserData.m_iRubyDungeonLevel = int.Parse(dt[i][1]);
                    Main.m_UserData.m_iRubyDungeonMyGibuPoint = int.Parse(dt[i][2]);                     
                    Main.m_UserData.m_iRubyDungeonMyGetRubyCnt = int.Parse(dt[i][3]);
                    Main.m_UserData.m_MyClanData.m_iRubyDungeonLeftRuby = int.Parse(dt[i][4]);
                    Main.m_UserData.m_MyClanData.m_iRubyDungeonGauge = int.Parse(dt[i][5]);                    
                }

                UpdateWindow();
                break;
        }
        return _Result;
    }

    #endregion

    #region 광산 채굴하기
    /// <summary>
    /// Follows the same pattern as REQ_getrubydungeoninfo: it waits for idle, sends, yields on the
    /// WWW and parses without an error check.
    /// </summary>
    public IEnumerator REQ_rubydungeongibu()
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "rubydungeongibu");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());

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
    /// Code "5" shows text 20566. In each record, field 1 is the medal count, field 2 is the clan
    /// gauge, field 3 is a restart flag and field 4 is the player's donated points.
    /// </summary>
    public string RES_rubydungeongibu(string _Result, string _text)
    {
        switch (_Result)
        {
            // 통신 실패
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            // 루비양부족
            case "5":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage,ErrorList.GetErrorText(20566));
                break;
            // 진행 가능
            case "1":
                string[] temp = _text.Split('&');

                string[][] dt = new string[temp.Length][];

                for (int i = 0; i < temp.Length; i++)
                {
                    dt[i] = temp[i].Split('`');
                }
                for (int i = 0; i < dt.Length - 1; i++)
                {
                    int OldMedal = int.Parse(dt[i][1]);
                    int retGaugeCnt = int.Parse(dt[i][2]);
                    int result = int.Parse(dt[i][3]);  // 바닦이 나면 새로 시작 되었다는 플래그 변수
                    Main.m_UserData.m_iRubyDungeonMyGibuPoint = int.Parse(dt[i][4]);

                    Main.m_UserData.m_MedalController.SetValue(OldMedal);
                    Main.m_UserData.m_MyClanData.m_iRubyDungeonGauge = retGaugeCnt;
                    // A flag of 1 shows text 20567 and calls OpenWindow. For a clan member, that
                    // starts a fresh info request and re-shows the panel, whereas any other flag
                    // only redraws from cache.
                    if (result == 1)
                    {
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20567));
                        OpenWindow();                        
                    }
                    else
                        UpdateWindow();
                }

                break;
        }
        return _Result;
    }
    #endregion

    #region 루비던전 클리어 결과 처리
    /// <summary>
    /// Field 1 replaces the jewel total, field 3 the player's gained-ruby count and field 6 the
    /// dungeon level. The added rubies (field 2), the remaining rubies (field 5) and the clear
    /// flag, cast to int, are passed to the result window.
    /// </summary>
    public string RES_RubyDungeonClear(string _Result, string _text)
    {
        switch (_Result)
        {
            // 통신 실패
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            // DB 업데이트 실패
            case "2":
                break;
            // 진행 가능
            case "1":
                string[] temp = _text.Split('&');

                string[][] dt = new string[temp.Length][];
                for (int i = 0; i < temp.Length; i++)
                {
                    dt[i] = temp[i].Split('`');
                }

                for (int i = 0; i < dt.Length - 1; i++)
                {
                    int OldRuby = int.Parse(dt[i][1]);
                    int AddRuby = int.Parse(dt[i][2]);
                    Main.m_UserData.m_iRubyDungeonMyGetRubyCnt = int.Parse(dt[i][3]);
                    int RubyDungeonGauge = int.Parse(dt[i][4]);
                    int RubyDungeonLeftRuby = int.Parse(dt[i][5]);
                    Main.m_UserData.m_iRubyDungeonLevel = int.Parse(dt[i][6]);

                    // Sets the jewel count to the server's total instead of adding AddRuby
                    // locally, so the added amount is used only for display.
                    Main.m_UserData.m_JewelController.SetValue(OldRuby);

                    Main.m_RubyDungeonResultWindow.OpenWindow(AddRuby, RubyDungeonLeftRuby, (int)Main.m_BattleManager.GetClientStageStartInfo().m_isClear);
                }
                break;                
        }

        return _Result;
    }
    #endregion
}
