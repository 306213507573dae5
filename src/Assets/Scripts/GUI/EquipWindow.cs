/*
 * Top-level equipment window with six tabs. The Princess tab shows DressMakingWindow, and every
 * other tab shows EquipSlotWindow for its army type. The window also sends the item-making request
 * and handles the server's reply. REQ_MakingItem stores the entry being made in pCurMakingItemMIX;
 * RES_MakingItem and ProcessingItemCnts read it later to deduct materials, mark ownership and open
 * the reward window. The request therefore has to come before its response is handled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipWindow : MonoBehaviour
{
    /// <summary>
    /// Written when a request is sent and read when its result is handled, so a newer request
    /// replaces it.
    /// </summary>
    private MaterialMixTable pCurMakingItemMIX; // 만들었을 당시 사용되는 장비.
    NGUI_MyPanelManager m_MainPanel;
    public bool m_isVisible = false;

    /// <summary>
    /// Starts on the Princess tab, matching the tip text set in InitGUI.
    /// </summary>
    ArmyType m_CurArmyType = ArmyType.Princess;

    bool m_InitGUI = false;


    UILabel m_TipLabel;

    public void InitGUI()
    {
        if (m_InitGUI)
        {
            return;
        }
        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(6700);

        NGUI_IDManager.SetButtonEvent(6704, gameObject, "CloseWindow");

        NGUI_IDManager.SetButtonEvent(6710, gameObject, "ClickSort0");
        NGUI_IDManager.SetButtonEvent(6711, gameObject, "ClickSort1");
        NGUI_IDManager.SetButtonEvent(6712, gameObject, "ClickSort2");
        NGUI_IDManager.SetButtonEvent(6713, gameObject, "ClickSort3");
        NGUI_IDManager.SetButtonEvent(6714, gameObject, "ClickSort4");
        NGUI_IDManager.SetButtonEvent(6715, gameObject, "ClickSort5");

        m_TipLabel = NGUI_IDManager.FindInID<UILabel>(6716);
        m_TipLabel.text = "공주의상에는 모든 용사들에게 적용되는 특수 스킬을 보유하고 있습니다.";
    }

    /// <summary>
    /// Each ClickSortN sets the army type and the tip text, then refreshes; all six are bound by
    /// name to buttons 6710 to 6715.
    /// </summary>
    private void ClickSort0()
    {
        m_CurArmyType = ArmyType.Princess;
        m_TipLabel.text = "공주의상에는 모든 용사들에게 적용되는 특수 스킬을 보유하고 있습니다.";
        UpdateWindow();
    }

    private void ClickSort1()
    {
        m_CurArmyType = ArmyType.Knight;
        m_TipLabel.text = "전사장비의 효과는 모든 전사에게 다 적용됩니다.";
        UpdateWindow();
    }

    private void ClickSort2()
    {
        m_CurArmyType = ArmyType.Archer;
        m_TipLabel.text = "궁수장비의 효과는 모든 궁수에게 다 적용됩니다.";
        UpdateWindow();
    }

    private void ClickSort3()
    {
        m_CurArmyType = ArmyType.Magician;
        m_TipLabel.text = "법사장비의 효과는 모든 법사에게 다 적용됩니다.";
        UpdateWindow();
    }

    private void ClickSort4()
    {
        m_CurArmyType = ArmyType.Healer;
        m_TipLabel.text = "힐러장비의 효과는 모든 힐러에게 다 적용됩니다.";
        UpdateWindow();
    }


    private void ClickSort5()
    {
        m_CurArmyType = ArmyType.Kimyongsa;
        m_TipLabel.text = "김용사는 전사타입에 무속성 입니다.";
        UpdateWindow();
    }

    public void OpenWindow()
    {
        // Asks the server layer for material state before the child windows are refreshed.
        Main.m_PHPServerLayer.GetMITState();
        UpdateWindow();
        m_MainPanel.BringIn();
        m_isVisible = true;

        Main.m_OptionWindow.ShowTutorialTalk(TutorialType.EQUIP, false);
    }
    public void CloseWindow()
    {
        // Closes every child window before dismissing the main panel.
        Main.m_DressMakingWindow.CloseWindow();
        Main.m_EquipMakingWindow.CloseWindow();
        Main.m_EquipSlotWindow.CloseWindow();
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

    /// <summary>
    /// The skill level-up window is closed on both branches; on the non-princess branch the slot
    /// window opens the making window through ClickSlot.
    /// </summary>
    public void UpdateWindow()
    {
        if (this.m_CurArmyType == ArmyType.Princess)
        {
            Main.m_DressMakingWindow.OpenWindow(this.m_CurArmyType);
            Main.m_EquipSlotWindow.CloseWindow();
            Main.m_EquipMakingWindow.CloseWindow();
            Main.m_SkillLevelUpWindow.CloseWindow();
        }
        else 
        {
            Main.m_DressMakingWindow.CloseWindow();
            Main.m_EquipSlotWindow.OpenWindow(this.m_CurArmyType);
            Main.m_SkillLevelUpWindow.CloseWindow();
        }
    }

    public IEnumerator REQ_MakingItem(MaterialMixTable _pMIX, int _MakingCnt)
    {
        // Polls every 0.1 seconds until the server layer is not sending, because its www field is
        // shared by all requests.
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Stored after the wait, so it matches this request and not one still in flight.
        pCurMakingItemMIX = _pMIX;

        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "makingitem");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("MIXIndex", _pMIX.m_iIndex.ToString());
        dic.Add("MakingCnt", _MakingCnt.ToString());

        // The achievement count is added before any reply arrives: Make_Dress for weapon dresses
        // and Make_Equip for everything else.
        if (_pMIX.m_iResultType == (int)ResultItemType.WeaponDress)
        {
            Main.m_AchievementListWindow.AddAchievementCnt((int)AchievementKindType.Make_Dress, 1);
        }
        else
        {
            Main.m_AchievementListWindow.AddAchievementCnt((int)AchievementKindType.Make_Equip, 1);
        }

        // All parameters are encrypted into the single "data" form field.
        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();

        // Yielding the WWW resumes the coroutine once the download finishes.
        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
            // 어차피 Response로 처리하기 때문에 할필요 없음.
            // Do Nothing
        }
    }

    /// <summary>
    /// Handles the making result: "0" shows a message, "2" does nothing, and "1" applies the
    /// payload; the code is returned unchanged.
    /// </summary>
    public string RES_MakingItem(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "Throwing a stone when here without any fish is caught but fishing myself once more I will notify you");
                    break;
                }
            case "2":
                {
                    break;
                }
            case "1":
                {
                    // The payload is records split by '&' with fields split by '`': field 1 is
                    // gold, field 2 is the item state string and field 3 is the costume index. The
                    // loop stops before the last record, so a payload ending in '&' leaves its
                    // empty final piece unread.
                    string[] SplitData = _text.Split('&');
                    string[][] Datas = new string[SplitData.Length][];
                    for (int i = 0; i < SplitData.Length; i++)
                    {
                        Datas[i] = SplitData[i].Split('`');
                    }
                    for (int i = 0; i < Datas.Length - 1; i++)
                    {
                        // Gold is replaced with the server's value, not reduced locally.
                        Main.m_UserData.m_GoldController.SetValue(long.Parse(Datas[i][1]));
                        string itemStateData = Datas[i][2];
                        Main.m_CharacterManager.m_CurKimyongsaCostumIndex = int.Parse(Datas[i][3]);
                        // Runs before UpdateWindow so the refreshed windows see the reduced
                        // material counts.
                        ProcessingItemCnts();
                        Main.m_BattleManager.SetArtifactState(true, 0, itemStateData);
                        Main.m_UserData.m_EquipHaveStateServerData = itemStateData;

                        Main.m_CommonRewardWindow.OpenEquipWindow(this.pCurMakingItemMIX.m_iIndex);
                        UpdateWindow();
                    }
                    break;
                }
        }

        return _Result;
    }

    /// <summary>
    /// Subtracts the needed materials of the made entry once, since the count is fixed at 1, and
    /// marks the entry as owned for two result types; it does nothing if no entry was stored.
    /// </summary>
    private void ProcessingItemCnts()
    {
        MaterialMixTable pCurMMIT = this.pCurMakingItemMIX;
        int iItemCnt = 1;

        if (pCurMMIT == null)
        {
            return;
        }

        for (int i = 0; i < pCurMMIT.m_NeedItemsIndex.Length; i++)
        {
            MaterialItemTable pMIT = Main.m_GameTableManager.Find_MIT_Table(pCurMMIT.m_NeedItemsIndex[i]);
            if (pMIT != null)
            {
                pMIT.m_CurCnt -= pCurMMIT.m_NeedItemsCnt[i] * iItemCnt;
            }
        }

        // Only Magiculeduplum and WeaponDress set m_isHave[0]; other result types are left
        // unchanged here.
        switch (pCurMMIT.m_iResultType)
        {
            case (int)ResultItemType.Magiculeduplum:
                {
                    this.pCurMakingItemMIX.m_isHave[0] = true;
                    break;
                }
            case (int)ResultItemType.WeaponDress:
                {
                    this.pCurMakingItemMIX.m_isHave[0] = true;
                    break;
                }
        }
    }
}
