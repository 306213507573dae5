/*
 * Lets the player post a deck notice, and InitGUI must run first to find the panel, four character
 * slots, the text input and two buttons by ID. ClickSendBtn checks the message and the user's
 * experience, gathers the current deck description and starts REQ_adddecknotice. That coroutine
 * waits for the shared server connection to be free, posts the encrypted request and hands the
 * reply to the server object's parser. RES_adddecknotice handles that reply and closes the window
 * on success.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeckMessageWindow : MonoBehaviour
{
    private GameObject m_MainPanel;
    public bool m_isVisible;
    /// <summary>
    /// Guards InitGUI so the lookups and button bindings run only once.
    /// </summary>
    private bool m_InitGUI;

    /// <summary>
    /// Filled from IDs 13801 to 13804; UpdateWindow loads characters 0 to 3 into these slots.
    /// </summary>
    public InnCharListSlot[] m_CharSlot = new InnCharListSlot[4];
    private UIInput m_NoticeInput;
    public void InitGUI()
    {
        if (this.m_InitGUI == true)
            return;
        this.m_InitGUI = true;
        this.m_MainPanel = NGUI_IDManager.FindInID<Transform>(13800).gameObject;
        for (int i = 0; i < this.m_CharSlot.Length; i++)
        {
            m_CharSlot[i] = NGUI_IDManager.FindInID<InnCharListSlot>(13801 + i);
        }
        this.m_NoticeInput = NGUI_IDManager.FindInID<UIInput>(13805);
        NGUI_IDManager.SetButtonEvent(13806, base.gameObject, "ClickSendBtn");
        NGUI_IDManager.SetButtonEvent(13807, base.gameObject, "CloseWindow");
    }

    /// <summary>
    /// An empty input does nothing. A message caught by the word filter, or a user with experience
    /// below 500000, gets an error message and nothing is sent. After a send, the input is cleared
    /// at once, before the server replies.
    /// </summary>
    void ClickSendBtn()
    {
        if(m_NoticeInput.value != string.Empty)
        {
            if(CommonFuctions.isContainBadMent(m_NoticeInput.value))
            {
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(129));
                return;
            }
          
            if (Main.m_UserData.m_UserInfo.m_Exp < 500000.0f)
            {
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(20555));
                return;
            }
            DeckNoticeData ddata = new DeckNoticeData();
            ddata.m_Message = this.m_NoticeInput.value;
            ddata.m_CurSelectedChar = Main.m_CharacterManager.GetCurSelectedCharString();
            ddata.m_Char4Infos = Main.m_CharacterManager.GetChar4Infos();
            StartCoroutine(REQ_adddecknotice(ddata));
            m_NoticeInput.value = string.Empty;
        }
    }
    /// <summary>
    /// Refreshes the character slots before showing the panel.
    /// </summary>
    public void OpenWindow()
    {
        this.UpdateWindow();
        m_MainPanel.SetActive(true);
        this.m_isVisible = true;
    }

    public void CloseWindow()
    {
        this.m_MainPanel.SetActive(false);
        this.m_isVisible = false;
    }

    public void UpdateWindow()
    {
        for (int i = 0; i < 4; i++)
        {
            m_CharSlot[i].SetData(Main.m_CharacterManager.GetCharacter(i));
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    #region : 덱 공지사항
    /// <summary>
    /// Polls every 0.1 seconds until the shared connection is idle, because it holds one www
    /// request at a time; the form carries a single field, the encrypted dictionary.
    /// </summary>
    private IEnumerator REQ_adddecknotice(DeckNoticeData pDeckNoticeData)
    {
        while (Main.m_PHPServer5WinBattle.isSending() == true)
        {
            yield return new WaitForSeconds(0.1f);
        }
        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();

        dic.Add("select", "adddecknotice");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("NoticeType", "0");
        dic.Add("UserNickName", Main.m_UserData.m_UserInfo.m_NickName);
        dic.Add("BattleRating", Main.m_UserData.m_UserInfo.m_BattleRating.ToString());
        dic.Add("Message", pDeckNoticeData.m_Message);
        dic.Add("CurSelectedChar", pDeckNoticeData.m_CurSelectedChar);
        dic.Add("Char4Infos", pDeckNoticeData.m_Char4Infos);
        dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());
        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServer5WinBattle.www = new WWW(Main.m_PHPServer5WinBattle.url, form);
        Main.m_PHPServer5WinBattle.SentPacket();
        // Waits for the request to finish before the reply is received and parsed.
        yield return Main.m_PHPServer5WinBattle.www;
        Main.m_PHPServer5WinBattle.ReceivePacket();
        Main.m_PHPServer5WinBattle.ParseDownloadData();
    }

    /// <summary>
    /// Result "0" shows an empty message, "1" closes the window, and any other code does nothing;
    /// the result is returned unchanged.
    /// </summary>
    public string RES_adddecknotice(string _Result, string _text)
    {
        switch (_Result)
        {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1":
                string[] text1 = _text.Split('&');
                string[][] text2 = new string[text1.Length][];
                for (int i = 0; i < text1.Length; i++)
                {
                    text2[i] = text1[i].Split('`');
                }
                this.CloseWindow();
                break;
        }

        return _Result;
    }

    #endregion
}
