/*
 * Lets the player choose how many units of one material item to sell, shows the resulting gold
 * price and sends the sale to the PHP server. OpenWindow either resets or keeps the chosen count,
 * sizes the slider to the owned count and calls UpdateWindow. ChangeItemCntSlider turns slider
 * moves back into m_CurSellCnt, guarded by m_EnableChangeSliderValue. The sell button starts the
 * REQ_SellMaterial coroutine, which posts an encrypted request. RES_SellMaterial applies a reply
 * string: the new item count and gold.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SellMaterialWindow : MonoBehaviour
{
    [HideInInspector]
    public GameObject m_MainPanel;
    [HideInInspector]
    public bool m_isVisible;
    MaterialInvenSlot m_MaterialInvenSlot;
    UILabel m_ItemExplainLabel;
    UILabel m_UseItemCntLabel;
    UISlider m_CntSlider;
    UILabel m_PriceLabel;
    UIButton m_Btn;
    /// <summary>
    /// Number of units to sell. It is kept in an anti-cheat obscured type.
    /// </summary>
    ObscuredInt m_CurSellCnt;

    [HideInInspector]
    public int m_ServerSellBasePrice = 10;
    MaterialItemTable m_pMIT;
    /// <summary>
    /// While false, a slider change event does not overwrite m_CurSellCnt, so the count chosen in
    /// OpenWindow survives its own slider assignment.
    /// </summary>
    bool m_EnableChangeSliderValue = false;

    int m_iOldMITIndex = -1;

    public void InitGUI()
    {
        m_MainPanel = NGUI_IDManager.FindInID<Transform>(3600).gameObject;
        m_MaterialInvenSlot = NGUI_IDManager.FindInID<MaterialInvenSlot>(3601);
        m_ItemExplainLabel = NGUI_IDManager.FindInID<UILabel>(3602);
        m_UseItemCntLabel = NGUI_IDManager.FindInID<UILabel>(3604);
        m_CntSlider = NGUI_IDManager.FindInID<UISlider>(3605);
        m_PriceLabel = NGUI_IDManager.FindInID<UILabel>(3607);
        m_Btn = NGUI_IDManager.FindInID<UIButton>(3608);

        EventDelegate.Add(m_CntSlider.onChange, ChangeItemCntSlider);

        NGUI_IDManager.SetButtonEvent(3608, this.gameObject, "ClicBtn");
        NGUI_IDManager.SetButtonEvent(3609, this.gameObject, "CloseWindow");
    }

    void ClicBtn()
    {
        StartCoroutine("REQ_SellMaterial");
    }

    public void ChangeItemCntSlider()
    {
        if (m_EnableChangeSliderValue == true)
        {
            // Scales the slider to a count and rounds up. With 5 steps, a value of 1 gives 5.999,
            // which truncates to 5, and a value of 0 gives 0.999, which truncates to 0 and becomes
            // 1 below.
            m_CurSellCnt = (int)((m_CntSlider.value * m_CntSlider.numberOfSteps) + 0.999f);

            if (m_CurSellCnt == 0)
                m_CurSellCnt = 1;
        }
        UpdateWindow();
        m_EnableChangeSliderValue = true;
    }

    void UpdateWindow()
    {
        m_UseItemCntLabel.text = string.Format("{0}", m_CurSellCnt);

        string tItemName = m_pMIT.m_ItemName[Main.m_UserData.m_SelectedLanguageIndex];
        m_ItemExplainLabel.text = m_pMIT.m_Explain[Main.m_UserData.m_SelectedLanguageIndex];

        float tPercent = Main.m_MaterialItemManager.GetMITGradeDropPercent(m_pMIT.m_Grade);
        // Unit price is 100 divided by the grade drop percent, times the base price, truncated
        // before it is multiplied by the count. A 20 percent grade with base 10 gives 50 per unit,
        // so 3 units give 150.
        int tTotalPrice = (int)((100.0f / tPercent) * (float)m_ServerSellBasePrice) * m_CurSellCnt;

        m_PriceLabel.text = string.Format("{0:N0}", tTotalPrice);
    }

    public void OpenWindow(MaterialItemTable _pMIT)
    {
        m_pMIT = _pMIT;
        m_EnableChangeSliderValue = false;

        int tCnt = (int)m_pMIT.m_CurCnt;
        int tUseCnt = tCnt;

        m_MaterialInvenSlot.SetData(m_pMIT, MaterialInvenSlotOpenType.Sell);

        // The count resets to the full owned amount when the window was hidden or a different item
        // is opened. Reopening the same item while visible keeps the previous count, clamped
        // below.
        if (m_isVisible == false || m_pMIT.m_iIndex != m_iOldMITIndex)
        {
            tUseCnt = tCnt;
            m_CurSellCnt = tUseCnt;
            m_EnableChangeSliderValue = true;
        }

        m_iOldMITIndex = m_pMIT.m_iIndex;

        if (tCnt < tUseCnt)
            tUseCnt = tCnt;

        if (m_CurSellCnt > tUseCnt)
        {
            m_CurSellCnt = tUseCnt;
            m_EnableChangeSliderValue = true;
        }

        // With nothing owned, the sell button is disabled and the slider and price are hidden.
        if (tUseCnt == 0)
        {
            m_CurSellCnt = 0;
            m_Btn.isEnabled = false;
            m_PriceLabel.text = string.Empty;
            m_UseItemCntLabel.text = string.Format("0");
            m_CntSlider.gameObject.SetActive(false);
        }
        else
        {
            m_Btn.isEnabled = true;
            // The slider is shown only when there are at least 2 units to choose between.
            if (tUseCnt >= 2)
            {
                m_CntSlider.numberOfSteps = tUseCnt;
                m_CntSlider.gameObject.SetActive(true);
            }
            else
                m_CntSlider.gameObject.SetActive(false);

            // Places the slider at the chosen share of the owned count; for example, 3 of 6 units
            // gives 0.5.
            m_CntSlider.value = (1.0f / (float)tUseCnt) * (float)m_CurSellCnt;
        }

        UpdateWindow();

        CommonFuctions.ActiveSubBtnState(m_Btn);

        m_isVisible = true;
        m_MainPanel.SetActive(true);
    }

    public void CloseWindow()
    {
        m_isVisible = false;
        m_MainPanel.SetActive(false);
    }

    IEnumerator REQ_SellMaterial()
    {
        // Exits without sending when the server layer is already busy, so a second click does not
        // queue another request.
        while (Main.m_PHPServerLayer.isSending())
            yield break;

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "sellmaterial");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("MITIndex", m_pMIT.m_iIndex.ToString());
        dic.Add("sellcnt", m_CurSellCnt.ToString());
        // The achievement counter is raised by the requested amount before any server reply
        // arrives.
        Main.m_AchievementListWindow.AddAchievementCnt((int)EAchievementType._20, m_CurSellCnt);
        // All request fields are sent as one AES-encrypted string in the form field "data".
        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        { }
    }

    public string RES_SellMaterial(string _Result, string _text)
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
                    string[] mText;
                    string[][] mString;
                    // Records are separated by '&' and fields by '`'. The loop skips the last
                    // piece, and each record gives the new count in field 1 and the player's gold
                    // in field 3.
                    mText = _text.Split('&');
                    mString = new string[mText.Length][];
                    for (int i = 0; i < mText.Length; i++)
                        mString[i] = mText[i].Split('`');

                    for (int i = 0; i < mString.Length - 1; i++)
                    {
                        int CurCnt = int.Parse(mString[i][1]);
                        int uTextureNum = int.Parse(mString[i][2]);
                        long PlayerGold = long.Parse(mString[i][3]);
                        int PlayerEvent = int.Parse(mString[i][4]);

                        #region 단계
                        // Updates the local count first, so the total and the inventory window are
                        // recomputed from the new value.
                        m_pMIT.m_CurCnt = CurCnt;
                        Main.m_MaterialItemManager.UpdateTotalMITCnt();
                        Main.m_MaterialInvenWindow.UpdateWindow();

                        Main.m_UserData.m_GoldController.SetValue(PlayerGold);
                        CloseWindow();
                        #endregion
                    }
                }
                break;
        }
        return _Result;
    }
}
