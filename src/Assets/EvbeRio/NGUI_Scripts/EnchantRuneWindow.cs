/*
 * Drives a rune enchant popup. OpenWindow takes a rune from an explain slot and calls
 * UpdateWindow, which looks up the cost and success rate of the next enchant level and fills the
 * labels. ClickEnchantBtn checks the enchant level and the player's stone and jewel totals against
 * those costs, then starts the REQ_EnchantRune coroutine. That coroutine animates the gauge for
 * half a second and posts an encrypted request. RES_EnchantRune applies a result string: it
 * updates the rune list and currency totals, then reopens the related windows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class EnchantRuneWindow : MonoBehaviour
{
    [HideInInspector]
    public GameObject m_MainPanel;
    /// <summary>
    /// While false, Update returns early and the gauge is not moved.
    /// </summary>
    [HideInInspector]
    public bool m_isVisible = false;


    RuneSlot m_RuneSlot;
    UISlider m_EnchantGauge;

    UILabel m_ValueTypeTextLabel;
    UILabel m_Value0Label;
    UILabel m_Value1Label;
    UILabel m_NeedGoldLabel;
    UILabel m_NeedEnchantStoneLabel;

    /// <summary>
    /// Set by UpdateWindow and checked by ClickEnchantBtn against the player's current totals, so
    /// UpdateWindow must run before the button is usable.
    /// </summary>
    long m_iNeedJewel;
    long m_iNeedEnchantStone;

    CharInvenData m_pCharInvenData;

    UILabel m_EnchantPercentLabel;

    RuneTable m_EnchantRuneTable;
    /// <summary>
    /// Copied from the explain slot in OpenWindow; this index is what the request sends to identify
    /// the rune.
    /// </summary>
    int m_EnchantRuneSlotIndex;

    /// <summary>
    /// Set at the start of each request so the gauge restarts from zero.
    /// </summary>
    float m_fEnchantStartTime = 0.0f;

    public RuneExplainSlot m_LastOpenRuneExplainSlot = null;
    /// <summary>
    /// Must run before OpenWindow or UpdateWindow, because every widget field is fetched here by
    /// its ID.
    /// </summary>
    public void InitGUI()
    {
        m_MainPanel = NGUI_IDManager.FindInID<Transform>(13200).gameObject;

        m_RuneSlot = NGUI_IDManager.FindInID<RuneSlot>(13201);
        m_EnchantGauge = NGUI_IDManager.FindInID<UISlider>(13202);
        m_ValueTypeTextLabel = NGUI_IDManager.FindInID<UILabel>(13210);
        m_Value0Label = NGUI_IDManager.FindInID<UILabel>(13211);
        m_Value1Label = NGUI_IDManager.FindInID<UILabel>(13212);
        m_NeedGoldLabel = NGUI_IDManager.FindInID<UILabel>(13213);
        m_NeedEnchantStoneLabel = NGUI_IDManager.FindInID<UILabel>(13214);
        NGUI_IDManager.SetButtonEvent(13215, gameObject, "ClickEnchantBtn");


        m_EnchantPercentLabel = NGUI_IDManager.FindInID<UILabel>(13216);
    }


    /// <summary>
    /// The checks run in order: maximum level first, then enchant stones, then jewels. Only when
    /// all three pass does the request start.
    /// </summary>
    void ClickEnchantBtn()
    {

        // Reads the explain slot's table directly, so this throws if no window has been opened
        // yet.
        if (m_LastOpenRuneExplainSlot.m_pRuneTable.iEnchant >= 10)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20556));
            return;
        }

        if ((long)Main.m_UserData.m_EnchantStoneController.m_iValue < m_iNeedEnchantStone)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20557));
            return;
        }

        if ((long)Main.m_UserData.m_JewelController.m_iValue >= m_iNeedJewel)
            StartCoroutine("REQ_EnchantRune");
        else
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(123));
    }

    /// <summary>
    /// Compares the current rune with the next enchant level. For example, a grade 3 rune at
    /// enchant 4 looks up the percent row (2, 5) and the rune table with the same effects, grade 3
    /// and enchant 5.
    /// </summary>
    public void UpdateWindow()
    {
        RuneTable pCurRuneTable = m_EnchantRuneTable;
        RuneEnchantPercentTable pREPT = Main.m_GameTableManager.Find_REP_Table((int)pCurRuneTable.RuneGrade - 1, (int)pCurRuneTable.iEnchant + 1);
        RuneTable pNextRuneTable = Main.m_GameTableManager.Find_NextEnchat_RNT_Table(pCurRuneTable.RuneEffects, (int)pCurRuneTable.RuneGrade, (int)pCurRuneTable.iEnchant + 1);

        if (pNextRuneTable != null)
        {
            int iNextRuneEnchantIndex = (int)pNextRuneTable.m_iIndex;
            // The costs are narrowed to int before being stored in the long fields.
            m_iNeedEnchantStone = (int)pREPT.m_iNeedEnchantStone;
            m_iNeedJewel = (int)pREPT.m_iNeedJewelCnt;
            int iSuccessPercent = (int)pREPT.m_iSuccesspercent;

            m_RuneSlot.SetData(pCurRuneTable);
            m_ValueTypeTextLabel.text = string.Format(pCurRuneTable.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
            m_Value0Label.text = string.Format("{0:F2}", pCurRuneTable.RuneEffectsValue);
            m_Value1Label.text = string.Format("{0:F2}", pNextRuneTable.RuneEffectsValue);
            m_EnchantPercentLabel.text = string.Format(ErrorList.GetErrorText(20421), iSuccessPercent);

            m_NeedGoldLabel.text = string.Format("{0:N0}", m_iNeedJewel);
            m_NeedEnchantStoneLabel.text = string.Format("{0:N0}", m_iNeedEnchantStone);
        }
        else
        {
            // No next-level table means the rune cannot be enchanted further, so the cost and rate
            // labels show a dash. The stored costs keep their previous values.
            m_RuneSlot.SetData(pCurRuneTable);
            m_Value0Label.text = string.Format("{0:F2}", pCurRuneTable.RuneEffectsValue);
            m_Value1Label.text = string.Format(ErrorList.GetErrorText(20422));
            m_EnchantPercentLabel.text = string.Format("-");
            m_NeedGoldLabel.text = string.Format("-");
            m_NeedEnchantStoneLabel.text = string.Format("-");
        }
    }

    /// <summary>
    /// Stores the slot before calling UpdateWindow, which reads m_EnchantRuneTable.
    /// </summary>
    public void OpenWindow(CharInvenData _pCharInvenData, RuneExplainSlot _pRuneExplainSlot)
    {
        m_LastOpenRuneExplainSlot = _pRuneExplainSlot;
        m_pCharInvenData = _pCharInvenData;
        m_EnchantRuneTable = m_LastOpenRuneExplainSlot.m_pRuneTable;
        m_EnchantRuneSlotIndex = m_LastOpenRuneExplainSlot.m_iSlotIndex;

        UpdateWindow();

        m_isVisible = true;
        m_MainPanel.SetActive(true);
    }

    public void CloseWindow()
    {
        m_isVisible = false;
        m_MainPanel.SetActive(false);
    }


    void Update()
    {
        if (m_isVisible == false)
            return;

        // Fills the gauge over 0.5 seconds. For example, 0.25 seconds after the start, the value
        // is 0.5.
        float fGaugeValue = (Time.time - m_fEnchantStartTime) / 0.5f;
        m_EnchantGauge.value = fGaugeValue;
    }

    /// <summary>
    /// The 0.5 second wait matches the gauge fill in Update. The server layer handles one request
    /// at a time, so the coroutine polls every 0.1 seconds until it is free.
    /// </summary>
    public IEnumerator REQ_EnchantRune()
    {
        m_fEnchantStartTime = Time.time;

        yield return new WaitForSeconds(0.5f);

        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "enchantrune");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("TargetCharUniqueIndex", m_pCharInvenData.m_UniqueIndex.ToString());
        dic.Add("EnchantRuneSlotIndex", m_EnchantRuneSlotIndex.ToString());

        // The whole dictionary is encrypted into a single "data" field rather than sent as
        // separate fields.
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
    /// "0" shows a message box with empty text, "2" does nothing, and "1" applies the data. The
    /// result code is returned unchanged.
    /// </summary>
    public string RES_EnchantRune(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                    break;
                }
            case "2":
                {
                    break;
                }
            case "1":
                {
                    // Records are split on '&' and fields on '`'.
                    string[] strData = _text.Split('&');

                    string[][] strT;
                    strT = new string[strData.Length][];
                    for (int i = 0; i < strData.Length; ++i)
                        strT[i] = strData[i].Split('`');

                    // The piece after the final '&' is never parsed.
                    for (int i = 0; i < strT.Length - 1; i++)
                    {
                        // Field 0 is not read. Fields 1 to 6 hold the character index, the rune
                        // list, the jewel total, the stone total, the success flag and the next
                        // rune option index.
                        int iEnchantCharInvenUniqueIndex = int.Parse(strT[i][1]);
                        string strEnchantRuneList = strT[i][2];
                        long jewel = long.Parse(strT[i][3]);
                        int iEnchantStone = int.Parse(strT[i][4]);
                        int iIsSuccess = int.Parse(strT[i][5]);
                        int iNextRuneSlotOptionIndex = int.Parse(strT[i][6]);
                        if (iIsSuccess == 1)
                        {
                            Main.m_CommonRewardWindow.OpenRuneRewardWindow("강화성공!!.", iNextRuneSlotOptionIndex);
                            CharInvenData pID = Main.m_CharacterManager.FindInvenChar(iEnchantCharInvenUniqueIndex);
                            if (pID != null)
                            {
                                // The rune list is only rewritten on success, and only when the
                                // character is found in the inventory.
                                Main.m_GameTableManager.DotSplit2(ref pID.m_RuneIndexes, strEnchantRuneList);
                            }
                        }
                        else
                        {
                            Main.m_RewardTextManager.AddRewardText("강화실패...");
                        }
                        // The totals are replaced, not adjusted, whether the enchant succeeded or
                        // not.
                        Main.m_UserData.m_JewelController.SetValue(jewel);
                        Main.m_UserData.m_EnchantStoneController.SetValue(iEnchantStone);

                        Main.m_RuneSettingWindow.OpenWindow(Main.m_RuneSettingWindow.m_TargetCharInvenData);

                        // Reopens this window with the last slot, which calls UpdateWindow again
                        // from the slot's table.
                        Main.m_EnchantRuneWindow.OpenWindow(Main.m_RuneSettingWindow.m_TargetCharInvenData, Main.m_EnchantRuneWindow.m_LastOpenRuneExplainSlot);

                        UpdateWindow();
                    }
                    break;
                }
        }

        return _Result;
    }

}
