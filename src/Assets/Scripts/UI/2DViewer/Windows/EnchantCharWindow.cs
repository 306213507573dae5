/*
 * Runs the enchant window for one target character. The player picks a single resource character
 * from a pooled, filtered list, sees the gold cost and success percentage, and sends either a gold
 * or a ruby enchant request to the server. InitGUI binds the widgets and must run before
 * OpenWindow. OpenWindow stores the target, resets the resource selection, and rebuilds both the
 * resource slot and the candidate list. Adding or removing a resource re-runs those two updates,
 * so the cost, button states and candidate list stay in step with m_ResourceCharList. The REQ_
 * coroutines post an encrypted form; the matching RES_ methods parse the reply, update inventory
 * and currency, and reopen the window on the target named in the reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnchantCharWindow : MonoBehaviour
{
    /// <summary>
    /// Pool of candidate-list slots. Entries are hidden and marked unused rather than destroyed, so
    /// GetEmptySlot can reuse them.
    /// </summary>
    private List<InnCharListSlot> m_SlotList = new List<InnCharListSlot>();
    private bool m_InitGUI = false;
    private NGUI_MyPanelManager m_MainPanel;
    private UIPanel m_UIScrollViewPanel;
    private UIScrollView m_UIScrollView;
    private UIGrid m_Grid;
    private GameObject m_SlotPrefab;

    [HideInInspector]
    public bool m_isVisible = false;

    private BeforeChar m_BeforeCharSlot;

    private UILabel m_EnchantPriceLabel;
    private UIButton m_EnchantButton;
    private UIButton m_RubyEnchantButton;

    private CharInvenData m_TargetCharInvenData;
    private float m_fAddExp = 0;

    /// <summary>
    /// Holds one fixed resource slot. AddResourceChar caps m_ResourceCharList at 1, so
    /// UpdateResourceCharList never writes past this array.
    /// </summary>
    private InnCharListSlot[] m_ResourceCharsSlot = new InnCharListSlot[1];
    private List<CharInvenData> m_ResourceCharList = new List<CharInvenData>();

    // 인벤 아이템 업데이트 대기 시간
    private float m_UpdateInvenLefeTime = 999999999;

    private GameObject m_SuccessEffectObj;

    private UILabel m_EnchantPercentLabel;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Runs at most once because of m_InitGUI. The other methods dereference the widgets found
    /// here, so this has to run before OpenWindow.
    /// </summary>
    public void InitGUI()
    {
        if (m_InitGUI) return;
        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(14700);

        NGUI_IDManager.SetButtonEvent(14702, gameObject, "CloseWindow");

        for (int i = 0; i < m_ResourceCharsSlot.Length; ++i)
        {
            // Resource slots are looked up at consecutive IDs starting at 14740, one per array
            // element, and each slot is told its own index.
            m_ResourceCharsSlot[i] = NGUI_IDManager.FindInID<InnCharListSlot>(14740 + i);
            m_ResourceCharsSlot[i].m_CharSlotIndex = i;
            m_ResourceCharsSlot[i].SetOpenType(InnCharListSlotOpenType.EnchantLevelResources);
        }


        m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(14705);
        m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(14705);
        m_Grid = NGUI_IDManager.FindInID<UIGrid>(14706);
        m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(14799).gameObject;
        // The template is hidden so that only the copies made in GetEmptySlot appear in the grid.
        m_SlotPrefab.SetActive(false);

        NGUI_IDManager.SetButtonEvent(14707, gameObject, "ClickSortLevel");
        NGUI_IDManager.SetButtonEvent(14708, gameObject, "ClickSortGrade");

        m_BeforeCharSlot = NGUI_IDManager.FindInID<BeforeChar>(14730);

        m_EnchantPriceLabel = NGUI_IDManager.FindInID<UILabel>(14733);

        m_EnchantButton = NGUI_IDManager.FindInID<UIButton>(14734);
        NGUI_IDManager.SetButtonEvent(14734, gameObject, "ClickEnchantBtn");

        m_RubyEnchantButton = NGUI_IDManager.FindInID<UIButton>(14737);
        NGUI_IDManager.SetButtonEvent(14737, gameObject, "ClickRubyEnchantBtn");

        m_SuccessEffectObj = NGUI_IDManager.FindInID<Transform>(14738).gameObject;

        m_EnchantPercentLabel = NGUI_IDManager.FindInID<UILabel>(14739);
    }

    /// <summary>
    /// Ignores the call once one resource is held. Otherwise it refreshes the candidate list first,
    /// so the new resource drops out of it, and then the resource slot, cost and buttons.
    /// </summary>
    public void AddResourceChar(CharInvenData _pCharInvenData)
    {
        // 리소스 최대 1개
        if (m_ResourceCharList.Count >= 1) return;

        m_ResourceCharList.Add(_pCharInvenData);


        // Update
        UpdateCharList();
        UpdateResourceCharList();
    }

    /// <summary>
    /// Removing a character that is not in the list changes nothing except that both refreshes
    /// still run.
    /// </summary>
    public void RemoveResourceChar(CharInvenData _pCharInvenData)
    {
        m_ResourceCharList.Remove(_pCharInvenData);


        // Update
        UpdateCharList();
        UpdateResourceCharList();
    }

    /// <summary>
    /// Matches by m_UniqueIndex, not by reference, so a different CharInvenData instance with the
    /// same index still counts as selected.
    /// </summary>
    bool isExistResourceList(CharInvenData _pCharInvenData)
    {
        CharInvenData pResourceCharInvenData = m_ResourceCharList.Find(rdm => rdm.m_UniqueIndex == _pCharInvenData.m_UniqueIndex);

        if (pResourceCharInvenData != null) return true;

        return false;
    }

    /// <summary>
    /// Derives the gold cost from the target's enchant level. For example, level 2 gives (2 + 1) *
    /// 10000 = 30000, which the label shows with group separators and no decimals.
    /// </summary>
    public void UpdateResourceCharList()
    {
        // EP 계산
        int iEP = ((int)m_TargetCharInvenData.m_EnchantLevel + 1) * 10000;

        // Clear
        for (int i = 0; i < m_ResourceCharsSlot.Length; ++i)
        {
            // Every slot is cleared before refilling, so a removed resource no longer shows.
            m_ResourceCharsSlot[i].SetData(null);
        }

        for (int i = 0; i < m_ResourceCharList.Count; ++i)
        {
            CharInvenData iter = m_ResourceCharList[i];

            // 리소스에 슬롯 세팅
            m_ResourceCharsSlot[i].SetData(iter);
        }
        // 라벨 칸넣기
        m_EnchantPriceLabel.text = string.Format("{0:N0}", iEP);

        // 버튼 활성화
        if (m_ResourceCharList.Count <= 0)
        {
            // Without a resource, the gold enchant button stays disabled whatever the balance.
            // With one, it also needs the gold balance to cover iEP.
            m_EnchantButton.isEnabled = false;
        }
        else
        {
            // 재화 부족
            if (Main.m_UserData.m_GoldController.isEnoughValue(iEP))
            {
                m_EnchantButton.isEnabled = true;
            }
            else m_EnchantButton.isEnabled = false;
        }
        CommonFuctions.ActiveSubBtnState(m_EnchantButton);


        // The ruby button depends only on the jewel balance covering 18000, not on any resource
        // being chosen.
        if (Main.m_UserData.m_JewelController.isEnoughValue(18000))
        {
            m_RubyEnchantButton.isEnabled = true;
        }
        else m_RubyEnchantButton.isEnabled = false;
        CommonFuctions.ActiveSubBtnState(m_RubyEnchantButton);

        // The table is indexed by enchant level, so levels 0 to 13 are valid indexes.
        int[] aiPercentList = new int[] { 0, 0, 0, 1, 2, 3, 4, 5, 6, 7, 100, 100, 100, 100 };

        // The shown value is 100 / (entry + 1) with integer division. Level 0 gives 100, level 3
        // gives 100 / 2 = 50, level 9 gives 100 / 8 = 12, and level 10 gives 100 / 101 = 0.
        m_EnchantPercentLabel.text = string.Format(ErrorList.GetErrorText(20405), 100 / (aiPercentList[(int)m_TargetCharInvenData.m_EnchantLevel] + 1));
    }

    void ClickEnchantBtn()
    {
        // Targets at level 10 or above only get a message, and no request is sent.
        if (m_TargetCharInvenData.m_EnchantLevel >= 10)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20406));
            return;
        }

        // The coroutine is started by its name as a string, so renaming REQ_EnchantLevelChar
        // breaks this call without a compile error.
        StartCoroutine("REQ_EnchantLevelChar");
    }

    void ClickRubyEnchantBtn()
    {
        if (m_TargetCharInvenData.m_EnchantLevel >= 10)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20406));
            return;
        }

        if (!Main.m_UserData.m_JewelController.isEnoughValue(18000))
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(123));
            return;
        }
        // This method sends nothing itself. It only queues an EnchantLevelChar message box
        // carrying the text of entry 20407.
        Main.m_MessageBoxManager.Add_Message(GameMessageType.EnchantLevelChar, ErrorList.GetErrorText(20407));
    }

    /// <summary>
    /// Starts the ruby request without repeating the level and jewel checks done in
    /// ClickRubyEnchantBtn.
    /// </summary>
    public void ClickRubyEnchantBtn2()
    {
        StartCoroutine("REQ_RubyEnchantLevelChar");
    }




    void ClickSortLevel()
    {

    }

    void ClickSortGrade()
    {

    }

    /// <summary>
    /// Order matters here. The target must be stored before UpdateResourceCharList and
    /// UpdateCharList, because both read it. When the window was closed, UpdateCharList sees
    /// m_isVisible as false and arms the delayed scroll refresh in Update.
    /// </summary>
    public void OpenWindow(CharInvenData _pTargetCharInvenData)
    {
        // Hides any success effect left over from a previous enchant.
        m_SuccessEffectObj.SetActive(false);

        Main.m_INNWindowManager.isChangeCharExistChange();

        m_TargetCharInvenData = _pTargetCharInvenData;
        m_BeforeCharSlot.SetData(m_TargetCharInvenData);

        m_fAddExp = 0;

        // Each open starts with no resource selected.
        m_ResourceCharList.Clear();
        UpdateResourceCharList();

        UpdateCharList();

        m_MainPanel.BringIn();
        m_isVisible = true;
    }

    public void CloseWindow()
    {
        m_BeforeCharSlot.CloseWindow();
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

    /// <summary>
    /// Joins the resource unique indexes with commas. For example, indexes 5 and 12 give "5,12",
    /// and an empty list gives an empty string.
    /// </summary>
    public string GetResourceCharUniqueIndexString()
    {
        string str = string.Empty;

        for (int i = 0; i < m_ResourceCharList.Count; ++i)
        {
            str += m_ResourceCharList[i].m_UniqueIndex.ToString();

            if (i != m_ResourceCharList.Count - 1)
            {
                str += ",";
            }
        }

        return str;
    }

    /// <summary>
    /// Does nothing if the server layer is already sending, so a second click during a request is
    /// dropped.
    /// </summary>
    IEnumerator REQ_EnchantLevelChar()
    {
        if (Main.m_PHPServerLayer.isSending()) yield break;


        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "enchantlevelchar");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

        dic.Add("TargetCharUniqueIndex", m_TargetCharInvenData.m_UniqueIndex.ToString());
        // ResourceCharUniqueIndex uses the same comma-joined form that RES_EnchantLevelChar later
        // hands to the character manager.
        dic.Add("ResourceCharUniqueIndex", GetResourceCharUniqueIndexString());
        dic.Add("ArmyType", m_TargetCharInvenData.pCHT.m_ArmyType.ToString());

        // The achievement count is added here, when the request is built, before any reply
        // arrives.
        Main.m_AchievementListWindow.AddAchievementCnt(25, 1);

        // All parameters travel encrypted in one form field named data.
        form.AddField("data", AES256.GetEncryptString(dic));


        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();

        // Suspends until the WWW download finishes. The server layer's receive and parse steps run
        // only after that.
        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();
        string sResult = Main.m_PHPServerLayer.ParseDownloadData();

        if (sResult == "1")
        {

        }
    }

    /// <summary>
    /// Returns _Result unchanged. Code 0 shows a message with empty text, and code 2 does nothing.
    /// </summary>
    public string RES_EnchantLevelChar(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;

            case "1":
                // The reply is a set of records separated by '&', each with fields separated by
                // '`'. Field 1 is the target index, field 2 the result (1 means success), field 3
                // the new level and field 4 the new gold balance. Field 0 is not read.
                string[] sInfo_split = _text.Split(new char[] { '&' });
                string[][] obj_split = new string[sInfo_split.Length][];

                for (int i = 0; i < sInfo_split.Length; ++i)
                {
                    obj_split[i] = sInfo_split[i].Split(new char[] { '`' });
                }

                // The loop stops one short of the last segment. For "a`7`1`4`5000&", the split
                // gives the record and an empty tail, and only the record is processed.
                for (int i = 0; i < obj_split.Length - 1; ++i)
                {
                    // This must run before OpenWindow below clears m_ResourceCharList, because
                    // after that the joined string would be empty.
                    Main.m_CharacterManager.RemoveResourceChar(GetResourceCharUniqueIndexString());

                    int iTargetCharUniqueIndex = int.Parse(obj_split[i][1]);

                    int iEnchantResult = int.Parse(obj_split[i][2]);
                    int iLv = int.Parse(obj_split[i][3]);
                    Main.m_CharacterManager.UpdateEnchantLevelInvenChar(iTargetCharUniqueIndex, iLv);

                    long iGold = long.Parse(obj_split[i][4]);

                    // Gold is set to the absolute value from the server, not adjusted locally by
                    // the cost.
                    Main.m_UserData.m_GoldController.SetValue(iGold);

                    // 강화할 타겟 캐릭터
                    CharInvenData pTargetCharInvenData = Main.m_CharacterManager.FindInvenChar(iTargetCharUniqueIndex);


                    if (Main.m_INNWindowManager.m_isVisible)
                    {
                        Main.m_INNWindowManager.UpdateCharList();
                        Main.m_INNWindowManager.UpdateCharSlot();

                        Main.m_INNWindowManager.m_CharCardInfoSlot.UpdateWindow();
                    }

                    Main.m_LobbyWindowManager.UpdateCharStateWindow();
                    // Reopening rebuilds the window around the enchanted target with an empty
                    // resource selection.
                    OpenWindow(pTargetCharInvenData);


                    if (iEnchantResult == 1)
                    {
                        if (pTargetCharInvenData != null)
                        {
                            Main.m_CharCardWindow.OpenWindow(pTargetCharInvenData, true, false);
                        }

                        // Toggling off and then on re-enables the effect even if it is still
                        // active, since SetActive(true) on an already active object does nothing.
                        m_SuccessEffectObj.SetActive(false);
                        m_SuccessEffectObj.SetActive(true);
                    }
                    else
                    {
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20551));
                    }


                }
                break;

            case "2":
                break;
        }
        return _Result;
    }


    /// <summary>
    /// Same flow as REQ_EnchantLevelChar, but it sends no resource list and adds no achievement
    /// count.
    /// </summary>
    IEnumerator REQ_RubyEnchantLevelChar()
    {
        if (Main.m_PHPServerLayer.isSending()) yield break;


        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "rubyenchantlevelchar");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

        dic.Add("TargetCharUniqueIndex", m_TargetCharInvenData.m_UniqueIndex.ToString());
        dic.Add("ArmyType", m_TargetCharInvenData.pCHT.m_ArmyType.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));


        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();

        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();
        string sResult = Main.m_PHPServerLayer.ParseDownloadData();

        if (sResult == "1")
        {

        }
    }


    /// <summary>
    /// Parses the same record layout as RES_EnchantLevelChar. The differences are that field 4 sets
    /// the jewel balance and no resource characters are removed.
    /// </summary>
    public string RES_RubyEnchantLevelChar(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;

            case "1":
                string[] sInfo_split = _text.Split(new char[] { '&' });
                string[][] obj_split = new string[sInfo_split.Length][];

                for (int i = 0; i < sInfo_split.Length; ++i)
                {
                    obj_split[i] = sInfo_split[i].Split(new char[] { '`' });
                }

                for (int i = 0; i < obj_split.Length - 1; ++i)
                {
                    int iTargetCharUniqueIndex = int.Parse(obj_split[i][1]);

                    int iEnchantResult = int.Parse(obj_split[i][2]);
                    int iLv = int.Parse(obj_split[i][3]);


                    Main.m_CharacterManager.UpdateEnchantLevelInvenChar(iTargetCharUniqueIndex, iLv);

                    long iGold = long.Parse(obj_split[i][4]);

                    Main.m_UserData.m_JewelController.SetValue(iGold);

                    // 강화할 타겟 캐릭터
                    CharInvenData pTargetCharInvenData = Main.m_CharacterManager.FindInvenChar(iTargetCharUniqueIndex);



                    if (Main.m_INNWindowManager.m_isVisible)
                    {
                        Main.m_INNWindowManager.UpdateCharList();
                        Main.m_INNWindowManager.UpdateCharSlot();

                        Main.m_INNWindowManager.m_CharCardInfoSlot.UpdateWindow();
                    }

                    Main.m_LobbyWindowManager.UpdateCharStateWindow();
                    OpenWindow(pTargetCharInvenData);


                    if (iEnchantResult == 1)
                    {
                        if (pTargetCharInvenData != null)
                        {
                            Main.m_CharCardWindow.OpenWindow(pTargetCharInvenData, true, false);
                        }

                        m_SuccessEffectObj.SetActive(false);
                        m_SuccessEffectObj.SetActive(true);
                    }
                    else
                    {
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20551));
                    }
                }
                break;

            case "2":
                break;
        }
        return _Result;
    }



    /// <summary>
    /// Hides the used slots and marks them free. Their GameObjects stay in m_SlotList for reuse.
    /// </summary>
    void ClearList()
    {
        for (int i = 0; i < m_SlotList.Count; ++i)
        {
            if (m_SlotList[i].m_isUse)
            {
                m_SlotList[i].m_isUse = false;
                m_SlotList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hands out the first free pooled slot, or clones the prefab under the grid when all slots are
    /// in use. It returns null only if the clone lacks an InnCharListSlot.
    /// </summary>
    InnCharListSlot GetEmptySlot()
    {
        for (int i = 0; i < m_SlotList.Count; ++i)
        {
            if (!m_SlotList[i].m_isUse)
            {
                m_SlotList[i].m_isUse = true;
                m_SlotList[i].gameObject.SetActive(true);
                return m_SlotList[i];
            }
        }

        GameObject go = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);

        // UIPanel 제거해서 랜더 1개만
        UIPanel uIPanel = go.GetComponent<UIPanel>();
        if (uIPanel)
            Destroy(uIPanel);

        InnCharListSlot pitempos = go.GetComponent<InnCharListSlot>();

        if (pitempos != null)
        {
            pitempos.m_isUse = true;
            pitempos.gameObject.SetActive(true);
            pitempos.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0f);
            pitempos.SetOpenType(InnCharListSlotOpenType.EnchantLevelList);
            // Only clones that have the component join the pool.
            m_SlotList.Add(pitempos);
        }
        return pitempos;
    }

    /// <summary>
    /// The level comes from the character manager's GetLevel for m_CurExp truncated to int. A level
    /// of 100 or above passes.
    /// </summary>
    bool isMatchingChar(CharInvenData _pCharInvenData)
    {
        // 레벨 100 이상이면 통과
        int iLevel = Main.m_CharacterManager.GetLevel((int)_pCharInvenData.m_CurExp);
        if (iLevel >= 100) return true;

        return false;
    }

    /// <summary>
    /// Skips characters that are already the resource, locked, the target itself, or selected in
    /// the character manager while below level 100. Every other character gets a pooled slot.
    /// </summary>
    public void UpdateCharList()
    {
        ClearList();

        for (int i = 0; i < Main.m_CharacterManager.m_CharInven.Count; ++i)
        {
            CharInvenData iter = Main.m_CharacterManager.m_CharInven[i];

            // 리소스 리스트에 있으면 넘어감
            if (isExistResourceList(iter)) continue;

            //잠금 상태는 강화 리스트에서 제외!
            if(iter.m_isLock >= 1)			
            	continue;

            if (m_TargetCharInvenData.m_UniqueIndex == iter.m_UniqueIndex) continue;

            // 파견중인 캐릭터
            if (Main.m_CharacterManager.isExistSelectedChar(iter.m_UniqueIndex))
            {
                if (!isMatchingChar(iter)) continue;
            }

            InnCharListSlot pInnCharListSlot = GetEmptySlot();

            if (pInnCharListSlot != null)
            {
                pInnCharListSlot.gameObject.SetActive(true);
                pInnCharListSlot.SetData(iter);
            }
        }

        // Asks the grid to lay out the rebuilt slots.
        m_Grid.repositionNow = true;

        if (m_isVisible == false)
        {
            // Arms the countdown that Update reads. While the window is visible, no delayed
            // refresh is scheduled.
            m_UpdateInvenLefeTime = 0.1f;
        }
    }

    /// <summary>
    /// m_UpdateInvenLefeTime is a countdown in seconds. The value 999999999 keeps it effectively
    /// idle until UpdateCharList sets 0.1. After firing, it is reset to that value, so the refresh
    /// runs once per arming.
    /// </summary>
    void Update()
    {
        m_UpdateInvenLefeTime -= Time.deltaTime;

        if (m_UpdateInvenLefeTime < 0)
        {
            m_UpdateInvenLefeTime = 999999999;

            // Writing a slightly different alpha and then 1 gives the panel a value change while
            // leaving it fully opaque.
            m_UIScrollViewPanel.alpha = 0.999f;
            m_UIScrollViewPanel.alpha = 1f;

            if (m_UIScrollView.verticalScrollBar != null)
            {
                // The scrollbar is moved off zero and back before and after the scroll view
                // recalculates, leaving the scrollbar value at 0.
                m_UIScrollView.verticalScrollBar.value = 0.01f;
            }
            if (m_UIScrollView.verticalScrollBar != null)
            {
                m_UIScrollView.verticalScrollBar.value = 0f;
            }

            m_UIScrollView.UpdateScrollbars(true);
            m_UIScrollView.UpdatePosition();

            if (m_UIScrollView.verticalScrollBar != null)
            {
                m_UIScrollView.verticalScrollBar.value = 0f;
            }
        }
    }
}
