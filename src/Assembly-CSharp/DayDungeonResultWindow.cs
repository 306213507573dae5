/*
 * Shows the result panel after a day-dungeon stage, and InitGUI must run first to look up the
 * panel, labels, slots and buttons by numeric ID. RES_DayDungeonClear parses the server's clear
 * reply and pushes gold, start count, summon stones and dropped materials into shared game state.
 * It then either opens a new-character card or calls OpenWindow. OpenWindow reads the client
 * stage-start info to grant experience, fill the item and stone slots, pick the victory or failure
 * layout and schedule ProgressAuto. ProgressAuto fills the auto-repeat bar over 1.5 seconds and,
 * if the window is still visible, retries or moves on according to the auto toggles.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

public class DayDungeonResultWindow : MonoBehaviour
{
    /// <summary>
    /// Guards InitGUI so the ID lookups and button bindings run once; a second call returns at
    /// once.
    /// </summary>
    private bool m_InitGUI;
    /// <summary>
    /// Set by OpenWindow and cleared by CloseWindow; ProgressAuto's completion checks it so no auto
    /// action fires once the window has been closed.
    /// </summary>
    public bool m_isVisible = false;
    private NGUI_MyPanelManager m_MainPanel;
    private GameObject m_SuccessRoot;
    private GameObject m_FailRoot;

    private UILabel m_StageName_VicLabel;
    private UILabel m_StageName_LoseLabel;
    private UILabel m_ObtainedCoinLabel;
    /// <summary>
    /// InitGUI fills only indices 0 to 3 from consecutive IDs, and OpenWindow skips null entries.
    /// </summary>
    private InGameCharStat[] m_InGameCharStatSlots = new InGameCharStat[5];
    /// <summary>
    /// Copy of the clear flag taken in OpenWindow; 0 makes slot 1's auto-repeat retry, and any
    /// other value makes it go to the next stage.
    /// </summary>
    private int m_isClear;
    /// <summary>
    /// The loops over m_DropItemIndex index this array directly, so the drop table must have at
    /// most four entries.
    /// </summary>
    private ItemSlot[] m_ResultObtainItemSlots = new ItemSlot[4];

    private SummonStoneSlot m_DropSummonStoneSlot;

    private UISprite m_ObtainGoldBG;

    public void InitGUI()
    {
        if (this.m_InitGUI)
        {
            return;
        }
        this.m_InitGUI = true;
        // Each widget is found by a fixed numeric ID; the item slots and stat slots use
        // consecutive IDs counted up from a base value.
        this.m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(0x2328);
        this.m_SuccessRoot = NGUI_IDManager.FindInID<Transform>(0x2329).gameObject;
        this.m_FailRoot = NGUI_IDManager.FindInID<Transform>(0x232a).gameObject;
        for (int i = 0; i < 4; i++)
        {
            this.m_ResultObtainItemSlots[i] = NGUI_IDManager.FindInID<ItemSlot>(0x233c + i);
        }

        this.m_ObtainedCoinLabel = NGUI_IDManager.FindInID<UILabel>(0x2340);
        this.m_StageName_VicLabel = NGUI_IDManager.FindInID<UILabel>(0x2337);
        this.m_StageName_LoseLabel= NGUI_IDManager.FindInID<UILabel>(0x238a);
        for (int j = 0; j < 4; j++)
        {
            this.m_InGameCharStatSlots[j] = NGUI_IDManager.FindInID<InGameCharStat>(0x2332 + j);
        }
        // Buttons invoke these private handlers by name on this object, so renaming a handler
        // breaks its binding.
        NGUI_IDManager.SetButtonEvent(0x2346, base.gameObject, "ClickRetryBtn");
        NGUI_IDManager.SetButtonEvent(0x2347, base.gameObject, "ClickStageListBtn");
        NGUI_IDManager.SetButtonEvent(0x234c, base.gameObject, "ClickLobbyBtn");

        this.m_DropSummonStoneSlot = NGUI_IDManager.FindInID<SummonStoneSlot>(0x234a);
        this.m_ObtainGoldBG = NGUI_IDManager.FindInID<UISprite>(0x234b);
    }

    /// <summary>
    /// Binds one stat slot to a character; the index must be 0 to 3, since only those entries are
    /// filled in InitGUI.
    /// </summary>
    public void LinkStateWindow(Heron _pMasterHeron, int _LinkSkillBtnArrayIndex)
    {
        this.m_InGameCharStatSlots[_LinkSkillBtnArrayIndex].Init(_pMasterHeron, InGameCharStatOpenType.ResultWindow);
    }

    /// <summary>
    /// Puts the lobby state back first, then opens the world map and the stage list.
    /// </summary>
    private void ClickStageListBtn()
    {
        this.CloseWindow();
        Main.m_Lobby.SetState(LOBBYSTATE.LOBBY);
        Main.m_WorldMapWindow.OpenWindow();
        Main.m_StageListWindow.OpenWindow(null);
    }

    private void ClickLobbyBtn()
    {
        this.CloseWindow();
        Main.m_PauseWindow.ClickGoBack();
    }

    /// <summary>
    /// If the current stage cannot be entered, this returns and the window stays open; otherwise it
    /// sets the stage back to READY to replay it.
    /// </summary>
    private void ClickRetryBtn()
    {
   
        if (Main.m_Stage.CheckEnterStageEnable(Main.m_Stage.GetCurStageTable()) == false)
            return;
        this.CloseWindow();
        Main.m_Stage.SetState(GAMEROOMSTATE.READY);
    }

    /// <summary>
    /// If entry is refused, the window stays open; a null next stage skips ClickEnterStage, but the
    /// window still closes.
    /// </summary>
    private void ClickNextStageBtn()
    {

        StageStateTable table = Main.m_Stage.FindNextStage();
        if (Main.m_Stage.CheckEnterStageEnable(table) == false)
            return;
        if (table != null)
        {
            Main.m_StageListWindow.ClickEnterStage(table);
        }
        this.CloseWindow();
    }

    #region : 이면세계 클리어 리자트 :
    /// <summary>
    /// Only result "1" is processed, every other code is shown as a message, and the result string
    /// is returned unchanged.
    /// </summary>
    public string RES_DayDungeonClear(string _Result, string _text)
    {
        switch (_Result)
        {
            #region : 클리어 :
            case "1":
                // The payload is split into records on '&' and each record into fields on '`';
                // fields 1, 2, 4, 5 and 6 are read for each processed record, and fields 7 to 10
                // only when field 6 is 1.
                string[] text1 = _text.Split('&');
                string[][] text2 = new string[text1.Length][];
                for (int i = 0; i < text1.Length; i++)
                {
                    text2[i] = text1[i].Split('`');
                }

                // Runs over every record but the last; with a single record (no '&'), nothing in
                // the loop runs, yet the BGM is still turned off.
                for (int _iii = 0; _iii < text2.Length - 1; _iii++)
                {
                    int CharIndex = 0;

                    //코인 정보 ( 갱신 )
                    long _gold = long.Parse(text2[_iii][1]);
                    // Gold is replaced with the server's value, not added to.
                    Main.m_UserData.m_GoldController.SetValue(_gold);

                    //유저의 스테이지 시작 회수 ( 갱신 )
                    Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(text2[_iii][2]);


                    //획득 보상
                    ServerStageStartInfo tServerStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
                    StageStateTable pStageStateTable = Main.m_Stage.GetCurStageTable();
                    // The stone grade and count are stored on the client start info so OpenWindow
                    // can show them; the count is also added to the matching summon stone table
                    // when one is found.
                    tServerStageStartInfo.DropSummmonStoneGrade = int.Parse(text2[_iii][4]);
                    tServerStageStartInfo.DropSummmonStoneCnt = int.Parse(text2[_iii][5]);
                    SummonStoneTable tSummonStoneTable = Main.m_GameTableManager.Find_SUT_Table(tServerStageStartInfo.DropSummmonStoneGrade);
                    if (tSummonStoneTable != null)
                    {
                        tSummonStoneTable.m_CurCnt += tServerStageStartInfo.DropSummmonStoneCnt;
                    }
                    #region : 이면세계 보스 드랍젬 :
                    // Drop slot 2 comes from monster level: level 45 gives 45/10 + 88 = 92, while
                    // level 100 gives 98, which is capped at 97 below. This overwrites the current
                    // stage table's entry in place.
                    pStageStateTable.m_DropItemIndex[2] = ((Main.m_Stage.GetCurStageTable().m_iMonsterLevel / 10) + 88);

                    if (pStageStateTable.m_DropItemIndex[2] >= 97)
                    {
                        pStageStateTable.m_DropItemIndex[2] = 97;
                    }

                    // Slot 3 is set to 108 for every stage.
                    pStageStateTable.m_DropItemIndex[3] = 108;


                    // Fills the result slots and adds each drop count to the making window's
                    // materials; OpenWindow later refills the same slots from the same table.
                    for (int tj = 0; tj < pStageStateTable.m_DropItemIndex.Length; tj++)
                    {
                        MaterialItemTable pMT = Main.m_GameTableManager.Find_MIT_Table(pStageStateTable.m_DropItemIndex[tj]);
                        m_ResultObtainItemSlots[tj].SetData(pMT, ItemSlotOpenType.StageResult, tServerStageStartInfo.m_ItemDropCnt[tj]);
                        Main.m_MakingWindow.AddMaterialItem(pStageStateTable.m_DropItemIndex[tj], tServerStageStartInfo.m_ItemDropCnt[tj]);
                    }

                    // Field 6 is a flag: 1 means a new character was obtained and its data follows
                    // in fields 7 to 10.
                    int _charIdx = int.Parse(text2[_iii][6]);

                    //신규 획득 캐릭일 때
                    if (_charIdx == 1)
                    {
                        CharInvenData invenData = new CharInvenData();
                        invenData.m_CharIndex = int.Parse(text2[_iii][7]);
                        invenData.m_UniqueIndex = int.Parse(text2[_iii][8]);
                        invenData.m_CurGrade = int.Parse(text2[_iii][9]);
                        invenData.m_CurExp = int.Parse(text2[_iii][10]);

                        Main.m_CharacterManager.AddInvenChar(invenData);
                        // OpenWindow is not called in this branch; only the character card is
                        // shown.
                        Main.m_CharCardWindow.OpenWindow(invenData, true, true);
                    }
                    else
                    {
                        this.OpenWindow();
                    }
                    #endregion
                }
                Main.m_SFXManager.ActiveBGM(false);
                break;
            #endregion
            //기타 알림

            default:
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "RES_DayDungeonClear " + _Result);
                break;
        }

        return _Result;
    }

    #endregion


    /// <summary>
    /// Uses the client copy of the stage-start info; on a clear, coin and experience are first
    /// copied over from the server-held info.
    /// </summary>
    public void OpenWindow()
    {
        this.m_isVisible = true;
        this.m_MainPanel.BringIn();
        Main.m_LobbyWindowManager.ShowGoldPanel(true);
        ServerStageStartInfo tServerStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();

        if (tServerStageStartInfo.m_isClear == 1)
        {
            tServerStageStartInfo.m_DropCoinCnt = Main.m_BattleManager.m_ServerStageStartInfo.m_DropCoinCnt;
            tServerStageStartInfo.m_ExpValue = Main.m_BattleManager.m_ServerStageStartInfo.m_ExpValue;
        }
        // Experience is granted each time the window opens, including on failure, with whatever
        // value the client info holds.
        Main.m_CharacterManager.AddExpCurSelectedChars(tServerStageStartInfo.m_ExpValue);

        Main.m_INNWindowManager.UpdateCharSlot();

        StageStateTable pStageStateTable = Main.m_Stage.GetCurStageTable();
        for (int i = 0; i < pStageStateTable.m_DropItemIndex.Length; i++)
        {
            MaterialItemTable pMT = Main.m_GameTableManager.Find_MIT_Table(pStageStateTable.m_DropItemIndex[i]);
            m_ResultObtainItemSlots[i].SetData(pMT, ItemSlotOpenType.StageResult, tServerStageStartInfo.m_ItemDropCnt[i]);
        }

        Main.m_MaterialItemManager.UpdateTotalMITCnt();

        // N0 adds group separators and drops decimals, so 12345 shows as 12,345 in an English
        // culture.
        this.m_ObtainedCoinLabel.text = string.Format("{0:N0}", tServerStageStartInfo.m_DropCoinCnt);
        this.m_StageName_VicLabel.text = string.Format("{0}", pStageStateTable.m_StageName);
        this.m_StageName_LoseLabel.text = string.Format("{0}", pStageStateTable.m_StageName);
        this.m_isClear = tServerStageStartInfo.m_isClear;
        if (tServerStageStartInfo.m_isClear == 1)
        {
            Main.m_SFXManager.PlaySound("victory_2", false);
            this.m_SuccessRoot.SetActive(true);
            this.m_FailRoot.SetActive(false);
        }

        else
        {
            Main.m_SFXManager.PlaySound("stagefail_2", false);
            this.m_SuccessRoot.SetActive(false);
            this.m_FailRoot.SetActive(true);
        }

        for (int i = 0; i < 4; i++)
        {
            if (this.m_InGameCharStatSlots[i] != null)
            {
                this.m_InGameCharStatSlots[i].ShowGetExp(tServerStageStartInfo.m_ExpValue);
            }
        }

        // A zero-second delayed call starts ProgressAuto through LeanTween rather than calling it
        // directly.
        LeanTween.delayedCall(base.gameObject, 0f, new Action(this.ProgressAuto));

        // Both auto-repeat bars are reset so the tween starts from empty.
        Main.m_AutoWindow.m_StageAutoRepeatSlot[0].m_AutoRepeatProgress.value = 0.0f;
        Main.m_AutoWindow.m_StageAutoRepeatSlot[1].m_AutoRepeatProgress.value = 0.0f;

        SummonStoneTable tST = Main.m_GameTableManager.Find_SUT_Table(tServerStageStartInfo.DropSummmonStoneGrade);

        this.m_DropSummonStoneSlot.SetData(tST, tServerStageStartInfo.DropSummmonStoneCnt);

        // Picks the gold box sprite by monster level: level 45 gives 45/10 + 1 = 5, so the sprite
        // is new_box_5grade; level 75 gives 8, which is capped to 7.
        int _grade = (Main.m_Stage.GetCurStageTable().m_iMonsterLevel / 10) + 1;
        if(_grade >= 7)
        {
            _grade = 7;
        }
        m_ObtainGoldBG.spriteName = string.Format("new_box_{0}grade", _grade);
    }

    //이면세계  UI대기 중 
    private void ProgressAuto()
    {
        // Tweens from 0 to 1 over 1.5 seconds with an ease-in; slot 1's bar is driven when its
        // toggle is on, otherwise slot 0's bar is.
        LeanTween.value(base.gameObject, 0f, 1f, 1.50f).setOnUpdate(delegate(float val)
        {
            if (Main.m_AutoWindow.m_StageAutoRepeatSlot[1].m_AutoToggle.value)
            {
                Main.m_AutoWindow.m_StageAutoRepeatSlot[1].m_AutoRepeatProgress.value = val;
            }
            else if (Main.m_AutoWindow.m_StageAutoRepeatSlot[0].m_AutoToggle.value)
            {
                Main.m_AutoWindow.m_StageAutoRepeatSlot[0].m_AutoRepeatProgress.value = val;
            }
        }).setEase(LeanTweenType.easeInSine).setOnComplete(delegate
        {
            // Skipped if the window was closed during the tween. Slot 1's toggle takes priority,
            // retrying after a failure and moving on after a clear; slot 0 on its own always
            // retries.
            if (this.m_isVisible)
            {
                if (Main.m_AutoWindow.m_StageAutoRepeatSlot[1].m_AutoToggle.value)
                {
                    if (m_isClear == 0)
                    {
                        ClickRetryBtn();
                    }
                    else
                    {
                        ClickNextStageBtn();
                    }
                }

                else if (Main.m_AutoWindow.m_StageAutoRepeatSlot[0].m_AutoToggle.value)
                {
                    this.ClickRetryBtn();
                }
            }
        });
    }
    /// <summary>
    /// Clearing m_isVisible also cancels the auto action that ProgressAuto would run at the end of
    /// its tween.
    /// </summary>
    public void CloseWindow()
    {
        this.m_isVisible = false;
        this.m_MainPanel.Dismiss();
    }
}
