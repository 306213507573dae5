/*
 * Builds and runs the daily quest list window. It sends encrypted requests for quest progress and
 * for claiming a reward, then writes the server's comma-separated answers into the shared
 * Main.m_GameTableManager.m_DQT rows. After that it rebuilds the list from those rows. Slots come
 * from a reuse pool and are sorted into four passes: claimable, in progress, not started and
 * claimed. A short timer set by UpdateWindow lets the next Update reset the scroll view once the
 * grid has been repositioned. InitGUI must run before any other member, because every other member
 * uses the controls it looks up.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class QuestWindow : MonoBehaviour
{
    public bool m_isVisible = false;

    private NGUI_MyPanelManager m_MainPanel;

    private UIPanel m_UIScrollViewPanel;
    private UIScrollView m_UIScrollView;
    private UIGrid m_Grid;
    private GameObject m_SlotPrefab;
    private List<QuestListSlot> m_SlotList = new List<QuestListSlot>();
    /// <summary>
    /// Guards InitGUI so the control lookups and the close-button binding happen once, however many
    /// times it is called.
    /// </summary>
    private bool m_InitGUI = false;



    #region Lobby Notice
    [HideInInspector]
    private GameObject m_LobbyNoticeCntLabelRoot;
    private UILabel m_LobbyNoticeCntLabel;

    public int m_KillMonsterCnt = 0;
    public int m_BossSkillCancelCnt = 0;
    #endregion


    /// <summary>
    /// Countdown in seconds to the scroll-view refresh in Update; the huge value means no refresh
    /// is pending, and UpdateWindow arms it with 0.1.
    /// </summary>
    private float m_UpdateInvenLefeTime = 1000000000f;

    public void InitGUI()
    {
        if (m_InitGUI == true)
        {
            return;
        }
        m_InitGUI = true;


        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>((int)ControlID.DayQuest_MainPanel);

        m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>((int)ControlID.DayQuest_UIScrollView);
        m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>((int)ControlID.DayQuest_UIScrollView);
        m_Grid = NGUI_IDManager.FindInID<UIGrid>((int)ControlID.DayQuest_Grid);

        m_SlotPrefab = NGUI_IDManager.FindInID<Transform>((int)ControlID.DayQuest_SlotPrefab).gameObject;
        // The template is hidden so it never shows as a row itself; clones are switched on one by
        // one in GetEmptySlot.
        m_SlotPrefab.SetActive(false);

        NGUI_IDManager.SetButtonEvent((int)ControlID.DayQuest_CloseBtn, gameObject, "CloseWindow");
    }

    public void ClickGetRewardBtn(DayQuestTable _pDQT)
    {
        // 보상을 처리한다.
        StartCoroutine(REQ_GetQuestReward(_pDQT));
    }

    public void OpenWindow()
    {
        // The panel opens at once with whatever rows exist; fresh rows arrive only when the
        // response is parsed and UpdateWindow runs.
        StartCoroutine(REQ_GetDayQuestState());

        m_MainPanel.BringIn();
        m_isVisible = true;
    }

    public void CloseWindow()
    {
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

    private void ClearList()
    {
        // Hides slots but keeps them in m_SlotList, so the next rebuild reuses them instead of
        // creating new objects.
        for (int i = 0; i < m_SlotList.Count; ++i)
        {
            if (m_SlotList[i].m_isUse == true)
            {
                m_SlotList[i].m_isUse = false;
                m_SlotList[i].gameObject.SetActive(false);
            }
        }
    }

    private QuestListSlot GetEmptySlot()
    {
        // Takes the first unused pooled slot and marks it used before returning, so two calls in
        // one rebuild never get the same slot.
        for (int i = 0; i < m_SlotList.Count; ++i)
        {
            if (m_SlotList[i].m_isUse == false)
            {
                m_SlotList[i].m_isUse = true;
                m_SlotList[i].gameObject.SetActive(true);
                return m_SlotList[i];
            }
        }


        // 못찾앗으면 새로 생성해야지...
        GameObject newObject = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);

        // 쓸모 없는 패널은 지워준다.
        UIPanel RemoveUIPanel = newObject.GetComponent<UIPanel>();
        // Each clone would otherwise carry its own UIPanel copied from the template; removing it
        // leaves the clone drawn by the scroll view's panel.
        if ((bool)RemoveUIPanel)
        {
            Destroy(RemoveUIPanel);
        }

        // 이제 셋팅을 해준다.
        QuestListSlot RetQuestListSlot = newObject.GetComponent<QuestListSlot>();
        // If the template has no QuestListSlot, null is returned and the clone is not pooled;
        // every caller in this class checks for null.
        if (RetQuestListSlot != null)
        {
            RetQuestListSlot.m_isUse = true;
            RetQuestListSlot.gameObject.SetActive(true);
            m_SlotList.Add(RetQuestListSlot);
        }

        return RetQuestListSlot;
    }



    // 퀘스트 완료, 진행중 상태에 대해서 각 서버로 부터 얻어온다.
    public void UpdateWindow()
    {
        ClearList();

        #region 보상 가능
        // 보상 가능 서버에서 얻어온 정보
        for (int i = 0; i < Main.m_GameTableManager.m_DQT.Length; ++i)
        {
            DayQuestTable pDQT = Main.m_GameTableManager.m_DQT[i];
            // Only rows marked ENABLE are listed in any of the four passes.
            if (pDQT.m_isUse != (int)ENABLE_STATE.ENABLE)
            {
                continue;
            }
            // 보상 가능
            if (pDQT.m_CurState >= pDQT.m_iRequestCnt &&
                pDQT.m_CurGetState == 0)
            {
            }
            else
            {
                continue;
            }

            QuestListSlot newList = GetEmptySlot();
            if (newList != null)
            {
                newList.gameObject.SetActive(true);
                newList.SetData(pDQT);
            }
        }
        #endregion

        #region 진행중.
        for (int i = 0; i < Main.m_GameTableManager.m_DQT.Length; ++i)
        {
            DayQuestTable pDQT = Main.m_GameTableManager.m_DQT[i];
            if (pDQT.m_isUse != (int)ENABLE_STATE.ENABLE)
            {
                continue;
            }
            // In progress: some progress has been made but less than required, and the reward is
            // not yet taken.
            if (pDQT.m_CurState < pDQT.m_iRequestCnt &&
                pDQT.m_CurGetState == 0 &&
                pDQT.m_CurState != 0)
            {
            }
            else
            {
                continue;
            }

            QuestListSlot newList = GetEmptySlot();
            if (newList != null)
            {
                newList.gameObject.SetActive(true);
                newList.SetData(pDQT);
            }
        }
        #endregion

        #region 도전
        for (int i = 0; i < Main.m_GameTableManager.m_DQT.Length; ++i)
        {
            DayQuestTable pDQT = Main.m_GameTableManager.m_DQT[i];
            if (pDQT.m_isUse != (int)ENABLE_STATE.ENABLE)
            {
                continue;
            }
            // Not started: progress is exactly 0 and the reward flag is 0.
            if (pDQT.m_CurState < pDQT.m_iRequestCnt &&
                pDQT.m_CurGetState == 0 &&
                pDQT.m_CurState == 0)
            {
            }
            else
            {
                continue;
            }

            QuestListSlot newList = GetEmptySlot();
            if (newList != null)
            {
                newList.gameObject.SetActive(true);
                newList.SetData(pDQT);
            }
        }
        #endregion        

        #region 완료
        for (int i = 0; i < Main.m_GameTableManager.m_DQT.Length; ++i)
        {
            DayQuestTable pDQT = Main.m_GameTableManager.m_DQT[i];
            if (pDQT.m_isUse != (int)ENABLE_STATE.ENABLE)
            {
                continue;
            }

            // Claimed rows (flag 1) go last whatever their progress; a row whose flag is neither 0
            // nor 1 appears in no pass.
            if (pDQT.m_CurGetState == 1) 
            {
            }
            else
            {
                continue;
            }

            QuestListSlot newList = GetEmptySlot();
            if (newList != null)
            {
                newList.gameObject.SetActive(true);
                newList.SetData(pDQT);
            }
        }
        #endregion        

        // The pass order above sets the grid order only because the grid is repositioned after all
        // slots are filled.
        m_Grid.repositionNow = true;
        m_UpdateInvenLefeTime = 0.1f;             
    }

    void Update()
    {
        m_UpdateInvenLefeTime -= Time.deltaTime;
        if (m_UpdateInvenLefeTime < 0f)
        {
            m_UpdateInvenLefeTime = 1000000000f;

            // Each value is first set to a slightly different number, so the final assignment is a
            // change rather than a repeat of the current value.
            m_UIScrollViewPanel.alpha = 0.999f;
            m_UIScrollViewPanel.alpha = 1f;
            if (m_UIScrollView.verticalScrollBar != null)
            {
                m_UIScrollView.verticalScrollBar.value = 0.01f;
            }

            if (m_UIScrollView.verticalScrollBar != null)
            {
                m_UIScrollView.verticalScrollBar.value = 0f;
            }
            // Scrollbars and position are updated before the bar is forced to 0 again, leaving the
            // list scrolled to its start after a rebuild.
            m_UIScrollView.UpdateScrollbars(true);
            m_UIScrollView.UpdatePosition();

            if (m_UIScrollView.verticalScrollBar != null)
            {
                m_UIScrollView.verticalScrollBar.value = 0f;
            }
        }
    }

    /// <summary>
    /// 퀘스트 정보 얻어옴
    /// </summary>
    public IEnumerator REQ_GetDayQuestState()
    {
        // Polls every 0.1 s until the shared server layer is idle, because it holds only one www
        // request at a time.
        while (Main.m_PHPServerLayer.isSending() == true)
        {
            yield return new WaitForSeconds(0.1f);
        }
        {
            WWWForm form = new WWWForm();

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("select", "getdayqueststate");
            dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);            

            // The request is a dictionary encrypted into a single "data" form field, the same
            // shape used by every request coroutine here.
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

    public string RES_GetDayQuestState(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "fail");
                }
                break;
            case "1":
                {
                    // 0번 유저 아이디
                    // 1번 데일리 퀘스트 진행 상황
                    // 2번 데일리 퀘스트 보상 사용상황
                    string[] strLine = _text.Split('&');

                    var values = new string[strLine.Length][];
                    for (int i = 0; i < strLine.Length; ++i)
                    {
                        values[i] = strLine[i].Split('`');
                    }

                    // The last split piece is skipped, so the text must end with '&'. For example,
                    // "u`3,0`0,0&" splits into the record and an empty string, and the loop runs
                    // once.
                    for (int i = 0; i < values.Length - 1; ++i)
                    {
                        string NowUserID = values[i][0];
                        string DayQuestState = values[i][1];
                        string DayQuestGetState = values[i][2];

                        LoadDayQuestState(DayQuestState);
                        LoadDayQuestGetState(DayQuestGetState);
                        // The list is rebuilt for each record parsed.
                        UpdateWindow();
                    }
                }
                break;
        }
        return _Result;
    }
    
    // 적용만 시켜준다.
    public void LoadDayQuestState(string _strData)
    {
        // An empty list leaves every row's progress as it was.
        if (_strData == string.Empty)
        {
            return;
        }

        string[] TempItemLines = _strData.Split(',');

        for (int i = 0; i < Main.m_GameTableManager.m_DQT.Length; ++i)
        {
            DayQuestTable pDQT = Main.m_GameTableManager.m_DQT[i];
            if (pDQT != null)
            {
                // Entry i goes to m_DQT[i] by position. For "3,,5", row 0 gets 3, row 1 keeps its
                // value and row 2 gets 5; rows past the list's end are untouched. A non-numeric
                // entry makes int.Parse throw.
                if (i < TempItemLines.Length && TempItemLines[i] != string.Empty)
                {
                    pDQT.m_CurState = int.Parse(TempItemLines[i]);
                }
            }
        }
    }

    // 적용만 시켜준다.
    public void LoadDayQuestGetState(string _strData)
    {
        if (_strData == string.Empty)
        {
            return;
        }

        string[] TempItemLines = _strData.Split(',');

        for (int i = 0; i < Main.m_GameTableManager.m_DQT.Length; ++i)
        {
            DayQuestTable pDQT = Main.m_GameTableManager.m_DQT[i];
            if (pDQT != null)
            {
                // Same positional rule as LoadDayQuestState, but it writes the reward flag that
                // the four passes in UpdateWindow test.
                if (i < TempItemLines.Length && TempItemLines[i] != string.Empty)
                {
                    pDQT.m_CurGetState = int.Parse(TempItemLines[i]);
                }
            }
        }
    }

    /// <summary>
    /// 퀘스트 보상 받음
    /// </summary>
    private System.Collections.IEnumerator REQ_GetQuestReward(DayQuestTable _pDQT)
    {
        while (Main.m_PHPServerLayer.isSending() == true)
        {
            yield return new WaitForSeconds(0.1f);
        }
        {
            WWWForm form = new WWWForm();

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("select", "getquestreward");
            dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);            
            // The server learns which quest to reward from the row's m_iIndex, not from its
            // position in m_DQT.
            dic.Add("DayQuestIndex", _pDQT.m_iIndex.ToString());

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

    public string RES_GetQuestReward(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                // Result "2" is accepted without any message or change.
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

                    for (int i = 0; i < values.Length - 1; ++i)
                    {
                        // Field 0 of each record is skipped; fields 1 to 5 are jewel, medal, gold,
                        // raid ticket and enchant stone totals, and field 6 is the new reward-flag
                        // list.
                        int valueIndex = 1;
                        
                        int NowJewel        = int.Parse(values[i][valueIndex++]);
                        int NowMedal        = int.Parse(values[i][valueIndex++]);
                        long NowGold = long.Parse(values[i][valueIndex++]);
                        long NowRaidTicket = long.Parse(values[i][valueIndex++]);
                        long NowEnhStone = long.Parse(values[i][valueIndex++]);
                        
                        string DayQuestGetState = values[i][valueIndex++];

                        // The values are totals from the server and are written as they are, not
                        // added to the current amounts.
                        Main.m_UserData.m_JewelController.SetValue(NowJewel);
                        Main.m_UserData.m_GoldController.SetValue(NowGold);
                        Main.m_UserData.m_MedalController.SetValue(NowMedal);
                        Main.m_UserData.m_RaidTicketController.SetValue(NowRaidTicket);
                        Main.m_UserData.m_EnchantStoneController.SetValue(NowEnhStone);

                        LoadDayQuestGetState(DayQuestGetState);
                        // The list is rebuilt so the claimed quest moves into the last pass.
                        UpdateWindow();
                    }
                }
                break;
        }
        return _Result;
    }
}
