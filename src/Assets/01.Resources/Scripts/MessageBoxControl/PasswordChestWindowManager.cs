/*
 * Drives the password chest setup panel. The player picks one of five difficulty buttons, which
 * stores a try count to send and shows the matching ruby reward. InitGUI must run first: it wires
 * the buttons and preselects the seven-try option. ClickStart checks the chest count and starts
 * REQ_StartPasswordChest, which posts the chosen MaxTryCnt. RES_StartPasswordChest takes the
 * reply, stores the remaining count, hands the round to Main.m_PWChestPlayWindow and closes this
 * panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PasswordChestWindowManager : MonoBehaviour
{
    private NGUI_MyPanelManager m_MainPanel;
    public bool m_isVisible = false;
    private bool m_InitGUI = false;

    private UILabel m_LeftPasswordChestCntLabel;
    private UILabel m_CurRewardRubyCntLabel;

    private int m_CurMaxTryCnt = 7;
    public void InitGUI()
    {
        // Widgets are fetched through NGUI_IDManager by numeric ID, and SetButtonEvent binds each
        // button to the method named in the string, so those strings must match the Click method
        // names below.
        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(4200);
        m_LeftPasswordChestCntLabel = NGUI_IDManager.FindInID<UILabel>(4203);
        m_CurRewardRubyCntLabel = NGUI_IDManager.FindInID<UILabel>(4209);


        NGUI_IDManager.SetButtonEvent(4201, gameObject, "CloseWindow");
        NGUI_IDManager.SetButtonEvent(4308, gameObject, "ClickStart");
        NGUI_IDManager.SetButtonEvent(4210, gameObject, "ClickTry7");
        NGUI_IDManager.SetButtonEvent(4211, gameObject, "ClickTry6");
        NGUI_IDManager.SetButtonEvent(4212, gameObject, "ClickTry5");
        NGUI_IDManager.SetButtonEvent(4213, gameObject, "ClickTry4");
        NGUI_IDManager.SetButtonEvent(4214, gameObject, "ClickTry3");
        // Preselects the first option, so m_CurMaxTryCnt and the reward label start at 6 and 2
        // rather than the field's initial 7.
        ClickTry7();
    }
    void ClickTry7()
    {
        // Each ClickTry handler stores one less than its button's number as the value sent as
        // MaxTryCnt, and shows a fixed reward. For example, ClickTry4 sends 3 and shows 80. {0:N0}
        // adds thousands separators.
        m_CurMaxTryCnt = 6; //-1해줘야함
        m_CurRewardRubyCntLabel.text = string.Format("{0:N0}", 2);
    }
    void ClickTry6()
    {
        m_CurMaxTryCnt = 5; //-1해줘야함
        m_CurRewardRubyCntLabel.text = string.Format("{0:N0}", 4);
    }
    void ClickTry5()
    {
        m_CurMaxTryCnt = 4; //-1해줘야함
        m_CurRewardRubyCntLabel.text = string.Format("{0:N0}", 6);
    }
    void ClickTry4()
    {
        m_CurMaxTryCnt = 3; //-1해줘야함
        m_CurRewardRubyCntLabel.text = string.Format("{0:N0}", 80);
    }
    void ClickTry3()
    {
        m_CurMaxTryCnt = 2; //-1해줘야함
        m_CurRewardRubyCntLabel.text = string.Format("{0:N0}", 200);
    }
    void ClickStart()
    {
        // At least one chest is required; otherwise only an error message is queued and no request
        // is made.
        if (!Main.m_UserData.m_PasswordChestController.isEnoughValue(1))
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(139));
        }
        else
        {
            StartCoroutine("REQ_StartPasswordChest");
        }
    }
    public void OpenWindow()
    {
        // While tries remain, the round is still in progress, so the play window is reopened
        // instead of this setup panel.
        if (Main.m_PWChestPlayWindow.m_LeftTryCnt > 0)
        {
            Main.m_PWChestPlayWindow.OpenWindow();
        }
        else
        {
            UpdateWindow();
            m_isVisible = true;
            m_MainPanel.BringIn();

            Main.m_OptionWindow.ShowTutorialTalk(TutorialType.PWCHAST, false);
        }
    }
    public void CloseWindow()
    {
        m_isVisible = false;
        m_MainPanel.Dismiss();
    }

    void UpdateWindow()
    {
        m_LeftPasswordChestCntLabel.text = string.Format("{0}", Main.m_UserData.m_PasswordChestController.GetValue());
    }

    #region HTTP
    /// <summary>
    /// Waits in 0.1 s steps until the shared server layer is idle, so this request does not replace
    /// one still in flight on its www field. It then posts the encrypted form and waits for the
    /// reply.
    /// </summary>
    IEnumerator REQ_StartPasswordChest()
    {

        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }

        WWWForm form = new WWWForm();
        // The achievement count is added while the request is built, before any reply arrives, so
        // it counts every start attempt that gets this far.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "startpasswordchest");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("MaxTryCnt", m_CurMaxTryCnt.ToString());

        //업적
        Main.m_AchievementListWindow.AddAchievementCnt(18, 1);
     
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
    public string RES_StartPasswordChest(string _Result, string _text)
    {
        switch (_Result)
        {
            // Code "0" queues an empty message and "2" does nothing; only "1" changes any state.
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2":
                break;
            case "1":
                {
                    // The payload is records split on '&', each split into fields on '`'. The loop
                    // stops before the last piece, so a payload ending in '&' leaves an empty last
                    // piece that is skipped. For example, "x`5`6`2&" yields one record with
                    // LeftTryCnt 5 and MaxTryCnt 6, and field 0 is not read.
                    string[] SplitString_1 = _text.Split('&');
                    string[][] ParseArray = new string[SplitString_1.Length][];
                    for (int i = 0; i < SplitString_1.Length; i++)
                    {
                        ParseArray[i] = SplitString_1[i].Split('`');
                    }

                    for (int i = 0; i < ParseArray.Length - 1; i++)
                    {
                        //전송 성공시
                        int LeftTryCnt = int.Parse(ParseArray[i][1]);
                        int MaxTryCnt = int.Parse(ParseArray[i][2]);
                        int RewardRubyCnt = int.Parse(ParseArray[i][3]);

                        Main.m_UserData.m_PasswordChestController.SetValue(LeftTryCnt);
                        // The play window gets the server's MaxTryCnt as both of its first two
                        // arguments, is shown, and then this panel is closed.
                        Main.m_PWChestPlayWindow.init(MaxTryCnt, MaxTryCnt, string.Empty);
                        Main.m_PWChestPlayWindow.OpenWindow();
                        CloseWindow();
                    }

                }

                break;
        }

        return _Result;
    }   
    #endregion
}
