/*
 * Runs a rune-crafting window. InitGUI binds the NGUI widgets and button handlers once. OpenWindow
 * resets the result display and a count slider that ranges from 1 to 100. The two make buttons
 * check gold, ruby and rune-piece costs, then start a coroutine that posts an encrypted request
 * through the shared PHP server layer. The public RES_* methods take a result code and a text
 * payload, write the balances and rune counts the server reports into the shared tables on Main,
 * and rebuild the owned-rune list and the piece slot. Update applies a delayed scroll-view refresh
 * that UpdateRuneList schedules.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Unit costs are fixed in this class: 2000 gold, 50 ruby and 10 rune pieces per rune, each
/// multiplied by the current count.
/// </summary>
public class RuneMakeWindow : MonoBehaviour
{
    /// <summary>
    /// Set on the first InitGUI call, so later calls return before any widget lookup or event
    /// binding is repeated.
    /// </summary>
    private bool m_InitGUI = false;

    private NGUI_MyPanelManager m_MainPanel;

    [HideInInspector] public bool m_isVisible = false;

    /// <summary>
    /// Pool of slot components created by GetEmptySlot; an entry with m_isUse false is handed out
    /// again instead of cloning the prefab.
    /// </summary>
    private List<RuneExplainSlot> m_SlotList = new List<RuneExplainSlot>();
    private UIPanel m_UIScrollViewPanel;
    private UIReuseScrollView m_UIScrollView;
    private UIReuseGrid m_Grid;
    /// <summary>
    /// Buffer that UpdateRuneList clears and refills each time, holding only owned and usable runes
    /// in the current sort order.
    /// </summary>
    private List<RuneTable> m_SortingSource = new List<RuneTable>();

    private GameObject m_SlotPrefab;

    MaterialInvenSlot m_RunePieceSlot;
    private UILabel m_RuneMakePrice;
    private UILabel m_RuneMakePriceRuby;
    
    private UIButton m_RuneMakeButton;

    private RuneSortingType m_CurSortType;
    private EquipSlot m_ResultRuneSlot;
    private GameObject m_ResultEffectObj;

    private UILabel m_MakeCntLabel;
    private UISlider m_MakeCntSlider;

    /// <summary>
    /// Stays false until the first ChangeMakeCntSlider call, so that first call keeps the existing
    /// count and only refreshes the labels.
    /// </summary>
    bool m_EnableChangeSliderValue = false;

    /// <summary>
    /// Number of runes to make, taken from the slider. It uses the anti-cheat library's int type
    /// and converts implicitly in the arithmetic and comparisons below.
    /// </summary>
    private ObscuredInt m_CurSellCnt;

    UILabel m_RunePieceCntLabel;

    /// <summary>
    /// Countdown in seconds for the deferred list refresh in Update. The huge value keeps it from
    /// firing; UpdateRuneList sets it to 0.1 while the window is hidden.
    /// </summary>
    float m_UpdateInvenLefeTime = 999999999f;

    void Start()
	{
    }

    /// <summary>
    /// Must run before OpenWindow or any click, because those methods use the fields assigned here
    /// without null checks.
    /// </summary>
    public void InitGUI()
    {
        if (m_InitGUI)
        {
            return;
        }
        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>((int)NGUIIndex.RuneMake_Main);
        // Handlers are bound by method name string, so renaming CloseWindow, ClickSortHighLevel,
        // ClickRuneMakeBtn or ClickPremiumRuneMakeBtn silently breaks the binding.
        NGUI_IDManager.SetButtonEvent((int)NGUIIndex.RuneMake_Close, gameObject, "CloseWindow");



        m_UIScrollView = NGUI_IDManager.FindInID<UIReuseScrollView>((int)NGUIIndex.RuneMake_ScrollView);
        // Uses the same ID as the scroll view; this is the panel component on that object, whose
        // alpha Update nudges.
        m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>((int)NGUIIndex.RuneMake_ScrollView);
        m_Grid = NGUI_IDManager.FindInID<UIReuseGrid>((int)NGUIIndex.RuneMake_Grid);
        m_SlotPrefab = NGUI_IDManager.FindInID<Transform>((int)NGUIIndex.RuneMake_SlotPrefab).gameObject;
        // The prefab serves only as a template for GetEmptySlot clones, so it is hidden to keep it
        // out of the list.
        m_SlotPrefab.SetActive(false);

        NGUI_IDManager.SetButtonEvent((int)NGUIIndex.RuneMake_Sort_High, gameObject, "ClickSortHighLevel");
        NGUI_IDManager.SetButtonEvent((int)NGUIIndex.RuneMake_Sort_Low, gameObject, "ClickSortLowLevel");

        m_RunePieceSlot = NGUI_IDManager.FindInID<MaterialInvenSlot>((int)NGUIIndex.RuneMake_PieceSlot);
        
        m_RuneMakePrice = NGUI_IDManager.FindInID<UILabel>((int)NGUIIndex.RuneMake_MakePrice);
        m_RuneMakeButton = NGUI_IDManager.FindInID<UIButton>((int)NGUIIndex.RuneMake_MakeBtn);
        NGUI_IDManager.SetButtonEvent((int)NGUIIndex.RuneMake_MakeBtn, gameObject, "ClickRuneMakeBtn");

        m_ResultRuneSlot = NGUI_IDManager.FindInID<EquipSlot>((int)NGUIIndex.RuneMake_Result);
        m_ResultEffectObj = NGUI_IDManager.FindInID<Transform>((int)NGUIIndex.RuneMake_ResultEffect).gameObject;

        NGUI_IDManager.SetButtonEvent((int)NGUIIndex.RuneMake_PremiumMake, gameObject, "ClickPremiumRuneMakeBtn");

        m_MakeCntLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUIIndex.RuneMake_MakeCntLabel);

        m_MakeCntSlider = NGUI_IDManager.FindInID<UISlider>((int)NGUIIndex.RuneMake_MakeCntSlider);
        // Every slider change goes through ChangeMakeCntSlider, which recomputes the count and all
        // price labels.
        EventDelegate.Add(m_MakeCntSlider.onChange, ChangeMakeCntSlider);

        m_RuneMakePriceRuby = NGUI_IDManager.FindInID<UILabel>((int)NGUIIndex.RuneMake_PremiumMakePrice);

        m_RunePieceCntLabel = NGUI_IDManager.FindInID<UILabel>((int)NGUIIndex.RuneMake_RunePieceCnt);
    }
    public void ChangeMakeCntSlider()
    {
        if (m_EnableChangeSliderValue)
        {
            // Rounds up the slider position to a count. With 100 steps, a value of 0.01 gives
            // 1.999 → 1 and 0.5 gives 50.999 → 50. A value of 0 gives 0.999 → 0, which the check
            // below raises to 1.
            m_CurSellCnt = (int)(m_MakeCntSlider.value * m_MakeCntSlider.numberOfSteps + 0.999f);

            if (m_CurSellCnt == 0)
            {
                m_CurSellCnt = 1;
            }
        }

        // Runs even on the first, flag-off call, so the labels always match m_CurSellCnt.
        UpdateMakeCnt();

        m_EnableChangeSliderValue = true;
    }

    void UpdateMakeCnt()
    {
        // For a count of 3: gold 6,000 and ruby 150, using thousands separators from {0:N0}. The
        // piece label below gets 30.
        m_RuneMakePrice.text = string.Format("{0:N0}", (int)2000 * m_CurSellCnt);
        m_RuneMakePriceRuby.text = string.Format("{0:N0}", (int)50 * m_CurSellCnt);

        m_MakeCntLabel.text = string.Format("{0}", m_CurSellCnt);


        // The label text comes from the ErrorList text 20411 used as a format string, with the
        // required piece count as its argument.
        m_RunePieceCntLabel.text = string.Format(ErrorList.GetErrorText(20411), 10 * m_CurSellCnt);
    }

    /// <summary>
    /// Only the ruby balance is checked here; no rune pieces are needed or deducted on the premium
    /// path.
    /// </summary>
    void ClickPremiumRuneMakeBtn()
    {
        if(m_CurSellCnt == 0)
        {
            return;
        }

        if (Main.m_UserData.m_JewelController.isEnoughValue(50 * m_CurSellCnt))
        {
            // A count of 1 starts the parameterless coroutine by name. Larger counts pass the
            // count to the multi request.
            if(m_CurSellCnt == 1)
            {
                StartCoroutine("REQ_MakePremiumRune");
            }
            else
            {
                StartCoroutine(REQ_MakePremiumRuneMulti(m_CurSellCnt));
            }
        }
        else
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText((int)FormatString.Ruby_ShortAge));
        }
    }
    /// <summary>
    /// A count of 0 is ignored. In order, the checks are the piece table lookup, then pieces, then
    /// gold, and each failing check posts its own message.
    /// </summary>
    void ClickRuneMakeBtn()
    {
        if (m_CurSellCnt == 0)
        {
            return;
        }

        // If no rune_piece table is found, the click does nothing and shows no message.
        MaterialItemTable MatTable = Main.m_GameTableManager.Find_MIT_Table((int)MaterialItemIndex_tempIndex.rune_piece);
        if (MatTable != null)
        {
            // Needs 10 pieces per rune; with a count of 4, at least 40 must be owned.
            if (MatTable.m_CurCnt >= 10 * m_CurSellCnt)
            {
                if (Main.m_UserData.m_GoldController.isEnoughValue(2000 * m_CurSellCnt))
                {
                    if(m_CurSellCnt == 1)
                    {
                        StartCoroutine("REQ_MakeRune");
                    }
                    else
                    {
                        StartCoroutine(REQ_MakeRuneMulti(m_CurSellCnt));
                    }
                }
                else
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText((int)FormatString.Gold_ShortAge));
                }
            }
            else
            {
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText((int)FormatString.HaveNotMaterialItem));
            }
        }
    }

    /// <summary>
    /// Stores the sort mode and rebuilds the list at once; the mode also persists for later
    /// rebuilds.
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

    public void OpenWindow()
    {
        // The list rebuild runs before m_isVisible becomes true, so opening a hidden window arms
        // the 0.1 s deferred refresh in Update.
        UpdateRuneList();
        UpdateCreateWindow();

        // Puts the result slot back to its empty look: no image, no name, a grade-1 box and
        // "ui_star01".
        m_ResultRuneSlot.m_ItemImageSprite.gameObject.SetActive(false);
        m_ResultRuneSlot.m_ItemNameLabel.text = string.Empty;
        m_ResultRuneSlot.m_GradeBG.spriteName = string.Format("box_1grade");
        m_ResultRuneSlot.m_StarSprite.spriteName = string.Format("ui_star{0:00}", (int)1);
        m_ResultEffectObj.SetActive(false);

        // Resets the count to 1 and places the slider at one step out of 100 (0.01), matching the
        // rounding in ChangeMakeCntSlider.
        m_CurSellCnt = 1;
        m_MakeCntSlider.numberOfSteps = 100;
        m_MakeCntSlider.value = 0.01f * m_CurSellCnt;

        m_MainPanel.BringIn();
        m_isVisible = true;

        Main.m_OptionWindow.ShowTutorialTalk(TutorialType.MAKERUNE, false);
    }

    /// <summary>
    /// Refreshes the rune-piece slot from the material table; if the table is missing, the slot
    /// keeps its old data.
    /// </summary>
    void UpdateCreateWindow()
    {
        MaterialItemTable table = Main.m_GameTableManager.Find_MIT_Table((int)MaterialItemIndex_tempIndex.rune_piece);
        if (table != null)
        {
            m_RunePieceSlot.SetData(table, MaterialInvenSlotOpenType.RuneCreate);
        }
    }

    /// <summary>
    /// Only hides the panel and clears the visibility flag; the list and the count stay as they are
    /// until the next OpenWindow.
    /// </summary>
    public void CloseWindow()
    {
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

    #region PHP Call
    /// <summary>
    /// Returns without sending when the server layer reports a request in flight, so a click during
    /// a pending request has no effect.
    /// </summary>
    IEnumerator REQ_MakeRune()
    {
        if (Main.m_PHPServerLayer.isSending())
        {
            yield break;
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "makerune");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        // The request fields are packed into a dictionary and encrypted into the single "data"
        // form field.
        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        // SentPacket runs before waiting on the WWW request and ReceivePacket after it completes,
        // so the server layer brackets the whole exchange.
        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        // The branch taken on "1" is empty; this coroutine changes no local state.
        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }

    /// <summary>
    /// Same exchange as REQ_MakeRune with a different select value, plus MakeCnt sent as a decimal
    /// string.
    /// </summary>
    IEnumerator REQ_MakeRuneMulti(int _MakeCnt)
    {
        if (Main.m_PHPServerLayer.isSending())
        {
            yield break;
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "makerunemulti");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("MakeCnt", _MakeCnt.ToString());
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
    /// Result "0" posts a message and "2" does nothing. Result "1" applies each record from _text,
    /// and any other code just returns. The code passed in is always returned unchanged.
    /// </summary>
    public string RES_MakeRune(string _Result, string _text)
    {
        switch(_Result)
        {
            case "0":
            {
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "");
            }
            break;
            case "2":
            {
            }
            break;
            case "1":
            {
                // Records are separated by '&' and fields by '`'. Field 0 is never read, field 1
                // is the rune table index and field 2 is the gold balance.
                string[] _recvRuneArray = _text.Split(new char[] { '&' });
                string[][] _recvRuneValue = new string[_recvRuneArray.Length][];

                for (int i = 0; i < _recvRuneArray.Length; ++i)
                {
                    _recvRuneValue[i] = _recvRuneArray[i].Split(new char[] { '`' });
                }

                // The final split piece is skipped, so the text is expected to end with '&'. For
                // example, "a`12`5000&" splits into two pieces, and only the record giving rune 12
                // and gold 5000 is applied.
                for (int i = 0; i < (_recvRuneValue.Length - 1); ++i)
                {
                    int index = int.Parse(_recvRuneValue[i][1]);
                    long gold = long.Parse(_recvRuneValue[i][2]);

                    // The server's gold figure replaces the local balance; it is not added or
                    // subtracted.
                    Main.m_UserData.m_GoldController.SetValue(gold);

                    RuneTable Runetable = Main.m_GameTableManager.Find_RNT_Table((int)index);
                    if (Runetable != null)
                    {
                        // Only the local count is incremented; an unknown index skips this block
                        // but still deducts pieces below.
                        Runetable.m_CurCnt += 1;

                        m_ResultRuneSlot.m_ItemImageSprite.gameObject.SetActive(true);
                        // The sprite number is RuneEffects + 1, so an effect value of 0 shows
                        // "rune1". The frame and star sprites use the grade, so grade 3 gives
                        // "rune_frame3" and "ui_star03".
                        m_ResultRuneSlot.m_ItemImageSprite.spriteName = string.Format("rune{0}", Runetable.RuneEffects + 1);
                        m_ResultRuneSlot.m_ItemNameLabel.text = string.Format("[22ff22]{0}[-]", CommonFuctions.GetRuneFullName(Runetable));
                        m_ResultRuneSlot.m_GradeBG.spriteName = string.Format("rune_frame{0}", (int)Runetable.RuneGrade);
                        m_ResultRuneSlot.m_StarSprite.spriteName = string.Format("ui_star{0:00}", (int)Runetable.RuneGrade);

                        string _str = string.Format(ErrorList.GetErrorText((int)FormatString.Get_Rune_Str), CommonFuctions.GetRuneFullName(Runetable));
                        Main.m_RewardTextManager.AddRewardText(_str);

                        // Deactivating before activating means the effect object goes through
                        // activation again even when it is already showing.
                        m_ResultEffectObj.SetActive(false);
                        m_ResultEffectObj.SetActive(true);
                    }

                    MaterialItemTable MatTable = Main.m_GameTableManager.Find_MIT_Table((int)MaterialItemIndex_tempIndex.rune_piece);
                    if (MatTable != null)
                    {
                        // Deducts 10 pieces per record, matching the 10-per-rune check in
                        // ClickRuneMakeBtn.
                        MatTable.m_CurCnt -= 10;
                    }

                    UpdateRuneList();
                    UpdateCreateWindow();
                }
            }
            break;
        }

        return _Result;
    }

    /// <summary>
    /// Uses the same record and result-code handling as RES_MakeRune. Here field 1 is a
    /// comma-separated rune count list, field 2 is the number made and field 3 is the gold balance.
    /// </summary>
    public string RES_MakeRuneMulti(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "");
                }
                break;
            case "2":
                {
                }
                break;
            case "1":
                {
                    string[] _recvRuneArray = _text.Split(new char[] { '&' });
                    string[][] _recvRuneValue = new string[_recvRuneArray.Length][];

                    for (int i = 0; i < _recvRuneArray.Length; ++i)
                    {
                        _recvRuneValue[i] = _recvRuneArray[i].Split(new char[] { '`' });
                    }

                    for (int i = 0; i < (_recvRuneValue.Length - 1); ++i)
                    {
                        string CreateRuneCellValue = _recvRuneValue[i][1];
                        int makeCnt = int.Parse(_recvRuneValue[i][2]);
                        long gold = long.Parse(_recvRuneValue[i][3]);

                        Main.m_UserData.m_GoldController.SetValue(gold);

                        // The same count string fills the result window's item list and, through
                        // the Main.m_RuneMakeWindow instance, overwrites rune counts by position
                        // in LoadRuneStateString.
                        Main.m_RuneResultWindow.CreateRefineResultItemList(CreateRuneCellValue);
                        Main.m_RuneMakeWindow.LoadRuneStateString(CreateRuneCellValue);

                        MaterialItemTable MatTable = Main.m_GameTableManager.Find_MIT_Table((int)MaterialItemIndex_tempIndex.rune_piece);
                        if (MatTable != null)
                        {
                            // Pieces are deducted by the count the server reports, not by
                            // m_CurSellCnt; a makeCnt of 5 removes 50.
                            MatTable.m_CurCnt -= 10 * makeCnt;
                        }

                        UpdateRuneList();
                        UpdateCreateWindow();

                        // The message text is built from a fixed format string with makeCnt as its
                        // only argument.
                        string _str = string.Format("룬을 {0}개 뽑았습니다.", makeCnt);
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, _str);

                        // The multi-result window is opened for each applied record, after the
                        // message is queued.
                        Main.m_RuneResultWindow.OpenWindow();
                    }
                }
                break;
        }

        return _Result;
    }

    /// <summary>
    /// Same exchange as REQ_MakeRune with the premium select value; the result branch is empty here
    /// too.
    /// </summary>
    IEnumerator REQ_MakePremiumRune()
    {
        if (Main.m_PHPServerLayer.isSending())
        {
            yield break;
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "makepremiumrune");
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

    IEnumerator REQ_MakePremiumRuneMulti(int _MakeCnt)
    {
        if (Main.m_PHPServerLayer.isSending())
        {
            yield break;
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "makepremiumrunemulti");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("MakeCnt", _MakeCnt.ToString());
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
    /// Mirrors RES_MakeRune, but field 2 is the ruby balance, which replaces the jewel balance, and
    /// no rune pieces are deducted.
    /// </summary>
    public string RES_MakePremiumRune(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "");
                }
                break;
            case "2":
                {
                }
                break;
            case "1":
                {
                    string[] _recvRuneArray = _text.Split(new char[] { '&' });
                    string[][] _recvRuneValue = new string[_recvRuneArray.Length][];

                    for (int i = 0; i < _recvRuneArray.Length; ++i)
                    {
                        _recvRuneValue[i] = _recvRuneArray[i].Split(new char[] { '`' });
                    }

                    for (int i = 0; i < (_recvRuneValue.Length - 1); ++i)
                    {
                        int index = int.Parse(_recvRuneValue[i][1]);
                        long ruby = long.Parse(_recvRuneValue[i][2]);

                        Main.m_UserData.m_JewelController.SetValue(ruby);

                        RuneTable Runetable = Main.m_GameTableManager.Find_RNT_Table((int)index);
                        if (Runetable != null)
                        {
                            Runetable.m_CurCnt += 1;

                            m_ResultRuneSlot.m_ItemImageSprite.gameObject.SetActive(true);
                            m_ResultRuneSlot.m_ItemImageSprite.spriteName = string.Format("rune{0}", Runetable.RuneEffects + 1);
                            m_ResultRuneSlot.m_ItemNameLabel.text = string.Format("[22ff22]{0}[-]", CommonFuctions.GetRuneFullName(Runetable));
                            m_ResultRuneSlot.m_GradeBG.spriteName = string.Format("rune_frame{0}", (int)Runetable.RuneGrade);
                            m_ResultRuneSlot.m_StarSprite.spriteName = string.Format("ui_star{0:00}", (int)Runetable.RuneGrade);

                            string _str = string.Format(ErrorList.GetErrorText((int)FormatString.Get_Rune_Str), CommonFuctions.GetRuneFullName(Runetable));
                            Main.m_RewardTextManager.AddRewardText(_str);

                            m_ResultEffectObj.SetActive(false);
                            m_ResultEffectObj.SetActive(true);
                        }

                        UpdateRuneList();
                        UpdateCreateWindow();
                    }
                }
                break;
        }

        return _Result;
    }

    /// <summary>
    /// Mirrors RES_MakeRuneMulti, but field 3 sets the ruby balance and no pieces are deducted.
    /// </summary>
    public string RES_MakePremiumRuneMulti(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "");
                }
                break;
            case "2":
                {
                }
                break;
            case "1":
                {
                    string[] _recvRuneArray = _text.Split(new char[] { '&' });
                    string[][] _recvRuneValue = new string[_recvRuneArray.Length][];

                    for (int i = 0; i < _recvRuneArray.Length; ++i)
                    {
                        _recvRuneValue[i] = _recvRuneArray[i].Split(new char[] { '`' });
                    }

                    for (int i = 0; i < (_recvRuneValue.Length - 1); ++i)
                    {
                        string CreateRuneCellValue = _recvRuneValue[i][1];
                        int makeCnt = int.Parse(_recvRuneValue[i][2]);
                        long ruby = long.Parse(_recvRuneValue[i][3]);

                        Main.m_UserData.m_JewelController.SetValue(ruby);

                        Main.m_RuneResultWindow.CreateRefineResultItemList(CreateRuneCellValue);
                        Main.m_RuneMakeWindow.LoadRuneStateString(CreateRuneCellValue);

                        UpdateRuneList();
                        UpdateCreateWindow();

                        string _str = string.Format("룬을 {0}개 뽑았습니다.", makeCnt);
                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, _str);

                        Main.m_RuneResultWindow.OpenWindow();
                    }
                }
                break;
        }

        return _Result;
    }
    #endregion

    /// <summary>
    /// Empties the grid's data and hides any existing cell objects, so stale cells do not show
    /// before UpdateRuneList adds new data.
    /// </summary>
    void ClearList()
    {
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
    
    /// <summary>
    /// Returns the first pooled slot not in use, after marking and activating it. Otherwise it
    /// clones the prefab under the grid and registers the clone in the pool.
    /// </summary>
    RuneExplainSlot GetEmptySlot()
    {
        for (int i = 0; i < m_SlotList.Count; ++i)
        {
            if (m_SlotList[i].m_isUse == false)
            {
                m_SlotList[i].m_isUse = true;
                m_SlotList[i].gameObject.SetActive(true);
                return m_SlotList[i];
            }
        }

        GameObject _slot = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
        UIPanel uIPanel = _slot.GetComponent<UIPanel>();
        // Any UIPanel copied from the prefab is removed from the clone, so the cell is drawn by
        // the scroll view's panel.
        if (uIPanel)
        {
            Destroy(uIPanel);
        }

        RuneExplainSlot _RuneExplainSlot = _slot.GetComponent<RuneExplainSlot>();
        if (_RuneExplainSlot != null)
        {
            _RuneExplainSlot.m_isUse = true;
            _RuneExplainSlot.gameObject.SetActive(true);
            _RuneExplainSlot.m_RuneExplainSlotType = RuneExplainSlotType.ExtractList;
            m_SlotList.Add(_RuneExplainSlot);
        }

        // Is null if the prefab has no RuneExplainSlot component; that clone is then not pooled.
        return _RuneExplainSlot;
    }


    /// <summary>
    /// Comparer that puts higher RuneGrade first. List.Sort is not stable, so runes of equal grade
    /// have no fixed order.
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

    /// <summary>
    /// Comparer that puts lower RuneGrade first, the reverse of HighLevel.
    /// </summary>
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
    /// Rebuilds the list from the global rune table. Each owned rune becomes one grid data entry,
    /// and the grid then builds its cells from those entries.
    /// </summary>
    public void UpdateRuneList()
    {
        ClearList();
        m_SortingSource.Clear();

        for (int i = 0; i < Main.m_GameTableManager.m_RNT.Length; ++i)
        {
            RuneTable _RuneTable = Main.m_GameTableManager.m_RNT[i];

            // Keeps only runes with a positive count whose isUse byte is exactly 1.
            if(_RuneTable.m_CurCnt > 0 && _RuneTable.isUse == (byte)1)
            {
                m_SortingSource.Add(_RuneTable);
            }
        }
        

        // A sort type other than these two leaves the runes in table order.
        switch (m_CurSortType)
        {
            case RuneSortingType.HighLevel:
                {
                    m_SortingSource.Sort(HighLevel);
                }
                break;
            case RuneSortingType.LowLevel:
                {
                    m_SortingSource.Sort(LowLevel);
                }
                break;
        }

        for (int i = 0; i < m_SortingSource.Count; ++i)
        {
            RuneTable rslot = m_SortingSource[i];
            ItemCellData data = new ItemCellData();
            // Each entry's index is the grid's MaxCellData at the moment of adding, read before
            // AddItem runs.
            data.m_Index = m_Grid.MaxCellData;
            data.m_RuneExplainSlotType = RuneExplainSlotType.ExtractList;
            data.m_RuneIndex = rslot.m_iIndex;
            m_Grid.AddItem(data, false);
        }

        m_Grid.UpdateAllCellData();

        // A rebuild while hidden arms the Update timer, which applies the deferred refresh 0.1 s
        // later.
        if (m_isVisible == false)
        {
            m_UpdateInvenLefeTime = 0.1f;
        }
    }

    /// <summary>
    /// Counts down every frame. When the timer passes zero, it resets to the idle value and forces
    /// the scroll view to refresh once.
    /// </summary>
    void Update()
    {
        m_UpdateInvenLefeTime -= Time.deltaTime;
        if (m_UpdateInvenLefeTime < 0)
        {
            m_UpdateInvenLefeTime = 999999999f;

            // Setting the alpha to 0.999 and then back to 1 makes the panel see an alpha change
            // while leaving it fully opaque.
            m_UIScrollViewPanel.alpha = 0.999f;
            m_UIScrollViewPanel.alpha = 1f;


            if (m_UIScrollView.verticalScrollBar != null)
            {
                // Moving the scrollbar to 0.01 and then to 0 gives it a real change of value.
                // After UpdateScrollbars recalculates, it is set to 0 again, so the list shows
                // from the top.
                m_UIScrollView.verticalScrollBar.value = 0.01f;
            }
            if (m_UIScrollView.verticalScrollBar != null)
            {
                m_UIScrollView.verticalScrollBar.value = 0f;
            }

            m_UIScrollView.UpdateScrollbars(true);
            if (m_UIScrollView.verticalScrollBar != null)
            {
                m_UIScrollView.verticalScrollBar.value = 0f;
            }
        }
    }

    /// <summary>
    /// Writes rune counts by position in the global rune table from a comma-separated string. An
    /// empty input changes nothing.
    /// </summary>
    public void LoadRuneStateString(string _ServerStatString)
    {
        if (_ServerStatString == string.Empty)
        {
            return;
        }

        string[] statString = _ServerStatString.Split(new char[] { ',' });

        for (int i = 0; i < Main.m_GameTableManager.m_RNT.Length; ++i)
        {
            RuneTable table = Main.m_GameTableManager.m_RNT[i];

            // Entries past the string's length leave their counts as they are, and extra values
            // are ignored. For "3,,1", m_RNT[0] becomes 3, m_RNT[1] is unchanged and m_RNT[2]
            // becomes 1.
            if (i < statString.Length)
            {
                if (statString[i] != string.Empty)
                {
                    table.m_CurCnt = int.Parse(statString[i]);
                }
            }
        }
    }
}
