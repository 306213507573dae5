/*
 * Shows a lobby map of private base icons, a countdown to the next base battle and today's defense
 * win count. InitGUI looks up the controls by ID once. OpenWindow starts a server request, fills
 * the icons from the loaded table and slides the panel in. The request coroutine waits until the
 * shared PHP layer is idle and then sends an encrypted form. The response handler parses battle
 * times, clan registration indices and stage owners, then refreshes the icons. Update redraws the
 * countdown about once per second and copies it into the info window's state label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PrivateAzitMapWindow : MonoBehaviour
{
    public bool m_isVisible = false;
    private NGUI_MyPanelManager m_MainPanel;
    private bool m_InitGUI = false;
    

    /// <summary>
    /// Fixed at eight slots, filled from consecutive control IDs; UpdateWindow indexes this array
    /// by table row, so the table must not have more than eight rows.
    /// </summary>
    private PrivateAzitIcon[] m_AzitMapIcons = new PrivateAzitIcon[8];
    private BoxCollider m_MapMoveBoxCollider;

    private PrivateAzitIcon m_CurSelectedAzitIcon = null;

    // 다음 배틀 시간
    private UILabel m_LeftBattleTimeLabel;
    public int m_AzitBattleState;
    public int m_AzitBattleUniqueIndex;
    public int m_NextAzitBattleTime;
    public int m_NextAzitBattleEndTime;

    /// <summary>
    /// Countdown timer in seconds; starting at 1 means the first label refresh comes about a second
    /// after the component starts updating.
    /// </summary>
    private float m_UpdatTime = 1f;

    private GameObject m_LobbyLeftTimeObj;
    private bool m_isLobbyLeftTimeShow;    

    private UILabel m_TodayWinCntLabel;

    private bool m_FirstOpen = true;

    public void InitGUI()
    {
        // Keeps repeated calls from finding the controls and binding the button events a second
        // time.
        if (m_InitGUI == true)
        {
            return;
        }
        m_InitGUI = true;


        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(12200);

        for (int i = 0; i < m_AzitMapIcons.Length; ++i)
        {
            // Icon i is the control at DomainIcon0 + i, so i = 3 binds DomainIcon0 + 3.
            m_AzitMapIcons[i] = NGUI_IDManager.FindInID<PrivateAzitIcon>((int)ControlID.PrivateAzit_Map_DomainIcon0 + i);
        }

        NGUI_IDManager.SetButtonEvent((int)ControlID.PrivateAzit_Map_CloseBtn, gameObject, "ClickCloseBtn");

        m_LeftBattleTimeLabel = NGUI_IDManager.FindInID<UILabel>((int)ControlID.PrivateAzit_Map_LeftBattleTimeLabel);
        m_LeftBattleTimeLabel.text = string.Empty;

        NGUI_IDManager.SetButtonEvent((int)ControlID.PrivateAzit_Map_LobbyLeftTimeBtn, gameObject, "ClickLobbyLeftTime");
        // 오늘 방어승리
        m_TodayWinCntLabel = NGUI_IDManager.FindInID<UILabel>((int)ControlID.PrivateAzit_Map_TodayWinCnt);
    }

    
    
    private void UpdateLeftBattleTimeLabel()
    {
        // The check includes both ends of the window; while the server time is inside it, a fixed
        // text replaces the countdown.
        if (Main.m_ServerTime >= Main.m_PrivateAzitMapWindow.m_NextAzitBattleTime &&
            Main.m_ServerTime <= Main.m_PrivateAzitMapWindow.m_NextAzitBattleEndTime)
        {
            m_LeftBattleTimeLabel.text = ErrorList.GetErrorText(20419);            
            Main.m_PrivateAzitInfoWindow.m_AzitStateLabel.text = m_LeftBattleTimeLabel.text;
        }
        else
        {
            // 초단위로 출력
            int TotalSecond = (int)(Main.m_PrivateAzitMapWindow.m_NextAzitBattleTime - Main.m_ServerTime);
            // Worked example: 3725 seconds gives Minute 62 and Second 5, then Hour 1 and Minute 2,
            // which prints "01:02:05".
            int RemainSecond = TotalSecond;

            int Minute = RemainSecond / 60;
            int Second = RemainSecond % 60;
            int Hour = Minute / 60;
            Minute = Minute % 60;

            m_LeftBattleTimeLabel.text = string.Format("{0:00}:{1:00}:{2:00}",
                Hour,
                Minute,
                Second);

            Main.m_PrivateAzitInfoWindow.m_AzitStateLabel.text = m_LeftBattleTimeLabel.text;
        }
    }

    void Update()
    {
        m_UpdatTime -= Time.deltaTime;
        // Resets to a full second instead of carrying over the overshoot, so refreshes drift
        // slightly later than exact one-second steps.
        if (m_UpdatTime <= 0f)
        {
            m_UpdatTime = 1f;
            UpdateLeftBattleTimeLabel();
        }
    }

    private void UpdateWindow()
    {
        // 개인 아지트
        var PrivateAzitData = Main.m_GameTableManager.m_PAZ;
        for (int i = 0; i < PrivateAzitData.Length; ++i)
        {
            // Icon i shows table row i, so icon order follows table order.
            m_AzitMapIcons[i].SetData(PrivateAzitData[i]);
        }
    }

    
    public void OpenWindow()
    {
        // 개인 아지트....
        StartCoroutine("REQ_getazittableinfo");

        // Runs at once with the table data already loaded, before the request finishes; the
        // response handler calls it again with the fresh owners.
        UpdateWindow();

        m_MainPanel.BringIn();
        m_isVisible = true;
        
        Main.m_OptionWindow.ShowTutorialTalk(TutorialType.PRIVATEAZIT, false);
    }

    public void SetMapFocus(PrivateAzitIcon _PrivateAzitIcon)
    {
        m_CurSelectedAzitIcon = _PrivateAzitIcon;

        // 개인 아지트 제어 창.
        {            
            Main.m_PrivateAzitInfoWindow.OpenWindow(m_CurSelectedAzitIcon.m_pPAZ);
        }
    }

    public void SetResetFocus()
    {
    }

    public void ClickCloseBtn()
    {
        CloseWindow();
    }
    public void CloseWindow()
    {
        // Closing brings the gold panel back before the map panel is dismissed.
        Main.m_LobbyWindowManager.ShowGoldPanel(true);
        m_MainPanel.Dismiss();        
        m_isVisible = false;
    }

    private IEnumerator REQ_getazittableinfo()
    {
        // Polls every 0.1 seconds so that this request does not overwrite a request already in
        // flight on the shared layer.
        while (Main.m_PHPServerLayer.isSending() == true)
        {
            yield return new WaitForSeconds(0.1f);
        }

        {
            WWWForm form = new WWWForm();

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("select", "getprivateazittableinfo");
            dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
            dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());

            // The whole dictionary goes out as one encrypted string in the single field "data".
            form.AddField("data", AES256.GetEncryptString(dic));

            // The WWW object is stored on the shared layer, and SentPacket and ReceivePacket
            // bracket the wait for it.
            Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
            Main.m_PHPServerLayer.SentPacket();
            // PHP 로 요청한게 결과가 올때 까지 대기.
            yield return Main.m_PHPServerLayer.www;

            Main.m_PHPServerLayer.ReceivePacket();
            if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
            {
            }
        }
    }

    public string RES_getazittableinfo(string _Result, string _text)
    {
        // Result "0" posts a message with empty text; any other result except "1" is returned
        // unchanged and changes nothing.
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1":
                {
                    // 첫번째는 전투상태     
                    string[] strLine = _text.Split('&');

                    var values = new string[strLine.Length][];
                    for (int i = 0; i < strLine.Length; ++i)
                    {
                        values[i] = strLine[i].Split('`');
                    }

                    #region 첫번째라인 처리
                    Main.m_PrivateAzitMapWindow.m_AzitBattleState = int.Parse(values[0][0]);
                    Main.m_PrivateAzitMapWindow.m_AzitBattleUniqueIndex = int.Parse(values[0][1]);
                    Main.m_PrivateAzitMapWindow.m_NextAzitBattleTime = CommonFuctions.strToTime(values[0][2]);
                    Main.m_PrivateAzitMapWindow.m_NextAzitBattleEndTime = CommonFuctions.strToTime(values[0][3]);

                    // 유니크 인덱스
                    Main.m_UserData.m_MyClanData.m_CurRegPrivateAzitBattleUniqueIndex = int.Parse(values[0][4]);
                    Main.m_UserData.m_MyClanData.m_CurRegAttackPrivateAzitIndex = int.Parse(values[0][5]);
                    int iMyClanVictoriesCnt = int.Parse(values[0][6]);

                    // Fills the count into the format text with ID 20427.
                    m_TodayWinCntLabel.text = string.Format(ErrorList.GetErrorText(20427), iMyClanVictoriesCnt);

                    #endregion

                    #region 맵아이콘 정보 업데이트
                    // Skips record 0 and the last element of the split, so five elements process
                    // records 1, 2 and 3.
                    for (int i = 1; i < values.Length - 1; ++i)
                    {
                        int valueIndex = 0;

                        // 스테이지 테이블 인덱스
                        int StageTableIndex = int.Parse(values[i][valueIndex++]);
                        PrivateAzitTable pPAZ = Main.m_GameTableManager.Find_PAZ_Table(StageTableIndex);
                        // Skips records whose stage index has no table entry; valueIndex resets
                        // for each record, so the next record still parses from its first field.
                        if (pPAZ != null)
                        {
                            pPAZ.m_OwnerUserIndex = int.Parse(values[i][valueIndex++]);
                            pPAZ.m_OwnerUserName = values[i][valueIndex++];
                        }
                    }
                    #endregion

                    // 받아온 정볼르 가지고 UI를 셋팅해준다.
                    UpdateWindow();
                }
                break;
        }
        return _Result;
    }
}
