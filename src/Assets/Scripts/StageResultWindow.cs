/*
 * Shows the result of a stage run and drives what follows it; StageClearData is a separate plain
 * holder for one stage's result values. RES_StageClear parses the server reply, updates gold,
 * progress, drops and counters, then opens either this window or a character card window.
 * OpenWindow fills the panel from the client stage start info, grants experience and schedules
 * ProgressAuto. After three seconds, ProgressAuto retries or enters the next stage, depending on
 * the auto-repeat toggles and the m_isClear value OpenWindow stored. InitGUI must run first,
 * because every widget field is looked up there.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// Holds one stage's result: base and bonus experience in three-element arrays, star count, gold
/// gained, current gold and a clear flag.
/// </summary>
public class StageClearData
{
    public int                  m_StageIndex;
    public int[]                m_DefaultExp            = new int[3];
    public int[]                m_AddExp                = new int[3];
    public int                  m_StarCnt;
    public int                  m_iObtainedGold;
    public long                 m_iCurGold;
    public bool                 m_isClearStage;
}
public class StageResultWindow : MonoBehaviour
{
    private bool                    m_InitGUI;
    public bool                     m_isVisible;
    private NGUI_MyPanelManager     m_MainPanel;
    private GameObject              m_SuccessRoot;
    private GameObject              m_FailRoot;
    /// <summary>
    /// The array has five entries, but InitGUI fills only indices 0 to 3, and the loops below read
    /// only those four.
    /// </summary>
    private InGameCharStat[]        m_InGameCharStatSlots = new InGameCharStat[5];
    private UILabel                 m_StageName_VicLabel;
    private UILabel                 m_StageName_LoseLabel;
    /// <summary>
    /// Holds one slot per drop-item entry. RES_StageClear and OpenWindow index it with the stage
    /// table's drop array, which must not be longer than four.
    /// </summary>
    private ItemSlot[]              m_ResultObtainItemSlots = new ItemSlot[4];
    private UILabel                 m_ObtainedCoinLabel;
    private UIButton                m_NextBtn;
    private GameObject              m_NextBtnNewMark;
    /// <summary>
    /// Copy of the server clear flag, taken in OpenWindow. ProgressAuto reads it after the delay to
    /// choose retry (0) or next stage (any other value).
    /// </summary>
    int m_isClear;
    private SummonStoneSlot m_DropSummonStoneSlot;    
    private UISprite m_ObtainGoldBG;
    public GameObject m_CardGameRootObj;
    public GameObject m_ExitGameRootObj;    
    public GameObject m_RetryBtnObj;
    public GameObject m_NextBtnObj;
    public GameObject m_AutoCheckBoxRoot;
    public GameObject m_RewardBox;
    public void InitGUI()
    {
        // Must run before any other member is used; a second call returns at once.
        if (m_InitGUI)
            return;
        m_InitGUI = true;
        m_MainPanel                 = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(2000);
        m_SuccessRoot               = NGUI_IDManager.FindInID<Transform>(2001).gameObject;
        m_FailRoot                  = NGUI_IDManager.FindInID<Transform>(2002).gameObject;

        for (int i = 0; i < 4; i++)
            m_ResultObtainItemSlots[i] = NGUI_IDManager.FindInID<ItemSlot>(2020 + i);

        m_ObtainedCoinLabel         = NGUI_IDManager.FindInID<UILabel>(2024);
        m_StageName_VicLabel        = NGUI_IDManager.FindInID<UILabel>(2015);
        m_StageName_LoseLabel       = NGUI_IDManager.FindInID<UILabel>(2098);

        for (int i = 0; i < 4; i++)
            m_InGameCharStatSlots[i] = NGUI_IDManager.FindInID<InGameCharStat>(2010 + i);

        m_RetryBtnObj = NGUI_IDManager.FindInID<Transform>(2030).gameObject;
        m_NextBtnObj = NGUI_IDManager.FindInID<Transform>(2032).gameObject;

        NGUI_IDManager.SetButtonEvent(2030, gameObject, "ClickRetryBtn");
        NGUI_IDManager.SetButtonEvent(2031, gameObject, "ClickStageListBtn");
        NGUI_IDManager.SetButtonEvent(2032, gameObject, "ClickNextStageBtn");
        NGUI_IDManager.SetButtonEvent(2036, gameObject, "ClickLobbyBtn");
        NGUI_IDManager.SetButtonEvent(2037, gameObject, "ClickDeckSettingBtn");
        m_NextBtn = NGUI_IDManager.FindInID<UIButton>(2032);
        m_NextBtnNewMark = NGUI_IDManager.FindInID<Transform>(2033).gameObject;

        m_DropSummonStoneSlot = NGUI_IDManager.FindInID<SummonStoneSlot>(2034);
        m_ObtainGoldBG = NGUI_IDManager.FindInID<UISprite>(2035);

        m_CardGameRootObj = NGUI_IDManager.FindInID<Transform>(2080).gameObject;
        NGUI_IDManager.SetButtonEvent(2081, gameObject, "StartCardGame");

        m_ExitGameRootObj = NGUI_IDManager.FindInID<Transform>(2082).gameObject;
        NGUI_IDManager.SetButtonEvent(2082, gameObject, "ExitGame");

        m_AutoCheckBoxRoot = NGUI_IDManager.FindInID<Transform>(2083).gameObject;
        m_RewardBox = NGUI_IDManager.FindInID<Transform>(2084).gameObject;
    }

    void ClickDeckSettingBtn()
    {
        // Closes the stage window and this window, then opens deck setup for the current stage
        // with its world-map category.
        Main.m_StageWindowManager.CloseWindow();
        CloseWindow();

        string StageNM = Main.m_Stage.GetNormalStageName(Main.m_Stage.m_CurSST);
        Main.m_DeckWindowManager.OpenWindow(Main.m_Stage.m_CurSST, StageNM, StageType.Normal, Main.m_Stage.m_CurSST.m_WMTCategory);
    }

    public void ShowAutoCheckBox(bool _isVisible)
    {
        m_AutoCheckBoxRoot.SetActive(_isVisible);
    }

    void ExitGame()
    {
        CloseWindow();
        Main.m_Lobby.SetState(LOBBYSTATE.LOBBY);
    }

    void StartCardGame()
    {
        Main.m_CardGameWindow.OpenWindow();
    }

    public void LinkStateWindow(Heron _pMasterHeron, int _LinkSkillBtnArrayIndex)
    {
        // The index picks one of the stat slots filled in InitGUI, 0 to 3.
        m_InGameCharStatSlots[_LinkSkillBtnArrayIndex].Init(_pMasterHeron, InGameCharStatOpenType.ResultWindow);
    }

    void ClickStageListBtn()
    {
        // Order: this window closes, the lobby state is restored, then the world map and stage
        // list open on top.
        CloseWindow();
        Main.m_Lobby.SetState(LOBBYSTATE.LOBBY);
        Main.m_WorldMapWindow.OpenWindow();
        Main.m_StageListWindow.OpenWindow(null);
    }
    void ClickLobbyBtn()
    {
        CloseWindow();
        Main.m_Lobby.SetState(LOBBYSTATE.LOBBY);
    }

    void ClickRetryBtn()
    {
        // Elite runs check only the daily entry count kept on the world-map table; normal runs go
        // through the stage's own entry check.
        if (Main.m_Stage.m_isEliteDungeon)
        {            
            WorldMapTable tempT = Main.m_GameTableManager.Find_WMT_Table(Main.m_Stage.GetCurStageTable().m_WMTCategory);

            // The daily limit is 10 entries. The count rises in RES_StageClear when the server
            // reports an elite clear.
            if (tempT.m_TodayEliteDungeonEnterCnt >= 10)
            {
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, " 하루 10회 제한입니다.");
                return;
            }
            CloseWindow();
            Main.m_Stage.SetState(GAMEROOMSTATE.READY);
        }
        else
        {
            // 입장 가능 여부 조사
            if (!Main.m_Stage.CheckEnterStageEnable(Main.m_Stage.GetCurStageTable()))
                return;

            CloseWindow();
            Main.m_Stage.SetState(GAMEROOMSTATE.READY);
        }
    }
    void ClickNextStageBtn()
    {
        // Leaves elite mode before looking up the following stage.
        Main.m_Stage.SetEliteDungeon(false);
        StageStateTable tempStageState = Main.m_Stage.FindNextStage();

        // 입장 가능 여부 조사
        if (!Main.m_Stage.CheckEnterStageEnable(tempStageState))
            return;

        // Entry is requested only for a non-null stage, but the window closes either way once the
        // check passes.
        if (tempStageState != null)
            Main.m_StageListWindow.ClickEnterStage(tempStageState);
        CloseWindow();
    }

    /// <summary>
    /// For result "1", applies the payload and opens either this window or a character card; any
    /// other code is shown in a message box. The result code is returned unchanged.
    /// </summary>
    public string RES_StageClear(string _Result, string _text)
    {
        switch (_Result)
        {
            case "1":       // 성공
                // The payload is a set of records separated by '&', and each record is a list of
                // fields separated by '`'.
                string[] tempdata2 = _text.Split('&');
                string[][] tempdata = new string[tempdata2.Length][];

                for (int i = 0; i < tempdata2.Length; i++)
                    tempdata[i] = tempdata2[i].Split('`');

                // Length - 1 skips the final segment, so a reply ending in '&' yields one
                // processed record per preceding segment. Field 0 is not read. A missing field
                // throws IndexOutOfRangeException, and a non-numeric one makes Parse throw
                // FormatException.
                for (int i = 0; i < tempdata.Length - 1; i++)
                {
                    // 테이블 업데이트
                    long tempGold = long.Parse(tempdata[i][1]);
                    // Fields 1 to 3 carry gold, stage start count and the highest cleared stage.
                    // The highest cleared stage goes to the elite or normal record and always to
                    // the overall one.
                    Main.m_UserData.m_GoldController.SetValue(tempGold);

                    Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(tempdata[i][2]);

                    if (Main.m_Stage.m_isEliteNormalDungeon)
                    {
                        Main.m_UserData.m_UserInfo.m_iMaxClearEliteStageIndex = int.Parse(tempdata[i][3]);
                    }
                    else
                    {
                        Main.m_UserData.m_UserInfo.m_iMaxClearNormalStageIndex = int.Parse(tempdata[i][3]);
                    }
                    Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex = int.Parse(tempdata[i][3]);

                    ServerStageStartInfo tempServerInfo = Main.m_BattleManager.GetClientStageStartInfo();
                    StageStateTable tempStageState = Main.m_Stage.GetCurStageTable();

                    // Fields 4 and 5 give the dropped summon-stone grade and count. The count is
                    // added to that grade's table entry when the table exists.
                    tempServerInfo.DropSummmonStoneGrade = int.Parse(tempdata[i][4]);
                    tempServerInfo.DropSummmonStoneCnt = int.Parse(tempdata[i][5]);

                    SummonStoneTable tempSummonTable = Main.m_GameTableManager.Find_SUT_Table(tempServerInfo.DropSummmonStoneGrade);
                    if (tempSummonTable != null)
                        tempSummonTable.m_CurCnt += tempServerInfo.DropSummmonStoneCnt;

                    // Drop slot 2 comes from monster level: 45 gives 4 + 88 = 92, while 120 gives
                    // 100, which is clamped to 97. Slot 3 is fixed at 108.
                    tempStageState.m_DropItemIndex[2] = (Main.m_Stage.GetCurStageTable().m_iMonsterLevel / 10) + 88;
                    if (tempStageState.m_DropItemIndex[2] >= 97)
                        tempStageState.m_DropItemIndex[2] = 97;
                    tempStageState.m_DropItemIndex[3] = 108;

                    // Each drop is shown in its result slot and added to the making window's
                    // materials, using counts from the client start info.
                    for(int j=0;j< tempStageState.m_DropItemIndex.Length;j++)
                    {
                        MaterialItemTable tempIT = Main.m_GameTableManager.Find_MIT_Table(tempStageState.m_DropItemIndex[j]);
                        m_ResultObtainItemSlots[j].SetData(tempIT, ItemSlotOpenType.StageResult, tempServerInfo.m_ItemDropCnt[j]);
                        Main.m_MakingWindow.AddMaterialItem(tempStageState.m_DropItemIndex[j], tempServerInfo.m_ItemDropCnt[j]);
                    }

                    int tempGradeDropped = int.Parse(tempdata[i][6]);
                    int tempCharIndexDropped = int.Parse(tempdata[i][7]);

                    // Field 7 is -1 when no character dropped. Otherwise, fields 7 to 10 build the
                    // new inventory character, and the card window opens in place of this one.
                    if (tempCharIndexDropped != -1)
                    {
                        #region Character Drop
                        CharInvenData tempnewChar = new CharInvenData();

                        tempnewChar.m_CharIndex = int.Parse(tempdata[i][7]);
                        tempnewChar.m_UniqueIndex = int.Parse(tempdata[i][8]);
                        tempnewChar.m_CurGrade = int.Parse(tempdata[i][9]);
                        tempnewChar.m_CurExp = int.Parse(tempdata[i][10]);
                        Main.m_CharacterManager.AddInvenChar(tempnewChar);
                        Main.m_CharCardWindow.OpenWindow(tempnewChar, true, true);

                        Main.m_CharCardWindow.m_ResultOpen = true;
                        //5초는 너무 기니까 강제로 줄여줌.(스타트 버튼이나 St 버튼으로 껐을 때만 소환화면이 뜨도록 함.)
                        Main.m_CharCardWindow.fCloseTime = 3.0f;
                        #endregion
                    }
                    else
                        OpenWindow();

                    // Field 11 equal to 5 shows the card-game entry and hides the exit button; any
                    // other value does the reverse.
                    int isClear = int.Parse(tempdata[i][11]);
                    if (isClear == 5)
                    {
                        m_CardGameRootObj.SetActive(true);
                        m_ExitGameRootObj.SetActive(false);
                    }
                    else
                    {
                        m_CardGameRootObj.SetActive(false);
                        m_ExitGameRootObj.SetActive(true);
                    }

                    int tempCid = int.Parse(tempdata[i][12]);

                    if (tempCid != -1)      // -1이 아니라면, 축제 성공하여 캐릭 카드를 받은것이다.
                    {
                        CharTable t = Main.m_GameTableManager.Find_CHT_Table(tempCid);
                        if (t != null)
                        {
                            t.m_CharCardCnt ++ ;
                            Main.m_CharCard.OpenWindow(tempCid);
                        }
                    }

                    // Field 13 counts toward the daily elite limit only when the server flag is 1
                    // and this run is an elite dungeon.
                    int isElite = int.Parse(tempdata[i][13]);
                    if (Main.m_Stage.m_isEliteDungeon)
                    {
                        if (isElite == 1)     //정예모드인 경우에만 처리.
                        {
                            WorldMapTable tempT = Main.m_GameTableManager.Find_WMT_Table(tempStageState.m_WMTCategory);
                            if (tempT != null)
                                tempT.m_TodayEliteDungeonEnterCnt++;
                        }
                    }

                    Main.m_StageListWindow.UpdateList();

                    // Field 14 is stored as the event-time value and pushed to the lobby display.
                    int tempEventTime = int.Parse(tempdata[i][14]);
                    Main.m_UserData.m_isEventTime = tempEventTime;
                    Main.m_LobbyWindowManager.UpdateEventTime();
                }

                // Runs once after all records, not once per record.
                StageClearDeckSetting();

                Main.m_SFXManager.ActiveBGM(false);
                break;
            default:
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "RES_StageClear " + _Result);
                break;
        }
        return _Result;
    }

    // 스테이지 클리어를 했는데, 해당 스테이지 덱에 캐릭터가 하나도 없다면, 현재 덱으로 저장.
    void StageClearDeckSetting()
    {
        // Each deck occupies four consecutive entries starting at deck index × 4. For example,
        // category 3 gives deck 43, whose entries are 172 to 175.
        int tmpSelectedDeckIndex = 40 + Main.m_Stage.GetCurStageTable().m_WMTCategory;
        int deckStartIdx = tmpSelectedDeckIndex * 4;
        bool hasCharacters = false;

        for (int j = 0; j < 4; j++)
        {
            if (Main.m_CharacterManager.m_CurDeckCharUniqueIndex20[deckStartIdx + j] != -1)
                hasCharacters = true;
        }

        // A deck whose four entries are all -1 becomes the selected deck, and the change is sent
        // through the deck window's request coroutine.
        if (!hasCharacters)
        {
            Main.m_CharacterManager.m_CurSelectedDeckIndex = tmpSelectedDeckIndex;
            StartCoroutine(Main.m_DeckWindowManager.REQ_ChangeSelectedChar());
            print("클리어 하였으나 덱이 비어서 현재의 덱으로 저장하였다.");
        }
    }


    /// <summary>
    /// Fills the result panel from the client start info: experience, drops, coins, stage name,
    /// success or fail root, the next button and the auto-repeat countdown.
    /// </summary>
    public void OpenWindow()
    {
        m_isVisible = true;
        m_MainPanel.BringIn();

        Main.m_LobbyWindowManager.ShowGoldPanel(true);

        ServerStageStartInfo pssi = Main.m_BattleManager.GetClientStageStartInfo();

        // 성공한 경우 사용자에 의해서 값이 변조되지 않도록 서버에서 발급한 값을 다시 한번 더 복사한다.
        if(pssi.m_isClear == 1)
        {
            pssi.m_DropCoinCnt = Main.m_BattleManager.m_ServerStageStartInfo.m_DropCoinCnt;
            pssi.m_ExpValue = Main.m_BattleManager.m_ServerStageStartInfo.m_ExpValue;
        }

        // Experience is granted here, so every call adds it again to the currently selected
        // characters.
        Main.m_CharacterManager.AddExpCurSelectedChars((int)pssi.m_ExpValue);
        Main.m_INNWindowManager.UpdateCharSlot();

        StageStateTable t = Main.m_Stage.GetCurStageTable();
        for (int i = 0; i < t.m_DropItemIndex.Length; i++)
        {
            MaterialItemTable tempIT = Main.m_GameTableManager.Find_MIT_Table(t.m_DropItemIndex[i]);
            m_ResultObtainItemSlots[i].SetData(tempIT, ItemSlotOpenType.StageResult, pssi.m_ItemDropCnt[i]);
        }
        Main.m_MaterialItemManager.UpdateTotalMITCnt();

        // N0 adds group separators, so 12345 shows as 12,345 under an English culture.
        m_ObtainedCoinLabel.text = string.Format("{0:N0}", pssi.m_DropCoinCnt);
        m_StageName_VicLabel.text = string.Format("{0}", Main.m_Stage.GetNormalStageName(t));
        m_StageName_LoseLabel.text = string.Format("{0}", Main.m_Stage.GetNormalStageName(t));
        
        m_isClear = pssi.m_isClear;
        m_NextBtnNewMark.gameObject.SetActive(false);

        if (pssi.m_isClear == 1)
        {
            Main.m_SFXManager.PlaySound("victory_2");
            m_SuccessRoot.SetActive(true);
            m_FailRoot.SetActive(false);

            // Next is enabled only when another stage exists. The new mark shows when this stage
            // equals the highest stage cleared.
            if (Main.m_Stage.FindNextStage() != null)
                m_NextBtn.isEnabled = true;
            else
                m_NextBtn.isEnabled = false;

            if (pssi.m_StageIndex == Main.m_UserData.m_UserInfo.m_iMaxClearStageIndex)
                m_NextBtnNewMark.gameObject.SetActive(true);
        }
        else
        {
            Main.m_SFXManager.PlaySound("stagefail_2");
            m_SuccessRoot.SetActive(false);
            m_FailRoot.SetActive(true);
            m_NextBtn.isEnabled = false;
        }

        #region Exp Update
        // 캐릭터의 상태 정보
        for (int i = 0; i < 4; i++)
        {
            if (m_InGameCharStatSlots[i] != null)
            {
                m_InGameCharStatSlots[i].ShowGetExp((int)pssi.m_ExpValue);
            }
        }
        #endregion

        CommonFuctions.ActiveSubBtnState(m_NextBtn);

        // A zero delay still routes ProgressAuto through LeanTween instead of calling it inline.
        LeanTween.delayedCall(gameObject, 0, ProgressAuto);
        
        // Both repeat bars restart at zero before ProgressAuto animates one of them.
        Main.m_AutoWindow.m_StageAutoRepeatSlot[0].m_AutoRepeatProgress.value = 0;
        Main.m_AutoWindow.m_StageAutoRepeatSlot[1].m_AutoRepeatProgress.value = 0;
        SummonStoneTable tempTable = Main.m_GameTableManager.Find_SUT_Table(pssi.DropSummmonStoneGrade);
        m_DropSummonStoneSlot.SetData(tempTable,pssi.DropSummmonStoneCnt);

        // Box colour grade comes from monster level: 35 gives 3 + 1 = 4, so the sprite is
        // new_box_4grade; 80 gives 9, which is clamped to 7.
        int gradeColor = (Main.m_Stage.GetCurStageTable().m_iMonsterLevel / 10) + 1;
        if (gradeColor >= 7)
            gradeColor = 7;

        m_ObtainGoldBG.spriteName = string.Format("new_box_{0}grade", gradeColor);

        // Elite runs never offer Next, overriding the clear branch above.
        if (Main.m_Stage.m_isEliteDungeon)
        {
            m_NextBtn.isEnabled = false;
        }
    }


    /// <summary>
    /// Animates from 0 to 1 over three seconds on the repeat bar of whichever auto toggle is
    /// checked, with slot 1 taking priority over slot 0.
    /// </summary>
    void ProgressAuto()
    {
        LeanTween.value(gameObject, 0.0f, 1.0f, 3.0f).setOnUpdate((float val) =>
        {
            if (Main.m_AutoWindow.m_StageAutoRepeatSlot[1].m_AutoToggle.value)
                Main.m_AutoWindow.m_StageAutoRepeatSlot[1].m_AutoRepeatProgress.value = val;
            else if (Main.m_AutoWindow.m_StageAutoRepeatSlot[0].m_AutoToggle.value)
                Main.m_AutoWindow.m_StageAutoRepeatSlot[0].m_AutoRepeatProgress.value = val;
        }).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
            // Nothing happens at completion in an elite dungeon or if the window was closed
            // meanwhile. Otherwise, slot 1 retries a failed stage and advances after a clear,
            // while slot 0 retries.
            if (!Main.m_Stage.m_isEliteDungeon)
            {
                if (m_isVisible)
                {
                    if (Main.m_AutoWindow.m_StageAutoRepeatSlot[1].m_AutoToggle.value)
                    {
                        if (m_isClear == 0)
                            ClickRetryBtn();
                        else
                            ClickNextStageBtn();
                    }
                    else if (Main.m_AutoWindow.m_StageAutoRepeatSlot[0].m_AutoToggle.value)
                    {
                        ClickRetryBtn();
                    }
                }
            }
        });
    }

    public void CloseWindow()
    {
        m_isVisible = false;
        m_MainPanel.Dismiss();
    }
}
