using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DefenseTownWindow : MonoBehaviour
{
    // UI
    GameObject m_MainPanel;
    /// <summary>
    /// Pool of slot instances that GetEmptySlot reuses and ClearList frees; slots are hidden when
    /// freed, never destroyed, so the list only grows.
    /// </summary>
    List<RaidListSlot> m_SlotList = new List<RaidListSlot>();
    public bool m_isVisible = false;
    UIPanel m_UIScrollViewPanel;
    UIScrollView m_UIScrollView;
    UIGrid m_Grid;
    GameObject m_SlotPrefab;

    bool m_InitGUI = false;
    /// <summary>
    /// Countdown in seconds for the deferred scroll view refresh in Update; the huge value keeps it
    /// idle until UpdateBossList arms it with 0.1.
    /// </summary>
    float m_UpdateInvenLefeTime = 1000000000.0f;

    /// <summary>
    /// Reused by every end-raid reply: RES_EndRaid overwrites the win flag and dropped weapon
    /// index, then passes the object to the result window.
    /// </summary>
    DefenseTowerBossData m_DefenseTowerBossData = new DefenseTowerBossData();
    public List<FriendData> m_CurPartyFriendList = new List<FriendData>();

    StageStateTable m_CurSST;
    public RaidBossTable m_CurRaidBossTable;
    /// <summary>
    /// Two-digit day of month at which OpenWindow last requested raid info; "-1" can never equal
    /// it, so the first open always sends a request.
    /// </summary>
    string m_LastCheckDay = "-1";

    /// <summary>
    /// Looks up the panels, scroll view, grid and slot template by NGUI ID and wires the buttons;
    /// the m_InitGUI guard turns repeat calls into no-ops.
    /// </summary>
    public void InitGUI()
    {
        if (m_InitGUI == true)
            return;

        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<Transform>(7600).gameObject;
        NGUI_IDManager.SetButtonEvent(7603, gameObject, "CloseWindow");

        m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(7605);
        m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(7605);
        m_Grid = NGUI_IDManager.FindInID<UIGrid>(7606);


        NGUI_IDManager.SetButtonEvent(7607, gameObject, "ClickResetRaid");

        m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(7699).gameObject;
        // The template stays hidden so it is never shown as a list entry itself; GetEmptySlot
        // clones it under the grid.
        m_SlotPrefab.SetActive(false);
    }
    /// <summary>
    /// Shows a ResetRaid message box whose text is error text 315 formatted with the cost of 1000;
    /// no request is sent from here.
    /// </summary>
    void ClickResetRaid()
    {
        int iNeedJewelCnt = 1000;
        string strText = string.Format(ErrorList.GetErrorText(315), iNeedJewelCnt);
        Main.m_MessageBoxManager.Add_Message(GameMessageType.ResetRaid, strText);
    }
    /// <summary>
    /// The chosen boss is stored before the friend list opens, because REQ_StartRaid, REQ_EndRaid
    /// and OpenRaidStage all read m_CurRaidBossTable later.
    /// </summary>
    public void ClickOpenFriendListWindow(RaidBossTable _pRaidBossTable)
    {
        m_CurRaidBossTable = _pRaidBossTable;
        Main.m_RaidFriendListWindow.OpenWindow();
    }
    /// <summary>
    /// Builds a raid stage state with both index fields fixed at 999, the boss level as monster
    /// level and the boss name picked by the user's selected language index.
    /// </summary>
    void OpenRaidStage()
    {
        Main.m_Stage.m_StageType = StageType.Raid;
        StageStateTable pSST = new StageStateTable();
        pSST.m_iMGT_Index = 999;
        pSST.m_UseMapIndex = 999;
        pSST.m_iMonsterLevel = m_CurRaidBossTable.m_BossLevel;
        pSST.m_StageName = m_CurRaidBossTable.m_BossName[Main.m_UserData.m_SelectedLanguageIndex];
        Main.m_Stage.OpenStage(pSST);
    }

    public void ClickEnterBattle()
    {
        // The enumerator comes from the Main.m_DefenseTownWindow instance but runs as a coroutine
        // on this component.
        StartCoroutine(Main.m_DefenseTownWindow.REQ_StartRaid());
    }
    /// <summary>
    /// Requests raid info only when the day-of-month string changes: last "05" and now "05" skips,
    /// now "06" sends and stores "06".
    /// </summary>
    public void OpenWindow()
    {
        string strCurDay = System.DateTime.Now.ToString("dd");
        if (m_LastCheckDay != strCurDay)
        {
            m_LastCheckDay = strCurDay;
            StartCoroutine(REQ_RaidInfo());
        }

        // The list is rebuilt from current table data at once; a successful RES_RaidInfo rebuilds
        // it again with the server's clear states.
        UpdateWindow();
        m_MainPanel.SetActive(true);
        m_isVisible = true;

        Main.m_OptionWindow.ShowTutorialTalk(TutorialType.RAID, false);
    }
    public void CloseWindow()
    {
        m_MainPanel.SetActive(false);
        m_isVisible = false;
    }

    /// <summary>
    /// Marks every pooled slot free and hides it, so a later rebuild can reuse it.
    /// </summary>
    void ClearList()
    {
        for (int i = 0; i < m_SlotList.Count; i++)
        {
            m_SlotList[i].m_isUse = false;
            m_SlotList[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Returns the first free slot after marking it used and active. When all are taken, it clones
    /// the template under the grid and removes any UIPanel copied along with it. A clone without a
    /// RaidListSlot yields null and is not added to the pool.
    /// </summary>
    RaidListSlot GetEmptySlot()
    {
        for (int i = 0; i < m_SlotList.Count; i++)
        {
            if (m_SlotList[i].m_isUse == false)
            {
                m_SlotList[i].m_isUse = true;
                m_SlotList[i].gameObject.SetActive(true);
                return m_SlotList[i];
            }
        }
        //여분의 슬롯 추가 
        GameObject pNewGameObject = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
        UIPanel pNewUIPanel = pNewGameObject.GetComponent<UIPanel>();
        if (pNewUIPanel)
        {
            Destroy(pNewUIPanel);
        }
        RaidListSlot pNewBattleSlot = pNewGameObject.GetComponent<RaidListSlot>();
        if (pNewBattleSlot != null)
        {
            pNewBattleSlot.m_isUse = true;
            pNewBattleSlot.gameObject.SetActive(true);
            m_SlotList.Add(pNewBattleSlot);
        }
        return pNewBattleSlot;
    }

    /// <summary>
    /// One slot per non-null m_RBT entry in table order: a table of 5 with entry 2 null shows 4
    /// slots, and any extra pooled slots stay hidden.
    /// </summary>
    public void UpdateBossList()
    {
        ClearList();

        for (int i = 0; i < Main.m_GameTableManager.m_RBT.Length; i++)
        {
            RaidBossTable pRBT = Main.m_GameTableManager.m_RBT[i];
            if (pRBT == null)
                continue;

            RaidListSlot pSlot = GetEmptySlot();
            if (pSlot != null)
            {
                pSlot.gameObject.SetActive(true);
                pSlot.SetData(pRBT);
            }
        }

        // Repositions the grid and arms the Update countdown at 0.1 s, so the scroll view is
        // refreshed shortly after the layout change.
        m_Grid.repositionNow = true;
        m_UpdateInvenLefeTime = 0.1f;
    }
    public void UpdateWindow()
    {
        UpdateBossList();
    }
    void Update()
    {
        //인벤토리 업데이트 
        m_UpdateInvenLefeTime -= Time.deltaTime;
        // When the countdown drops below zero it is put back to idle, so the refresh runs once per
        // UpdateBossList call.
        if (m_UpdateInvenLefeTime < 0.0f)
        {
            m_UpdateInvenLefeTime = 1000000000.0f;

            //시간이 지나도 안없어지는 버그가 있어서 강제로 찾아 내서 초기화해준다 
            m_UIScrollViewPanel.alpha = 0.999f;
            // Each pair of assignments changes a value and sets it back, leaving alpha at 1 and
            // the vertical scrollbar at 0.
            m_UIScrollViewPanel.alpha = 1.0f;

            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0.01f;
            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0.0f;

            // Scrollbar and position are recomputed, and the scrollbar is set to 0 once more
            // afterwards.
            m_UIScrollView.UpdateScrollbars(true);
            m_UIScrollView.UpdatePosition();

            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0.0f;
        }
    }

    /// <summary>
    /// Comma-separated values that line up with m_RBT by index: "1,0,,1" sets entry 0 to 1 and
    /// entry 1 to 0, leaves entry 2 as it was because its value is empty, and sets entry 3 to 1.
    /// </summary>
    public void UpdateRaidCurClearState(string _RaidCurClearState)
    {
        string[] strRaidClear = _RaidCurClearState.Split(',');

        for (int i = 0; i < Main.m_GameTableManager.m_RBT.Length; i++)
        {
            RaidBossTable pRBT = Main.m_GameTableManager.m_RBT[i];
            if (pRBT == null)
                continue;
            // Entries past the end of the string keep their clear state; a non-numeric value makes
            // int.Parse throw.
            if (i >= strRaidClear.Length || strRaidClear[i].Length < 1)
                continue;

            pRBT.m_isClear = int.Parse(strRaidClear[i]);
        }
    }

    /// <summary>
    /// Sets every non-null boss clear state to 0; RES_resetraid calls it after a successful reset.
    /// </summary>
    public void ResetRaidCurClearState()
    {
        for (int i = 0; i < Main.m_GameTableManager.m_RBT.Length; i++)
        {
            RaidBossTable pRBT = Main.m_GameTableManager.m_RBT[i];
            if (pRBT == null)
                continue;

            pRBT.m_isClear = 0;
        }
    }
    IEnumerator REQ_RaidInfo()
    {
        // The server layer keeps a single www field, so the coroutine polls every 0.1 s until the
        // previous request has finished.
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "raidinfo");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

        // The request dictionary is encrypted into one "data" field; "select" names the server
        // action.
        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();

        // Yielding on the WWW resumes the coroutine once the download has completed.
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }

    /// <summary>
    /// "0" shows a normal message box with empty text, "2" does nothing, and any other code is
    /// ignored; the code is always returned unchanged.
    /// </summary>
    public string RES_RaidInfo(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                {
                    // 실패 
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                    break;
                }
            case "2":
                {
                    break;
                }
            case "1":
                {
                    string[] strData = _text.Split('&');

                    string[][] strT;
                    strT = new string[strData.Length][];
                    for (int i = 0; i < strData.Length; ++i)
                        strT[i] = strData[i].Split('`');

                    // The loop stops before the last record, so records are expected to end with
                    // '&'; for "x`a`1,0&" field 1 goes to the friend list and field 2 to the clear
                    // states, and field 0 is not read.
                    for (int i = 0; i < strT.Length - 1; i++)
                    {
                        Main.m_RaidFriendListWindow.UpdateRaidUsedFriendList(strT[i][1]);
                        Main.m_DefenseTownWindow.UpdateRaidCurClearState(strT[i][2]);
                    }

                    Main.m_DefenseTownWindow.UpdateWindow();
                    break;
                }
        }

        return _Result;
    }


    /// <summary>
    /// Sends the start request with the stage start count, the index of the chosen boss and the
    /// used friend list string.
    /// </summary>
    public IEnumerator REQ_StartRaid()
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "startraid");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
        dic.Add("RaidBossIndex", m_CurRaidBossTable.m_Index.ToString());
        dic.Add("UsedFriendList", Main.m_RaidFriendListWindow.GetCurUsedFriendListString());

        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();

        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }
    public string RES_StartRaid(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                {
                    // 실패 
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                    break;
                }
            case "2":
                {
                    break;
                }
            case "1":
                {
                    string[] strData = _text.Split('&');

                    string[][] strT;
                    strT = new string[strData.Length][];
                    for (int i = 0; i < strData.Length; ++i)
                        strT[i] = strData[i].Split('`');

                    // For each record except the trailing one, field 1 becomes the new stage start
                    // count and field 2 updates the used friend list. The battle manager is given
                    // a start info for stage 0 with all three drop counts at -1 and coin and exp
                    // at 0.
                    for (int i = 0; i < strT.Length - 1; i++)
                    {
                        Main.m_Stage.m_StageType = StageType.Raid;
                        Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(strT[i][1]);
                        Main.m_RaidFriendListWindow.UpdateRaidUsedFriendList(strT[i][2]);
                        ServerStageStartInfo pSSSI = new ServerStageStartInfo();
                        pSSSI.m_StageIndex = 0;
                        pSSSI.m_ItemDropCnt[0] = -1;
                        pSSSI.m_ItemDropCnt[1] = -1;
                        pSSSI.m_ItemDropCnt[2] = -1;
                        pSSSI.m_DropCoinCnt = 0;
                        pSSSI.m_ExpValue = 0;

                        Main.m_BattleManager.SetServerStageStartInfo(pSSSI);
                    }

                    // Groups are cleared, then one group is built per selected friend with a
                    // 1-based number, so the first friend becomes group 1.
                    Main.m_BattleManager.ResetGroupInfo();

                    for (int i = 0; i < Main.m_RaidFriendListWindow.m_SelectedFriendList.Count; i++)
                    {
                        FriendData pFD = Main.m_RaidFriendListWindow.m_SelectedFriendList[i];

                        string FriendName = pFD.m_UserName;
                        // The friend's battle rating, cast to int, is passed as the group level.
                        int FriendLevel = (int)pFD.m_CurBattleRating;
                        int FriendCostumeSlotIndex = pFD.m_CurPrincessCostumIndex;
                        string FriendArtifactState = pFD.m_ArtifactState;

                        // 펫정보 추가 
                        int MonsterIndex = pFD.m_iPetIndex;
                        float MonsterExp = pFD.m_fPetExp;
                        // Holds up to four characters placed by sort index; positions that nothing
                        // fills stay null.
                        CharInvenData[] CurCharInvenData = new CharInvenData[4];
                        // Characters are separated by '|' and fields by ','; entries of 0 or 1
                        // characters are skipped.
                        string[] strChars = pFD.m_strChar4Infos.Split('|');
                        for (int a = 0; a < strChars.Length; a++)
                        {
                            if (strChars[a].Length > 1)
                            {
                                string[] strCharInfo = strChars[a].Split(',');

                                CharInvenData pCID = new CharInvenData();
                                pCID.m_UniqueIndex = int.Parse(strCharInfo[0]);
                                pCID.m_CharIndex = int.Parse(strCharInfo[1]);
                                pCID.m_CurExp = int.Parse(strCharInfo[2]);
                                pCID.m_CurGrade = int.Parse(strCharInfo[3]);

                                // Fields 0 to 3 are always read. Buffs use fields 4 to 11, runes
                                // 12 to 16, and then skill level 17, special weapon 18, passive 19
                                // and enchant 20, each block read only when the entry is long
                                // enough.
                                if (strCharInfo.Length > 4)
                                {
                                    pCID.m_BuffIndex[0] = int.Parse(strCharInfo[4]);
                                    pCID.m_BuffIndex[1] = int.Parse(strCharInfo[5]);
                                    pCID.m_BuffIndex[2] = int.Parse(strCharInfo[6]);
                                    pCID.m_BuffIndex[3] = int.Parse(strCharInfo[7]);
                                    pCID.m_BuffValue[0] = int.Parse(strCharInfo[8]);
                                    pCID.m_BuffValue[1] = int.Parse(strCharInfo[9]);
                                    pCID.m_BuffValue[2] = int.Parse(strCharInfo[10]);
                                    pCID.m_BuffValue[3] = int.Parse(strCharInfo[11]);
                                }

                                // 룬 
                                if (strCharInfo.Length > 12)
                                {
                                    pCID.m_RuneIndexes[0] = int.Parse(strCharInfo[12]);
                                    pCID.m_RuneIndexes[1] = int.Parse(strCharInfo[13]);
                                    pCID.m_RuneIndexes[2] = int.Parse(strCharInfo[14]);
                                    pCID.m_RuneIndexes[3] = int.Parse(strCharInfo[15]);
                                    pCID.m_RuneIndexes[4] = int.Parse(strCharInfo[16]);
                                }


                                // 스킬 강화
                                if (strCharInfo.Length > 17)
                                {
                                    pCID.m_SkillLevel = int.Parse(strCharInfo[17]);
                                }


                                if (strCharInfo.Length > 18)
                                {
                                    pCID.m_SpecialWeaponIndex = int.Parse(strCharInfo[18]);
                                    
                                }

                                // =====   패시브 스킬 
                                if (strCharInfo.Length > 19)
                                {
                                    pCID.m_PassiveIndex = int.Parse(strCharInfo[19]);
                                }

                                if (strCharInfo.Length > 20)
                                {
                                    pCID.m_EnchantLevel = int.Parse(strCharInfo[20]);
                                }
                                pCID.pCHT = Main.m_GameTableManager.Find_CHT_Table((int)pCID.m_CharIndex);

                                // The battle manager turns the unique index and the friend's
                                // selected characters into a sort index; values outside 0 to 3
                                // drop the character.
                                int CurCharSortIndex = Main.m_BattleManager.GetSelectCurCharSortIndex((int)pCID.m_UniqueIndex, pFD.m_CurSelectedChar);
                                if (CurCharSortIndex >= 0 && CurCharSortIndex < 4)
                                {
                                    CurCharInvenData[CurCharSortIndex] = pCID;
                                }
                            }
                        }

                        Main.m_BattleManager.SetGroupInfo(true, i + 1, CurCharInvenData,
                                                          FriendCostumeSlotIndex, FriendName, FriendLevel, FriendArtifactState, MonsterIndex, MonsterExp);
                    }

                    // The stage opens only after every group is set, and the window then closes.
                    OpenRaidStage();
                    CloseWindow();
                    break;
                }
        }

        return _Result;
    }





    /// <summary>
    /// Sends the end request with the boss index and the client's clear flag as "isWin".
    /// </summary>
    public IEnumerator REQ_EndRaid()
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "endraid");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
        dic.Add("RaidBossIndex", m_CurRaidBossTable.m_Index.ToString());

        ServerStageStartInfo pSSSI = Main.m_BattleManager.GetClientStageStartInfo();
        dic.Add("isWin", pSSSI.m_isClear.ToString());

        // Achievement 14 is counted on every call and 15 only when the clear flag is 1, both
        // before the request is sent.
        Main.m_AchievementListWindow.AddAchievementCnt(14, 1);
        if (pSSSI.m_isClear == 1)
        {
            Main.m_AchievementListWindow.AddAchievementCnt(15, 1);
        }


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
    /// "0" shows a normal message box with empty text, "2" does nothing, and other codes are
    /// ignored; the code is returned unchanged.
    /// </summary>
    public string RES_EndRaid(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                {
                    // 실패 
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                    break;
                }
            case "2":
                {
                    break;
                }
            case "1":
                {
                    string[] strData = _text.Split('&');

                    string[][] strT;
                    strT = new string[strData.Length][];
                    for (int i = 0; i < strData.Length; ++i)
                        strT[i] = strData[i].Split('`');

                    // For each record except the trailing one: field 1 is the stage start count,
                    // field 2 the gold total, field 3 the clear state string, field 4 the win flag
                    // and field 5 the dropped weapon index.
                    for (int i = 0; i < strT.Length - 1; i++)
                    {
                        Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(strT[i][1]);
                        long GoldCnt = long.Parse(strT[i][2]);
                        Main.m_DefenseTownWindow.UpdateRaidCurClearState(strT[i][3]);

                        m_DefenseTowerBossData.m_isWin = (int)(int.Parse(strT[i][4]));
                        m_DefenseTowerBossData.m_DropSpecialWeaponIndex = (int)(int.Parse(strT[i][5]));
                        // 성공 
                        if (m_DefenseTowerBossData.m_DropSpecialWeaponIndex != -1)
                        {
                            SpecialWeaponTable pSWT = Main.m_GameTableManager.Find_SWT_Table(m_DefenseTowerBossData.m_DropSpecialWeaponIndex);
                            if (pSWT != null)
                            {
                                pSWT.m_CurCnt = (int)pSWT.m_CurCnt + 1;
                            }
                        }

                        // SetValue takes the server's gold total rather than an amount to add, and
                        // the result window opens once per record.
                        Main.m_UserData.m_GoldController.SetValue(GoldCnt);
                        Main.m_RaidResultWindow.OpenWindow(m_DefenseTowerBossData);
                    }

                    break;
                }
        }

        return _Result;
    }




    /// <summary>
    /// Sends the reset request, which carries only the user ID.
    /// </summary>
    public IEnumerator REQ_resetraid()
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "resetraid");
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
    /// This handler has no "2" case, so that code is ignored along with any other code except "0"
    /// and "1".
    /// </summary>
    public string RES_resetraid(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                {
                    // 실패 
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                    break;
                }
            case "1":
                {
                    string[] strData = _text.Split('&');

                    string[][] strT;
                    strT = new string[strData.Length][];
                    for (int i = 0; i < strData.Length; ++i)
                        strT[i] = strData[i].Split('`');

                    // Field 1 of each record is the new jewel total. Friend usage and clear states
                    // are reset and the list is rebuilt before the jewel total is set and message
                    // 189 is shown.
                    for (int i = 0; i < strT.Length - 1; i++)
                    {
                        // 성공 

                        long DM_JewelCnt = long.Parse(strT[i][1]);

                        Main.m_RaidFriendListWindow.RaidUsedFriendListReset();
                        ResetRaidCurClearState();
                        UpdateWindow();
                        Main.m_UserData.m_JewelController.SetValue(DM_JewelCnt);
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(189));
                    }
                    break;
                }
        }

        return _Result;
    }
}
