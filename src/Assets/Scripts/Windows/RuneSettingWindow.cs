/*
 * Lists the owned runes and lets the player equip, remove or unlock rune slots for one character.
 * InitGUI binds the widgets and must run before the other methods. OpenWindow stores the target
 * CharInvenData, rebuilds the sorted rune list and refreshes the five equip slots. Each click
 * handler saves its argument in a m_Last field and starts a coroutine that posts an encrypted form
 * through Main.m_PHPServerLayer. The matching RES_ method parses the '&'/'`' reply, updates rune
 * indexes, counts and currency, then calls OpenWindow again to redraw. Update runs a one-shot
 * scroll view refresh, timed by m_UpdateInvenLefeTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

//MEMO : 룬 장착
public class RuneSettingWindow : MonoBehaviour
{
    //-----------------------------------------------------------------
    //member variable
    //-----------------------------------------------------------------
    bool m_InitGUI = false;
    /// <summary>
    /// These widget references stay null until InitGUI runs.
    /// </summary>
    NGUI_MyPanelManager m_MainPanel = null;

    //스크롤 뷰
    [HideInInspector]
    public bool m_isVisible = false;
    UIPanel m_UIScrollViewPanel = null;
    UIReuseScrollView m_UIScrollView = null;
    UIReuseGrid m_Grid = null;
    GameObject m_SlotPrefab = null;
    /// <summary>
    /// Pool used by GetEmptySlot. Entries are only ever added, and reuse depends on each slot's
    /// m_isUse flag.
    /// </summary>
    List<RuneExplainSlot> m_SlotList = new List<RuneExplainSlot>();

    //현재 장착중인 캐릭터
    BeforeChar m_TargetCharSlot = null;
    /// <summary>
    /// m_RuneIndexes has one entry per equip slot, and -1 marks an empty slot (see
    /// ClickRuneSettingBtn).
    /// </summary>
    public CharInvenData m_TargetCharInvenData;
    /// <summary>
    /// Index i of this array shows m_RuneIndexes[i]; InitGUI fills all five.
    /// </summary>
    RuneExplainSlot[] m_CurSettingRuneSlot = new RuneExplainSlot[5];

    //PHP통신
    RuneTable m_LastSettingRuneTable = null;
    RuneTable m_LastRemoveRuneTable = null;
    public int m_LastRemoveRuneSettingSlotArrayIndex = 0;
    int m_LastUnLockSlotArrayIndex = 0;

    /// <summary>
    /// Countdown in seconds consumed by Update. The huge value works as an idle state, and
    /// UpdateRuneList sets it to 0.1 to trigger one refresh.
    /// </summary>
    float m_UpdateInvenLefeTime = 999999999f;

    //정렬 관련 설정값, 리스트
    RuneSortingType m_CurSortType = RuneSortingType.HighLevel;
    /// <summary>
    /// Rebuilt from scratch on every UpdateRuneList.
    /// </summary>
    List<RuneTable> m_SortingSource = new List<RuneTable>();

    //-----------------------------------------------------------------
    //public func
    //-----------------------------------------------------------------
    void Start()
    {
    }

    public void InitGUI()
    {
        // The guard lets InitGUI be called repeatedly while binding widgets and events only once.
        if (m_InitGUI == true)
            return;

        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(10600);
        NGUI_IDManager.SetButtonEvent(10602, this.gameObject, "CloseWindow");

        m_UIScrollView = NGUI_IDManager.FindInID<UIReuseScrollView>(10605);
        m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(10605);
        m_Grid = NGUI_IDManager.FindInID<UIReuseGrid>(10606);
        m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(10699).gameObject;
        // The template is hidden so only its clones made in GetEmptySlot appear in the grid.
        m_SlotPrefab.SetActive(false);

        NGUI_IDManager.SetButtonEvent(10607, this.gameObject, "ClickSortHighLevel");
        NGUI_IDManager.SetButtonEvent(10608, this.gameObject, "ClickSortLowLevel");

        m_TargetCharSlot = NGUI_IDManager.FindInID<BeforeChar>(10630);

        // The five equip slot widgets use consecutive IDs starting at 10631, matched to array
        // index i.
        for (int i = 0; i < 5; ++i)
        {
            m_CurSettingRuneSlot[i] = NGUI_IDManager.FindInID<RuneExplainSlot>(10631 + i);
            m_CurSettingRuneSlot[i].m_RuneExplainSlotType = RuneExplainSlotType.Setting;
            m_CurSettingRuneSlot[i].m_iSlotIndex = i;
        }
    }

    /// <summary>
    /// This only checks that some slot is empty; the request sends the rune index but no slot
    /// index. For example, with indexes {4, -1, -1, 7, 2} the loop stops at i = 1 and sends once.
    /// If no entry is -1, the error message is shown instead.
    /// </summary>
    public void ClickRuneSettingBtn(RuneTable _pRNT)
    {
        bool bSetting = false;

        //룬 장착
        for (int i = 0; i < 5; ++i)
        {
            if ((int)m_TargetCharInvenData.m_RuneIndexes[i] == -1)
            {
                m_LastSettingRuneTable = _pRNT;
                StartCoroutine("REQ_SettingRune");
                bSetting = true;
                break;
            }
        }

        if(bSetting == false)
             Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(206));
    }

    /// <summary>
    /// The rune argument is unused here; the enchant window receives the equip slot widget at
    /// _iSlotIndex instead.
    /// </summary>
    public void ClickRuneEnchantBtn(RuneTable _pRNT, int _iSlotIndex)
    {
        Main.m_EnchantRuneWindow.OpenWindow(m_TargetCharInvenData, m_CurSettingRuneSlot[_iSlotIndex]);
    }

    public void ClickRuneRemoveBtn(RuneTable _pRNT, int _iSlotIndex)
    {
        m_LastRemoveRuneTable = _pRNT;
        m_LastRemoveRuneSettingSlotArrayIndex = _iSlotIndex;
        StartCoroutine("REQ_RemoveRune");
    }

    public void ClickRuneSlotUnLockBtn(int _iSlotIndex)
    {
        m_LastUnLockSlotArrayIndex = _iSlotIndex;
        StartCoroutine("REQ_RuneSlotUnLock");
    }

    void ClickSortHighLevel()
    {
        m_CurSortType = RuneSortingType.HighLevel;
        UpdateRuneList();
    }

    void ClickSortLowLevel()
    {
        m_CurSortType = RuneSortingType.LowLevel;
        UpdateRuneList();
    }

    /// <summary>
    /// Also serves as the redraw after each successful server reply, since it rebuilds both the
    /// list and the equip slots.
    /// </summary>
    public void OpenWindow(CharInvenData _pTargetCharInvenData)
    {
        m_TargetCharInvenData = _pTargetCharInvenData;

        UpdateRuneList();
        UpdateCurRuneSettingWindow();

        m_MainPanel.BringIn();
        m_isVisible = true;
        Main.m_EnchantRuneWindow.CloseWindow();
        Main.m_OptionWindow.ShowTutorialTalk(TutorialType.RUNESETTING, false);
    }

    /// <summary>
    /// Redraws the character portrait and the five equip slots from m_TargetCharInvenData.
    /// </summary>
    void UpdateCurRuneSettingWindow()
    {
        m_TargetCharSlot.SetData(m_TargetCharInvenData);
        for (int i = 0; i < 5; ++i)
        {
            m_CurSettingRuneSlot[i].SetData((int)m_TargetCharInvenData.m_RuneIndexes[i]);
        }
    }

    public void CloseWindow()
    {
        Main.m_EnchantRuneWindow.CloseWindow();
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

    //-----------------------------------------------------------------
    //private func
    //-----------------------------------------------------------------
    //MEMO : 룬 장착
    IEnumerator REQ_SettingRune()
    {
        // If another request is in flight, the coroutine ends without sending; the m_Last fields
        // keep the new values but nothing else changes.
        if(Main.m_PHPServerLayer.isSending() == true)
            yield break;

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select"                        , "settingrune");
        dic.Add("UserID"                        , Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("TargetCharUniqueIndex"         , m_TargetCharInvenData.m_UniqueIndex.ToString());
        dic.Add("SelectedRuneIndex"             , m_LastSettingRuneTable.m_iIndex.ToString());

        // The whole dictionary is encrypted into a single "data" form field.
        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        // Execution waits here until the WWW request finishes; ReceivePacket runs only afterwards.
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }

    /// <summary>
    /// Result "0" shows a message with empty text, "2" does nothing, and "1" applies the reply.
    /// _Result is returned unchanged in every case.
    /// </summary>
    public string RES_SettingRune(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2":
                break;
            case "1":
                char[] splitchar1 = { '&' };       //MEMO : 구분자
                char[] splitchar2 = { '`' }; //MEMO : 구분자
                // The text is split on '&' into records, then each record on '`' into fields. For
                // "a`b`c&" this gives two records, the second empty. The loop below stops at
                // Length - 1, so it handles only "a`b`c". Text without any '&' yields no updates.
                string[] packetset1 = _text.Split(splitchar1);

                string[][] packet = new string[packetset1.Length][];

                for (int i = 0; i < packetset1.Length; i++)
                {
                    packet[i] = packetset1[i].Split(splitchar2);
                }

                for (int i = 0; i < packet.Length - 1; ++i)
                {
                    // Field [2] is parsed by DotSplit2 into the character's rune indexes.
                    Main.m_GameTableManager.DotSplit2(ref m_TargetCharInvenData.m_RuneIndexes, packet[i][2]);
                   // The equipped rune leaves the inventory count. This runs once per record, so a
                   // reply with two records would subtract two.
                   m_LastSettingRuneTable.m_CurCnt = m_LastSettingRuneTable.m_CurCnt - 1;
                
                    string strMessage = string.Format(ErrorList.GetErrorText(256), CommonFuctions.GetRuneFullName(m_LastSettingRuneTable));
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, strMessage);
                
                    Main.m_INNWindowManager.UpdateCharInfo();
                    // 장착 화면 초기화
                    OpenWindow(m_TargetCharInvenData);
                }
                break;
        }

        return _Result;
    }

    //MEMO : 룬 해제
    IEnumerator REQ_RemoveRune()
    {
        if (Main.m_PHPServerLayer.isSending() == true)
            yield break;

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select",               "removerune");
        dic.Add("UserID",               Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("TargetCharUniqueIndex", m_TargetCharInvenData.m_UniqueIndex.ToString());
        dic.Add("RemoveSlotIndex", m_LastRemoveRuneSettingSlotArrayIndex.ToString());
        // The remove request carries the slot index and the grade of the stored rune table.
        dic.Add("RuneGrade",        m_LastRemoveRuneTable.RuneGrade.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }

    public string RES_RemoveRune(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2":
                break;
            case "1":
                char[] splitchar1 = { '&' };       //MEMO : 구분자
                char[] splitchar2 = { '`' }; //MEMO : 구분자
                string[] packetset1 = _text.Split(splitchar1);

                string[][] packet = new string[packetset1.Length][];

                for (int i = 0; i < packetset1.Length; i++)
                {
                    packet[i] = packetset1[i].Split(splitchar2);
                }

                for (int i = 0; i < packet.Length - 1; ++i)
                {
                    Main.m_GameTableManager.DotSplit2(ref m_TargetCharInvenData.m_RuneIndexes, packet[i][2]);
                   // Field [3] is a currency value and field [4] is the index of the removed rune.
                   // int.Parse throws if either is not an integer.
                   int _iNewGold = int.Parse(packet[i][3]);
                   int iNewRemoveRuneIndex = int.Parse(packet[i][4]);
                
                   // The count is restored on the table found from the reply's index, not on
                   // m_LastRemoveRuneTable. If no table matches, the count update is skipped.
                   RuneTable pRemoveRuneTable = Main.m_GameTableManager.Find_RNT_Table(iNewRemoveRuneIndex);
                   if (pRemoveRuneTable != null)
                   {
                       pRemoveRuneTable.m_CurCnt = pRemoveRuneTable.m_CurCnt + 1;
                   }
                   // Field [3] is applied to m_JewelController.
                   Main.m_UserData.m_JewelController.SetValue(_iNewGold);
                
                   string strMessage = string.Format(ErrorList.GetErrorText(257), CommonFuctions.GetRuneFullName(m_LastRemoveRuneTable));
                   Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, strMessage);
                
                   Main.m_INNWindowManager.UpdateCharInfo();
                   // 장착 화면 초기화
                   OpenWindow(m_TargetCharInvenData);
                }
                break;
        }

        return _Result;
    }

    //MEMO : 룬 슬롯 언락
    IEnumerator REQ_RuneSlotUnLock()
    {
        if (Main.m_PHPServerLayer.isSending() == true)
            yield break;

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select"                        , "runeslotunlock");
        dic.Add("UserID"                        , Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("TargetCharUniqueIndex"         , m_TargetCharInvenData.m_UniqueIndex.ToString());
        dic.Add("UnlockSlotIndex"               , m_LastUnLockSlotArrayIndex.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }

    public string RES_RuneSlotUnLock(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2":
                break;
            case "1":
                char[] splitchar1 = { '&' };       //MEMO : 구분자
                char[] splitchar2 = { '`' }; //MEMO : 구분자
                string[] packetset1 = _text.Split(splitchar1);

                string[][] packet = new string[packetset1.Length][];

                for (int i = 0; i < packetset1.Length; i++)
                {
                    packet[i] = packetset1[i].Split(splitchar2);
                }

                for (int i = 0; i < packet.Length - 1; ++i)
                {
                    // Here field [3] is parsed as a long before the rune indexes are updated from
                    // field [2].
                    long lNewJewel = long.Parse(packet[i][3]);
                    Main.m_UserData.m_JewelController.SetValue(lNewJewel);
                    Main.m_GameTableManager.DotSplit2(ref m_TargetCharInvenData.m_RuneIndexes, packet[i][2]);
                
                    string strMessage = string.Format(ErrorList.GetErrorText(258));
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, strMessage);
                
                    OpenWindow(m_TargetCharInvenData);
                }
                break;
        }

        return _Result;
    }

    //MEMO : 스크롤뷰에 있는 내용 다 지우기
    void ClearList()
    {
        // The grid is cleared first, and then every existing cell object is deactivated so no
        // stale cell stays visible.
        m_Grid.ClearItem(false);
        if (m_Grid.m_cellList != null)
        {
            for (int i = 0; i < m_Grid.m_cellList.Length; ++i)
            {
                if (m_Grid.m_cellList[i].gameObject != null)
                {
                    m_Grid.m_cellList[i].gameObject.SetActive(false);
                }
            }
        }
    }

    //MEMO : 엠티슬롯 체크해서 리턴
    RuneExplainSlot GetEmptySlot()
    {
        // Reuses the first pooled slot not in use and marks it used. Only when none is free does
        // it clone the prefab under the grid.
        for (int i = 0; i < m_SlotList.Count; ++i)
        {
            if (m_SlotList[i].m_isUse == false)
            {
                m_SlotList[i].m_isUse = true;
                m_SlotList[i].gameObject.SetActive(true);
                return m_SlotList[i];
            }
        }

        GameObject obj = (GameObject)NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);

        UIPanel pPanel = obj.GetComponent<UIPanel>();
        if (pPanel)
        {
            // The clone keeps no UIPanel of its own. Destroy takes effect at the end of the frame,
            // not immediately.
            GameObject.Destroy(pPanel);
        }

        RuneExplainSlot pItemSlot = obj.GetComponent<RuneExplainSlot>();
        if (pItemSlot != null)
        {
            pItemSlot.m_isUse = true;
            pItemSlot.gameObject.SetActive(true);
            pItemSlot.m_RuneExplainSlotType = RuneExplainSlotType.SettingList;
            m_SlotList.Add(pItemSlot);
        }

        // If the prefab has no RuneExplainSlot, this returns null and nothing is added to the
        // pool.
        return pItemSlot;
    }

    /// <summary>
    /// Comparison for List.Sort that orders runes by descending grade. For grades 3 and 5 it
    /// returns 1, so the grade 5 rune comes first. List.Sort is not stable, so runes of equal grade
    /// may come out in any order.
    /// </summary>
    public int HighLevel(RuneTable p1, RuneTable p2)
    {
        if (p1.RuneGrade < p2.RuneGrade) return 1;
        else if (p1.RuneGrade > p2.RuneGrade) return -1;
        else return 0;
    }

    /// <summary>
    /// Mirror of HighLevel: ascending grade, so for grades 3 and 5 it returns -1 and grade 3 comes
    /// first.
    /// </summary>
    public int LowLevel(RuneTable p1, RuneTable p2)
    {
        if (p1.RuneGrade < p2.RuneGrade) return -1;
        else if (p1.RuneGrade > p2.RuneGrade) return 1;
        else return 0;
    }

    public void UpdateRuneList()
    {
        ClearList();
        m_SortingSource.Clear();

        for (int i = 0; i < Main.m_GameTableManager.m_RNT.Length; ++i)
        {
            // Only runes with a positive count and isUse equal to 1 are listed.
            if (Main.m_GameTableManager.m_RNT[i].m_CurCnt > 0 && Main.m_GameTableManager.m_RNT[i].isUse == 1)
            {
                m_SortingSource.Add(Main.m_GameTableManager.m_RNT[i]);
            }
        }

        switch (m_CurSortType)
        {
            case RuneSortingType.HighLevel:
                m_SortingSource.Sort(HighLevel);
                break;
            case RuneSortingType.LowLevel:
                m_SortingSource.Sort(LowLevel);
                break;
        }

        for (int i = 0; i < m_SortingSource.Count; ++i)
        {
            RuneTable pRNT = m_SortingSource[i] as RuneTable;

            ItemCellData pItemCellData = new ItemCellData();
            // MaxCellData is read before AddItem, so each cell records the grid's value as it
            // stood before that cell was added.
            pItemCellData.m_Index = m_Grid.MaxCellData;
            pItemCellData.m_RuneExplainSlotType = RuneExplainSlotType.SettingList;
            pItemCellData.m_RuneIndex = pRNT.m_iIndex;
            m_Grid.AddItem(pItemCellData, false);
        }

        // Cells are added with false and then refreshed together here, once.
        m_Grid.UpdateAllCellData();

        // A hidden window schedules the scroll refresh for 0.1 seconds later; a visible one does
        // not.
        if (m_isVisible == false)
        {
            m_UpdateInvenLefeTime = 0.1f;
        }
    }

    void Update()
    {
        // Runs every frame and counts down; the block fires only when the timer has been set low.
        m_UpdateInvenLefeTime -= Time.deltaTime;
        if (m_UpdateInvenLefeTime < 0)
        {
            // The timer goes back to the idle value first, so the refresh happens once per
            // trigger.
            m_UpdateInvenLefeTime = 999999999f;
            // Alpha moves off 1.0 and back, so the panel sees a real change in value even when it
            // was already 1.0.
            m_UIScrollViewPanel.alpha = 0.999f;
            m_UIScrollViewPanel.alpha = 1.0f;

            if (m_UIScrollView.verticalScrollBar != null)
            {
                // The scrollbar is nudged to 0.01 and then set to 0 so the value really changes.
                // It is set to 0 again after UpdateScrollbars, leaving the list at its top.
                m_UIScrollView.verticalScrollBar.value = 0.01f;
            }

            if (m_UIScrollView.verticalScrollBar != null)
            {
                m_UIScrollView.verticalScrollBar.value = 0.0f;
            }

            m_UIScrollView.UpdateScrollbars(true);

            if (m_UIScrollView.verticalScrollBar != null)
            {
                m_UIScrollView.verticalScrollBar.value = 0.0f;
            }
        }
    }
}
