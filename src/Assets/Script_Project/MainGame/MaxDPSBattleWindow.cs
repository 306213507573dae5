/*
 * Shows the max-DPS battle ranking window and runs the three server exchanges for this mode:
 * fetching the ranking, starting a battle and reporting its end. Each REQ_ coroutine waits until
 * the shared PHP server layer is idle, posts an encrypted field dictionary and lets the layer
 * parse the reply. The matching RES_ method takes the result code and the '&'- and '`'-separated
 * payload, and writes it into m_MaxDPSBattleBossData, m_RankingList or global user data.
 * UpdateWindow redraws the labels and a pooled list of ranking slots from that state, then arms a
 * one-shot timer that Update uses to reset the scroll view. InitGUI must run before the other
 * members, because every UI reference is looked up there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class MaxDPSBattleWindow : MonoBehaviour {
    // UI Data............
    private NGUI_MyPanelManager m_MainPanel = null;
    /// <summary>
    /// Public flag for whether the panel is shown; within this class only OpenWindow and
    /// CloseWindow change it.
    /// </summary>
    public bool m_isVisible = false;
    private UIPanel m_UIScrollViewPanel = null;
    private UIScrollView m_UIScrollView = null;
    private UIGrid m_Grid = null;
    private GameObject m_SlotPrefab = null;
    // ----info
    private UILabel m_LeftAttackCntLabel = null;
    private UILabel m_RankingLabel = null;
    private UILabel m_PointLabel = null;
    // UI Data-----------
    private bool m_InitGUI = false;
    // 목록 새로 갱신시 위쪽으로 스크롤되어 보여지는 문제 처리..
    private float m_UpdateInvenLefeTime = 1000000000.0f;
    bool m_CallOnce = true;
    /// <summary>
    /// Time.time of the last accepted refresh click, which limits ranking requests to one every two
    /// seconds.
    /// </summary>
    private float fLastReflashTime = 0.0f;
    // 보스한테 데미지 정보 추가..
    public DPSBattleBossData m_MaxDPSBattleBossData = new DPSBattleBossData();
    /// <summary>
    /// Looks up the panel, scroll view, grid, slot template and labels by their UI IDs, and binds
    /// the refresh, start and close buttons to methods by name. The m_InitGUI flag makes repeat
    /// calls do nothing.
    /// </summary>
    public void InitGUI() {
        if (m_InitGUI == true) {
            return;
        }

        m_InitGUI = true;
        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(15650);
        m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(15651);
        m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(15651);
        m_Grid = NGUI_IDManager.FindInID<UIGrid>(15652);
        m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(15698).gameObject;
        // The template stays hidden; GetEmptySlot clones it and activates each copy.
        m_SlotPrefab.SetActive(false);

        NGUI_IDManager.SetButtonEvent(15653, this.gameObject, "ClickListReflash");
        // ---Info
        m_LeftAttackCntLabel = NGUI_IDManager.FindInID<UILabel>(15654);
        m_RankingLabel = NGUI_IDManager.FindInID<UILabel>(15655);
        m_PointLabel = NGUI_IDManager.FindInID<UILabel>(15656);

        NGUI_IDManager.SetButtonEvent(15657, this.gameObject, "ClickStartMaxDPSBattle");
        NGUI_IDManager.SetButtonEvent(15658, this.gameObject, "CloseWindow");
    }
    /// <summary>
    /// Builds a stage table whose map and MGT indexes follow the current day at monster level 10;
    /// for example, day 2 gives map 241 and index 1022. It hands the table to the deck window and
    /// does not contact the server here.
    /// </summary>
    private void ClickStartMaxDPSBattle() {
        StageStateTable pStageStateTable = new StageStateTable();
        pStageStateTable.m_UseMapIndex = 239 + Main.m_UserData.m_CurDay;
        pStageStateTable.m_iMGT_Index = 1020 + Main.m_UserData.m_CurDay;
        pStageStateTable.m_iMonsterLevel = 10;
        Main.m_DeckWindowManager.OpenWindow(pStageStateTable,
                                            "MaxDPSBattle",
                                            StageType.MaxDPSBattle);
    }
    /// <summary>
    /// Uses the same day-based table as ClickStartMaxDPSBattle but opens the stage directly.
    /// RES_StartMaxDPSBattle calls it after storing the server's day, so the indexes use that
    /// value.
    /// </summary>
    private void OpenMaxDPSStage() {
        Main.m_Stage.m_StageType = StageType.MaxDPSBattle;
        StageStateTable pStageStateTable = new StageStateTable();
        pStageStateTable.m_UseMapIndex = 239 + Main.m_UserData.m_CurDay;
        pStageStateTable.m_iMGT_Index = 1020 + Main.m_UserData.m_CurDay;
        pStageStateTable.m_iMonsterLevel = 10;
        pStageStateTable.m_StageName = "MaxDPSBattle";
        Main.m_Stage.OpenStage(pStageStateTable);
    }
    private void ClickListReflash() {
        // fLastReflashTime starts at 0, so the first click is accepted only once Time.time exceeds
        // 2 seconds.
        if (Time.time - fLastReflashTime > 2.0f) {
            fLastReflashTime = Time.time;

            StartCoroutine("Req_Ranking");
        }
    }
    IEnumerator Req_Ranking() {
        yield return StartCoroutine("REQ_maxdpsbattleranking");
    }
    /// <summary>
    /// The ranking request runs asynchronously, so UpdateWindow first draws whatever data is
    /// already held. The response redraws the window through RES_maxdpsbattleranking.
    /// </summary>
    public void OpenWindow() {
        StartCoroutine("Req_Ranking");
        UpdateWindow();
        m_MainPanel.BringIn();
        m_isVisible = true;
    }

    public void CloseWindow() {
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }
    /// <summary>
    /// Hides every slot in use and marks it free, keeping the objects in m_SlotList for reuse.
    /// </summary>
    private void ClearList() {
        for (int i = 0; i < m_SlotList.Count; i++) {
            if (m_SlotList[i].m_isUse == true) {
                m_SlotList[i].m_isUse = false;
                m_SlotList[i].gameObject.SetActive(false);
            }
        }
    }

    // 미리 셋팅한 슬롯 띄우기..
    private SimpleRankingSlot GetEmptySlot() {
        // Reuses the first free pooled slot. Otherwise it clones the template under the grid and
        // strips any UIPanel from the clone. The clone is pooled only when it has a
        // SimpleRankingSlot component; a clone without one is returned as null and not tracked.
        for (int i = 0; i < m_SlotList.Count; i++) {
            if (m_SlotList[i].m_isUse == false) {
                m_SlotList[i].m_isUse = true;
                m_SlotList[i].gameObject.SetActive(true);
                return m_SlotList[i];
            }
        }

        GameObject pSlot = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
        UIPanel pPanel = pSlot.GetComponent<UIPanel>();
        if (pPanel) {
            GameObject.Destroy(pPanel);
        }

        SimpleRankingSlot pSlotUI = pSlot.GetComponent<SimpleRankingSlot>();
        if (pSlotUI != null) {
            pSlotUI.m_isUse = true;
            pSlotUI.gameObject.SetActive(true);
            m_SlotList.Add(pSlotUI);
        }
        return pSlotUI;
    }
    /// <summary>
    /// Pool of every slot created so far; slots are hidden and reused, never destroyed.
    /// </summary>
    private List<SimpleRankingSlot> m_SlotList = new List<SimpleRankingSlot>();

    // 내 정보, 내 랭킹, 리스트 한꺼번에 갱신..
    public void UpdateWindow() {
        // 내 아이디는 아래에서 매번 체크..
        m_RankingLabel.text = "-";
        m_PointLabel.text = "-";
        m_LeftAttackCntLabel.text = string.Format("{0}", m_MaxDPSBattleBossData.m_AttackCnt);

        // Ranks up to 16 show the plain rank (text 290); lower ranks show a percentile. For
        // example, rank 50 of 1000 gives 50/1000*100+1 = 6, which falls in 0-20 and uses text 287.
        // Percentiles of 21-60 use 288 and 61-100 use 289. A percentile outside 0-100 leaves the
        // label at "-".
        if (m_MaxDPSBattleBossData.m_iCurRanking > 16) {
            int iRankingPercentage = (int)(((float)m_MaxDPSBattleBossData.m_iCurRanking / (float)m_MaxDPSBattleBossData.m_iTotalCnt) * 100f + 1.0f);
            if (iRankingPercentage >= 0 && iRankingPercentage <= 20) {
                m_RankingLabel.text = string.Format(ErrorList.GetErrorText(287), (int)m_MaxDPSBattleBossData.m_iCurRanking, iRankingPercentage);
            }
            if (iRankingPercentage >= 21 && iRankingPercentage <= 60) {
                m_RankingLabel.text = string.Format(ErrorList.GetErrorText(288), (int)m_MaxDPSBattleBossData.m_iCurRanking, iRankingPercentage);
            }
            if (iRankingPercentage >= 61 && iRankingPercentage <= 100) {
                m_RankingLabel.text = string.Format(ErrorList.GetErrorText(289), (int)m_MaxDPSBattleBossData.m_iCurRanking, iRankingPercentage);
            }
        } else {
            m_RankingLabel.text = string.Format(ErrorList.GetErrorText(290), (int)m_MaxDPSBattleBossData.m_iCurRanking);
        }
        m_PointLabel.text = string.Format("{0:N0}", m_MaxDPSBattleBossData.m_DPS);
        // Also mirrors the DPS into the stage window's label, so that manager must exist whenever
        // this runs.
        Main.m_StageWindowManager.m_CurDPSLabel.text = string.Format("MyMaxDPS : {0:N0}", m_MaxDPSBattleBossData.m_DPS);

        // Slots are hidden and then reassigned in list order; null entries take no slot.
        ClearList();

        for (int i = 0; i < m_RankingList.Count; i++) {
            SimpleRankingData pData = m_RankingList[i];
            if (pData == null) {
                continue;
            }

            SimpleRankingSlot pSlot = GetEmptySlot();
            if (pSlot != null) {
                pSlot.gameObject.SetActive(true);
                pSlot.SetData(pData);
            }
        }
        // Asks the NGUI grid to lay out the reactivated slots on its next update.
        m_Grid.repositionNow = true;

        // 스크롤 갱신...
        m_UpdateInvenLefeTime = 1.0f;
    }

    /// <summary>
    /// Runs the scroll reset once, when the countdown set by UpdateWindow drops below zero, then
    /// parks the timer at the huge value again.
    /// </summary>
    void Update() {
        // 스크롤 갱신...
        m_UpdateInvenLefeTime -= Time.deltaTime;
        if (m_UpdateInvenLefeTime < 0.0f) {
            m_UpdateInvenLefeTime = 1000000000.0f;

            // {{ --- 인벤 갱신비법 ---
            m_UIScrollViewPanel.alpha = 0.999f;
            m_UIScrollViewPanel.alpha = 1.0f;

            if (this.m_UIScrollView.verticalScrollBar != null) {
                this.m_UIScrollView.verticalScrollBar.value = 0.01f;
            }
            if (this.m_UIScrollView.verticalScrollBar != null) {
                this.m_UIScrollView.verticalScrollBar.value = 0.0f;
            }

            this.m_UIScrollView.UpdateScrollbars(true);
            this.m_UIScrollView.UpdatePosition();
            if (this.m_UIScrollView.verticalScrollBar != null) {
                this.m_UIScrollView.verticalScrollBar.value = 0.0f;
            }
            // --- 인벤 갱신비법 --- }}
        }
    }

    // "maxdpsbattleranking" - REQ 1003
    private List<SimpleRankingData> m_RankingList = new List<SimpleRankingData>();
    IEnumerator REQ_maxdpsbattleranking() {
        while (Main.m_PHPServerLayer.isSending() == true) {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "maxdpsbattleranking");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        // The whole field dictionary is encrypted into one "data" form field.
        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        // --- REQ
        yield return Main.m_PHPServerLayer.www;
        // --- RES
        Main.m_PHPServerLayer.ReceivePacket();

        string ret = Main.m_PHPServerLayer.ParseDownloadData();
        if (ret == "1") {
        }
    }
    // "maxdpsbattleranking" (RES) 1003
    public string RES_maxdpsbattleranking(string _Result, string _text) {
        // Result "0" shows an empty notice, and "2" or any unknown code does nothing. Every code
        // is returned unchanged.
        switch (_Result) {
            case "0": {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                }
                break;
            // auth 변수 에러.
            case "2": {
                }
                break;
            case "1": {
                    // Records are split on '&' and fields on '`', and the loop stops before the
                    // last record. For example, "3`12345`20`400&idA`nickA`9999&" yields three
                    // records, of which only the first two are read. Record 0 holds attack count,
                    // DPS, rank and total; each later record is one ranked user.
                    string[] strAllData = _text.Split('&');
                    string[][] Values = new string[strAllData.Length][];
                    for (int i = 0; i < strAllData.Length; ++i) {
                        Values[i] = strAllData[i].Split('`');
                    }

                    m_RankingList.Clear();

                    int j = 0;
                    for (int i = 0; i < Values.Length - 1; i++) {
                        if (i == 0) {
                            m_MaxDPSBattleBossData.m_AttackCnt = int.Parse(Values[i][0]);
                            m_MaxDPSBattleBossData.m_DPS = long.Parse(Values[i][1]);
                            m_MaxDPSBattleBossData.m_iCurRanking = int.Parse(Values[i][2]);
                            m_MaxDPSBattleBossData.m_iTotalCnt = int.Parse(Values[i][3]);
                        } else {
                            SimpleRankingData pRankData = new SimpleRankingData();
                            j = 0;

                            // The rank comes from the record's position, so the first user record
                            // is rank 1 and the record order sets the ranking.
                            pRankData.m_Ranking = i;
                            pRankData.m_UserID = Values[i][j++];
                            pRankData.m_UserNickName = Values[i][j++];
                            pRankData.m_Point = long.Parse(Values[i][j++]);

                            m_RankingList.Add(pRankData);
                        }
                    }
                    // ---
                    UpdateWindow();
                }
                break;
        }
        return _Result;
    }

    // "startmaxdpsbattle" - REQ 1004
    public IEnumerator REQ_StartMaxDPSBattleDungeon() {
        // Uses the same wait-and-post pattern as the ranking request, adding the stage start count
        // and a check field.
        while (Main.m_PHPServerLayer.isSending() == true) {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "startmaxdpsbattle");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        // 스테이지 카운트 - Auth 변수
        dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
        dic.Add("VerCheck12", "check");
        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        // --- REQ
        yield return Main.m_PHPServerLayer.www;
        // --- RES
        Main.m_PHPServerLayer.ReceivePacket();

        string ret = Main.m_PHPServerLayer.ParseDownloadData();
        if (ret == "1") {
        }
    }
    // "startmaxdpsbattle" (RES) 1004
    public string RES_StartMaxDPSBattle(string _Result, string _text) {
        switch (_Result) {
            case "0": {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                }
                break;
            // auth 변수 에러.
            case "2": {
                }
                break;
            case "1": {
                    string[] strAllData = _text.Split('&');
                    string[][] Values = new string[strAllData.Length][];
                    for (int i = 0; i < strAllData.Length; ++i) {
                        Values[i] = strAllData[i].Split('`');
                    }

                    // Each record before the last overwrites the same global values, so the last
                    // one read wins; field 0 is never read.
                    for (int i = 0; i < Values.Length - 1; i++) {
                        Main.m_Stage.m_StageType = StageType.MaxDPSBattle;

                        // Field 1 is the new stage start count and field 2 is the coin value given
                        // to the jewel controller. Field 3 is the day that OpenMaxDPSStage below
                        // uses for its indexes.
                        Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(Values[i][1]);
                        int CurCoin = int.Parse(Values[i][2]);
                        Main.m_UserData.m_JewelController.SetValue(CurCoin);
                        // 현재 요일..
                        Main.m_UserData.m_CurDay = int.Parse(Values[i][3]);

                        ServerStageStartInfo pStageStartInfo = new ServerStageStartInfo();
                        pStageStartInfo.m_StageIndex = 0;
                        // The stage gets -1 in all three drop slots, zero coins and experience,
                        // and a boss HP of 10,000,000,000,000.
                        pStageStartInfo.m_ItemDropCnt[0] = -1;
                        pStageStartInfo.m_ItemDropCnt[1] = -1;
                        pStageStartInfo.m_ItemDropCnt[2] = -1;
                        pStageStartInfo.m_DropCoinCnt = 0;
                        pStageStartInfo.m_ExpValue = 0;
                        pStageStartInfo.m_RaidBossMaxHP = 10000000000000;
                        // 30으로 해야 보스 출현 처리..
                        m_MaxDPSBattleBossData.m_iLastKillBossLevel = 30;

                        Main.m_BattleManager.SetServerStageStartInfo(pStageStartInfo);           // 스테이지 정보..
                    }
                    // 스테이지 정보..
                    Main.m_BattleManager.ResetGroupInfo();
                    // 맥스 DPS 스테이지 시작..
                    OpenMaxDPSStage();
                    CloseWindow();
                }
                break;
        }
        return _Result;
    }

    // "endmaxdpsbattle" - REQ 
    public IEnumerator REQ_EndMaxDPSBattle() {
        // Reports the finished battle: the selected characters, the start count, m_fMaxDPS as a
        // string, and the play time.
        while (Main.m_PHPServerLayer.isSending() == true) {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "endmaxdpsbattle");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("CurSelectedChar", Main.m_CharacterManager.GetCurSelectedCharString());

        // 스테이지 카운트 - Auth 변수
        dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
        ServerStageStartInfo pStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
        // 맥스 DPS
        dic.Add("MaxDPS", Main.m_BattleManager.m_fMaxDPS.ToString());
        // Play time is whole seconds since the client stage start, truncated; for example, 95.7 s
        // is sent as 95.
        int PlayTime = (int)((Time.time - pStageStartInfo.m_PlayStartTime));
        dic.Add("PlayTime", PlayTime.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        // --- REQ
        yield return Main.m_PHPServerLayer.www;
        // --- RES
        Main.m_PHPServerLayer.ReceivePacket();

        string ret = Main.m_PHPServerLayer.ParseDownloadData();
        if (ret == "1") {
        }
    }
    // "endmaxdpsbattle" (RES) 
    public string RES_EndMaxDPSBattle(string _Result, string _text) {
        switch (_Result) {
            case "0": {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                }
                break;
            // auth 변수 에러.
            case "2": {
                }
                break;
            case "1": {
                    string[] strAllData = _text.Split('&');
                    string[][] Values = new string[strAllData.Length][];
                    for (int i = 0; i < strAllData.Length; ++i) {
                        Values[i] = strAllData[i].Split('`');
                    }

                    // Field 1 refreshes the start count, field 2 the rank and field 3 the DPS. The
                    // result window opens once per record read, each time with the same shared
                    // boss data object.
                    for (int i = 0; i < Values.Length - 1; i++) {
                        // 스테이지 시작 카운트 갱신..
                        Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(Values[i][1]);
                        // 내 맥스 DPS 
                        // 서버에 랭킹을 계산해서 주기때문에 랭킹갱신도 해줌..
                        m_MaxDPSBattleBossData.m_iCurRanking = int.Parse(Values[i][2]);
                        m_MaxDPSBattleBossData.m_DPS = long.Parse(Values[i][3]);

                        // ---
                        Main.m_MaxDPSBattleResultWindow.OpenWindow(m_MaxDPSBattleBossData);
                    }
                }
                break;
        }
        return _Result;
    }
}
