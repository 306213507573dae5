/*
 * Shows a language picker: InitGUI binds three language buttons and OK by ID, and each language
 * button writes a LANGUAGE value into Main.m_UserData.m_SelectedLanguageIndex. OK is accepted only
 * once that index is not -1. It then closes the panel and sets m_isOK, which courtnSelectLanguage
 * polls every 0.1 seconds so a caller can wait for the choice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectLanguage : MonoBehaviour
{
    bool m_InitGUI = false;
    UIPanel m_MainPanel;

    //결과
    bool m_isOK = false;

    void Start()
    {
    }

    void Update()
    {
    }

    public void InitGUI()
    {
        if (m_InitGUI == true)
            return;

        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<UIPanel>(8100);
        NGUI_IDManager.SetButtonEvent(8101, this.gameObject, "ClickKor");
        NGUI_IDManager.SetButtonEvent(8102, this.gameObject, "ClickEng");
        NGUI_IDManager.SetButtonEvent(8103, this.gameObject, "ClickJap");
        NGUI_IDManager.SetButtonEvent(8104, this.gameObject, "ClickOK");
    }

    public void OpenWindow()
    {
        m_MainPanel.gameObject.SetActive(true);
    }

    public void CloseWindow()
    {
        m_MainPanel.gameObject.SetActive(false);
    }

    //한국어
    void ClickKor()
    {
        Main.m_UserData.m_SelectedLanguageIndex = (int)LANGUAGE.KOREAN;
    }

    //영어
    void ClickEng()
    {
        Main.m_UserData.m_SelectedLanguageIndex = (int)LANGUAGE.ENGLISH;
    }

    //일본어
    void ClickJap()
    {
        Main.m_UserData.m_SelectedLanguageIndex = (int)LANGUAGE.JAPAN;
    }

    //확인
    void ClickOK()
    {
        // With no language chosen (-1), OK does nothing and the window stays open.
        if (Main.m_UserData.m_SelectedLanguageIndex != -1)
        {
            m_isOK = true;
            CloseWindow();

            // A language-change request is sent only while the option window is visible.
            if (Main.m_OptionWindow.m_isVisible == true)
            {
                StartCoroutine(Main.m_PHPServerLayer.co_REQ_ChangeLanguage());
            }
        }
    }

    public IEnumerator courtnSelectLanguage()
    {
        // Rechecks the flag every 0.1 seconds; m_isOK is never reset here, so later calls finish
        // at once.
        while (m_isOK == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        yield return null;
    }

    public string RES_ChangeLanguage(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                // Result "0" shows "fail", "2" does nothing, and the code is returned unchanged.
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, "fail");
                break;
            case "2":
                break;
            case "1":
                char[] splitchar = { '&' };       //MEMO : 구분자
                string[] packetset1 = _text.Split(splitchar);

                string[][] packet = new string[packetset1.Length][];

                for (int i = 0; i < packetset1.Length; i++)
                {
                    packet[i] = packetset1[i].Split('`');
                }

                for (int i = 0; i < packet.Length - 1; ++i)
                { }
                break;
        }
        return _Result;
    }
}
