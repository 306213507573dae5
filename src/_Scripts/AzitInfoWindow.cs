/*
 * Shows one AzitTable's details and the clans registered against it, and runs the server exchanges
 * that register, start, report on and end an azit battle. InitGUI must run once before OpenWindow,
 * because it binds every label, button handler and the slot prefab by numeric UI ID. OpenWindow
 * clears the view and starts REQ_getazitinfo. RES_getazitinfo then writes the reply into the table
 * found by the returned index, into Main.m_AzitMapWindow's battle state and into m_ClanList, and
 * calls UpdateWindow, which fills the labels and has UpdateList lay pooled slots into the grid.
 * Each REQ_ coroutine waits until the shared Main.m_PHPServerLayer is idle and posts a single
 * AES256-encrypted "data" field; each RES_ method takes a result code plus text whose records are
 * split by '&' and whose fields are split by '`'.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class AzitInfoWindow : MonoBehaviour
{
    private NGUI_MyPanelManager         m_MainPanel;
    public bool                         m_isVisible;
    private UIPanel                     m_UIScrollViewPanel;
    private UIScrollView                m_UIScrollView;
    private UIGrid                      m_Grid;
    private GameObject                  m_SlotPrefab;
    /// <summary>
    /// Pool of list slots. A slot is in use while m_isUse is true; ClearList hides slots rather
    /// than destroying them, and GetEmptySlot reuses them before it creates more.
    /// </summary>
    private List<AzitBattleRegClanListSlot> m_SlotList = new List<AzitBattleRegClanListSlot>();
    public AzitTable                    m_pCurAZT;
    public List<ClanData> m_ClanList = new List<ClanData>();
    /// <summary>
    /// Countdown in seconds for the deferred scroll refresh in Update. The huge value keeps it
    /// idle, and UpdateList arms it with 0.1 so the refresh runs on a frame after the grid has been
    /// asked to reposition.
    /// </summary>
    private float m_UpdateInvenLefeTime = 999999999.0f;


    private UISprite                    m_SlectedAreaImage;
    private UILabel                     m_SlectedAreaImageAreaName;
    private UILabel                     m_OwnerClanNameLabel;
    private UILabel                     m_RubyRespawnTimeLabel;
    private UILabel                     m_RegClanCntLabel;
    private UILabel                     m_PastOwnerClanNameLabel;
    private UIButton                    m_RegBtn;
    private UIButton                    m_AttackBtn;
    private UILabel                     m_RegBtnPriceLabel;
    private UILabel                     m_AttackBtnPriceLabel;
    public UILabel                     m_AzitStateLabel;
    private UILabel                     m_AzitHPLabel;
    /// <summary>
    /// Set only by UpdateWindow from the level table and checked in ClickRegBtn, so it stays 0
    /// until the first info reply has been shown.
    /// </summary>
    private int                         m_iRegPrice;
    public int                         m_iAttackPrice;
    private bool                        m_InitGUI;
    private bool                        m_RegEnable;
    private bool                        m_AttackAble;

    /// <summary>
    /// Reused for every end-of-battle result. RES_endazit overwrites its fields before it opens the
    /// result window.
    /// </summary>
    private AzitResultInfo              m_AzitResultInfo = new AzitResultInfo();
    private long                        m_LastMessageTime;
    /// <summary>
    /// Counter for the "attack ended" notice in RES_reportreducehp. Starting from 3 and dropping by
    /// 1 per flagged report, it passes below zero on the fourth report (3→2→1→0→-1), shows the
    /// notice and resets to 3, so the notice appears once per four flagged reports.
    /// </summary>
    private float                       m_ShowDelayTime = 3;

    private UILabel                     m_ConquerMITDropBonusLabel;
    private UILabel                     m_ConquerGoldDropBonusLabel;
    private UILabel                     m_ConquerExpBonusLabel;
    
    private int                         m_TestAttack;
    /// <summary>
    /// Fixed stage settings built by the attack buttons and OpenAzitStage. Each builder overwrites
    /// it with a new table.
    /// </summary>
    private StageStateTable             m_pSST;

    /// <summary>
    /// Safe to call repeatedly: the m_InitGUI flag makes later calls return at once. The button
    /// bindings pass handler names as strings, so renaming CloseWindow, ClickAttackBtn,
    /// ClickTestAttackBtn, ClickRegBtn or ClickUpdateConquerState breaks them without a compile
    /// error.
    /// </summary>
    public void InitGUI()
    {
        if (m_InitGUI == true) return;

        m_InitGUI = true;
        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(6400);
        // The scroll view and the panel it clips through are looked up under the same ID; Update
        // needs both.
        m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(6420);
        m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(6420);
        m_Grid = NGUI_IDManager.FindInID<UIGrid>(6421);
        m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(6499).gameObject;
        // The prefab stays in the scene as an inactive template, so it never shows as a row
        // itself. GetEmptySlot activates each clone it makes.
        m_SlotPrefab.SetActive(false);

        NGUI_IDManager.SetButtonEvent(6402, this.gameObject, "CloseWindow");        

        m_SlectedAreaImage = NGUI_IDManager.FindInID<UISprite>(6403);
        m_SlectedAreaImageAreaName = NGUI_IDManager.FindInID<UILabel>(6404);
        m_OwnerClanNameLabel = NGUI_IDManager.FindInID<UILabel>(6410);
        m_RubyRespawnTimeLabel = NGUI_IDManager.FindInID<UILabel>(6411);
        m_RegClanCntLabel = NGUI_IDManager.FindInID<UILabel>(6412);
        m_PastOwnerClanNameLabel = NGUI_IDManager.FindInID<UILabel>(6413);

        NGUI_IDManager.SetButtonEvent(6414, this.gameObject, "ClickAttackBtn");

        NGUI_IDManager.SetButtonEvent(6426, this.gameObject, "ClickTestAttackBtn");


        NGUI_IDManager.SetButtonEvent(6416, this.gameObject, "ClickRegBtn");        
        m_AttackBtn = NGUI_IDManager.FindInID<UIButton>(6414);
        m_RegBtn = NGUI_IDManager.FindInID<UIButton>(6416);
        m_RegBtnPriceLabel = NGUI_IDManager.FindInID<UILabel>(6417);
        m_AttackBtnPriceLabel = NGUI_IDManager.FindInID<UILabel>(6415);
        m_AzitStateLabel = NGUI_IDManager.FindInID<UILabel>(6418);
        m_AzitHPLabel = NGUI_IDManager.FindInID<UILabel>(6419);

        NGUI_IDManager.SetButtonEvent(6422, this.gameObject, "ClickUpdateConquerState");

        m_ConquerMITDropBonusLabel = NGUI_IDManager.FindInID<UILabel>(6423);
        m_ConquerGoldDropBonusLabel = NGUI_IDManager.FindInID<UILabel>(6424);
        m_ConquerExpBonusLabel = NGUI_IDManager.FindInID<UILabel>(6425);
    }

    /// <summary>
    /// Re-requests info for the azit that is already open. m_pCurAZT must have been set by
    /// OpenWindow.
    /// </summary>
    private void ClickUpdateConquerState()
    {
        StartCoroutine(REQ_getazitinfo(m_pCurAZT.m_Index));
    }

    /// <summary>
    /// Only the clan master or co-master may register, and only with enough gold for m_iRegPrice.
    /// Both checks fail early with a message, before any request is sent.
    /// </summary>
    private void ClickRegBtn()
    {
        if (Main.m_UserData.m_MyClanData.m_MasterUserID != Main.m_UserData.m_UserInfo.m_ID &&
            Main.m_UserData.m_MyClanData.m_CoMasterUserID != Main.m_UserData.m_UserInfo.m_ID)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(168));
            return;
        }


        if (Main.m_UserData.m_GoldController.isEnoughValue(m_iRegPrice) == false)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
            return;
        }

        StartCoroutine(REQ_regazitattack(m_pCurAZT.m_Index, Main.m_UserData.m_UserInfo.m_MyClanIndex));
    }

    /// <summary>
    /// Builds the same fixed stage settings as OpenAzitStage and hands them to the deck window as
    /// an Azit stage. ClickTestAttackBtn below differs only in its title text and in passing
    /// StageType.TestAzit.
    /// </summary>
    private void ClickAttackBtn()
    {
        StageStateTable NewSST = new StageStateTable();
        NewSST.m_UseMapIndex = 15;
        NewSST.m_iMGT_Index = 1000;
        NewSST.m_iMonsterLevel = 50;
        m_pSST = NewSST;


        Main.m_DeckWindowManager.OpenWindow(m_pSST, ErrorList.GetErrorText(20157), StageType.Azit,0);
    }
    private void ClickTestAttackBtn()
    {
        StageStateTable NewSST = new StageStateTable();
        NewSST.m_UseMapIndex = 15;
        NewSST.m_iMGT_Index = 1000;
        NewSST.m_iMonsterLevel = 50;
        m_pSST = NewSST;


        Main.m_DeckWindowManager.OpenWindow(m_pSST, ErrorList.GetErrorText(20500), StageType.TestAzit, 0);
    }
    /// <summary>
    /// Starts a test battle without a server round trip. It fills the start info locally, with drop
    /// counts of -1 and zero coins and exp, and picks the boss max HP from the azit index: for
    /// example index 2 gives 9000000000. Any index outside 0 to 6 leaves HP at 0.
    /// </summary>
    public void ClickTestAttackBtn2()
    {
        Main.m_Stage.m_StageType = StageType.TestAzit;
        
        {
            ServerStageStartInfo NewServerStageStartInfo = new ServerStageStartInfo();
            NewServerStageStartInfo.m_StageIndex = 0;
            NewServerStageStartInfo.m_ItemDropCnt[0] = -1;
            NewServerStageStartInfo.m_ItemDropCnt[1] = -1;
            NewServerStageStartInfo.m_ItemDropCnt[2] = -1;
            NewServerStageStartInfo.m_DropCoinCnt = 0;
            NewServerStageStartInfo.m_ExpValue = 0;

            long HP = 0;
            switch (m_pCurAZT.m_Index)
            {
                case 6: HP = 30000000000; break;
                case 5: HP = 18000000000; break;
                case 4: HP = 15000000000; break;
                case 3: HP = 12000000000; break;
                case 2: HP = 9000000000; break;
                case 1: HP = 6000000000; break;
                case 0: HP = 3000000000; break;
            }
            NewServerStageStartInfo.m_RaidBossMaxHP = HP;

            // The start info must be set before the stage opens, because OpenAzitStage only
            // supplies the map settings.
            Main.m_BattleManager.SetServerStageStartInfo(NewServerStageStartInfo);
        }

        Main.m_AzitMapWindow.CloseWindow();
        CloseWindow();

        Main.m_BattleManager.ResetGroupInfo();        
        OpenAzitStage();

        // OpenAzitStage sets the stage type to Azit, so this line sets TestAzit again afterwards.
        // Removing it would make the test battle run as a normal azit battle.
        Main.m_Stage.m_StageType = StageType.TestAzit;
    }

    /// <summary>
    /// Clears the old azit's labels and list first, so nothing stale shows while the info request
    /// is pending. The labels are filled only when RES_getazitinfo calls UpdateWindow.
    /// </summary>
    public void OpenWindow(AzitTable _pAZT)
    {
        m_pCurAZT = _pAZT;

        ClearWindow();
        StartCoroutine(REQ_getazitinfo(m_pCurAZT.m_Index));

        Main.m_LobbyWindowManager.ShowGoldPanel(true);

        m_MainPanel.BringIn();
        m_isVisible = true;
    }

    /// <summary>
    /// Emptying m_ClanList and calling UpdateList hides every pooled slot without destroying any.
    /// </summary>
    private void ClearWindow()
    {
        m_ClanList.Clear();
        UpdateList();


        m_SlectedAreaImageAreaName.text = string.Empty;
        m_OwnerClanNameLabel.text = string.Empty;
        m_RubyRespawnTimeLabel.text = string.Empty;
        m_RegClanCntLabel.text = string.Empty;
        m_PastOwnerClanNameLabel.text = string.Empty;
        m_RegBtnPriceLabel.text = string.Empty;
        m_AttackBtnPriceLabel.text = string.Empty;
        m_AzitHPLabel.text = string.Empty;
    }

    /// <summary>
    /// The flags depend on Main.m_AzitMapWindow.m_AzitBattleState. In state 0 registration is
    /// allowed and attacking is not. In any other state registration is off, and attacking is
    /// allowed only while the azit has no owner, meaning an m_OwnerClanIndex of -1.
    /// </summary>
    private void UpdateWindow()
    {
        if (Main.m_AzitMapWindow.m_AzitBattleState == 0)
        {
            m_RegEnable = true;
            m_AttackAble = false;

            m_AzitStateLabel.text = ErrorList.GetErrorText(20417);
        }
        else
        {
            m_RegEnable = false;
            if (m_pCurAZT.m_OwnerClanIndex != -1)
            {
                m_AzitStateLabel.text = ErrorList.GetErrorText(20418);
                m_AttackAble = false;
            }
            else
            {
                m_AzitStateLabel.text = ErrorList.GetErrorText(20419);
                m_AttackAble = true;
            }
        }


        // In state 0 this overrides the result above: attacking is allowed when the current
        // battle's unique index and this azit match what the player's clan registered for.
        if (Main.m_AzitMapWindow.m_AzitBattleUniqueIndex == Main.m_UserData.m_MyClanData.m_CurRegAzitBattleUniqueIndex &&
            m_pCurAZT.m_Index == Main.m_UserData.m_MyClanData.m_CurRegAttackAzitIndex && Main.m_AzitMapWindow.m_AzitBattleState == 0 )
        {
            m_AttackAble = true;
        }


        // The sprite number is the index plus one, so index 0 uses "ui_guildworld_1".
        m_SlectedAreaImage.spriteName = string.Format("ui_guildworld_{0}", m_pCurAZT.m_Index+1);
        m_SlectedAreaImage.MakePixelPerfect();

        m_SlectedAreaImageAreaName.text = string.Format("Lv.{0} {1}", m_pCurAZT.m_AzitMonsterLevel, m_pCurAZT.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
        m_OwnerClanNameLabel.text = string.Format("{0}", m_pCurAZT.m_OwnerClanName);

        // The azit's monster level is used as a key into the character level table. The label
        // values and both prices below are taken from that row.
        CharLevelTable CLT = Main.m_GameTableManager.Find_LVT_Table(m_pCurAZT.m_AzitMonsterLevel);

        // The cast to int applies before the division, so this is integer division: an m_iMinExp
        // of 12345 shows as "1,234".
        m_RubyRespawnTimeLabel.text = string.Format("{0:N0}",(int)CLT.m_iMinExp / 10);

        m_RegClanCntLabel.text = string.Format("{0}", m_pCurAZT.m_RegClanCnt);
        m_PastOwnerClanNameLabel.text = string.Format("{0}", m_pCurAZT.m_OldOwnerClanName);

        m_RegBtnPriceLabel.text = string.Format("{0:N0}",CLT.m_iNextLevelNeedExp);
        m_AttackBtnPriceLabel.text = string.Format("{0:N0}",(int)CLT.m_iOneBattleGetGold * 10);
        // This label, held in m_AzitHPLabel, shows the table's m_RewardRubyCnt.
        m_AzitHPLabel.text = string.Format("{0:N0}",m_pCurAZT.m_RewardRubyCnt);

        // The prices are computed the same way as the two price labels above, so the checked value
        // and the shown value match.
        m_iRegPrice = (int)CLT.m_iNextLevelNeedExp;
        m_iAttackPrice = (int)CLT.m_iOneBattleGetGold * 10;

        m_ConquerMITDropBonusLabel.text = string.Format("{0:N0}",m_pCurAZT.m_MITDropBonus);
        m_ConquerGoldDropBonusLabel.text = string.Format("{0:N0}",m_pCurAZT.m_GoldDropBonus);
        m_ConquerExpBonusLabel.text = string.Format("{0:N0}",m_pCurAZT.m_ExpBonus);
                

        UpdateList();
    }

    private void OpenAzitStage()
    {
        Main.m_Stage.m_StageType = StageType.Azit;

        StageStateTable NewSST = new StageStateTable();
        NewSST.m_UseMapIndex = 15;
        NewSST.m_iMGT_Index = 1000;
        NewSST.m_iMonsterLevel = 50;
        m_pSST = NewSST;


        Main.m_Stage.m_CurSST = NewSST;
        Main.m_Stage.OpenStage(Main.m_Stage.m_CurSST);
        Main.m_PvPWindow.CloseWindow();
    }
    public void CloseWindow()
    {
        Main.m_WorldMapWindow.SetResetFocus();

        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

    /// <summary>
    /// Only deactivates and marks slots as free. The GameObjects stay in the grid for reuse.
    /// </summary>
    void ClearList()
    {
        for (int i = 0; i < m_SlotList.Count; i++)
        {
            if (m_SlotList[i].m_isUse == true)
            {
                m_SlotList[i].m_isUse = false;
                m_SlotList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the first free pooled slot, or else clones the prefab under the grid. Returns null
    /// when the clone has no AzitBattleRegClanListSlot; that clone is not added to the pool.
    /// </summary>
    AzitBattleRegClanListSlot GetEmptySlot()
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

        GameObject go = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);

        UIPanel panel = go.GetComponent<UIPanel>();
        // Removes any UIPanel copied from the prefab, so the row draws through the scroll view's
        // panel instead of a panel of its own.
        if (panel) Destroy(panel);

        AzitBattleRegClanListSlot slot = go.GetComponent<AzitBattleRegClanListSlot>();
        if (slot != null)
        {
            slot.m_isUse = true;
            slot.gameObject.SetActive(true);
            m_SlotList.Add(slot);
        }

        return slot;
    }

    /// <summary>
    /// Sorts by remaining HP from high to low. A p1 with 500 left against a p2 with 200 returns -1,
    /// so p1 comes first. Equal HP returns 0 and keeps no particular order.
    /// </summary>
    public int LeftHPSort(ClanData p1, ClanData p2)
    {
        if (p1.m_CurRegAttackAzitLeftHP < p2.m_CurRegAttackAzitLeftHP)  return 1;
        if (p1.m_CurRegAttackAzitLeftHP > p2.m_CurRegAttackAzitLeftHP)  return -1;
        return 0;
    }

    public void UpdateList()
    {
        ClearList();

        // Sorting happens before slots are filled, so the index passed to SetData is the sorted
        // position. A null entry is skipped, but its index is still used up.
        m_ClanList.Sort(new System.Comparison<ClanData>(LeftHPSort));


        for (int i = 0; i < m_ClanList.Count; i++)
        {
            ClanData data = m_ClanList[i];
            if (data == null)  continue;
            

            AzitBattleRegClanListSlot slot = GetEmptySlot();

            if (slot != null)
            {                
                slot.SetData(data, i);

                // The object name acts as a sort key. The player's own clan gets "00000". Every
                // other clan gets 10000 minus its damage percent: with 250 of 1000 HP left, the
                // percent is 0.75 and the name is "09925". Because other names are at least
                // "09900" when left HP does not exceed max, a name sort puts the player's clan
                // first.
                if (data.m_ClanIndex == Main.m_UserData.m_UserInfo.m_MyClanIndex)
                {
                    slot.gameObject.name = string.Format("00000");
                }
                else
                {
                    float percent = 1.0f - (float)data.m_CurRegAttackAzitLeftHP / (float)data.m_CurRegAttackAzitMaxHP;
                    slot.gameObject.name = string.Format("{0:00000}", 10000 - percent * 100);
                }
            }
        }

        m_Grid.repositionNow = true;
        // The grid repositions later in the frame, so the scroll refresh is delayed to run after
        // it.
        m_UpdateInvenLefeTime = 0.1f;
    }
    void Update()
    {
        m_UpdateInvenLefeTime -= Time.deltaTime;
        if (m_UpdateInvenLefeTime < 0.0f)
        {
            m_UpdateInvenLefeTime = 999999999.0f;
            // Setting alpha to a different value and back makes the panel register a change. The
            // scroll bar is likewise moved to 0.01 before 0 so its value really changes.
            m_UIScrollViewPanel.alpha = 0.999f;
            m_UIScrollViewPanel.alpha = 1.0f;
            
            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0.01f;

            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0.00f;

            // Recomputes the scroll bars and the content position for the new list size, then pins
            // the bar at 0 again in case the recompute moved it.
            m_UIScrollView.UpdateScrollbars(true);
            m_UIScrollView.UpdatePosition();
            
            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0.00f;
        }
    }


    /// <summary>
    /// The shared server layer holds a single www field, so the coroutine polls every 0.1 s until
    /// it is free. The "1" result check afterwards does nothing here.
    /// </summary>
    IEnumerator REQ_getazitinfo(int _AzitIndex)
    {
        while (Main.m_PHPServerLayer.isSending()) yield return new WaitForSeconds(0.1f);

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "getazitinfo");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("AzitIndex", _AzitIndex.ToString());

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
    /// Result "0" shows an empty message. Result "1" parses the reply; other codes are only
    /// returned.
    /// </summary>
    public string RES_getazitinfo(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;

            case "1":
                {
                    // The reply text ends with '&', so splitting leaves an empty last record. For
                    // "a&b&c&" there are four records: record 0 holds the azit state, records 1 to
                    // 2 are clans, and the empty one is skipped by the loop bound.
                    string[] AllString = _text.Split('&');
                    string[][] SplitString = new string[AllString.Length][];
                    for (int i = 0; i < AllString.Length; i++)
                    {
                        SplitString[i] = AllString[i].Split('`');
                    }                

                    int index = 0;

                    int iIndex = int.Parse(SplitString[0][index++]);
                    // The table found by the returned index is updated in place, and the map
                    // window's battle state and times are replaced as well.
                    AzitTable azt = Main.m_GameTableManager.Find_AZT_Table(iIndex);

                    Main.m_AzitMapWindow.m_AzitBattleState = int.Parse(SplitString[0][index++]);
                    Main.m_AzitMapWindow.m_NextAzitBattleTime = CommonFuctions.strToTime(SplitString[0][index++]);
                    Main.m_AzitMapWindow.m_NextAzitBattleEndTime = CommonFuctions.strToTime(SplitString[0][index++]);

                    azt.m_OwnerClanIndex = int.Parse(SplitString[0][index++]);
                    azt.m_OwnerClanName = SplitString[0][index++];
                    azt.m_RegClanCnt = int.Parse(SplitString[0][index++]);
                    azt.m_OldOwnerClanName = SplitString[0][index++];

                    // Clans are read positionally from each record. A record with fewer fields, or
                    // a bad number, throws before UpdateWindow runs.
                    m_ClanList.Clear();

                    for (int i = 1; i < SplitString.Length - 1; i++)
                    {
                        index = 0;

                        ClanData pNewData = new ClanData();

                        pNewData.m_ClanIndex = int.Parse(SplitString[i][index++]);
                        pNewData.m_ClanName = SplitString[i][index++];
                        pNewData.m_MasterUserNickName = SplitString[i][index++];
                        pNewData.m_ClanLevel = int.Parse(SplitString[i][index++]);
                        pNewData.m_ClanPoint = int.Parse(SplitString[i][index++]);
                        pNewData.m_MemberCnt = int.Parse(SplitString[i][index++]);
                        pNewData.m_CurRegAttackAzitLeftHP = (long)(long.Parse(SplitString[i][index++]));
                        pNewData.m_CurRegAttackAzitMaxHP = (long)(long.Parse(SplitString[i][index++]));
                        pNewData.m_CurRegAzitAttackMemberCnt = int.Parse(SplitString[i][index++]);
                        
                        m_ClanList.Add(pNewData);
                    }
                    UpdateWindow();
                }
                break;
        }
        return _Result;
    }






    /// <summary>
    /// Sends the current stage start count together with the azit and clan indices. RES_startazit
    /// replaces that count from the reply.
    /// </summary>
    public IEnumerator REQ_startazit( int _AttackAzitIndex, int _ClanIndex)
    {
        while (Main.m_PHPServerLayer.isSending()) yield return new WaitForSeconds(0.1f);

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "startazit");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
        dic.Add("AttackAzitIndex", _AttackAzitIndex.ToString());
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

    /// <summary>
    /// Codes "2" to "7" each show an error text. Code "6" uses the same text ClickRegBtn shows when
    /// gold is short.
    /// </summary>
    public string RES_startazit( string _Result, string _text)
    {
        switch (_Result)
        {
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
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(172));
                break;
            case "5":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(173));
                break;
            case "6":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
                break;
            case "7":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(174));
                break;
            case "1":
                {
                    string[] AllString = _text.Split('&');
                    string[][] SplitString = new string[AllString.Length][];
                    for (int i = 0; i < AllString.Length; i++)
                    {
                        SplitString[i] = AllString[i].Split('`');
                    }

                    // Field 0 of each record is not read. Fields 1 to 3 are the new stage start
                    // count, the gold total and the boss max HP, which goes into a start info
                    // built with the same fixed defaults as the test battle.
                    for (int i = 0; i < SplitString.Length - 1; i++)
                    {
                        Main.m_Stage.m_StageType = StageType.Azit;

                        Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(SplitString[i][1]);

                        long iGold = long.Parse(SplitString[i][2]);
                        Main.m_UserData.m_GoldController.SetValue(iGold);

                        long iHp = long.Parse(SplitString[i][3]);
                        ServerStageStartInfo NewServerStageStartInfo = new ServerStageStartInfo();

                        NewServerStageStartInfo.m_StageIndex = 0;
                        NewServerStageStartInfo.m_ItemDropCnt[0] = -1;
                        NewServerStageStartInfo.m_ItemDropCnt[1] = -1;
                        NewServerStageStartInfo.m_ItemDropCnt[2] = -1;
                        NewServerStageStartInfo.m_DropCoinCnt = 0;
                        NewServerStageStartInfo.m_ExpValue = 0;

                        NewServerStageStartInfo.m_RaidBossMaxHP = (long)iHp;

                        Main.m_BattleManager.SetServerStageStartInfo(NewServerStageStartInfo);
                    }

                    // The start info has to be set before OpenAzitStage opens the stage, and both
                    // windows close first.
                    Main.m_AzitMapWindow.CloseWindow();
                    CloseWindow();

                    Main.m_BattleManager.ResetGroupInfo();
                    OpenAzitStage();
                }
                break;
        }
        return _Result;
    }


    /// <summary>
    /// Sends the clan security code with the registration. The caller ClickRegBtn has already
    /// checked rank and gold.
    /// </summary>
    public IEnumerator REQ_regazitattack(int _AttackAzitIndex, int _ClanIndex)
    {
        while (Main.m_PHPServerLayer.isSending()) yield return new WaitForSeconds(0.1f);

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "regazitattack");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("AttackAzitIndex", _AttackAzitIndex.ToString());
        dic.Add("ClanIndex", _ClanIndex.ToString());
        dic.Add("ClanSecurityCode", Main.m_UserData.m_MyClanData.m_ClanSecurityCode.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }

    public string RES_regazitattack(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(175));
                break;
            case "3":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(176));
                break;
            case "4":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
                break;
            // On success the gold total is replaced from field 1 of each record. The window then
            // re-requests azit info so that the registered clan list and count refresh, and shows
            // a confirmation.
            case "1":
                {
                    string[] AllString = _text.Split('&');
                    string[][] SplitString = new string[AllString.Length][];
                    for (int i = 0; i < AllString.Length; i++)
                    {
                        SplitString[i] = AllString[i].Split('`');
                    }

                    for (int i = 0; i < SplitString.Length - 1; i++)
                    {
                        long iGold = long.Parse(SplitString[i][1]);
                        Main.m_UserData.m_GoldController.SetValue(iGold);
                    }
                }

                StartCoroutine(REQ_getazitinfo(m_pCurAZT.m_Index));
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(207));
                break;
        }
        return _Result;
    }


    /// <summary>
    /// The achievement count is added before the request is sent, so it is counted whatever the
    /// server answers. The report carries the total attack value and the boss's current HP.
    /// </summary>
    public IEnumerator REQ_endazit()
    {
        while (Main.m_PHPServerLayer.isSending()) yield return new WaitForSeconds(0.1f);

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "endazit");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
        dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());

        ServerStageStartInfo proor = Main.m_BattleManager.GetClientStageStartInfo();
        dic.Add("AttackPoint", proor.m_TotalAttackValue.ToString());
        dic.Add("CurBossHP", Main.m_BattleManager.m_AzitBattleBoss.m_CharStateValue.m_CurHP.ToString());

        Main.m_AchievementListWindow.AddAchievementCnt(16, 1);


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
    /// Every failure code shown raises the local stage start count by one. On success the count is
    /// instead set from the reply.
    /// </summary>
    public string RES_endazit(string _Result, string _text)
    {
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
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(172));
                Main.m_UserData.m_UserInfo.m_StageStartCnt++;
                break;
            case "5":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(171));
                Main.m_UserData.m_UserInfo.m_StageStartCnt++;
                break;
            case "1":
                {
                    string[] AllString = _text.Split('&');
                    string[][] SplitString = new string[AllString.Length][];
                    for (int i = 0; i < AllString.Length; i++)
                    {
                        SplitString[i] = AllString[i].Split('`');
                    }                                

                    for (int i = 0; i < SplitString.Length - 1; i++)
                    {
                        int index = 0;
                        string Reward = SplitString[i][index++];
                        Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(SplitString[i][index++]);

                        // Left HP is parsed as a double with invariant culture and then truncated,
                        // so "1234.9" becomes 1234.
                        m_AzitResultInfo.iLeftHP = (long)(double.Parse(SplitString[i][index++], System.Globalization.CultureInfo.InvariantCulture));
                        m_AzitResultInfo.iMaxHP = long.Parse(SplitString[i][index++]);
                        m_AzitResultInfo.iAttackAzitIndex = int.Parse(SplitString[i][index++]);
                        m_AzitResultInfo.iIsMyConqure = int.Parse(SplitString[i][index++]);
                        m_AzitResultInfo.iAttackPoint = (long)(long.Parse(SplitString[i][index++]));

                        // An iIsMyConqure of 1 shows the conquest message. Any other value shows
                        // the remaining-HP text formatted with iLeftHP.
                        if (m_AzitResultInfo.iIsMyConqure == 1)
                        {
                            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(177));
                        }
                        else 
                        {
                            string text = string.Format(ErrorList.GetErrorText(178), m_AzitResultInfo.iLeftHP);
                            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, text);
                        }
                        Main.m_AzitResultWindow.OpenWindow(m_AzitResultInfo);
                    }
                }
                break;
        }

        // For every result other than "1", including codes the switch does not list, the result
        // window still opens, filled from the local boss HP and attack total.
        if (_Result != "1")
        {
            m_AzitResultInfo.iLeftHP = (long)(double)Main.m_BattleManager.m_AzitBattleBoss.m_CharStateValue.m_CurHP;
            m_AzitResultInfo.iMaxHP = (long)(double)Main.m_BattleManager.m_AzitBattleBoss.m_CharStateValue.m_DefaultHP;
            m_AzitResultInfo.iAttackAzitIndex = Main.m_UserData.m_MyClanData.m_CurRegAttackAzitIndex;
            ServerStageStartInfo attackpoint = Main.m_BattleManager.GetClientStageStartInfo();
            m_AzitResultInfo.iIsMyConqure = 0;
            m_AzitResultInfo.iAttackPoint = attackpoint.m_TotalAttackValue;

            Main.m_AzitResultWindow.OpenWindow(m_AzitResultInfo);
        }


        return _Result;
    }



    /// <summary>
    /// Sends the attack value gathered since the last report, then zeroes it and restarts its
    /// timing before the reply arrives, so each report covers a fresh interval. It sets m_isSending
    /// itself instead of calling SentPacket and ReceivePacket.
    /// </summary>
    public IEnumerator REQ_reportreducehp()
    {
        while (Main.m_PHPServerLayer.isSending()) yield return new WaitForSeconds(0.1f);

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "reportreducehp");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("ClanIndex", Main.m_UserData.m_MyClanData.m_ClanIndex.ToString());
        dic.Add("LastMessageTime", m_LastMessageTime.ToString());        
        ServerStageStartInfo info = Main.m_BattleManager.GetClientStageStartInfo();
        dic.Add("reportAttackPoint", info.m_ReportAttackValue.ToString());
        info.m_ReportAttackValue = 0;
        info.m_ReportAttackValueForCheck = 2147483647;
        info.m_PlayStartTime = Time.time;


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
                {
                    string[] AllString = _text.Split('&');
                    string[][] SplitString = new string[AllString.Length][];
                    for (int i = 0; i < AllString.Length; i++)
                    {
                        SplitString[i] = AllString[i].Split('`');
                    }

                    // Each record carries the server's boss HP in field 1 and an attack-ended flag
                    // in field 2.
                    for (int i = 0; i < SplitString.Length - 1; i++)
                    {
                        long Hp = long.Parse(SplitString[i][1]);                        
                        long attackend = long.Parse(SplitString[i][2]);
                        if (attackend == 1)
                        {
                            m_ShowDelayTime -= 1;
                            if (m_ShowDelayTime < 0)
                            {
                                m_ShowDelayTime = 3;
                                Main.m_RewardTextManager.AddRewardText(ErrorList.GetErrorText(171));
                            }
                        }

                        if (Main.m_BattleManager.m_AzitBattleBoss != null)
                        {
                            // Lets the server only lower the boss HP. With local HP 5000, a server
                            // value of 4200 sets 4200, while 6000 leaves 5000. Nothing changes
                            // when no boss exists.
                            if (Main.m_BattleManager.m_AzitBattleBoss.m_CharStateValue.m_CurHP >= Hp)
                            {
                                Main.m_BattleManager.m_AzitBattleBoss.m_CharStateValue.m_CurHP = (double)Hp;
                                Main.m_BattleManager.m_AzitBattleBoss.UpdateHPBarHeight();
                            }
                        }
                    }
                }
                break;
        }

        return _Result;
    }
}
