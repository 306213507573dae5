/*
 * Drives the server-battle map window, which shows three base icons with their owners and a
 * once-per-second countdown to the next base battle. OpenWindow fills the icons from the local
 * table at once and starts REQ_getazittableinfo. The reply, passed to RES_getazittableinfo, stores
 * the battle state, unique index and start and end times, writes owners into the table rows and
 * refreshes the icons. Update reads those stored times for the countdown text, which is also
 * copied into the info window's state label. The reward button reuses the stored unique index, so
 * the table info reply must have arrived before a reward request carries a meaningful value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ServerBattleMapWindow : MonoBehaviour {
	private NGUI_MyPanelManager m_MainPanel = null;
	public	bool			m_isVisible = false;
	
	private bool			m_InitGUI = false;
	private BoxCollider		m_MapMoveBoxCollider;
	
	private ServerBattleIcon[] m_AzitMapIcons = new ServerBattleIcon[3];

	private ServerBattleIcon m_CurSelectedAzitIcon = null;

	private UILabel m_LeftBattleTimeLabel = null;
	private float m_UpdatTime = 1.0f;

	public int m_AzitBattleState = 0;
	public int m_AzitBattleUniqueIndex = 0;
	public int m_NextAzitBattleTime = 0;
	public int m_NextAzitBattleEndTime = 0;

	private bool m_FirstOpen = true;
	private bool m_isLobbyLeftTimeShow = false;

	/// <summary>
	/// Runs only once, guarded by m_InitGUI, and binds the panel, the three icons (IDs 11520 to
	/// 11522), the close button and the countdown label by their UI IDs.
	/// </summary>
	public void InitGUI(){
		if(m_InitGUI){
			return;
		}
		m_InitGUI = true;

		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(11500);
		
		// Azit map
		for(int i=0; i<m_AzitMapIcons.Length; i++){
			m_AzitMapIcons[i] = NGUI_IDManager.FindInID<ServerBattleIcon>(11520 + i);
		}
		
		NGUI_IDManager.SetButtonEvent(11501, gameObject, "ClickCloseBtn");

		m_LeftBattleTimeLabel = NGUI_IDManager.FindInID<UILabel>(11502);
		m_LeftBattleTimeLabel.text = string.Empty;
	}
	
	/*
	 * 기사단 점령전 시간표시
	 */
	void UpdateLeftBattleTimeLabel(){
		// 점령전이 진행중
		if(Main.m_ServerTime >= m_NextAzitBattleTime && Main.m_ServerTime <= m_NextAzitBattleEndTime){
			m_LeftBattleTimeLabel.text = ErrorList.GetErrorText(20419);
			Main.m_ServerBattleInfoWindow.m_AzitStateLabel.text = m_LeftBattleTimeLabel.text;
			return;
		}
		int diffTime = (int)(m_NextAzitBattleTime - Main.m_ServerTime);
		
		int diffHour = diffTime / 60;
		int diffSec = diffTime % 60;

		int diffDay =(diffHour / 60);
		diffHour =(diffHour % 60);

		m_LeftBattleTimeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", diffDay, diffHour, diffSec);
		Main.m_ServerBattleInfoWindow.m_AzitStateLabel.text = m_LeftBattleTimeLabel.text;

	}
	
	/// <summary>
	/// Counts down one second of frame time between label refreshes, so the text changes at most
	/// once per second however high the frame rate is.
	/// </summary>
	void Update () {
		m_UpdatTime -= Time.deltaTime;
		
		if(m_UpdatTime <= 0.0f){
			m_UpdatTime = 1.0f;
			UpdateLeftBattleTimeLabel();
		}
	}
		

	// update window
	private void UpdateWindow(){
		for(int i =0;i  < Main.m_GameTableManager.m_SBT.Length; i++){
			m_AzitMapIcons[i].SetData(Main.m_GameTableManager.m_SBT[i]);
		}
	}
	
	/*
	 * open window
	 */
	public void OpenWindow(){
		StartCoroutine("REQ_getazittableinfo");

		UpdateWindow();

		m_MainPanel.BringIn();
		m_isVisible = true;
	}
	
	/// <summary>
	/// Remembers the clicked icon and opens the info window for that icon's table row.
	/// </summary>
	public void SetMapFocus(ServerBattleIcon _AzitIcon){
		m_CurSelectedAzitIcon = _AzitIcon;

		Main.m_ServerBattleInfoWindow.OpenWindow(m_CurSelectedAzitIcon.m_pAZT);
	}

	public void SetResetFocus(){
		
	}

	public void ClickCloseBtn(){
		CloseWindow();
	}

	public void CloseWindow(){
		Main.m_LobbyWindowManager.ShowGoldPanel(true);
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}
	
	#region @PACKET
	
	/// <summary>
	/// Polls every 0.1 s until the battle server layer is idle, then posts the encrypted user, clan
	/// and server fields and waits for the response.
	/// </summary>
	private IEnumerator REQ_getazittableinfo(){
		while(Main.m_PHPServerBattle.isSending()){
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "getazittableinfo");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());
		dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());
		
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerBattle.www = new WWW(Main.m_PHPServerBattle.url, form);
		Main.m_PHPServerBattle.SentPacket();
		yield return Main.m_PHPServerBattle.www;
		Main.m_PHPServerBattle.ReceivePacket();
		
		if(Main.m_PHPServerBattle.ParseDownloadData() == "1"){
		}
	}
	
	/// <summary>
	/// A "1" reply is split on '&amp;' into records and each record on '`' into fields. Record 0
	/// holds state, unique index, start time and end time. Records 1 up to the second-to-last hold
	/// base index, owner server, owner clan and clan name. The final piece, which is empty when the
	/// text ends with '&amp;', is not read. A base index with no table row is skipped. The call
	/// returns _Result unchanged.
	/// </summary>
	public string RES_getazittableinfo(string _Result, string _text){
		switch(_Result){
		case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage ,string.Empty);
			break;
		case "1":
			string[] firstSplit = _text.Split('&');
			string[][] totalData = new string[firstSplit.Length][];
			
			// 두번째 파싱
			for(int i=0; i<firstSplit.Length; i++){
				totalData[i] = firstSplit[i].Split('`');
			}

			Main.m_ServerBattleMapWindow.m_AzitBattleState = int.Parse(totalData[0][0]);
			Main.m_ServerBattleMapWindow.m_AzitBattleUniqueIndex = int.Parse(totalData[0][1]);
			Main.m_ServerBattleMapWindow.m_NextAzitBattleTime = CommonFuctions.strToTime(totalData[0][2]);					
			Main.m_ServerBattleMapWindow.m_NextAzitBattleEndTime= CommonFuctions.strToTime(totalData[0][3]);
			
			// Starts at 1 because record 0 is the header parsed above.
			for(int i=1; i<totalData.Length-1; i++){
				int pos = 0;
				
				int AzitIndex							= int.Parse(totalData[i][pos++]);
				ServerBattleTable pAZT = Main.m_GameTableManager.Find_SBT_Table(AzitIndex);
				
				if(pAZT != null){
					pAZT.m_OwnerServerIndex = int.Parse(totalData[i][pos++]);
					pAZT.m_OwnerClanIndex = int.Parse(totalData[i][pos++]);
					pAZT.m_OwnerClanName = totalData[i][pos++];
				}
			}
						
			UpdateWindow();
			
			break;
		}
		
		return _Result;
	}


	/// <summary>
	/// Uses m_PHPServerLayer rather than the battle server layer, so it waits on that layer's own
	/// sending state.
	/// </summary>
	public IEnumerator REQ_getserverbattleserverreward(int _AttackAzitIndex, int _ClanIndex, int _OwnerServerIndex, int _AzitBattleUniqueIndex){
		while(Main.m_PHPServerLayer.isSending()){
			yield return new WaitForSeconds(0.1f);
		}
		
		WWWForm form = new WWWForm();
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "getserverbattleserverreward");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("AttackAzitIndex", _AttackAzitIndex.ToString());
		dic.Add("ClanIndex", _ClanIndex.ToString());
		dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());
		dic.Add("OwnerServerIndex", _OwnerServerIndex.ToString());
		dic.Add("AzitBattleUniqueIndex", _AzitBattleUniqueIndex.ToString());
		
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if(Main.m_PHPServerLayer.ParseDownloadData() == "1"){
		}
	}
	
	/// <summary>
	/// For a "1" reply, each record except the final piece sets the jewel balance from its second
	/// field. When several records are present, the last one wins.
	/// </summary>
	public string RES_getserverbattleserverreward(string _Result, string _text){
		switch(_Result){
		case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage ,string.Empty);
			break;
		case "1":
			string[] firstSplit = _text.Split('&');
			string[][] totalData = new string[firstSplit.Length][];
			
			// 두번째 파싱
			for(int i=0; i<firstSplit.Length; i++){
				totalData[i] = firstSplit[i].Split('`');
			}
			
			for(int i=0; i<totalData.Length-1; i++){
				string serverResult = totalData[i][0];
				int rewardItem = int.Parse(totalData[i][1]);

				Main.m_UserData.m_JewelController.SetValue(rewardItem);
			}
			
			break;
		}
		
		return _Result;
	}
	#endregion
		
	// 서버 보상 버튼
	public void ClickServerRewardBtn(ServerBattleIcon _ServerBattleIcon){
		StartCoroutine( REQ_getserverbattleserverreward(_ServerBattleIcon.m_pAZT.m_Index, Main.m_UserData.m_UserInfo.m_MyClanIndex,
		                                                _ServerBattleIcon.m_pAZT.m_OwnerServerIndex, m_AzitBattleUniqueIndex) );	
	}
}
