/*
 * Runs the pet screen: one pet category at a time with its 3D model, buy or enchant controls and
 * up to three passive stats, plus a sorted list of owned runes and the pet level derived from
 * fPetExp. Unlock state lives in the shared PetTable entries of Main.m_GameTableManager.m_PET.
 * LoadPetUnlockStateString and SetMaxPetLevel set m_isUnlock from server data, and
 * GetMaxLevelPet_Category reads it to choose which entry to show. Buying and enchanting each post
 * a request coroutine, and the matching RES_ handler updates jewels and unlock flags, then redraws
 * through OpenWindow or UpdatePetImage. InitGUI must run before OpenWindow, since it fills every
 * widget field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PetWindow : MonoBehaviour
{
    private bool m_InitGUI = false;
    private NGUI_MyPanelManager m_MainPanel;
    [HideInInspector]
    public bool m_isVisible = false;

    private UIPanel m_UIScrollViewPanel;
    private UIReuseScrollView m_UIScrollView;
    private UIReuseGrid m_Grid;
    private GameObject m_SlotPrefab;

    private List<RuneExplainSlot> m_SlotList = new List<RuneExplainSlot>();
    private List<RuneTable> m_SortingSource = new List<RuneTable>();

    private RuneSortingType m_CurSortType;

    private UILabel m_PetLevelLabel;
    private UISlider m_PetExpGauge;
    private UILabel m_PetExpLabel;
    private UILabel m_PetAddSecMPLabel;

    private UILabel m_BuyNeedLevelLabel;
    private UILabel m_BuyNeedRubyLabel;

    private UILabel m_PetNameLabel;
    private InGUICharSortingController m_InGUICharSortingController;

    private int m_CurShowPetCategoryIndex = 0;

    private GameObject m_BuyBtnObj;

    /// <summary>
    /// This is the entry currently displayed. Only UpdatePetImage sets it, and the buy and enchant
    /// requests read its category and price. It is null until the first UpdatePetImage.
    /// </summary>
    private PetTable m_CurShowPet = null;

    private GameObject m_EnchantBtnObj;

    private UILabel m_EnchantNeedRubyLabel;
    private UILabel m_EnchantLevelLabel;

    private GameObject m_SuccessEffectObj;
    private UILabel m_EnchantBtnLabel;


    private RuneExplainSlot[] m_CurSettingRuneSlot = new RuneExplainSlot[5];

    /// <summary>
    /// Countdown in seconds for the scroll view refresh in Update. The huge starting value keeps it
    /// from firing until UpdateRuneList sets it to 0.1.
    /// </summary>
    private float m_UpdateInvenLefeTime = 1000000000.0f;


    //스탯라벨
    private UILabel[] m_StatLabel = new UILabel[3];

    /// <summary>
    /// Stays true until the first OpenWindow, which starts on the category of the selected pet;
    /// later opens keep the last viewed category.
    /// </summary>
    bool bfOnce = true;

    void Start()
    {
    }
    public void InitGUI()
    {
        // Guarded so that repeated calls do not bind the buttons again.
        if (m_InitGUI)
        {
            return;
        }
        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(11900);
        NGUI_IDManager.SetButtonEvent(11904, gameObject, "CloseWindow");
        m_UIScrollView = NGUI_IDManager.FindInID<UIReuseScrollView>(11905);
        m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(11905);
        m_Grid = NGUI_IDManager.FindInID<UIReuseGrid>(11906);
        // The slot template is hidden, and list slots are cloned from it.
        m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(11999).gameObject;
        m_SlotPrefab.SetActive(false);
        NGUI_IDManager.SetButtonEvent(11907, gameObject, "ClickSortHighLevel");
        NGUI_IDManager.SetButtonEvent(11908, gameObject, "ClickSortLowLevel");

        m_PetLevelLabel = NGUI_IDManager.FindInID<UILabel>(11910);
        m_PetExpGauge = NGUI_IDManager.FindInID<UISlider>(11911);
        m_PetExpLabel = NGUI_IDManager.FindInID<UILabel>(11912);
        m_PetAddSecMPLabel = NGUI_IDManager.FindInID<UILabel>(11913);


        NGUI_IDManager.SetButtonEvent(11915, gameObject, "ClickLeftBtn");
        NGUI_IDManager.SetButtonEvent(11916, gameObject, "ClickRightBtn");

        m_InGUICharSortingController = NGUI_IDManager.FindInID<InGUICharSortingController>(11917);

        m_BuyNeedRubyLabel = NGUI_IDManager.FindInID<UILabel>(11919);
        m_BuyNeedLevelLabel = NGUI_IDManager.FindInID<UILabel>(11920);


        m_PetNameLabel = NGUI_IDManager.FindInID<UILabel>(11921);
        m_BuyBtnObj = NGUI_IDManager.FindInID<Transform>(11918).gameObject;

        NGUI_IDManager.SetButtonEvent(11918, gameObject,"ClickBuyPet");

        NGUI_IDManager.SetButtonEvent(11922,gameObject, "ClickEnchantPet");
        m_EnchantBtnObj = NGUI_IDManager.FindInID<Transform>(11922).gameObject;
        m_EnchantNeedRubyLabel = NGUI_IDManager.FindInID<UILabel>(11923);
        m_EnchantLevelLabel = NGUI_IDManager.FindInID<UILabel>(11924);

        // The stat labels use three consecutive IDs, one per passive slot filled in
        // UpdatePetImage.
        for (int i = 0; i < 3; i++)
        {
            m_StatLabel[i] = NGUI_IDManager.FindInID<UILabel>(11925 + i);
        }

        m_SuccessEffectObj = NGUI_IDManager.FindInID<Transform>(11930).gameObject;
        m_EnchantBtnLabel = NGUI_IDManager.FindInID<UILabel>(11928);
    }

    /// <summary>
    /// Scans every level row and keeps the last one whose m_iMinExp is at most the exp, so rows in
    /// ascending order give the reached level. For example, rows at 0, 100 and 250 exp for levels
    /// 1-3 give level 2 for 150 exp. Returns 0 when no row matches, such as with an empty table.
    /// </summary>
    public int GetLVT(float _CurExp)
    {
        int returnValue = 0;

        for (int i = 0; i < Main.m_GameTableManager.m_PLT.Length; i++)
        {
            PetLevelTable p1 = Main.m_GameTableManager.m_PLT[i];
            if (_CurExp >= (int)p1.m_iMinExp)
            {
                returnValue = (int)p1.m_iLevel;
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Uses the same scan as GetLVT, but returns the per-second MP bonus of the last row reached,
    /// or 0 when none is reached.
    /// </summary>
    public float GetAddSecMP(float _CurExp)
    {
        float returnValue = 0f;

        for (int i = 0; i < Main.m_GameTableManager.m_PLT.Length; i++)
        {
            PetLevelTable p1 = Main.m_GameTableManager.m_PLT[i];
            if (_CurExp >= (int)p1.m_iMinExp)
            {
                returnValue = (float)p1.m_fAddSecMP;
            }
        }

        return returnValue;
    }

    /// <summary>
    /// Gives the fraction of the current level's span, using float division. For example, min 100,
    /// next-level need 150 and exp 175 give (175-100)/150 = 0.5. It stays 0 when Find_PLT_Table
    /// finds no row for the level.
    /// </summary>
    public float GetExpGauge(float _CurExp)
    {
        float returnValue = 0f;


        int CurLevel = GetLVT(_CurExp);

        PetLevelTable find = Main.m_GameTableManager.Find_PLT_Table(CurLevel);
        if (find != null)
            returnValue = (_CurExp - (int)find.m_iMinExp) / (int)find.m_iNextLevelNeedExp;


        return returnValue;
    }

    /// <summary>
    /// Gives the span needed for the next level, shown as the denominator of the exp label; it is 0
    /// when no row is found.
    /// </summary>
    public int GetCurLevelMaxExpValue(float _CurExp)
    {
        int returnValue = 0;


        int CurLevel = GetLVT(_CurExp);

        PetLevelTable find = Main.m_GameTableManager.Find_PLT_Table(CurLevel);
        if (find != null)
            returnValue = (int)find.m_iNextLevelNeedExp;

        return returnValue;
    }

    /// <summary>
    /// Gives the exp earned within the current level, truncated to int. For example, 175.8 exp at
    /// min 100 gives 75.
    /// </summary>
    public int GetCurLevelExpValue(float _CurExp)
    {
        int returnValue = 0;


        int CurLevel = GetLVT(_CurExp);

        PetLevelTable find = Main.m_GameTableManager.Find_PLT_Table(CurLevel);
        if (find != null)
            returnValue = (int)(_CurExp - (int)find.m_iMinExp);

        return returnValue;
    }

    void ClickEnchantPet()
    {
        // Enchanting needs an unlocked pet in the category and a table entry one level above it;
        // without both, the click does nothing.
        PetTable FindMaxTable = Main.m_PetWindow.GetMaxLevelPet_Category(m_CurShowPetCategoryIndex);

        if (FindMaxTable == null)
        {
            return;
        }

        PetTable NextLevelTable = Main.m_GameTableManager.Find_PET_Table_Category(m_CurShowPetCategoryIndex, FindMaxTable.m_Level + 1);

        if (NextLevelTable != null)
        {
            // The 1000-jewel check matches the fixed cost shown in UpdatePetImage, and the server
            // reply sets the actual new balance.
            if (Main.m_UserData.m_JewelController.m_iValue >= 1000)
            {
                StartCoroutine(REQ_enchantpet());
            }
            else
            {
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(123));
            }
        }
    }

    void ClickBuyPet()
    {
        // Does nothing before the first UpdatePetImage or for a pet that is already unlocked.
        if (m_CurShowPet == null)
        {
            return;
        }
        if (m_CurShowPet.m_isUnlock == 1)
        {
            return;
        }

        if (Main.m_UserData.m_JewelController.m_iValue >= m_CurShowPet.m_NeedRuby)
        {
            StartCoroutine(REQ_UnlockPet());            
        }
        else
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(123));
        }
    }

   

    void ClickLeftBtn()
    {
        // The category index is clamped to 0-12, the same 13 categories that
        // LoadPetUnlockStateString reads.
        m_CurShowPetCategoryIndex--;
        if (m_CurShowPetCategoryIndex < 0)
        {
            m_CurShowPetCategoryIndex = 0;
        }
        UpdatePetImage();
    }
    void ClickRightBtn()
    {
        m_CurShowPetCategoryIndex++;
        if (m_CurShowPetCategoryIndex > 12)
        {
            m_CurShowPetCategoryIndex = 12;
        }

        UpdatePetImage();
    }

    void UpdatePetImage()
    {
        // Shows the highest unlocked entry of the category, or its level-1 entry when none is
        // unlocked, and keeps it as m_CurShowPet for the buy and enchant requests.
        PetTable FindMaxTable = Main.m_PetWindow.GetMaxLevelPet_Category(m_CurShowPetCategoryIndex);

        if (FindMaxTable == null)
        {
            FindMaxTable = Main.m_GameTableManager.Find_PET_Table_Category(m_CurShowPetCategoryIndex, 1);
        }

        m_CurShowPet = FindMaxTable;
        m_PetNameLabel.text = string.Format("+{0} {1}", FindMaxTable.m_Level, FindMaxTable.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);

        // The previous model is cleared before the new one is loaded from Resources by the table's
        // model name.
        NGUI_IDManager.ClearSubObj(m_InGUICharSortingController.gameObject);

        GameObject petModel = null;

        petModel = (GameObject)Instantiate(Resources.Load(FindMaxTable.m_PetModelName));
        Animator petAnimator = petModel.GetComponentInChildren<Animator>();
        if (petAnimator != null)
        {
            // Root motion is turned off so the animations do not move the model away from its
            // anchor.
            petAnimator.applyRootMotion = false;
        }
        // The children go to the NGUI layer, then the root takes the sorting controller's layer.
        // The model is reparented with an identity local transform before Init runs.
        NGUITools.SetChildLayer(petModel.transform, LayerMask.NameToLayer("NGUI"));
        if (petModel != null)
        {
            Transform PetModelTr = petModel.transform;
            PetModelTr.parent = m_InGUICharSortingController.gameObject.transform;
            PetModelTr.localPosition = Vector3.zero;
            PetModelTr.localRotation = Quaternion.identity;
            PetModelTr.localScale = Vector3.one;
            PetModelTr.gameObject.layer = m_InGUICharSortingController.gameObject.layer;
        }
        m_InGUICharSortingController.Init();

        m_BuyNeedLevelLabel.text = string.Format(ErrorList.GetErrorText(20386), FindMaxTable.m_NeedLevel);
        m_BuyNeedRubyLabel.text = string.Format("{0:N0}",FindMaxTable.m_NeedRuby);

        // An unlocked pet swaps the buy button for the enchant button, which is hidden again at
        // level 10, the cap shown in the level label.
        if (FindMaxTable.m_isUnlock == 1)
        {
            m_BuyBtnObj.SetActive(false);
            m_EnchantBtnObj.SetActive(true);
            if (FindMaxTable.m_Level == 10)
            {
                m_EnchantBtnObj.SetActive(false);
            }
            else
            {
                m_EnchantLevelLabel.text = string.Format("Lv.{0} / 10", FindMaxTable.m_Level);
                m_EnchantNeedRubyLabel.text = string.Format("{0:N0}",1000);

                // The success rate on the button is 100 divided by one more than TempValue[1]; for
                // example, a value of 3 gives 25.
                float SucessPer = (100 / (FindMaxTable.TempValue[1] + 1));
                m_EnchantBtnLabel.text = string.Format(ErrorList.GetErrorText(20383), SucessPer);
            }
        }
        else
        {
            m_BuyBtnObj.SetActive(true);
            m_EnchantBtnObj.SetActive(false);            
        }


        // The localized buff text is split on commas into one format string per slot, and slot i
        // fills {0} with m_PassiveValue[i] and {1} with TempValue[3 + i]. A passive type of -1
        // blanks the label, so only used slots need an entry at their index.
        string[] buffSplit = FindMaxTable.m_BuffString[Main.m_UserData.m_SelectedLanguageIndex].Split(',');
        for(int i = 0; i < 3; i++)
        {
            if (FindMaxTable.m_PassiveType[i] != -1)
            {
                m_StatLabel[i].text = string.Format("- " + buffSplit[i], FindMaxTable.m_PassiveValue[i], FindMaxTable.TempValue[3 + i]);
            }
            else
            {
                m_StatLabel[i].text = string.Format("");
            }
        }
    }

    #region 정렬
    /// <summary>
    /// The sort buttons only change m_CurSortType and rebuild the rune list.
    /// </summary>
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
    #endregion


    public void OpenWindow()
    {
        // The enchant effect is hidden on every open. UpdateRuneList runs before m_isVisible is
        // set, so opening a closed window schedules the scroll view refresh in Update.
        m_SuccessEffectObj.SetActive(false);
        UpdateRuneList();
        
        if (bfOnce)
        {
            bfOnce = false;
            PetTable FindTable = Main.m_GameTableManager.Find_PET_Table(Main.m_UserData.iSelectedPetIndex);
            if (FindTable != null)
            {
                m_CurShowPetCategoryIndex = FindTable.m_Category;
            }
        }
        
        // A selected pet whose category is -1 falls back to the first category.
        if(m_CurShowPetCategoryIndex == -1)
        {
            m_CurShowPetCategoryIndex = 0;
        }
        
        UpdatePetImage();
        UpdateWindow();
        
        m_MainPanel.BringIn();
        m_isVisible = true;
    }

    void UpdateWindow()
    {
        // Level, gauge, exp text and MP bonus all derive from fPetExp through the level helpers
        // above, and the bonus is shown with two decimals.
        m_PetLevelLabel.text = string.Format("Lv.{0}", GetLVT((float)Main.m_UserData.fPetExp));
        m_PetExpGauge.value = GetExpGauge((float)Main.m_UserData.fPetExp);

        int CurExp = GetCurLevelExpValue((float)Main.m_UserData.fPetExp);
        int MaxExp = GetCurLevelMaxExpValue((float)Main.m_UserData.fPetExp);

        m_PetExpLabel.text = string.Format("{0}/{1}", CurExp, MaxExp);
        m_PetAddSecMPLabel.text = string.Format("{0:F2}", GetAddSecMP((float)Main.m_UserData.fPetExp));

    }
    public void CloseWindow()
    {
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

    void ClearList()
    {
        // Clears the grid's data, then hides every existing cell object.
        m_Grid.ClearItem(false);

        if (m_Grid.m_cellList != null)
        {
            for (int i = 0; i < m_Grid.m_cellList.Length; i++)
            {
                if (m_Grid.m_cellList[i].gameObject != null)
                {
                    m_Grid.m_cellList[i].gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Reuses the first pooled slot not in use; otherwise it clones the template under the grid,
    /// removes any UIPanel on the clone and adds it to the pool. Returns null when the clone has no
    /// RuneExplainSlot, and that clone is not pooled.
    /// </summary>
    RuneExplainSlot GetEmptySlot()
    {
        for (int i = 0; i < m_SlotList.Count; i++)
        {
            if (!m_SlotList[i].m_isUse)
            {
                m_SlotList[i].m_isUse = true;
                m_SlotList[i].gameObject.SetActive(true);
                return m_SlotList[i];
            }
        }
        GameObject clone = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
        UIPanel cPanel = clone.GetComponent<UIPanel>();
        if (cPanel)
        {
            Destroy(cPanel);
        }

        RuneExplainSlot cSlot = clone.GetComponent<RuneExplainSlot>();
        if (cSlot != null)
        {
            cSlot.m_isUse = true;
            cSlot.gameObject.SetActive(true);
            cSlot.m_RuneExplainSlotType = RuneExplainSlotType.PetExpList;
            m_SlotList.Add(cSlot);
        }
        return cSlot;
    }

    /// <summary>
    /// Comparison for List.Sort that orders by descending RuneGrade, while LowLevel is its
    /// ascending mirror. Equal grades return 0 and, since List.Sort is unstable, they may come out
    /// in any order.
    /// </summary>
    public int HighLevel(RuneTable p1, RuneTable p2)
    {
        if (p1.RuneGrade < p2.RuneGrade)
        {
            return 1;
        }
        else if (p1.RuneGrade > p2.RuneGrade)
        {
            return -1;
        }
        return 0;
    }
    public int LowLevel(RuneTable p1, RuneTable p2)
    {
        if (p1.RuneGrade < p2.RuneGrade)
        {
            return -1;
        }
        else if (p1.RuneGrade > p2.RuneGrade)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// 룬 정렬함
    /// </summary>
    public void UpdateRuneList()
    {
        // Rebuilds the grid from scratch, listing only runes with a positive count and an isUse of
        // 1. For a sort type other than the two handled, table order is kept. Each row becomes an
        // ItemCellData whose m_Index is the grid's MaxCellData, read before that AddItem, and all
        // cells refresh once at the end.
        ClearList();
        m_SortingSource.Clear();

        for (int i = 0; i < Main.m_GameTableManager.m_RNT.Length; i++)
        {
            RuneTable p1 = Main.m_GameTableManager.m_RNT[i];

            if (p1.m_CurCnt > 0 && p1.isUse == 1)
            {
                m_SortingSource.Add(p1);
            }
        }

        switch (m_CurSortType)
        {
            case RuneSortingType.HighLevel: m_SortingSource.Sort(HighLevel); break;
            case RuneSortingType.LowLevel: m_SortingSource.Sort(LowLevel); break;
        }

        for (int i = 0; i < m_SortingSource.Count; i++)
        {
            RuneTable ptable = m_SortingSource[i];
            ItemCellData cdata = new ItemCellData();
            cdata.m_Index = m_Grid.MaxCellData;
            cdata.m_RuneExplainSlotType = RuneExplainSlotType.PetExpList;
            cdata.m_RuneIndex = ptable.m_iIndex;
            m_Grid.AddItem(cdata, false);
        }
        m_Grid.UpdateAllCellData();

        // While the window is hidden, the scroll view refresh is deferred to Update 0.1 s later.
        if (!m_isVisible)
        {
            m_UpdateInvenLefeTime = 0.1f;
        }
    }



    void Update()
    {
        // Fires once per scheduled refresh. The timer is reset to the large value first, then the
        // panel alpha and scrollbar are moved away and back so their setters see a changed value,
        // and the list returns to the top.
        m_UpdateInvenLefeTime -= Time.deltaTime;
        if (m_UpdateInvenLefeTime < 0.0f)
        {
            m_UpdateInvenLefeTime = 1000000000.0f;
            m_UIScrollViewPanel.alpha = 0.999f;
            m_UIScrollViewPanel.alpha = 1f;

            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0.01f;
            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0;

            m_UIScrollView.UpdateScrollbars(true);
            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = 0;
        }
    }

    #region HTTP
    /// <summary>
    /// Waits in 0.1 s steps while the server layer is sending, then posts the encrypted fields and
    /// waits for the reply. It sends the shown pet's category and price.
    /// </summary>
    IEnumerator REQ_UnlockPet()
    {

        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "unlockpet");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("PetCategoryIndex", this.m_CurShowPet.m_Category.ToString());
        dic.Add("NeedRuby", m_CurShowPet.m_NeedRuby.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        string Result = Main.m_PHPServerLayer.ParseDownloadData();
        if (Result == "1")
        {

        }
    }
    public string RES_UnlockPet(string _Result, string _text)
    {
        // On code "1", each '&' record except the last carries a category in field 1 and the new
        // jewel total in field 2. The category's level-1 entry is marked unlocked and the window
        // is reopened to redraw. Code "0" queues an empty message and "2" does nothing.
        switch (_Result)
        {
            case "0":                
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2":                
                break;
            case "1":
                {
                    string[] SplitString_1 = _text.Split('&');
                    string[][] ParseArray = new string[SplitString_1.Length][];
                    for (int i = 0; i < SplitString_1.Length; i++)
                    {
                        ParseArray[i] = SplitString_1[i].Split('`');
                    }
                    for (int i = 0; i < ParseArray.Length - 1; i++)
                    {                       
                        int CategoryIndex = int.Parse(ParseArray[i][1]);
                        long RubyCnt = long.Parse(ParseArray[i][2]);

                        Main.m_UserData.m_JewelController.SetValue(RubyCnt);

                        PetTable CurFindTable = Main.m_GameTableManager.Find_PET_Table_Category(CategoryIndex, 1);
                        if (CurFindTable != null)
                        {
                            CurFindTable.m_isUnlock = 1;
                            string MsgText = string.Format("{0} 펫 을 구입하였습니다.", CurFindTable.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
                            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, MsgText);
                        }

                        Main.m_PetWindow.OpenWindow();
                    }
                }
                break;
        }
        return _Result;
    }


    IEnumerator REQ_enchantpet()
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "enchantpet");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        // Only the category is sent; the outcome and new balance come back from the server.
        dic.Add("PetCategoryIndex", this.m_CurShowPet.m_Category.ToString());

        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        string Result = Main.m_PHPServerLayer.ParseDownloadData();
        if (Result == "1")
        {

        }
    }
    public string RES_enchantpet(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2":
                break;
            case "1":
                {
                    // Record fields are 1 category, 2 new jewel total, 3 success flag and 4
                    // resulting level. On flag 1 the effect object is turned off and on again so
                    // it restarts, and the entry at that level is marked unlocked so
                    // GetMaxLevelPet_Category now returns it. Otherwise a failure text is shown,
                    // and the view is redrawn once after all records.
                    string[] SplitString_1 = _text.Split('&');
                    string[][] ParseArray = new string[SplitString_1.Length][];
                    for (int i = 0; i < SplitString_1.Length; i++)
                    {
                        ParseArray[i] = SplitString_1[i].Split('`');
                    }
                    for (int i = 0; i < ParseArray.Length - 1; i++)
                    {
                        int CategoryIndex = int.Parse(ParseArray[i][1]);
                        long RubyCnt = long.Parse(ParseArray[i][2]);
                        int Flag = int.Parse(ParseArray[i][3]);
                        int CurLevel = int.Parse(ParseArray[i][4]);
                        
                        Main.m_UserData.m_JewelController.SetValue(RubyCnt);

                        if (Flag == 1)
                        {
                            m_SuccessEffectObj.SetActive(false);
                            m_SuccessEffectObj.SetActive(true);

                            PetTable CurFindTable = Main.m_GameTableManager.Find_PET_Table_Category(CategoryIndex, CurLevel);
                            if (CurFindTable != null)
                            {
                                CurFindTable.m_isUnlock = 1;
                                string MsgText = string.Format(ErrorList.GetErrorText(378), CurFindTable.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
                                Main.m_RewardTextManager.AddRewardText(MsgText);
                            }

                        }
                        else
                        {
                            Main.m_RewardTextManager.AddRewardText(ErrorList.GetErrorText(379));
                        }

                    }

                    UpdatePetImage();
                }
                break;
        }
        return _Result;
    }


    /// <summary>
    /// 최고 펫 레벨 정보 로드
    /// </summary>
    public void LoadPetUnlockStateString(string _ServerStatString)
    {
        // Expects at least 13 comma-separated integers, one maximum level per category in index
        // order, for example "3,0,..." unlocks the entries up to level 3 of category 0. An empty
        // string leaves the unlock state untouched.
        if (_ServerStatString == string.Empty)
        {
            return;
        }

        string[] StatStringSplit = _ServerStatString.Split(',');

        for (int i = 0; i < 13; i++)
        {
            int Level = int.Parse(StatStringSplit[i]);
            this.SetMaxPetLevel(i, Level);
        }
    }
    //카테고리에 해당하는 펫 중에 가장 최고 레벨 펫
    public PetTable GetMaxLevelPet_Category(int _Category)
    {
        // Returns the last unlocked entry of the category in table order, which is the highest
        // level when entries are ordered by level; it returns null when none is unlocked.
        PetTable HighPetTable = null;
        for (int i = 0; i < Main.m_GameTableManager.m_PET.Length; i++)
        {
            PetTable curTable = Main.m_GameTableManager.m_PET[i];
            if (curTable.m_Category == _Category)
            {
                if (curTable.m_isUnlock == 1)
                {
                    HighPetTable = curTable;
                }
            }
        }

        return HighPetTable;
    }

    public void SetMaxPetLevel(int _Category, int _MaxLevel)
    {
        // Marks every entry of the category at or below the level as unlocked. It never clears
        // flags, so a lower value passed later does not lock anything again.
        for (int i = 0; i < Main.m_GameTableManager.m_PET.Length; i++)
        {
            PetTable curTable = Main.m_GameTableManager.m_PET[i];
            if (curTable.m_Category == _Category && curTable.m_Level <= _MaxLevel)
            {
                curTable.m_isUnlock = 1;
            }
        }
    }
    #endregion    
}
