/*
 * Shows and drives the detail window for one Server5WinBattle azit entry. It covers the owner and
 * past owner, the registered count, the list of registered clans sorted by remaining HP, and
 * buttons to register, open the deck, or refresh. OpenWindow stores the table row, builds a
 * StageStateTable, clears the widgets and starts REQ_getazitinfo. The RES_getazitinfo handler
 * refills m_ClanList and calls UpdateWindow, which sets the button flags and labels and redraws
 * the pooled slot list. Each REQ_ coroutine waits for a shared PHP connection object to go idle,
 * then posts an AES256-encrypted form whose "select" key names the request. Each RES_ method
 * splits the reply text on '&' into records and '`' into fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Server5WinBattleInfoWindow : MonoBehaviour {
    /// <summary>
    /// Pool of list slots. ClearList hides entries and GetEmptySlot reuses them, so slots are
    /// created only when a longer list than any before is shown.
    /// </summary>
    private List<Server5WinBattleRegClanListSlot> m_SlotList = new List<Server5WinBattleRegClanListSlot>();
    private UIPanel m_UIScrollViewPanel;
    private UIScrollView m_UIScrollView;
    private UIGrid m_Grid;
    private GameObject m_SlotPrefab;
    /// <summary>
    /// Countdown in seconds read by Update. The huge value means no refresh is pending, and
    /// UpdateList sets it to 0.1 so the scroll view is refreshed about a tenth of a second later.
    /// </summary>
    private float m_UpdateInvenLefeTime = 1000000000.0f;

    private NGUI_MyPanelManager m_MainPanel;
    /// <summary>
    /// Set true by OpenWindow and false by CloseWindow.
    /// </summary>
    public bool m_isVisible;

    /// <summary>
    /// Table row this window shows. OpenWindow sets it, and the click handlers and RES_ handlers
    /// read its m_Index, so they depend on OpenWindow having run first.
    /// </summary>
    public Server5WinBattleTable m_pCurAZT;
    /// <summary>
    /// Clans registered against the current row. RES_getazitinfo rebuilds it and UpdateList sorts
    /// it in place, so its order after a redraw is by remaining HP, highest first.
    /// </summary>
    public List<ClanData> m_ClanList = new List<ClanData>();

    private UISprite m_SlectedAreaImage;
    private UILabel m_SlectedAreaImageAreaName;

    private UILabel m_OwnerClanNameLabel;
    private UILabel m_RubyRespawnTimeLabel;
    private UILabel m_RegClanCntLabel;
    private UILabel m_PastOwnerClanNameLabel;

    private UIButton m_RegBtn;
    private UIButton m_AttackBtn;
    private UILabel m_RegBtnPriceLabel;
    private UILabel m_AttackBtnPriceLabel;

    public UILabel m_AzitStateLabel;
    private UILabel m_AzitHPLabel;

    private int m_iRegPrice = 0;
    private int m_iAttackPrice = 0;

    /// <summary>
    /// Makes InitGUI run its widget lookups and button bindings only once, however often it is
    /// called.
    /// </summary>
    private bool m_InitGUI = false;
    /// <summary>
    /// Written by UpdateWindow together with m_AttackAble from the battle state held by the map
    /// window.
    /// </summary>
    private bool m_RegEnable = false;
    private bool m_AttackAble = false;

    /// <summary>
    /// One result object reused for every end-of-battle reply. RES_endazit overwrites its fields
    /// and passes the same instance to the result window each time.
    /// </summary>
    private AzitResultInfo m_AzitResultInfo = new AzitResultInfo();
    private long m_LastMessageTime = 0;
    /// <summary>
    /// Counter for the maintenance notice in RES_reportreducehp. Each flagged record subtracts 1,
    /// and the notice shows when it drops below zero. Starting from 3, it goes 2, 1, 0, then -1, so
    /// the fourth flagged record shows the notice and resets the counter to 3.
    /// </summary>
    private float m_ShowDelayTime = 3.0f;

    /// <summary>
    /// Stage description built fresh in OpenWindow and handed to the deck window and to the stage
    /// when an attack starts.
    /// </summary>
    private StageStateTable m_pSST = null;
    private int m_TestAttack;

    /// <summary>
    /// Resolves every widget through NGUI_IDManager by NGUIID and binds buttons to methods of this
    /// component by name string, so renaming CloseWindow, OpenDeckWindow, ClickRegBtn or
    /// ClickUpdateConquerState breaks the binding. It must run before OpenWindow, because
    /// ClearWindow and UpdateWindow write to the labels found here.
    /// </summary>
    public void InitGUI() {
        if (m_InitGUI)
            return;
        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_MAINPANEL);
        m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_SCROLLVIEW);
        // The scroll view and its panel are looked up with the same ID, so both components sit on
        // one object.
        m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_SCROLLVIEW);
        m_Grid = NGUI_IDManager.FindInID<UIGrid>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_SCROLLVIEW_GRID);
        m_SlotPrefab = NGUI_IDManager.FindInID<Transform>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_SCROLLVIEW_SLOT).gameObject;
        // The slot object serves only as a template for GetEmptySlot clones, so it is hidden and
        // never filled itself.
        m_SlotPrefab.SetActive(false);

        NGUI_IDManager.SetButtonEvent((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_CLOSEBTN, gameObject, "CloseWindow");

        m_SlectedAreaImage = NGUI_IDManager.FindInID<UISprite>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_SLECTEDAREAIMAGE);
        m_SlectedAreaImageAreaName = NGUI_IDManager.FindInID<UILabel>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_SLECTEDAREAIMAGE_AREANAME);

        m_OwnerClanNameLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_INFO_OWNERCLANNAME);
        m_RubyRespawnTimeLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_INFO_RUBYRESPANTIME);
        m_RegClanCntLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_INFO_REGCLANCNT);
        m_PastOwnerClanNameLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_INFO_PASTOWNERCLAN);

        // The attack button opens the deck window rather than starting the attack request
        // directly.
        NGUI_IDManager.SetButtonEvent((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_ATTACKNEWBTN, gameObject, "OpenDeckWindow");
        NGUI_IDManager.SetButtonEvent((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_TESTATTACKBTN, gameObject, "ClickTestAttackBtn");
        NGUI_IDManager.SetButtonEvent((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_REGBTN, gameObject, "ClickRegBtn");

        m_AttackBtn = NGUI_IDManager.FindInID<UIButton>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_ATTACKNEWBTN);
        m_RegBtn = NGUI_IDManager.FindInID<UIButton>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_REGBTN);

        m_RegBtnPriceLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_REGBTN_PRICE);
        m_AttackBtnPriceLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_ATTACKBTN_PRICE);

        m_AzitStateLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_INFO_AZITSTATELABEL);
        m_AzitHPLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_AZITHPLABEL);

        NGUI_IDManager.SetButtonEvent((int)NGUIID.SERVER5WINBATTLEINFOWINDOW_UPDATEBTN, gameObject, "ClickUpdateConquerState");
    }

    /// <summary>
    /// Re-requests info for the current row. The reply rebuilds the clan list and the labels.
    /// </summary>
    private void ClickUpdateConquerState() {
        StartCoroutine(REQ_getazitinfo(m_pCurAZT.m_Index));
    }

    /// <summary>
    /// Checks locally that the jewel balance covers 10 before sending. If it falls short, message
    /// 123 is shown and no request is sent.
    /// </summary>
    private void ClickRegBtn() {
        if (!Main.m_UserData.m_JewelController.isEnoughValue(10)) {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(123));
            return;
        }

        StartCoroutine(REQ_regazitattack(m_pCurAZT.m_Index));
    }

    /// <summary>
    /// Scans the last received clan list for an entry whose user index equals the player's
    /// m_RecomCode and whose server index equals the selected server. Both must match, null entries
    /// are skipped, and an empty list gives false.
    /// </summary>
    private bool isExistReg() {
        for (int i = 0; i < m_ClanList.Count; i++) {
            ClanData CD = m_ClanList[i];
            if (CD == null)
                continue;
            if (CD.m_UserIndex == Main.m_UserData.m_UserInfo.m_RecomCode &&
                CD.m_ServerIndex == Main.m_UserData.m_SelectedServerIndex) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sends the start request only when the player appears in the current list. That list reflects
    /// the last getazitinfo reply, so a registration made since then counts only after a refresh.
    /// </summary>
    public void ClickAttackBtn() {
        if (!isExistReg()) {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20568));
            return;
        }

        StartCoroutine(REQ_startazit(m_pCurAZT.m_Index));
    }

    private void OpenDeckWindow() {
        // Passes the StageStateTable built in OpenWindow, so this is null if the window was never
        // opened.
        Main.m_DeckWindowManager.OpenWindow(m_pSST, ErrorList.GetErrorText(20504), StageType.Server5WinBattle, 0);
    }

    /// <summary>
    /// Builds a new StageStateTable on every open with a fixed map, group index and monster level.
    /// Any change to these values reaches both the deck window and the stage.
    /// </summary>
    public void OpenWindow(Server5WinBattleTable _pAZT) {
        StageStateTable NewSST = new StageStateTable();

        NewSST.m_UseMapIndex = 23;
        NewSST.m_iMGT_Index = 1009;
        NewSST.m_iMonsterLevel = 50;
        m_pSST = NewSST;

        m_pCurAZT = _pAZT;
        // Clears before requesting so data from a previously viewed row is not shown while the
        // reply is pending. The request is asynchronous, so UpdateWindow runs later, once the
        // reply arrives.
        ClearWindow();
        StartCoroutine(REQ_getazitinfo(m_pCurAZT.m_Index));
        Main.m_LobbyWindowManager.ShowGoldPanel(true);
        m_MainPanel.BringIn();
        m_isVisible = true;
    }

    /// <summary>
    /// Emptying m_ClanList and calling UpdateList hides every slot. The area sprite and the state
    /// label are not reset here and keep their old content until UpdateWindow writes them.
    /// </summary>
    private void ClearWindow() {
        m_ClanList.Clear();
        UpdateList();
        m_SlectedAreaImageAreaName.text = string.Empty;
        m_OwnerClanNameLabel.text = string.Empty;
        m_RegClanCntLabel.text = string.Empty;
        m_PastOwnerClanNameLabel.text = string.Empty;
        m_RegBtnPriceLabel.text = string.Empty;
        m_AttackBtnPriceLabel.text = string.Empty;

        m_AzitHPLabel.text = string.Empty;
    }

    /// <summary>
    /// Registration is enabled only in battle state 0, which also disables attack. In any other
    /// state attack is enabled only when the row has no owner (owner user index -1). The following
    /// check can still turn attack on in state 0.
    /// </summary>
    private void UpdateWindow() {
        if (Main.m_Server5WinBattleMapWindow.m_AzitBattleState == 0) {
            m_RegEnable = true;
            m_AttackAble = false;
            m_AzitStateLabel.text = ErrorList.GetErrorText(20417);
        } else {
            m_RegEnable = false;
            if (m_pCurAZT.m_OwnerUserIndex != -1) {
                m_AzitStateLabel.text = ErrorList.GetErrorText(20418);
                m_AttackAble = false;
            } else {
                m_AzitStateLabel.text = ErrorList.GetErrorText(20419);
                m_AttackAble = true;
            }
        }

        // Turns attack on when the player's clan is registered for this battle round (the map
        // window's unique index equals the clan's registered index) and for this azit, while the
        // state is 0. All three must hold.
        if (Main.m_Server5WinBattleMapWindow.m_AzitBattleUniqueIndex == Main.m_UserData.m_MyClanData.m_CurRegAzitBattleUniqueIndex &&
            m_pCurAZT.m_Index == Main.m_UserData.m_MyClanData.m_CurRegAttackAzitIndex &&
            Main.m_Server5WinBattleMapWindow.m_AzitBattleState == 0) {
            m_AttackAble = true;
        }

        // Produces "(server name) owner name", with the server name taken from
        // CommonFuctions.GetServerName for the owner's server index.
        m_OwnerClanNameLabel.text = string.Format("({0}) {1}", CommonFuctions.GetServerName(m_pCurAZT.m_OwnerServerIndex), m_pCurAZT.m_OwnerUserName);
        m_RegClanCntLabel.text = string.Format("{0}", m_pCurAZT.m_RegUserCnt);
        m_PastOwnerClanNameLabel.text = string.Format("{0}", m_pCurAZT.m_OldOwnerUserName);

        m_RegBtnPriceLabel.text = string.Format("{0:N0}", 100);

        // A server index of -1 selects the "serverempty" sprite. Any other index n selects
        // "server" followed by n, so index 3 gives "server3".
        if (m_pCurAZT.m_OwnerServerIndex == -1) {
            m_SlectedAreaImage.spriteName = "serverempty";
        } else {
            m_SlectedAreaImage.spriteName = string.Format("server{0}", m_pCurAZT.m_OwnerServerIndex);
        }

        UpdateList();
    }

    /// <summary>
    /// The stage type and current StageStateTable are set on the stage before OpenStage is called
    /// with that same table. The PvP window is then closed.
    /// </summary>
    private void OpenAzitStage() {
        Main.m_Stage.m_StageType = StageType.Server5WinBattle;
        Main.m_Stage.m_CurSST = m_pSST;
        Main.m_Stage.OpenStage(Main.m_Stage.m_CurSST);
        Main.m_PvPWindow.CloseWindow();
    }

    public void CloseWindow() {
        Main.m_WorldMapWindow.SetResetFocus();
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

    /// <summary>
    /// Only slots in use are touched. Setting m_isUse to false is what lets GetEmptySlot hand them
    /// out again.
    /// </summary>
    private void ClearList() {
        for (int i = 0; i < m_SlotList.Count; ++i) {
            if (m_SlotList[i].m_isUse) {
                m_SlotList[i].m_isUse = false;
                m_SlotList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the first unused pooled slot, marked used and active. When none is free it clones
    /// the template under the grid. The clone starts inactive because the template was deactivated
    /// in InitGUI, so it is switched on here.
    /// </summary>
    private Server5WinBattleRegClanListSlot GetEmptySlot() {
        for (int i = 0; i < m_SlotList.Count; ++i) {
            if (!m_SlotList[i].m_isUse) {
                m_SlotList[i].m_isUse = true;
                m_SlotList[i].gameObject.SetActive(true);
                return m_SlotList[i];
            }
        }

        GameObject Temp = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);

        // A UIPanel on the clone is removed so its widgets belong to the enclosing scroll view
        // panel rather than to a panel of their own.
        UIPanel mPanel = Temp.GetComponent<UIPanel>();
        if (mPanel) {
            Destroy(mPanel);
        }

        Server5WinBattleRegClanListSlot Slot = Temp.GetComponent<Server5WinBattleRegClanListSlot>();
        // If the clone has no slot component, it is left under the grid but not pooled, and null
        // is returned. UpdateList then skips that clan.
        if (Slot != null) {
            Slot.m_isUse = true;
            Slot.gameObject.SetActive(true);
            m_SlotList.Add(Slot);
        }
        return Slot;
    }

    /// <summary>
    /// Comparison for a descending sort on remaining HP. For 500 against 800 it returns 1, so the
    /// 800 entry goes first. Equal HP returns 0, and List.Sort does not keep the earlier order of
    /// such entries.
    /// </summary>
    public int LeftHPSort(ClanData p1, ClanData p2) {
        if (p1.m_CurRegAttackAzitLeftHP < p2.m_CurRegAttackAzitLeftHP) {
            return 1;
        } else if (p1.m_CurRegAttackAzitLeftHP > p2.m_CurRegAttackAzitLeftHP) {
            return -1;
        } else {
            return 0;
        }
    }

    /// <summary>
    /// Hides all slots, sorts the list, then fills one slot per non-null clan. The index passed to
    /// SetData is the position in the sorted list, so a skipped null entry leaves a gap in the
    /// numbering.
    /// </summary>
    public void UpdateList() {
        ClearList();
        m_ClanList.Sort(LeftHPSort);

        for (int i = 0; i < m_ClanList.Count; ++i) {
            ClanData CD = m_ClanList[i];
            if (CD == null)
                continue;

            Server5WinBattleRegClanListSlot Slot = GetEmptySlot();
            if (Slot != null) {
                Slot.SetData(CD, i);
                if (CD.m_ClanIndex == Main.m_UserData.m_UserInfo.m_MyClanIndex) {
                    // The player's own clan gets the name "00000", which comes before every other
                    // slot name in string order.
                    Slot.name = string.Format("00000");
                } else {
                    // Temp is the fraction of HP already lost. With 250 left of 1000, Temp is 0.75
                    // and the name is 10000 - 75 = 9925, formatted "09925". An untouched clan
                    // gives "10000". Clans that have lost more get smaller names.
                    float Temp = 1.0f - (float)CD.m_CurRegAttackAzitLeftHP / (float)CD.m_CurRegAttackAzitMaxHP;
                    Slot.name = string.Format("{0:00000}", (10000 - (Temp * 100.0f)));
                }
            }
        }

        // Asks the grid to lay out the slots again and arms the countdown that Update uses to
        // refresh the scroll view after the layout.
        m_Grid.repositionNow = true;
        m_UpdateInvenLefeTime = 0.1f;
    }

    /// <summary>
    /// Runs the scroll view refresh once per UpdateList. The countdown is pushed back to the huge
    /// value before anything else, so the refresh does not repeat every frame.
    /// </summary>
    void Update() {
        m_UpdateInvenLefeTime -= Time.deltaTime;
        if (m_UpdateInvenLefeTime < 0) {
            m_UpdateInvenLefeTime = 1000000000.0f;
            // Setting alpha to a different value and back makes the panel register a change
            // without leaving it visibly altered.
            m_UIScrollViewPanel.alpha = 0.999f;
            m_UIScrollViewPanel.alpha = 1.0f;

            if (m_UIScrollView.verticalScrollBar != null) {
                // The scrollbar is set to 0.01 before 0, so the assignment to 0 is a real change
                // even when the value was already 0.
                m_UIScrollView.verticalScrollBar.value = 0.01f;
            }
            if (m_UIScrollView.verticalScrollBar != null) {
                m_UIScrollView.verticalScrollBar.value = 0.0f;
            }

            // After the scrollbars and position are recalculated for the new content size, the
            // scrollbar is set to 0 once more, leaving the view at the start of the list.
            m_UIScrollView.UpdateScrollbars(true);
            m_UIScrollView.UpdatePosition();

            if (m_UIScrollView.verticalScrollBar != null) {
                m_UIScrollView.verticalScrollBar.value = 0.0f;
            }
        }
    }

    /// <summary>
    /// Polls every 0.1 seconds until the shared battle connection stops sending, so requests on it
    /// never overlap. The request fields are encrypted together into the single "data" form field.
    /// SentPacket is called before the wait and ReceivePacket after it, and the reply is then
    /// handed to ParseDownloadData.
    /// </summary>
    IEnumerator REQ_getazitinfo(int _AzitIndex) {
        while (Main.m_PHPServer5WinBattle.isSending()) {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "getazitinfo");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("AzitIndex", _AzitIndex.ToString());
        dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServer5WinBattle.www = new WWW(Main.m_PHPServer5WinBattle.url, form);
        Main.m_PHPServer5WinBattle.SentPacket();

        yield return Main.m_PHPServer5WinBattle.www;

        Main.m_PHPServer5WinBattle.ReceivePacket();
        if (Main.m_PHPServer5WinBattle.ParseDownloadData() == "1") {
        }
    }

    /// <summary>
    /// The first record holds nine fields in this order: azit index, battle state, next battle
    /// time, end time, owner user index, owner server index, owner name, registered count and past
    /// owner name. Records 1 up to the one before last each hold a clan with six fields.
    /// </summary>
    public string RES_getazitinfo(string _Result, string _text) {
        switch (_Result) {
            case "0": // Fail
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1": // Success
                string[] Afterms = _text.Split('&');
                string[][] values = new string[Afterms.Length][];

                for (int i = 0; i < Afterms.Length; i++) {
                    values[i] = Afterms[i].Split('`');
                }

                int SetIndex = 0;
                // The table row updated here is looked up by the index in the reply, while
                // UpdateWindow reads m_pCurAZT. The labels show the reply's values only when the
                // two refer to the same row.
                int AzitIndex = int.Parse(values[0][SetIndex++]);

                Server5WinBattleTable Server5WinBattle = Main.m_GameTableManager.Find_SFB_Table(AzitIndex);
                Main.m_Server5WinBattleMapWindow.m_AzitBattleState = int.Parse(values[0][SetIndex++]);

                Main.m_Server5WinBattleMapWindow.m_NextAzitBattleTime = CommonFuctions.strToTime(values[0][SetIndex++]);
                Main.m_Server5WinBattleMapWindow.m_NextAzitBattleEndTime = CommonFuctions.strToTime(values[0][SetIndex++]);
                Server5WinBattle.m_OwnerUserIndex = int.Parse(values[0][SetIndex++]);
                Server5WinBattle.m_OwnerServerIndex = int.Parse(values[0][SetIndex++]);
                Server5WinBattle.m_OwnerUserName = values[0][SetIndex++];
                Server5WinBattle.m_RegUserCnt = int.Parse(values[0][SetIndex++]);
                Server5WinBattle.m_OldOwnerUserName = values[0][SetIndex++];

                // The loop stops before the final piece of the split. For "A&B&C&" the split gives
                // four pieces with an empty last one, so A is the header and B and C become clans.
                // A malformed number throws from int.Parse or long.Parse after the Clear, leaving
                // the list partly filled and UpdateWindow not called.
                m_ClanList.Clear();
                for (int i = 1; i < values.Length - 1; ++i) {
                    SetIndex = 0;
                    ClanData CD = new ClanData();
                    CD.m_NewUserIndex = int.Parse(values[i][SetIndex++]);

                    CD.m_UserIndex = int.Parse(values[i][SetIndex++]);

                    CD.m_UserName = values[i][SetIndex++];
                    CD.m_CurRegAttackAzitLeftHP = long.Parse(values[i][SetIndex++]);

                    CD.m_CurRegAttackAzitMaxHP = long.Parse(values[i][SetIndex++]);
                    CD.m_ServerIndex = int.Parse(values[i][SetIndex++]);
                    m_ClanList.Add(CD);
                }

                UpdateWindow();
                break;
        }
        return _Result;
    }

    /// <summary>
    /// Sends the stage start count and the player's user and server indices along with the azit
    /// index.
    /// </summary>
    public IEnumerator REQ_startazit(int _AttackAzitIndex) {
        while (Main.m_PHPServer5WinBattle.isSending()) {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "startazit");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

        dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
        dic.Add("AttackAzitIndex", _AttackAzitIndex.ToString());
        dic.Add("UserIndex", Main.m_UserData.m_UserInfo.m_RecomCode.ToString());
        dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServer5WinBattle.www = new WWW(Main.m_PHPServer5WinBattle.url, form);
        Main.m_PHPServer5WinBattle.SentPacket();
        yield return Main.m_PHPServer5WinBattle.www;
        Main.m_PHPServer5WinBattle.ReceivePacket();

        if (Main.m_PHPServer5WinBattle.ParseDownloadData() == "1") {
        }
    }

    /// <summary>
    /// Codes 0 and 2 to 7 show a message. Any other code besides 1 does nothing except being
    /// returned.
    /// </summary>
    public string RES_startazit(string _Result, string _text) {
        switch (_Result) {
            case "0": // Fail
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2": // Fail
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(170));
                break;
            case "3": // Azit진행중이 아님
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(171));
                break;
            case "4": // 등록된 클랜이 아님
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(172));
                break;
            case "5": // 남아있는 HP 없음
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(173));
                break;
            case "6":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
                break;
            case "7":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(174));
                break;
            case "1": // Success
                string[] Afterms = _text.Split('&');
                string[][] values = new string[Afterms.Length][];

                for (int i = 0; i < Afterms.Length; i++) {
                    values[i] = Afterms[i].Split('`');
                }

                // For every record except the trailing piece, field 1 is read as the boss's
                // maximum HP. A start info with stage index 0, all three drop counts -1, and zero
                // coin and experience is passed to the battle manager.
                for (int i = 0; i < values.Length - 1; ++i) {
                    Main.m_Stage.m_StageType = StageType.Server5WinBattle;

                    long MaxHP = long.Parse(values[i][1]);

                    ServerStageStartInfo SSSI = new ServerStageStartInfo();
                    SSSI.m_StageIndex = 0;
                    SSSI.m_ItemDropCnt[0] = -1;
                    SSSI.m_ItemDropCnt[1] = -1;
                    SSSI.m_ItemDropCnt[2] = -1;
                    SSSI.m_DropCoinCnt = 0;
                    SSSI.m_ExpValue = 0;
                    SSSI.m_RaidBossMaxHP = MaxHP;
                    Main.m_BattleManager.SetServerStageStartInfo(SSSI);
                }

                // The map window and this window are closed, group info is reset, and only then is
                // the stage opened with the StageStateTable from OpenWindow.
                Main.m_Server5WinBattleMapWindow.CloseWindow();
                CloseWindow();

                Main.m_BattleManager.ResetGroupInfo();
                OpenAzitStage();
                break;
        }

        return _Result;
    }

    /// <summary>
    /// Sends the player's nickname along with the azit, user and server indices.
    /// </summary>
    public IEnumerator REQ_regazitattack(int _AttackAzitIndex) {
        while (Main.m_PHPServer5WinBattle.isSending()) {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "regazitattack");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

        dic.Add("AttackAzitIndex", _AttackAzitIndex.ToString());
        dic.Add("UserIndex", Main.m_UserData.m_UserInfo.m_RecomCode.ToString());
        dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());

        dic.Add("UserNickName", Main.m_UserData.m_UserInfo.m_NickName.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServer5WinBattle.www = new WWW(Main.m_PHPServer5WinBattle.url, form);
        Main.m_PHPServer5WinBattle.SentPacket();
        yield return Main.m_PHPServer5WinBattle.www;
        Main.m_PHPServer5WinBattle.ReceivePacket();

        if (Main.m_PHPServer5WinBattle.ParseDownloadData() == "1") {
        }
    }

    public string RES_regazitattack(string _Result, string _text) {
        switch (_Result) {
            case "0": // Fail
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2": // 공격이 진행중이 아님
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(175));
                break;
            case "3": // 등록 시간이 아님
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(176));
                break;
            case "4": // 젬 구입 실패
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
                break;
            case "1": // Success
                string[] Afterms = _text.Split('&');
                string[][] values = new string[Afterms.Length][];

                for (int i = 0; i < Afterms.Length; i++) {
                    values[i] = Afterms[i].Split('`');
                }

                for (int i = 0; i < values.Length - 1; ++i) {
                }

                // After a successful registration, a ruby consume request and a fresh info request
                // are started together. They use different connection objects, so each waits only
                // for its own connection to go idle.
                StartCoroutine(REQ_comsumeserver5winbattleregruby());
                StartCoroutine(REQ_getazitinfo(m_pCurAZT.m_Index));
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(207));

                break;
        }

        return _Result;
    }

    /// <summary>
    /// Reports the client's total attack value and the boss's current HP. The boss object must
    /// exist, because its HP is read while the request is being built.
    /// </summary>
    public IEnumerator REQ_endazit() {
        while (Main.m_PHPServer5WinBattle.isSending()) {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "endazit");
        dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
        dic.Add("UserIndex", Main.m_UserData.m_UserInfo.m_RecomCode.ToString());
        dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());

        ServerStageStartInfo SSSI = Main.m_BattleManager.GetClientStageStartInfo();
        dic.Add("AttackPoint", SSSI.m_TotalAttackValue.ToString());
        dic.Add("CurBossHP", Main.m_BattleManager.m_Server5WinBattleBoss.m_CharStateValue.m_CurHP.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServer5WinBattle.www = new WWW(Main.m_PHPServer5WinBattle.url, form);
        Main.m_PHPServer5WinBattle.SentPacket();
        yield return Main.m_PHPServer5WinBattle.www;
        Main.m_PHPServer5WinBattle.ReceivePacket();

        if (Main.m_PHPServer5WinBattle.ParseDownloadData() == "1") {
        }
    }

    /// <summary>
    /// Codes 0 and 2 to 5 show a message. Success opens the result window once per record. Every
    /// code other than 1 falls through to the local fallback below.
    /// </summary>
    public string RES_endazit(string _Result, string _text) {
        switch (_Result) {
            case "0": // Fail
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2": // Fail
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(170));
                break;
            case "3": // Azit진행중이 아님
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(173));
                break;
            case "4": // 등록된 클랜이 아님
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(172));
                break;
            case "5": // 진행중임
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(171));
                break;
            case "1": // Success
                string[] Afterms = _text.Split('&');
                string[][] values = new string[Afterms.Length][];

                for (int i = 0; i < Afterms.Length; i++) {
                    values[i] = Afterms[i].Split('`');
                }

                for (int i = 0; i < values.Length - 1; ++i) {
                    int SetIndex = 0;

                    string LossUserIndex = values[i][SetIndex++];
                    // Left HP is parsed as a double with the invariant culture, so a decimal point
                    // parses the same in every locale. It is then truncated to long, so "1234.9"
                    // becomes 1234.
                    m_AzitResultInfo.iLeftHP = (long)double.Parse(values[i][SetIndex++], System.Globalization.CultureInfo.InvariantCulture);
                    m_AzitResultInfo.iMaxHP = long.Parse(values[i][SetIndex++]);
                    m_AzitResultInfo.iAttackAzitIndex = int.Parse(values[i][SetIndex++]);
                    m_AzitResultInfo.iIsMyConqure = int.Parse(values[i][SetIndex++]);
                    m_AzitResultInfo.iAttackPoint = long.Parse(values[i][SetIndex++]);

                    // A conquer flag of 1 starts the reward request for the current row and the
                    // player's clan and shows message 177. Any other value shows message 178
                    // filled with the remaining HP.
                    if (m_AzitResultInfo.iIsMyConqure == 1) {
                        StartCoroutine(REQ_getserver5winbattlereward(m_pCurAZT.m_Index, Main.m_UserData.m_UserInfo.m_MyClanIndex));
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(177));
                    } else {
                        string Temp = string.Format(ErrorList.GetErrorText(178), m_AzitResultInfo.iLeftHP);
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, Temp);
                    }
                    Main.m_Server5WinBattleResultWindow.OpenWindow(m_AzitResultInfo);
                }
                break;
        }

        // For any code other than 1, the result window is still opened, built from local battle
        // values. Current and default HP are converted through double to long, dropping any
        // fraction, the conquer flag is 0, and the attack point is the local total.
        if (_Result != "1") {
            m_AzitResultInfo.iLeftHP = (long)(double)Main.m_BattleManager.m_Server5WinBattleBoss.m_CharStateValue.m_CurHP;
            m_AzitResultInfo.iMaxHP = (long)(double)Main.m_BattleManager.m_Server5WinBattleBoss.m_CharStateValue.m_DefaultHP;
            ServerStageStartInfo SSSI = Main.m_BattleManager.GetClientStageStartInfo();
            m_AzitResultInfo.iIsMyConqure = 0;
            m_AzitResultInfo.iAttackPoint = SSSI.m_TotalAttackValue;
            Main.m_Server5WinBattleResultWindow.OpenWindow(m_AzitResultInfo);
        }

        return _Result;
    }

    /// <summary>
    /// Sends the attack value gathered since the last report.
    /// </summary>
    public IEnumerator REQ_reportreducehp() {
        while (Main.m_PHPServer5WinBattle.isSending()) {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "reportreducehp");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

        dic.Add("UserIndex", Main.m_UserData.m_UserInfo.m_RecomCode.ToString());
        dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());
        dic.Add("LastMessageTime", m_LastMessageTime.ToString());
        ServerStageStartInfo SSSI = Main.m_BattleManager.GetClientStageStartInfo();
        dic.Add("reportAttackPoint", SSSI.m_ReportAttackValue.ToString());

        // The local counters are reset before the request goes out, so damage dealt while it is in
        // flight counts toward the next report rather than being lost.
        SSSI.m_ReportAttackValue = 0;
        SSSI.m_ReportAttackValueForCheck = int.MaxValue;
        SSSI.m_PlayStartTime = Time.time;

        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServer5WinBattle.www = new WWW(Main.m_PHPServer5WinBattle.url, form);
        // Marks the connection busy directly around the wait instead of calling SentPacket and
        // ReceivePacket.
        Main.m_PHPServer5WinBattle.m_isSending = true;
        yield return Main.m_PHPServer5WinBattle.www;
        Main.m_PHPServer5WinBattle.m_isSending = false;

        if (Main.m_PHPServer5WinBattle.ParseDownloadData() == "1") {
        }
    }

    public string RES_reportreducehp(string _Result, string _text) {
        switch (_Result) {
            case "0": // Fail
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1":
                string[] Afterms = _text.Split('&');
                string[][] values = new string[Afterms.Length][];

                for (int i = 0; i < Afterms.Length; i++) {
                    values[i] = Afterms[i].Split('`');
                }

                for (int i = 0; i < values.Length - 1; ++i) {
                    // Field 1 is the server's remaining HP and field 2 is the maintenance flag.
                    long iLeftHP = long.Parse(values[i][1]);
                    long iMainTainFlag = long.Parse(values[i][2]);

                    if (iMainTainFlag == 1) {
                        m_ShowDelayTime -= 1;
                        if (m_ShowDelayTime < 0) {
                            m_ShowDelayTime = 3.0f;
                            Main.m_RewardTextManager.AddRewardText(ErrorList.GetErrorText(171));
                        }
                    }

                    // The server value can only lower the boss's HP, never raise it. If the local
                    // HP is 5000 and the server reports 4200, it drops to 4200 and the HP bar
                    // updates. If the local HP is 3000, it stays at 3000.
                    if (Main.m_BattleManager.m_Server5WinBattleBoss != null &&
                        Main.m_BattleManager.m_Server5WinBattleBoss.m_CharStateValue.m_CurHP >= iLeftHP) {
                        Main.m_BattleManager.m_Server5WinBattleBoss.m_CharStateValue.m_CurHP = iLeftHP;
                        Main.m_BattleManager.m_Server5WinBattleBoss.UpdateHPBarHeight();
                    }
                }
                break;
        }

        return _Result;
    }

    /// <summary>
    /// Uses the general server layer connection, so it queues behind that connection's own traffic
    /// rather than behind the battle requests.
    /// </summary>
    public IEnumerator REQ_getserver5winbattlereward(int _AttackAzitIndex, int _ClanIndex) {
        while (Main.m_PHPServerLayer.isSending()) {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "getserver5winbattlereward");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

        dic.Add("AttackAzitIndex", _AttackAzitIndex.ToString());
        dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1") {
        }
    }

    /// <summary>
    /// Takes a result code and reply text. A "0" result shows a message box with empty text, and
    /// the code is always returned unchanged.
    /// </summary>
    public string RES_getserverbattlereward(string _Result, string _text) {
        switch (_Result) {
            case "0": // Fail
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1": // Success
                string[] Afterms = _text.Split('&');
                string[][] values = new string[Afterms.Length][];

                for (int i = 0; i < Afterms.Length; i++) {
                    values[i] = Afterms[i].Split('`');
                }

                for (int i = 0; i < values.Length - 1; ++i) {
                }
                break;
        }

        return _Result;
    }

    /// <summary>
    /// Sends only the user ID and waits for the server layer connection to go idle first.
    /// </summary>
    public IEnumerator REQ_comsumeserver5winbattleregruby() {
        while (Main.m_PHPServerLayer.isSending()) {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "comsumeserver5winbattleregruby");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1") {
        }
    }

    public string RES_comsumeserverbattleregruby(string _Result, string _text) {
        switch (_Result) {
            case "0": // Fail
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1": // Success
                string[] Afterms = _text.Split('&');
                string[][] values = new string[Afterms.Length][];

                for (int i = 0; i < Afterms.Length; i++) {
                    values[i] = Afterms[i].Split('`');
                }

                // Field 1 of each record is passed to the jewel controller's SetValue. With
                // several records, the last record's value is the last one applied.
                for (int i = 0; i < values.Length - 1; ++i) {
                    int OpenRubyCnt = int.Parse(values[i][1]);
                    Main.m_UserData.m_JewelController.SetValue(OpenRubyCnt);
                }
                break;
        }

        return _Result;
    }
}
