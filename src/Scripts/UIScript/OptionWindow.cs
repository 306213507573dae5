/*
 * Runs the options window: it finds its rows and buttons by numeric UI IDs, restores option and
 * skill auto-toggle states from saved comma-separated strings, and saves them again when the
 * window closes. It also remembers which tutorial talks have been shown and sends that record to
 * the server. InitGUI has to run before Start, because loading and reading options skip rows that
 * were never found. Every saved state uses the same format: one "1" or "0" per entry, joined by
 * commas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OptionWindow : MonoBehaviour {

    bool            m_InitGUI = false;
    public UIPanel  m_MainPanel;

    public bool     m_isVisible;
    /// <summary>
    /// One flag per tutorial type, indexed by the TutorialType value. Every flag starts false, so
    /// each talk can show once.
    /// </summary>
    bool[]          m_ShowedTutorial = new bool[30];
    
    /// <summary>
    /// Row i gets OptionTypeIndex i, so the position in this array is the option's identity in the
    /// saved string.
    /// </summary>
    OptionLine[]    m_OptionLines = new OptionLine[12];

    public UILabel  m_RecommndCodeLabel;
    public UILabel  m_UDIDCodeLabel;
    public void InitGUI()
    {
        // Later calls return at once, so the defaults below are applied only once.
        if (m_InitGUI) return;
        m_InitGUI = true;

        m_MainPanel             = NGUI_IDManager.FindInID<UIPanel>(5300);
        NGUI_IDManager.SetButtonEvent(5301, this.gameObject, "CloseWindow");
        NGUI_IDManager.SetButtonEvent(5302, this.gameObject, "googleloginout");

        for(int i = 0; i < m_OptionLines.Length; ++i)
        {
            // Rows come from consecutive IDs starting at 5310, one per array slot.
            m_OptionLines[i] = NGUI_IDManager.FindInID<OptionLine>(5310 + i);
            m_OptionLines[i].m_OptionTypeIndex = (OptionTypeIndex)i;
        }
        //BS전투언어(0),BS대화(1),보스언급(2),보스경고(3),구글로그인(4),구글로그인(실패시)(5),
        //레벨업(6),효과(7),하이드버튼(8),고사양모드(
        m_OptionLines[0].SetIntValue(1);
        // These defaults are applied before Start loads the saved file, so a saved string replaces
        // them. Written out they are "1,1,1,1,1,1,1,1,0,1,0,1".
        m_OptionLines[1].SetIntValue(1);
        m_OptionLines[2].SetIntValue(1);
        m_OptionLines[3].SetIntValue(1);
        m_OptionLines[4].SetIntValue(1);
        m_OptionLines[5].SetIntValue(1);
        m_OptionLines[6].SetIntValue(1);
        m_OptionLines[7].SetIntValue(1);
        m_OptionLines[8].SetIntValue(0);
        m_OptionLines[9].SetIntValue(1);
        m_OptionLines[10].SetIntValue(0);
        m_OptionLines[11].SetIntValue(1);
        NGUI_IDManager.SetButtonEvent(5324, this.gameObject, "ClickQA");
        NGUI_IDManager.SetButtonEvent(5325, this.gameObject, "ClickReview");
        NGUI_IDManager.SetButtonEvent(5322, this.gameObject, "ClickLanvoTixGames");

        m_RecommndCodeLabel     = NGUI_IDManager.FindInID<UILabel>(5323);
        m_UDIDCodeLabel         = NGUI_IDManager.FindInID<UILabel>(5326);
    }



    public void ShowTutorialTalk(TutorialType _TutorialType,bool Pass = false)
    {
        // A talk shows only the first time for its type, unless Pass forces it to show again.
        if (m_ShowedTutorial[(int)_TutorialType] == false || Pass == true)
        {
            // The stage table ID is 10002 plus the tutorial type; for example type 3 looks up
            // 10005. The talk text is then chosen by the selected language index.
            StageStateTable pSST = Main.m_GameTableManager.Find_SST_Table(10002 + (int)_TutorialType);
            Main.m_TalkWindowManager.OpenWindow(TalkType.TutorialTalk, pSST.StageIntroTalk[Main.m_UserData.m_SelectedLanguageIndex]);

            m_ShowedTutorial[(int)_TutorialType] = true;
            // A forced replay does not send anything. A first showing sends the full tutorial
            // record to the server.
            if (Pass == false)
            {
                StartCoroutine("REQ_summitTutorial");
            }
        }
    }
    void ClickQA()
    {
        Application.OpenURL("http://cafe.naver.com/examplegame.cafe");
    }
    void ClickReview()
    {
        //이 게임이 마음에 드시나요? 리뷰를 남겨주세요!
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.examplegame");
    }
    void ClickLanvoTixGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=ExampleStudio");
    }
    void Start()
    {
        // The option file is read before the home-button and frame-rate settings below, because
        // those read the loaded row states.
        LoadOptionFile();
        LoadAuttoToggleFile();
        if(GetOptionOnOffState(OptionTypeIndex.HideHomeBtn))
        {
            Main.m_ImmersiveModeEnabler.ModeOn();
        }

        if (GetOptionOnOffState(OptionTypeIndex.LowCPU))
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.targetFrameRate = 30;
            QualitySettings.vSyncCount = 0;
        }
        else
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.targetFrameRate = 30;
            QualitySettings.vSyncCount = 0;
        }
    }  

    public bool GetOptionOnOffState(OptionTypeIndex _OptionTypeIndex)
    {
        // A row that was not found, for example when InitGUI has not run, counts as off.
        bool bResult = false;
        if (m_OptionLines[(int)_OptionTypeIndex] != null)
        {
            bResult = m_OptionLines[(int)_OptionTypeIndex].m_isEnable;
        }
        return bResult;
    }

    public void LoadAuttoToggleFile()
    {
        // A null result means nothing was saved, and the toggles keep their current values.
        string _OptionState = Main.m_FileIO.readStringFromFile("AutoToggle");
        if (_OptionState == null) return;

        string[] _StateSplitStrings = _OptionState.Split(',');
        
        string[] BuffStrings = _OptionState.Split(',');
        // Entry i goes to auto toggle i, so the saved list must not be longer than the toggle
        // array. Each entry must parse as an integer, and only 1 turns the toggle on.
        for (int i = 0; i < _StateSplitStrings.Length; ++i)
        {
            if(int.Parse(_StateSplitStrings[i]) == 1)
            {
                Main.m_StageWindowManager.m_SkillAutoToggle[i].value = true;
            }
            else
            {
                Main.m_StageWindowManager.m_SkillAutoToggle[i].value = false;
            }
        }
    }
    public string GetAutoToggleString()
    {
        string strResult = string.Empty;
        // Builds the string that LoadAuttoToggleFile reads back; for example three toggles on,
        // off, on give "1,0,1".
        for(int i = 0 ; i < Main.m_StageWindowManager.m_SkillAutoToggle.Length; ++i)
        {
            if (Main.m_StageWindowManager.m_SkillAutoToggle[i].value == true)
            {
                strResult += "1";
            }
            else
            {
                strResult += "0";
            }
            if (i != Main.m_StageWindowManager.m_SkillAutoToggle.Length - 1)
            {
                strResult += ",";
            }
        }
        return strResult;
    }


    public void LoadOptionFile()
    {
        string _OptionState = Main.m_FileIO.readStringFromFile("Option");
        if (_OptionState == null) return;

        string[] _StateSplitStrings = _OptionState.Split(',');
        string[] BuffStrings = _OptionState.Split(',');
        // Entries for rows that were not found are skipped. Entries past the twelfth have no row
        // slot, so the saved string must hold at most twelve values.
        for (int i = 0; i < _StateSplitStrings.Length; ++i )
        {
            if (m_OptionLines[i] != null)
            {
                m_OptionLines[i].SetIntValue(int.Parse(_StateSplitStrings[i]));
            }
        }
    }

    public string GetOptionString()
    {
        string strResult = string.Empty;

        // Every row must have been found, because GetIntValue is called on each one without a null
        // check.
        for (int i = 0; i < m_OptionLines.Length; ++i)
        {
            strResult += m_OptionLines[i].GetIntValue();
            if (i != m_OptionLines.Length -1)
            {
                strResult += ",";
            }
        }
        return strResult;
    }

    public void OpenWindow()
    {
        m_MainPanel.gameObject.SetActive(true);
        m_isVisible = true;
        // The labels and the Play Games row are refreshed each time the window opens.
        UpdateWindow();
    }
    public void LoadTutorialClearFile(string _TutorialState)
    {
        // Only an empty string is skipped, so a null argument fails at Split. Flags beyond the
        // given entries keep their current values.
        if (_TutorialState == string.Empty) return;

        string[] BuffStrings = _TutorialState.Split(',');
        for (int i = 0; i < BuffStrings.Length; ++i)
        {
            if(int.Parse(BuffStrings[i]) == 1)
            {
                m_ShowedTutorial[i] = true;
            }
            else
            {
                m_ShowedTutorial[i] = false;
            }
        }
    }
    public string GetTutorialString()
    {
        string strResult = string.Empty;
        for (int i = 0; i < m_ShowedTutorial.Length; ++i)
        {
            if (m_ShowedTutorial[i] == true)
            {
                // Adding an int to a string appends its digit, so the result is 30 comma-separated
                // digits.
                strResult = strResult + 1;
            }
            else
            {
                strResult = strResult + 0;
            }
            if (i != m_ShowedTutorial.Length - 1)
            {
                strResult = strResult + ",";
            }
        }
        return strResult;
    }

    public void CloseWindow()
    {
        m_MainPanel.gameObject.SetActive(false);
        m_isVisible = false;
        // Saving happens on close, so changes made while the window is open are stored only when
        // it closes.
        Main.m_FileIO.writeStringToFile(GetOptionString(), "Option");
        // Background music follows the BGM row as it stands when the window closes.
        Main.m_SFXManager.ActiveBGM(GetOptionOnOffState(OptionTypeIndex.BGM));

        if (GetOptionOnOffState(OptionTypeIndex.LowCPU))
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.targetFrameRate = 30;
            QualitySettings.vSyncCount = 0;
        }
        else
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.targetFrameRate = 30;
            QualitySettings.vSyncCount = 0;
        }
    }
    private void UpdateWindow()
    {
        // The recommend-code format string comes from text entry 254 and gets the user's code in
        // its first placeholder.
        m_RecommndCodeLabel.text = string.Format(ErrorList.GetErrorText(254), Main.m_UserData.m_UserInfo.m_RecomCode);

        m_UDIDCodeLabel.text = string.Format("UDID : {0}",Main.m_UserData.m_UserInfo.m_SecurityCode );
        // Row 4 shows whether Play Games is signed in, and it replaces whatever was loaded or
        // chosen for that row each time the window opens.
        if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated() == true)
        {
            m_OptionLines[4].SetIntValue(1);
        }
        else
        {
            m_OptionLines[4].SetIntValue(0);
        }
     }
    public void InitVoidDefaultText()
    {
        // Tries every ID from 20000 to 20700 inclusive (701 IDs). It skips IDs with no label and
        // gives each found label the text stored under the same number.
        for (int i = 20000; i < 20701; i++)
        {
            UILabel _UILabel = NGUI_IDManager.FindInID<UILabel>(i);
            if (_UILabel != null)
            {
                _UILabel.text = ErrorList.GetErrorText(i);
            }
        }
    }


    public IEnumerator REQ_summitTutorial()
    {
        // Polls every 0.1 seconds until the shared server layer has finished its current request,
        // so the request below does not replace a WWW that is still in progress.
        while (Main.m_PHPServerLayer.isSending())
        {
            yield return new WaitForSeconds(0.1f);
        }
        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string> { };

        dic.Add("select", "summittutorial");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        // The tutorial string is read when the request is built, so it already includes the flag
        // just set by ShowTutorialTalk.
        dic.Add("TutorialState", GetTutorialString());

        // The whole dictionary is encrypted into one "data" form field.
        form.AddField("data", AES256.GetEncryptString(dic));

        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
       

        Main.m_PHPServerLayer.SentPacket();
        // Control returns here once the WWW has finished; the reply is then handed to the server
        // layer.
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
        {
        }
    }
    public string RES_summittutorial(string _Result, string _text)
    {
        // "0" shows a failure message. "1" splits the text into '&' records with '`' fields, and
        // any other code does nothing. In every case _Result is returned unchanged.
        switch (_Result)
        {
            case "0":
                {
                    Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "fail");
                }
                break;

            case "1":
                string[] PartDataAll = _text.Split('&');
                string[][] PartDatas = new string[PartDataAll.Length][];
                //1. 원하는 단위로 데이터 꺼냄
                for (int i = 0; i < PartDataAll.Length; i++)
                {
                    PartDatas[i] = PartDataAll[i].Split('`');
                }
                //2. 데이터를 변형된 배열에 넣음
                for (int i = 0; i < PartDatas.Length - 1; i++)
                {
                    string Result = PartDatas[i][0];
                }

                break;
        }
        return _Result;
    }


}
