/*
 * Tracks kriptonite that builds up over real elapsed time and lets the player collect it through
 * the server. InitGUI binds the count label, the time-left label and the collect button. Update
 * then adds wall-clock seconds to m_MiningTime and, about once a second, turns that total into a
 * collectable count and a countdown. The collect button starts REQ_GetMiningKriptonite, which
 * posts an encrypted request. RES_GetMiningKriptonite reads a server reply, sets m_MiningTime from
 * it and passes the kriptonite amount to the user's controller.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class KriptoniteMiningManager : MonoBehaviour {
    bool                    m_InitGUI = false;
    UILabel                 m_MiningKriptoniteCntLabel;
    UILabel                 m_MiningOneLeftTimeLabel;

    public int              m_DefaultMiningTimeMin;
    public int              m_KriptoniteMiningLevel;

    int                     m_CurMiningKriptoniteCnt;
    public System.DateTime  m_LastCheckTime;
    public double           m_MiningTime;
    float                   m_fMiningInterval;
    int                     m_iGetKriptoniteCnt;

    float                   m_fUpdateTime;
    /// <summary>
    /// The body runs only once. The labels are assigned only here, so this must run before Update's
    /// first label refresh.
    /// </summary>
    public void InitGUI()
    {
        if (m_InitGUI) return;
        m_InitGUI = true;
        
        //금고(Vault)
        m_MiningKriptoniteCntLabel                  = NGUI_IDManager.FindInID<UILabel>(4601);
        m_MiningKriptoniteCntLabel.text             = string.Format("{0}", 0);
        m_MiningOneLeftTimeLabel                    = NGUI_IDManager.FindInID<UILabel>(4602);
        m_MiningOneLeftTimeLabel.text               = string.Format("{0}", "00:00");
        NGUI_IDManager.SetButtonEvent(4603, this.gameObject, "ClickGetKriptonite");
    }
	
	// Update is called once per frame
	void Update () 
    {
        // Nothing builds up while m_MiningTime is exactly zero, so mining starts only once it
        // holds a nonzero value, for example one set by RES_GetMiningKriptonite.
        if (m_MiningTime == 0) return;

        // This is the number of seconds per kriptonite. With a default of 30 and a level of 5, the
        // interval is 25 * 60 = 1500.
        m_fMiningInterval = (m_DefaultMiningTimeMin - m_KriptoniteMiningLevel) * 60;

        // Wall-clock time since the last check is added each frame, so m_LastCheckTime must hold a
        // real time before mining starts.
        System.TimeSpan diffDateTime = System.DateTime.Now - m_LastCheckTime;
        double fSeconds = diffDateTime.TotalSeconds;
        m_MiningTime = m_MiningTime + diffDateTime.TotalSeconds;
        m_LastCheckTime = System.DateTime.Now;

        // This limits the label refresh to about once per second of game time.
        m_fUpdateTime -= Time.deltaTime;
        if (m_fUpdateTime <= 0f)
        {
            m_fUpdateTime = 1f;
            // Example: 3700 seconds with a 1500-second interval gives 2 collectable. The count is
            // capped at 48.
            m_iGetKriptoniteCnt = (int)(m_MiningTime / m_fMiningInterval);
            if (m_iGetKriptoniteCnt > 48) m_iGetKriptoniteCnt = 48;//최대치 넘어가면 48로 고정
            m_MiningKriptoniteCntLabel.text = string.Format("{0}", m_iGetKriptoniteCnt);
            UpdateLeftTimeLabel();
        }
    }
    void ClickGetKriptonite()
    {
        // When the count is zero, a message is shown instead of sending a request.
        if (m_iGetKriptoniteCnt <= 0)
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "수거할 크립토 나이트가 없습니다.");
            return;
        }
        StartCoroutine("REQ_GetMiningKriptonite");
    }

    void UpdateLeftTimeLabel()
    {
        // This is the number of seconds until the next unit. For example, 1500 - (3700 % 1500) =
        // 800, which the format below shows as "13 : 20".
        int iNextTick = (int)(m_fMiningInterval - (m_MiningTime % m_fMiningInterval));


        int iMin, iSec,iHour;
        int iRemainSecond = iNextTick;
        int iMin60 = iRemainSecond / 60;
        iSec = iRemainSecond % 60;
        iHour = iMin60 / 60;
        iMin = iMin60 % 60;
        String strTime = String.Format("{0:00} : {1:00}",  iMin, iSec);

        m_MiningOneLeftTimeLabel.text = string.Format("{0}", strTime);
    }

    IEnumerator REQ_GetMiningKriptonite()
    {
        // This polls every 0.1 seconds until the shared server layer finishes sending, because the
        // request below replaces its www object.
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }
        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string> { };

        dic.Add("select", "getminingkriptonite");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        
        // The whole request dictionary is encrypted into a single "data" field.
        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
        Main.m_PHPServerLayer.SentPacket();
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }
    public string RES_GetMiningKriptonite(string _Result, string _text)
    {
        // "0" shows an empty message, "2" does nothing, and "1" carries records.
        switch (_Result)
        {
            case "0":
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                }
                break;

            case "2":
                {
                }
                break;

            case "1":
                // Records are separated by '&' and fields by '`'. In "a`120.5`3`0&", field 1 is
                // the mining time, field 2 the kriptonite amount and field 3 an int.
                string[] PartDataAll = _text.Split('&');
                string[][] PartDatas = new string[PartDataAll.Length][];
                //1. 원하는 단위로 데이터 꺼냄
                for (int i = 0; i < PartDataAll.Length; i++)
                {
                    PartDatas[i] = PartDataAll[i].Split('`');
                }

                // The last '&' part is never read, so "a`120.5`3`0&" yields one record. With
                // several records, each one overwrites m_MiningTime, so the last one read wins.
                for (int i = 0; i < PartDatas.Length - 1; i++)
                {
                    m_MiningTime = double.Parse(PartDatas[i][1], System.Globalization.CultureInfo.InvariantCulture);
                    int iAddKryptonite = int.Parse(PartDatas[i][2]);
                    int iAddGold = int.Parse(PartDatas[i][3]);
                    Main.m_UserData.m_KryptonController.SetValue(iAddKryptonite);

                }
                break;
        }
        // The result code is returned unchanged in every case.
        return _Result;
    }
}
