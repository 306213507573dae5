/*
 * Lets the player edit their friend-list message. InitGUI binds the panel, the input field and two
 * buttons by NGUI ID once. ClickEditBtn screens the text and starts the REQ_changefriendmessage
 * coroutine, which posts it through the shared PHP server layer. RES_changefriendmessage takes the
 * server's result string, stores the new message on the user info, refreshes the friend list and
 * hides the panel. InitGUI must run before OpenWindow, CloseWindow or any click, because they use
 * the fields it fills.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ChangeFriendMessageWindow : MonoBehaviour
{
    private GameObject m_MainPanel;
   
    public bool m_isVisible = false;

    private bool m_InitGUI = false;
    private UIInput m_Input;
    private bool m_FirstOpen = true;
    
    public void InitGUI()
    {
        // This guard makes repeated InitGUI calls do nothing, so IDs are looked up and events
        // bound only once.
        if(m_InitGUI == true) return;
        m_InitGUI = true;
                
        m_MainPanel = NGUI_IDManager.FindInID<Transform>(2220).gameObject;
        m_Input = NGUI_IDManager.FindInID<UIInput>(2221);
        NGUI_IDManager.SetButtonEvent(2222, this.gameObject, "ClickEditBtn");
        NGUI_IDManager.SetButtonEvent(2223, this.gameObject, "CloseWindow");
    }
    
    private void ClickEditBtn()
    {
        if(m_Input.value == string.Empty)
            return;
            
        // Empty text is dropped silently. Text caught by the bad-word check shows error text 129
        // and is never sent.
        if(CommonFuctions.isContainBadMentID(m_Input.value))
        {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(129));
            return;
        }
        
        StartCoroutine(REQ_changefriendmessage(m_Input.value));
    }

    private IEnumerator REQ_changefriendmessage(string _Message)
    {
        // Waits in 0.1 second steps while another request is in flight, because this request
        // overwrites the server layer's single www slot.
        while(Main.m_PHPServerLayer.isSending())
            yield return new WaitForSeconds(0.1f);
        
        WWWForm form = new WWWForm();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("select", "changefriendmessage");
        dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("Message", _Message);
        // All fields travel inside one AES256-encrypted "data" form field.
        form.AddField("data", AES256.GetEncryptString(dic));
        Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url,form);
        
        Main.m_PHPServerLayer.SentPacket();
        
        yield return Main.m_PHPServerLayer.www;

        Main.m_PHPServerLayer.ReceivePacket();
        
        var data = Main.m_PHPServerLayer.ParseDownloadData();
        if(data == "1") // 성공
        {
        }
    }
    
    public string RES_changefriendmessage(string _Result, string _text) 
    {
        switch(_Result)
        {
        case "0":       // 실패
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
            break;
        case "1":       // 성공
            // The reply is split into '&' records and each record into '`' fields. The loop stops
            // before the last record and reads field 1, so each record it visits needs two fields.
            // For example, "a`Hi&" gives "a`Hi" and "", the loop runs only for j = 0, and it
            // stores "Hi".
            var Datas     = _text.Split("&"[0]);
            var lastdata  = new String[Datas.Length][];

            // 각 변수별로 분류
            for(var k=0;k < Datas.Length;k++)
            {
                lastdata[k] = Datas[k].Split("`"[0]);   
            }
        
            for(var j=0;j<lastdata.Length-1;j++)
            {
                var message				      = lastdata[j][1];
                Main.m_UserData.m_UserInfo.m_FriendMessage = message;
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(146));
                Main.m_FriendListWindow.UpdateWindow();
                CloseWindow();
            }
            break;
        }
        
        return _Result;
    }
    
    public void OpenWindow()
    {
        m_MainPanel.SetActive(true);
        m_isVisible=true;
    }

    public void CloseWindow()
    {  
        m_MainPanel.SetActive(false);
        m_isVisible=false;
    }
    
    public void UpdateWindow()
    {
        
    }
    
    void Update () {
    }
}
