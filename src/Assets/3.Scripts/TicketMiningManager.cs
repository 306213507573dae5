/*
 * Runs a timed ticket-mining cycle and its reward window. While m_MiningTime is zero, mining is
 * idle. Otherwise Update adds the real elapsed time every frame, and about once a second compares
 * the total with an interval that m_TicketMiningLevel shortens. It then either shows the countdown
 * or swaps the close button for the reward button. The reward button starts REQ_GetMiningTicket,
 * which posts an encrypted request through Main.m_PHPServerLayer. RES_GetMiningTicket handles the
 * reply, applies the returned totals and restarts the timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TicketMiningManager : MonoBehaviour
{
    NGUI_MyPanelManager m_MainPanel;
    public bool m_isVisible = false;
    UILabel m_LeftTimeTextLabel;
    UILabel m_MiningOneLeftTimeLabel;
    UILabel[] m_RewardCntLabels = new UILabel[4];
    GameObject m_GetRewardBtnObj;
    GameObject m_CloseBtnObj;
    public int m_DefaultMiningTimeMin = 60;
    public int m_TicketMiningLevel = 0;
    public double m_MiningTime = 0;
    bool m_InitGUI = false; 
    int m_CurMiningTicketCnt;
    /// <summary>
    /// Update measures elapsed time against this with DateTime.Now and then moves it forward, so a
    /// long gap between two Update calls is still counted.
    /// </summary>
    public DateTime m_LastCheckTime;
    float m_fMiningInterval;
    int m_iGetTicketCnt;
    float m_fUpdateTime;

    public void InitGUI()
    {
        // Repeat calls return here, so the widget lookups and button hooks happen only once.
        if (m_InitGUI == true)
            return;

        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(6900);
        m_LeftTimeTextLabel = NGUI_IDManager.FindInID<UILabel>(6902);
        m_GetRewardBtnObj = NGUI_IDManager.FindInID<Transform>(6922).gameObject;
        m_CloseBtnObj = NGUI_IDManager.FindInID<Transform>(6921).gameObject;

        m_MiningOneLeftTimeLabel = NGUI_IDManager.FindInID<UILabel>(5102);
        m_MiningOneLeftTimeLabel.text = string.Empty;

        NGUI_IDManager.SetButtonEvent(5103, gameObject, "OpenWindow");
        NGUI_IDManager.SetButtonEvent(6920, gameObject, "GetRewardBtn");
        NGUI_IDManager.SetButtonEvent(6921, gameObject, "CloseWindow");

        for (int i = 0; i < 4; i++)
        {
            m_RewardCntLabels[i] = NGUI_IDManager.FindInID<UILabel>(6930 + i);
        }
    }

    public void SetServerRewardCntString(string _ServerRewardCntString)
    {
        // Expects comma-separated integers, one per reward label in order; each is parsed and
        // printed again as a plain number.
        string[] Splits = _ServerRewardCntString.Split(new char[] { ',' });
        for (int i = 0; i < Splits.Length; i++)
        {
            m_RewardCntLabels[i].text = string.Format("{0}", int.Parse(Splits[i]));
        }
    }

    void GetRewardBtn()
    {
        StartCoroutine("REQ_GetMiningTicket");
    }

    public void OpenWindow()
    {
        m_MainPanel.BringIn();
        m_isVisible = true;
    }

    public void CloseWindow()
    {
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

    void Update()
    {
        //티켓 채광을 시작하지 않았으면 종료
        if (m_MiningTime == 0)
            return;

        // The interval is in seconds: with the default 60 minutes and level 5 it is 55 * 60 =
        // 3300.
        m_fMiningInterval = (m_DefaultMiningTimeMin - m_TicketMiningLevel) * 60f;

        TimeSpan m_BetweenTime = (System.DateTime.Now - m_LastCheckTime);

        m_MiningTime += m_BetweenTime.TotalSeconds;
        m_LastCheckTime = System.DateTime.Now;

        m_fUpdateTime -= Time.deltaTime;
        if (m_fUpdateTime <= 0)
        {
            // Labels and buttons refresh about once a second, while elapsed time builds up every
            // frame.
            m_fUpdateTime = 1;

            if (m_MiningTime >= m_fMiningInterval)
            {
                m_MiningOneLeftTimeLabel.text = ErrorList.GetErrorText(20360);
                m_LeftTimeTextLabel.text = string.Empty;
                m_GetRewardBtnObj.SetActive(true);
                m_CloseBtnObj.SetActive(false);
            }
            else
            {
                UpdateLeftTimeLabel();
                m_GetRewardBtnObj.SetActive(false);
                m_CloseBtnObj.SetActive(true);
            }
        }
    }

    private void UpdateLeftTimeLabel()
    {
        // Truncates the remaining time to whole seconds. For example, an interval of 3300 with
        // 100.4 elapsed gives 3199, shown as 53 : 19; the text label gets only the minutes.
        int Seconds = (int)(m_fMiningInterval - m_MiningTime);
        int MinutesLeft = Seconds / 60;
        int Secondsleft = Seconds % 60;
        int MinutesResult = MinutesLeft % 60;

        m_MiningOneLeftTimeLabel.text = string.Format("{0:00} : {1:00}", MinutesResult, Secondsleft);
        m_LeftTimeTextLabel.text = string.Format(ErrorList.GetErrorText(260), MinutesResult);
    }

    IEnumerator REQ_GetMiningTicket()
    {
        // Polls every 0.1 seconds until the shared server layer has finished sending, because that
        // layer holds a single www request.
        while (Main.m_PHPServerLayer.isSending())
            yield return new WaitForSeconds(0.1f);

        WWWForm _form = new WWWForm();

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "getminingTicket");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        // The achievement count goes up before the request is sent, whatever the server replies.
        Main.m_AchievementListWindow.AddAchievementCnt(AchievementType.TICKET, 1);
        _form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, _form);
        Main.m_PHPServerLayer.SentPacket();

        // Suspends until the WWW download finishes; after that the shared layer receives and
        // parses the reply.
        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();

        Main.m_PHPServerLayer.ParseDownloadData();
    }

    public string RES_GetMiningTicket(string _Result, string _text)
    {
        // Reply codes: 0 shows a message with empty text, 2 is ignored, and 1 carries data. The
        // code is returned unchanged.
        switch(_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "2":
                break;
            case "1":
                // Records are separated by '&' and fields by '`'; the loop below skips the last
                // split element.
                string[] _data = _text.Split(new char[] { '&' });
                string[][] _data_split = new string[_data.Length][];
                for (int i = 0; i < _data.Length; i++)
                {
                    _data_split[i] = _data[i].Split(new char[] { '`' });
                }
                for (int i = 0; i < _data_split.Length - 1; i++)
                {
                    // Any non-zero value restarts the timer in Update, and zeroing m_fUpdateTime
                    // makes the labels refresh on the next frame.
                    m_MiningTime = 0.01;
                    m_fUpdateTime = 0;

                    // Field 0 is not read. Fields 1 to 4 replace the totals in the gold,
                    // password-chest, raid-ticket and jewel controllers as absolute values.
                    long Gold = long.Parse(_data_split[i][1]);
                    int MiningTicket = int.Parse(_data_split[i][2]);
                    int RaidTicket = int.Parse(_data_split[i][3]);
                    int Jewel = int.Parse(_data_split[i][4]);

                    Main.m_UserData.m_GoldController.SetValue(Gold);
                    Main.m_UserData.m_PasswordChestController.SetValue(MiningTicket);
                    Main.m_UserData.m_RaidTicketController.SetValue(RaidTicket);
                    Main.m_UserData.m_JewelController.SetValue(Jewel);
                }

                CloseWindow();
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(144));
                
                break;
        }
        return _Result;
    }


}
