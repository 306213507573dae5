/*
 * Lets the player change their nickname through the PHP server. InitGUI has to run first, because
 * it finds the panel and input and binds the OK, close and change-name buttons. ClickOK requires a
 * non-empty name, enough jewels and a name that passes the bad-word check. It then starts
 * SendChangeNickName, which sets m_isSendMessage until the request coroutine finishes.
 * REQ_ChangeNickName posts the encrypted request. RES_ChangeNickName turns a result code into
 * messages and, on success, updates the jewel count, the nickname and the lobby display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChangeNickName : MonoBehaviour 
{
    bool                                        m_InitGUI;
    NGUI_MyPanelManager                         m_MainPanel;
    UIInput                                     m_NameInput;
    /// <summary>
    /// Set when a request starts and cleared after REQ_ChangeNickName finishes, so repeated OK
    /// clicks do not send duplicate requests.
    /// </summary>
    bool                                        m_isSendMessage;
    public  bool                                m_isVisible;
    
    // Use this for initialization
    void Start()
    {	
    }
    
    // Update is called once per frame
    void Update()
    {
    }

    //-------------------------------------------------------------------------------
    public void InitGUI()
    {
        // Repeated calls return at once, so the buttons are bound only once.
        if ( m_InitGUI )
            return;
        m_InitGUI = true;

        // 패널객체를 찾아온다.
        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>( (int)CustomUIDIndex.ChangeNickName_LogIn );
		m_NameInput = NGUI_IDManager.FindInID<UIInput>( (int)CustomUIDIndex.ChangeNickName_NickNameInput );
		
		// OK버튼.
        NGUI_IDManager.SetButtonEvent( (int)CustomUIDIndex.ChangeNickName_OKBtn, gameObject, "ClickOK" );

        // X 버튼.
        NGUI_IDManager.SetButtonEvent( (int)CustomUIDIndex.ChangeNickName_CloseBtn, gameObject, "CloseWindow" );
		
        // 이름 바꾸기 버튼  
        NGUI_IDManager.SetButtonEvent( (int)CustomUIDIndex.ChangeNickName_ChangeNameBtn, gameObject, "OpenWindow" );
    }

    public void OpenWindow()
    {
        // m_MainPanel is set only in InitGUI, so opening or closing before InitGUI would use an
        // unset panel.
        m_MainPanel.BringIn();
        m_isVisible = true;
    }

    public void CloseWindow()
    {
        m_MainPanel.Dismiss();
        m_isVisible = false;
    }

    //-------------------------------------------------------------------------------
    // 이름 바꾸기 신청.
    //-------------------------------------------------------------------------------
    private void ClickOK()
    {
        if ( m_isSendMessage )
        {
            return;
        }

        // An empty input does nothing at all and shows no message.
        if ( m_NameInput.value != string.Empty )
        {
            // Needs a jewel balance of at least 10000. If it is short, a message is shown and
            // nothing is sent.
            if ( Main.m_UserData.m_JewelController.isEnoughValue( 10000L ) == false )
            {
                // 루비가 부족합니다.
                Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText( 123 ) );
                return;
            }
			
			if ( CommonFuctions.isContainBadMentID( m_NameInput.value ) == true )
			{
			
				// 운영규정에 어긋납니다.
                Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(129) );
                return;
			}

            // Set before the coroutine starts, so a second click in the same frame is already
            // blocked.
            m_isSendMessage = true;                    
            StartCoroutine( SendChangeNickName( m_NameInput.value ) );            
        }
    }

    //-------------------------------------------------------------------------------
    // 이름 바꾸기 신청을 보낸다.
    //-------------------------------------------------------------------------------
    public IEnumerator SendChangeNickName( String _StrNickName )
    {
        yield return StartCoroutine( REQ_ChangeNickName( _StrNickName ) );
        m_isSendMessage = false;
    }
   
    //-------------------------------------------------------------------------------
    public IEnumerator REQ_ChangeNickName( String _UserNickName )
    {
        // Polls every 0.1 seconds until the shared server layer is idle, because the request is
        // written into its single www field.
        while ( Main.m_PHPServerLayer.isSending() )
        {
            yield return new WaitForSeconds( 0.1f );
        }

        //php에 제출할 폼을 만든다.
        WWWForm		form = new WWWForm();

        // 파라미터 설정.
        Dictionary< string, string >	dic = new Dictionary<string, string>();
        dic.Add( "select", "changenickname" );
        dic.Add( "UserID", Main.m_UserData.m_UserInfo.m_ID );
        dic.Add( "NickName", _UserNickName );
        // The three parameters are encrypted together and sent as one form field named "data".
        form.AddField( "data", AES256.GetEncryptString( dic ) );

        // 패킷을 송신한다.
        Main.m_PHPServerLayer.www = new WWW( Main.m_PHPServerLayer.url, form );
        Main.m_PHPServerLayer.SentPacket();
        // Waits until the download finishes before ReceivePacket and parsing run.
        yield return Main.m_PHPServerLayer.www;
        Main.m_PHPServerLayer.ReceivePacket();

        // 결과를 파싱하고
        string      strReturn = Main.m_PHPServerLayer.ParseDownloadData();

        // "0" 이면 에러,
        if ( strReturn == "1" )
        {
        }
    }

    //-------------------------------------------------------------------------------
    public string RES_ChangeNickName( string _Result, string _text )
    {
        switch ( _Result )
        {
            // Code "0" shows a plain "fail" text, code "2" shows a looked-up message, and any
            // unlisted code only returns without showing anything.
            case "0":
                // 닉네임 변경 실패
                Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, "fail" );
                break;

            case "2":
                // 이름 바꿀만한 롤이 부족합니다.
                Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText( 131 ) );
                break;

            case "1":
                // On success the text holds records separated by '&', each with ID, nickname and
                // jewel count separated by '`'.
                string[]        Result = _text.Split( '&' );

                //스플릿 자르기
                string[][]      strJasikInfoList = new string[Result.Length][];
                for ( int i = 0; i < Result.Length; ++i )
                    strJasikInfoList[i] = Result[i].Split( '`' );

                // The loop stops one record early, so the piece after the last '&' is skipped. For
                // "id`nick`500&", the split gives two pieces and only the first is applied.
                for ( int i = 0; i < strJasikInfoList.Length - 1; ++i )
                {
                    string  UserID = strJasikInfoList[i][0];
                    string  NickName = strJasikInfoList[i][1];
                    // int.Parse throws if the third field is not a whole number, and then neither
                    // the message nor the close step runs.
                    int     rubypoint = int.Parse( strJasikInfoList[i][2] );

                    // 루비 및 닉네임 변경.
                    Main.m_UserData.m_JewelController.SetValue( rubypoint );
                    Main.m_UserData.SetUserNickName( NickName );
                    Main.m_LobbyWindowManager.UpdateUserInfo();
                }

                // 이름 이 변경 되었습니다.
                Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText( 134 ) );
                // The window closes only on success. On failure it stays open so the player can
                // try again.
                CloseWindow();
                break;
        }
        return _Result;
    }
}
