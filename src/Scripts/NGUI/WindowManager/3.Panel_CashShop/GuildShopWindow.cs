/*
 * Builds the guild shop panel and sends its purchase requests to the PHP server. UpdateItemList
 * shows each GuildShopTable row of the current tab that the player has unlocked, using a pool of
 * reused slots on a grid. The player selects one slot, and ClickBuyBtn checks the balance before
 * it opens the buy popup. Confirming starts a coroutine that posts an encrypted request, while
 * m_SentBuyGoldPacket blocks a second purchase. The RES_ handlers parse the server's record list
 * into new balances and owned counts. InitGUI must run first, because every UI reference is looked
 * up there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Security.Cryptography;
using ClientCommon;

public class GuildShopWindow : MonoBehaviour
{
    #region 변수

    /// <summary>
    /// Set by OpenWindow and cleared by CloseWindow.
    /// </summary>
    public bool  m_isVisible;

    GameObject m_MainPanel;
    UIPanel m_UIScrollViewPanel;
    UIScrollView m_UIScrollView;
    UIGrid m_Grid;
    GameObject m_SlotPrefab;
    /// <summary>
    /// Pool filled on demand by GetEmptySlot; entries are only ever added, and ClearList just
    /// deactivates them, so the pool grows to the longest list shown so far.
    /// </summary>
    List<BuyGuildSlot> m_SlotList = new List<BuyGuildSlot>();

    /// <summary>
    /// Null until ClickItemSlot picks a slot; tab switches and OpenWindow reset it, and ClickBuyBtn
    /// does nothing while it is null.
    /// </summary>
    BuyGuildSlot m_CurSelectedItemSlot = null;
    /// <summary>
    /// Compared as an int against each table row's Category in UpdateItemList.
    /// </summary>
    GuildShopCategory m_iCurCategory = GuildShopCategory.Item;


    bool m_InitGUI = false;

    /// <summary>
    /// Countdown in seconds for the deferred scroll refresh in Update; 1e+09 means idle, and
    /// UpdateItemList sets it to 0.10 so the refresh runs about a tenth of a second later.
    /// </summary>
    float m_UpdateInvenLefeTime = 1e+09f;

    GameObject m_AdditionalExplainObj;
    UISprite m_AdditionalExplainIcon;
    UISpriteAnimation2 m_AdditionalExplainIconAni;
    UILabel m_AdditionalExplainText;

    public GuildShopBuyPopUpWindow m_GuildShopBuyPopUpWindow = new GuildShopBuyPopUpWindow();
    #endregion 변수

    #region GUI 초기화
    /// <summary>
    /// Button handlers are bound by method-name strings, so renaming any handler method requires
    /// updating the matching string here.
    /// </summary>
    public void InitGUI()
    {
        if (m_InitGUI == true)
            return;

        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<Transform>(11700).gameObject;

        NGUI_IDManager.SetButtonEvent(11702, gameObject, "CloseWindow");

        NGUI_IDManager.SetButtonEvent(11703, gameObject, "ClickITemTab");
        NGUI_IDManager.SetButtonEvent(11704, gameObject, "ClickRubyTab" );
        NGUI_IDManager.SetButtonEvent(11705, gameObject, "ClickWeaponTab");

        m_UIScrollView = NGUI_IDManager.FindInID<UIScrollView>(11706);
        m_UIScrollViewPanel = NGUI_IDManager.FindInID<UIPanel>(11706);
        m_Grid = NGUI_IDManager.FindInID<UIGrid>(11707);

        // The template is hidden so it never shows as a list entry itself; GetEmptySlot clones it.
        m_SlotPrefab = NGUI_IDManager.FindInID<Transform>(11799).gameObject;
        m_SlotPrefab.SetActive(false);
        

        NGUI_IDManager.SetButtonEvent(11708, gameObject, "ClickBuyBtn");

        NGUI_IDManager.SetButtonEvent(11713, gameObject, "ClickConfirmBtn");

        NGUI_IDManager.SetButtonEvent(11714, gameObject, "ConfirmWindowClose");
        NGUI_IDManager.SetButtonEvent(11715, gameObject, "ClickFreeMarket");
        NGUI_IDManager.SetButtonEvent(11716, gameObject, "ClickShowUnityAds");

        m_RubyTab = NGUI_IDManager.FindInID<Transform>(11704).gameObject;
        
       
        m_GuildShopBuyPopUpWindow.InitGUI();
    }

    void ConfirmWindowClose()
    {
        m_GuildShopBuyPopUpWindow.CloseWindow();
    }

    /// <summary>
    /// Selection is cleared after the list is rebuilt, because reused slots can still have their
    /// focus frame on from the previous tab.
    /// </summary>
    void ClickITemTab()
    {
        m_CurSelectedItemSlot = null;

        m_iCurCategory = GuildShopCategory.Item;

        UpdateItemList();

        UnSelectAllSlot();
    }

    void ClickWeaponTab()
    {
        m_CurSelectedItemSlot = null;

        m_iCurCategory = GuildShopCategory.Weapon;

        UpdateItemList();

        UnSelectAllSlot();
    }

    /// <summary>
    /// True from the start of a buy coroutine until its server round trip ends; while it is set,
    /// ClickConfirmBtn starts no purchase.
    /// </summary>
    bool m_SentBuyGoldPacket = false;

    /// <summary>
    /// Yielding on the nested StartCoroutine resumes only when REQ_BuyGuildPotion finishes, so the
    /// flag covers the whole request and response.
    /// </summary>
    IEnumerator SendAndReceive_BuyGuildPotionPacket(string _purchaseCode)
    {
        m_SentBuyGoldPacket = true;
        yield return StartCoroutine(REQ_BuyGuildPotion( _purchaseCode ));
        m_SentBuyGoldPacket = false;
    }

    IEnumerator SendAndReceive_BuyGuildWeaponPacket(string _purchaseCode)
    {
        m_SentBuyGoldPacket = true;
        yield return StartCoroutine(REQ_BuyGuildWeapon(_purchaseCode));
        m_SentBuyGoldPacket = false;
    }

    /// <summary>
    /// Called from the popup, which ClickBuyBtn opens only with a selected slot. Rows with gettype
    /// 23 to 27 go out as potion purchases, and rows with needpricetype 4 and gettype 0 to 11 as
    /// weapon purchases. The popup closes in every case, including when no request was started.
    /// </summary>
    public void ClickConfirmBtn()
    {

        //포션 구매
        if (m_CurSelectedItemSlot.m_pGST.gettype >=  23 &&
            m_CurSelectedItemSlot.m_pGST.gettype <=  27 &&
            m_SentBuyGoldPacket == false)
        {
            StartCoroutine(SendAndReceive_BuyGuildPotionPacket(m_CurSelectedItemSlot.m_pGST.googlecode));
        }
        
        //무기 구매
        if (m_CurSelectedItemSlot.m_pGST.needpricetype == 4 &&
            m_CurSelectedItemSlot.m_pGST.gettype >= 0 && m_CurSelectedItemSlot.m_pGST.gettype <= 11 &&
            m_SentBuyGoldPacket == false)
        {
            StartCoroutine(SendAndReceive_BuyGuildWeaponPacket(m_CurSelectedItemSlot.m_pGST.googlecode));
        }

        m_GuildShopBuyPopUpWindow.CloseWindow();
    }


    /// <summary>
    /// Covers inactive pooled slots as well, so a slot reused later starts without focus.
    /// </summary>
    public void UnSelectAllSlot()
    {
        for (int i = 0; i < m_SlotList.Count; i++)
        {
            m_SlotList[i].m_FocusFrameObj.SetActive(false);
        }
    }

    /// <summary>
    /// A null argument clears the selection but leaves the focus frames untouched.
    /// </summary>
    public void ClickItemSlot(BuyGuildSlot _pSlot)
    {
        m_CurSelectedItemSlot = _pSlot;

        if (m_CurSelectedItemSlot != null)
        {
            UnSelectAllSlot();

            m_CurSelectedItemSlot.m_FocusFrameObj.SetActive(true);

        }
    }

    /// <summary>
    /// Maps price types 1 to 6 to localized text from ErrorList; any other value yields an empty
    /// string.
    /// </summary>
    string GetPriceTypeString(int _PriceType)
    {
        switch(_PriceType)
        {
            case 1:
                return ErrorList.GetErrorText(107);
            case 2:
                return ErrorList.GetErrorText(108);
            case 3:
                return ErrorList.GetErrorText(109);
            case 4:
                return ErrorList.GetErrorText(110);
            case 5:

                return ErrorList.GetErrorText(510);

            case 6:
                return ErrorList.GetErrorText(515);
        }

        return string.Empty;
    }
    /// <summary>
    /// Balance is checked locally only for price type 1 against gold and type 2 against jewels;
    /// other types open the popup directly. Example: a needprice of 500 with 300 gold shows message
    /// 125, and the popup stays closed.
    /// </summary>
    public void ClickBuyBtn()
    {
        if (m_CurSelectedItemSlot == null)
            return;

        if (m_CurSelectedItemSlot.m_pGST.needpricetype == 1 && m_CurSelectedItemSlot.m_pGST.needprice > Main.m_UserData.m_GoldController.GetValue())
        {
            //에러메세지
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage , ErrorList.GetErrorText(125));
            return;
        }

        if (m_CurSelectedItemSlot.m_pGST.needpricetype == 2 && m_CurSelectedItemSlot.m_pGST.needprice > Main.m_UserData.m_JewelController.GetValue())
        {
            //에러메세지
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage , ErrorList.GetErrorText(123));
            return;
        }

        m_GuildShopBuyPopUpWindow.OpenWindow(m_CurSelectedItemSlot);
    }
    #endregion     


    #region 윈도우
    /// <summary>
    /// The list is rebuilt on every open, then the selection and focus frames are cleared.
    /// </summary>
    public void OpenWindow()
    {
        m_MainPanel.SetActive(true);
        m_isVisible = true;

        UpdateItemList();

        m_CurSelectedItemSlot = null;

        UnSelectAllSlot();
    }

    public IEnumerator REQ_BuyGuildPotion(string purchaseCode)
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "buyguildpotion");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("productId", purchaseCode);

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
    /// The payload holds records separated by '&amp;' and fields separated by '`'. The loop stops
    /// one short of the record count, so the last split piece is skipped. Example: "x`5`100`7&amp;"
    /// splits into "x`5`100`7" and "", and only the first record is read: item 5, 100 jewels, 7
    /// medals.
    /// </summary>
    public string RES_buyguildpotion(string _Result, string _text)
    {
        switch (_Result)
        {
            //성공
            case "1":
                {
                    string[] temp = _text.Split('&');

                    string[][] sItems = new string[temp.Length][];
                    for (int i = 0; i < temp.Length; i++)
                    {
                        sItems[i] = temp[i].Split('`');
                    }


                    for (int i = 0; i < (sItems.Length - 1); i++)
                    {
                        string _pStringForIndex = sItems[i][0];

                        int m_MaterialItemTableIndex = int.Parse(sItems[i][1]);

                        int CurOwnJewelCnt = int.Parse(sItems[i][2]);
                        int CurOwnMedalCnt = int.Parse(sItems[i][3]);

                        // Balances are overwritten with the server's totals, not added to, so with
                        // several records the last record's values win.
                        Main.m_UserData.m_JewelController.SetValue(CurOwnJewelCnt);
                        Main.m_UserData.m_MedalController.SetValue(CurOwnMedalCnt);

                        MaterialItemTable pMIT = Main.m_GameTableManager.Find_MIT_Table(m_MaterialItemTableIndex);

                        // Each record grants one unit, which matches the count of 1 in the message
                        // below.
                        pMIT.m_CurCnt++;

                        string m_ErrorMsg = string.Format(ErrorList.GetErrorText(198) , 1 , pMIT.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex]);

                        Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, m_ErrorMsg);
                    }
                }
                break;
            default:
                // The raw result code is shown to the player.
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "RES_Potion" + _Result);
                break;
        }

        return _Result;
    }


    /// <summary>
    /// Same flow as REQ_BuyGuildPotion, with the select value "buyguildweapon".
    /// </summary>
    public IEnumerator REQ_BuyGuildWeapon(string purchaseCode)
    {
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "buyguildweapon");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("productId", purchaseCode);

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
    /// Uses the same record format as the potion response. A weapon index of -1 still updates
    /// balances but grants nothing, and an index not found in the table is skipped the same way.
    /// </summary>
    public string RES_buyguildweapon(string _Result, string _text)
    {
        switch (_Result)
        {
            //성공
            case "1":
                {
                    string[] temp = _text.Split('&');

                    string[][] sItems = new string[temp.Length][];
                    for (int i = 0; i < temp.Length; i++)
                    {
                        sItems[i] = temp[i].Split('`');
                    }


                    for (int i = 0; i < (sItems.Length - 1); i++)
                    {
                        string _pStringForIndex = sItems[i][0];

                        int m_SWIndex = int.Parse(sItems[i][1]);

                        int CurOwnJewelCnt = int.Parse(sItems[i][2]);
                        int CurOwnMedalCnt = int.Parse(sItems[i][3]);

                        Main.m_UserData.m_JewelController.SetValue(CurOwnJewelCnt);
                        Main.m_UserData.m_MedalController.SetValue(CurOwnMedalCnt);

                        if (m_SWIndex != -1)
                        {
                            SpecialWeaponTable pSWT = Main.m_GameTableManager.Find_SWT_Table(m_SWIndex);

                            if (pSWT != null)
                            {
                                pSWT.m_CurCnt++;

                                string m_ErrorMsg = string.Format(ErrorList.GetErrorText(20437), pSWT.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);

                                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, m_ErrorMsg);
                            }
                        }
                    }
                }
                break;
            default:
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "RES_Potion" + _Result);
                break;
        }

        return _Result;
    }



    GameObject m_RubyTab;
    public string key;
    static Dictionary<string, int> gitem;
    static Dictionary<string, int> gweapon;

    #endregion

    #region 닫기
    public void CloseWindow()
    {
        m_isVisible = false;

        m_MainPanel.SetActive(false);
    }
    #endregion


    #region 슬롯 처리

    /// <summary>
    /// Slots are kept for reuse, not destroyed.
    /// </summary>
    void ClearList()
    {
        for (int i = 0; i < m_SlotList.Count; i++)
        {
            if (m_SlotList[i].m_isUse)
            {
                m_SlotList[i].m_isUse = false;

                m_SlotList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the first unused slot and reactivates it. If none is free, it clones the template
    /// under the grid. A clone without a BuyGuildSlot component returns null and is not pooled.
    /// </summary>
    BuyGuildSlot GetEmptySlot()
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

        GameObject _pDropSlot = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);


        // Any UIPanel copied from the template is removed so the clone's widgets belong to the
        // scroll view's panel and are clipped with it.
        UIPanel _pTemp = _pDropSlot.GetComponent<UIPanel>();

        if (_pTemp)
        {
            Destroy(_pTemp);
        }
        BuyGuildSlot _pSlot = _pDropSlot.GetComponent<BuyGuildSlot>();

        if (_pSlot != null)
        {
            _pSlot.m_isUse = true;
            _pSlot.gameObject.SetActive(true);
            m_SlotList.Add(_pSlot);
        }

        return _pSlot;
    }


    /// <summary>
    /// Walks every table row in order and skips null rows, rows of another category, and rows
    /// locked by stage. Example: with stage 10 cleared, a row unlocking at 12 is hidden and one
    /// unlocking at 10 is shown.
    /// </summary>
    public void UpdateItemList()
    {
        ClearList();

        for (int i = 0; i < Main.m_GameTableManager.m_GST.Length; i++)
        {
            GuildShopTable _pGST = Main.m_GameTableManager.m_GST[i];

            if (_pGST == null)
                continue;

            if (_pGST.Category != (int)m_iCurCategory)
                continue;

            if (Main.m_UserData.m_UserInfo.m_iMaxClearNormalStageIndex < _pGST.m_UnlockStageIndex)
                continue;

            BuyGuildSlot _pSlot = GetEmptySlot();

            if (_pSlot != null)
            {
                // The name is the table index, not the list position, so names can skip numbers.
                _pSlot.gameObject.name = i.ToString();

                _pSlot.gameObject.SetActive(true);

                _pSlot.SetData(_pGST);




            }
        }

        // The grid lays out on its own update, so the scroll refresh is delayed until positions
        // have settled.
        m_Grid.repositionNow = true;

        m_UpdateInvenLefeTime = 0.10f;
    }

    /// <summary>
    /// When the countdown drops below zero it resets to idle and refreshes once. Alpha and the
    /// scrollbar are moved away and back so a change registers even if they already hold the target
    /// value. Bounds are recalculated, and the bar is set to 0 again to pin the view to the top.
    /// </summary>
    void Update()
    {
        m_UpdateInvenLefeTime -= Time.deltaTime;

        if (m_UpdateInvenLefeTime < 0.0f)
        {
            m_UpdateInvenLefeTime = 1e+09f;

            m_UIScrollViewPanel.alpha = 0.999f;

            m_UIScrollViewPanel.alpha = 1.0f;

            if (m_UIScrollView.verticalScrollBar != null)
            {
                m_UIScrollView.verticalScrollBar.value = 0.01f;
            }

            if (m_UIScrollView.verticalScrollBar != null)
            {
                m_UIScrollView.verticalScrollBar.value = 0.0f;
            }

            m_UIScrollView.UpdateScrollbars(true);

            m_UIScrollView.UpdatePosition();

            if (m_UIScrollView.verticalScrollBar != null)
            {
                m_UIScrollView.verticalScrollBar.value = 0.0f;
            }
        }
    }
    #endregion 
}
