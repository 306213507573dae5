/*
 * Runs a map window of 36 icons for a server battle. InitGUI binds the panel, icons, labels and
 * buttons by numeric id once. OpenWindow asks the server for the icon table and shows the panel,
 * and Update refreshes a countdown label about once per second. The response handler splits the
 * reply and stores the battle state, times and last winner on the window at
 * Main.m_Server5WinBattleMapWindow. It also updates owner fields of matching table rows and
 * redraws the icons. A second request/response pair fetches the last winner's reward, and InitGUI
 * must run before any other method here because they all use the fields it fills.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class Server5WinBattleMapWindow : MonoBehaviour {
    
    private NGUI_MyPanelManager m_MainPanel;
    public bool m_isVisible;
    
    /// <summary>
    /// Guards InitGUI so the id lookups and button bindings run only once.
    /// </summary>
    private bool m_InitGUI = false;
    
    private BoxCollider m_MapMoveBoxCollider;

    
    private Server5WinBattleIcon m_CurSelectedAzitIcon;
    
    private UILabel m_LeftBattleTimeLabel;
    /// <summary>
    /// Seconds left until the next countdown refresh; Update lowers it by frame time and resets it
    /// to 1.
    /// </summary>
    private float m_UpdatTime = 1.0f;
    

    
    /// <summary>
    /// InitGUI fills slot i with the icon found under id 12611 + i, so the ids run from 12611 to
    /// 12646.
    /// </summary>
    private Server5WinBattleIcon[] m_AzitMapIcons = new Server5WinBattleIcon[36];
    // 서버전 열려있는지의 여부
    public int m_AzitBattleState;
    public int m_AzitBattleUniqueIndex;

    /// <summary>
    /// Start and end of the next battle, set through CommonFuctions.strToTime; the countdown
    /// subtracts Main.m_ServerTime from the start and reads the difference as seconds.
    /// </summary>
    public int m_NextAzitBattleTime;
    public int m_NextAzitBattleEndTime;

    public int m_LastWinServerIndex;
    private UILabel m_LastWinServerNameLabel;

    private bool m_isLobbyLeftTimeShow;

    private bool m_FirstOpen = true;

    public void InitGUI() {
        if (m_InitGUI == true)
            return;

        m_InitGUI = true;

        m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(12600);

        //초기 아이콘 설정.
        for (int i = 0; i < m_AzitMapIcons.Length; i++)
            m_AzitMapIcons[i] = NGUI_IDManager.FindInID<Server5WinBattleIcon>(12611+i);

        NGUI_IDManager.SetButtonEvent(12601, gameObject, "ClickCloseBtn");

        m_LeftBattleTimeLabel = NGUI_IDManager.FindInID<UILabel>(12602);
        m_LeftBattleTimeLabel.text = string.Empty;

       
        NGUI_IDManager.SetButtonEvent(12603, gameObject, "ClickServerRewardBtn");
        m_LastWinServerNameLabel = NGUI_IDManager.FindInID<UILabel>(12605);
        
    }


    void UpdateLeftBattleTimeLabel() {
        // Between start and end inclusive, the label shows a fixed ErrorList text instead of a
        // countdown. The same text is copied to the info window's state label in both branches.
        if (Main.m_ServerTime >= m_NextAzitBattleTime && Main.m_ServerTime <= m_NextAzitBattleEndTime) {
            m_LeftBattleTimeLabel.text = ErrorList.GetErrorText(20419);

            Main.m_Server5WinBattleInfoWindow.m_AzitStateLabel.text = m_LeftBattleTimeLabel.text;
        } else {
            // Example: 3725 seconds left gives leftMin 62 and resultSec 5, then leftHour 1 and
            // resultMin 2, so the label reads "01:02:05".
            int leftSec = (int)(m_NextAzitBattleTime - Main.m_ServerTime);

            int leftMin = leftSec / 60;
            int resultSec = leftSec % 60;

            int leftHour = leftMin / 60;
            int resultMin = leftMin % 60;

            m_LeftBattleTimeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", leftHour, resultMin, resultSec);

            Main.m_Server5WinBattleInfoWindow.m_AzitStateLabel.text = m_LeftBattleTimeLabel.text;
        }
    }
    
    
    void Update() {
        m_UpdatTime -= Time.deltaTime;
        // Limits the label update to about once per second. Any negative leftover time is dropped
        // when the timer resets to 1.
        if(m_UpdatTime <= 0.0f){
            m_UpdatTime = 1.0f;
            
            UpdateLeftBattleTimeLabel();
        }
    }

    
    
    private void UpdateWindow(){
        // Icon i shows table row i, and the loop runs over the table length. The table therefore
        // needs no more rows than the 36 icon slots.
        for (int i = 0; i < Main.m_GameTableManager.m_SFB.Length; i++) {
            m_AzitMapIcons[i].SetData(Main.m_GameTableManager.m_SFB[i]);
        }
        m_LastWinServerNameLabel.text = string.Format(ErrorList.GetErrorText(20430), CommonFuctions.GetServerName(m_LastWinServerIndex));
    }

    
    public void OpenWindow(){
        // The request waits on the connection and the network, so UpdateWindow below draws the
        // table as it stands now. RES_getazittableinfo redraws when it handles a "1" result.
        StartCoroutine("REQ_getazittableinfo");

        UpdateWindow();
        
        m_MainPanel.BringIn();
        m_isVisible = true;
    }
    
    public void SetMapFocus(Server5WinBattleIcon _AzitIcon){
        m_CurSelectedAzitIcon = _AzitIcon;
        
        // The info window opens with the table row held by the clicked icon.
        Main.m_Server5WinBattleInfoWindow.OpenWindow(m_CurSelectedAzitIcon.m_pAZT);
    }
    
    public void SetResetFocus(){
    }
    
    public void ClickCloseBtn(){
        CloseWindow();
    }

    public void CloseWindow(){
        // Closing shows the lobby gold panel again before dismissing this panel.
        Main.m_LobbyWindowManager.ShowGoldPanel(true);

        m_MainPanel.Dismiss();
        m_isVisible = false;
    }


    IEnumerator REQ_getazittableinfo() {
		// Polls every 0.1 s until the shared connection is idle, because the lines below replace
		// its www field.
		while (Main.m_PHPServer5WinBattle.isSending()) {
			yield return new WaitForSeconds(0.1f);
		}
		WWWForm form = new WWWForm();
		
		Dictionary<string, string> dic = new Dictionary<string, string>();

		dic.Add("select", "getazittableinfo");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("UserIndex", Main.m_UserData.m_UserInfo.m_RecomCode.ToString());
        dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());


		// All parameters travel together as one encrypted form field named data.
		form.AddField("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServer5WinBattle.www = new WWW(Main.m_PHPServer5WinBattle.url, form);
		
		Main.m_PHPServer5WinBattle.SentPacket();
		
		yield return Main.m_PHPServer5WinBattle.www;
		
		Main.m_PHPServer5WinBattle.ReceivePacket();
		
		if( Main.m_PHPServer5WinBattle.ParseDownloadData() == "1" )
		{
			
		}
	}

    public string RES_getazittableinfo(string _Result, string _text) {

        switch (_Result) {
            case "0":
                // Result "0" shows a message with empty text and leaves all fields unchanged.
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1":
                // Records are separated by '&' and fields by '`'. Record 0 holds state, unique
                // index, start, end, last winner server, and the clan's registered battle index
                // and attack azit. The middle records each hold azit index, owner server, owner
                // user index and owner name.
                string[] strings = _text.Split('&');
                string[][] strings2 = new string[strings.Length][];
                for (int i = 0; i < strings.Length; i++) {
                    strings2[i] = strings[i].Split('`');
                }

                
                Main.m_Server5WinBattleMapWindow.m_AzitBattleState = int.Parse(strings2[0][0]);
                Main.m_Server5WinBattleMapWindow.m_AzitBattleUniqueIndex = int.Parse(strings2[0][1]);
                Main.m_Server5WinBattleMapWindow.m_NextAzitBattleTime = CommonFuctions.strToTime(strings2[0][2]);
                Main.m_Server5WinBattleMapWindow.m_NextAzitBattleEndTime = CommonFuctions.strToTime(strings2[0][3]);
                Main.m_Server5WinBattleMapWindow.m_LastWinServerIndex = int.Parse(strings2[0][4]);

                Main.m_UserData.m_MyClanData.m_CurRegServer5WinBattleUniqueIndex = int.Parse(strings2[0][5]);
                Main.m_UserData.m_MyClanData.m_CurRegAttackServer5WinAzitIndex = int.Parse(strings2[0][6]);
                
                

                // The final record is not read, and azit indices without a table row are skipped.
                for (int i = 1; i < strings2.Length - 1; i++) {
                    int nCount = 0;

                    int azitIndex = int.Parse(strings2[i][nCount++]);
                    Server5WinBattleTable pAZT = Main.m_GameTableManager.Find_SFB_Table(azitIndex);
                    if (pAZT != null) {
                        pAZT.m_OwnerServerIndex = int.Parse(strings2[i][nCount++]);
                        pAZT.m_OwnerUserIndex = int.Parse(strings2[i][nCount++]);

                        pAZT.m_OwnerUserName = strings2[i][nCount++];
                        
                    }
                }

				UpdateWindow();
                break;
        }
        
        

        // Returns the result code unchanged, whether or not a case handled it.
        return _Result;
    }

    /// <summary>
    /// Uses the general server layer connection instead of the battle connection, with the same
    /// wait-then-send pattern.
    /// </summary>
    public IEnumerator REQ_getserverbattleserverreward(int _OwnerServerIndex, int _AzitBattleUniqueIndex) {
		while (Main.m_PHPServerLayer.isSending()) {
			yield return new WaitForSeconds(0.1f);
		}
		WWWForm form = new WWWForm();
		
		Dictionary<string, string> dic = new Dictionary<string, string>();

		dic.Add("select", "getserver5winbattleserverreward");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
        dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());

        dic.Add("OwnerServerIndex", _OwnerServerIndex.ToString());
        dic.Add("AzitBattleUniqueIndex", _AzitBattleUniqueIndex.ToString());

		form.AddField("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		if( Main.m_PHPServerLayer.ParseDownloadData() == "1" )
		{
			
		}
	}
    public string RES_getserverbattleserverreward(string _Result, string _text) {
        switch (_Result) {
            case "0":
                Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
                break;
            case "1":
                string[] strings = _text.Split('&');
                string[][] strings2 = new string[strings.Length][];
                for (int i = 0; i < strings.Length; i++) {
                    strings2[i] = strings[i].Split('`');
                }


                // Each record except the last holds an item code and an amount. Only the amount is
                // passed to the jewel controller, once per record.
                for (int i = 0; i < strings2.Length - 1; i++) {
                    int nCount = 0;
                    string itemCode = strings2[i][nCount++];
                    int itemValue = int.Parse(strings2[i][nCount++]);

					Main.m_UserData.m_JewelController.SetValue (itemValue);
				}
                break;
        }

        return _Result;
    }

    public void ClickServerRewardBtn() {

        // While m_AzitBattleState is 1, message 319 is shown and no reward request is sent.
        if (Main.m_Server5WinBattleMapWindow.m_AzitBattleState == 1) {
            Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(319));
            return;
        }

        //읽어옴.
        StartCoroutine(REQ_getserverbattleserverreward(this.m_LastWinServerIndex, this.m_AzitBattleUniqueIndex));
    }
}
