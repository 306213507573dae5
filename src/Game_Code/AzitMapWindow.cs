/*
 * Shows the clan azit battle map. InitGUI binds the panel, seven icons and the labels by numeric
 * UI id once. OpenWindow starts the REQ_getazittableinfo request, fills the icons from the AZT
 * table and brings the panel in. RES_getazittableinfo turns the server reply into battle state,
 * start and end times and per-azit owner clans, then refreshes the icons. Update recomputes the
 * countdown about once a second from Main.m_ServerTime and writes it to this window, the lobby tab
 * label and the azit info window. Selecting an icon hands its table row to the azit info window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AzitMapWindow : MonoBehaviour 
{
	private NGUI_MyPanelManager		m_MainPanel;
	
	public bool		m_isVisible;
	bool		m_InitGUI = false;
	
	/// <summary>
	/// Holds seven icons, filled from ids 9520 to 9526 in InitGUI.
	/// </summary>
	private AzitIcon[]	m_AzitMapIcons = new AzitIcon[7];
	BoxCollider	m_MapMoveBoxCollider;
	
	AzitIcon	m_CurSelectedAzitIcon;


	// 공성전 남은 시간.
	UILabel			m_LeftBattleTimeLabel;
	
	// lobby 타임.
	public int m_AzitBattleState;
	public int m_AzitBattleUniqueIndex;
	public int m_NextAzitBattleTime;//실제 진행되는 부분 시간
	public int m_NextAzitBattleEndTime;//실제 진행되는 부분 시간
	
	//lobby 타임 레프트

	GameObject		m_LobbyLeftTimeObj;
	UILabel			m_LobbyLeftTimeLabel;
	bool			m_isLobbyLeftTimeShow = false;

	/// <summary>
	/// Seconds left until the next label refresh. Update subtracts frame time and resets it to 1.0
	/// on reaching zero, so the labels refresh about once a second.
	/// </summary>
	float			m_UpdatTime = 1.0f;
	bool				m_FirstOpen = true;

	public void InitGUI()
	{
		// Later calls return at once, so the id lookups and button bindings happen only once.
		if (m_InitGUI) return;
		else m_InitGUI = true;

		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager>(9500);
		
		for(int i=0 ; i < m_AzitMapIcons.Length ; i++)
		{
			m_AzitMapIcons[i] = NGUI_IDManager.FindInID<AzitIcon>(9520+i);
		}

		NGUI_IDManager.SetButtonEvent(9501, this.gameObject, "ClickCloseBtn");

		m_LeftBattleTimeLabel = NGUI_IDManager.FindInID<UILabel>(9502);
		m_LeftBattleTimeLabel.text = string.Empty;

		NGUI_IDManager.SetButtonEvent(9510, this.gameObject, "ClickLobbyLeftTime");
		m_LobbyLeftTimeObj = NGUI_IDManager.FindInID<Transform>(9510).gameObject;

		m_LobbyLeftTimeLabel = NGUI_IDManager.FindInID<UILabel>(9511);

		// The lobby time tab starts slid to its hidden position.
		ShowLobbyLeftTimePanel(false);
		
	}
	
	public void  ClickLobbyLeftTime()
	{
		m_isLobbyLeftTimeShow = !m_isLobbyLeftTimeShow;

		ShowLobbyLeftTimePanel(m_isLobbyLeftTimeShow);

	}

	// true 면 보이기, false 면 감추기.
	public void	ShowLobbyLeftTimePanel(bool _isShow)
	{
		if( _isShow ) 
		{
			// Slides the tab to local x -105 over 0.25 seconds to show it; the hide branch slides
			// it back to 33.
			LeanTween.moveLocalX(m_LobbyLeftTimeObj, -105, 0.25f).setEase(LeanTweenType.easeInQuart).setLoopClamp().setRepeat(1);
		}
		else
		{
			LeanTween.moveLocalX(m_LobbyLeftTimeObj, 33, 0.25f).setEase(LeanTweenType.easeInQuart).setLoopClamp().setRepeat(1);
		}
	}

	
	void UpdateLeftBattleTimeLabel()
	{
		// Both ends are inclusive, so at exactly the start or end second the labels show the
		// in-progress text instead of a countdown.
		if( Main.m_ServerTime >= Main.m_AzitMapWindow.m_NextAzitBattleTime && Main.m_ServerTime <= Main.m_AzitMapWindow.m_NextAzitBattleEndTime )
		{
			m_LeftBattleTimeLabel.text = ErrorList.GetErrorText( 20419 );	// 진행중.
			m_LobbyLeftTimeLabel.text = ErrorList.GetErrorText( 20420 );	// 진행중.

			Main.m_AzitInfoWindow.m_AzitStateLabel.text = m_LeftBattleTimeLabel.text;
		}
		else
		{
			// 	시간을 타임형식으로 알려줘야지.
			int iLeftBattleTime = (int)(Main.m_AzitMapWindow.m_NextAzitBattleTime - Main.m_ServerTime);
			
			// Splits the remaining seconds. For example, 3725 gives iMin 62, iSec 5 and iHour 1,
			// then iMin becomes 2, formatted as 01:02:05.
			int iMin = iLeftBattleTime / 60;
			int iSec = iLeftBattleTime % 60;
			int iHour = iMin / 60;
			
			iMin = iMin % 60;

			// lobby 타임.

			m_LeftBattleTimeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", iHour, iMin, iSec);
			m_LobbyLeftTimeLabel.text = m_LeftBattleTimeLabel.text;
			Main.m_AzitInfoWindow.m_AzitStateLabel.text = m_LeftBattleTimeLabel.text;
		}
	}

	void Update()
	{
		m_UpdatTime -= Time.deltaTime;
		if( m_UpdatTime <= 0.0f)
		{
			m_UpdatTime = 1.0f;
			
			UpdateLeftBattleTimeLabel();
		}		
	}
	
	void UpdateWindow()
	{
		for(int i=0 ; i< Main.m_GameTableManager.m_AZT.Length ; i++)
		{
			// Row i of the AZT table goes to icon i, so the table must not have more rows than the
			// seven icons.
			m_AzitMapIcons[i].SetData(Main.m_GameTableManager.m_AZT[i]);
		}
	}
	
	public void OpenWindow()
	{		
		StartCoroutine("REQ_getazittableinfo");
		UpdateWindow();
		m_MainPanel.BringIn();
		m_isVisible = true;
		
		Main.m_OptionWindow.ShowTutorialTalk(TutorialType.AZIT, false );
	}	
	
	public void	SetMapFocus(AzitIcon _AzitIcon)
	{
		m_CurSelectedAzitIcon = _AzitIcon;		
		
		Main.m_AzitInfoWindow.OpenWindow( m_CurSelectedAzitIcon.m_pAZT );
	}
	
	public void	SetResetFocus()
	{
	}
	
	public void ClickCloseBtn()
	{
		CloseWindow();
	}
	
	public void	CloseWindow()
	{
		Main.m_LobbyWindowManager.ShowGoldPanel(true);
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}
	
	
	
	private IEnumerator REQ_getazittableinfo()
	{
		// Polls every 0.1 seconds until the shared server layer has no request in flight, since
		// every request goes through its one www field.
		while(Main.m_PHPServerLayer.isSending()) {
			yield return new WaitForSeconds(0.1f);
		}
		WWWForm form = new WWWForm();

		Dictionary<string, string> m_DicParams = new Dictionary<string, string>();
		m_DicParams.Add("select", "getazittableinfo");
		m_DicParams.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		m_DicParams.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());
		
		// The parameters travel AES256-encrypted in a single form field named data.
		form.AddField("data", AES256.GetEncryptString(m_DicParams));

		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
		}
	}
	
	public string	RES_getazittableinfo(string _Result, string _text)
	{
		switch(_Result)
		{
		case "0":
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
		}
			break;
			
		case "1":
		{
			// 팩 개수 확인.
			string[] strRowPacks = _text.Split(new char[] { '&' });
			
			string[][] cntColumns = new string[strRowPacks.Length][];			
			for (int i = 0; i < strRowPacks.Length; ++i)
			{
				cntColumns[i] = strRowPacks[i].Split(new char[] { '`' });
			}			
			
			
			// 0 
			{
				// 첫라인은 전체 데이타.
				Main.m_AzitMapWindow.m_AzitBattleState 				= int.Parse(cntColumns[0][0]);
				Main.m_AzitMapWindow.m_AzitBattleUniqueIndex 		= int.Parse(cntColumns[0][1]);
				Main.m_AzitMapWindow.m_NextAzitBattleTime 			= (int)CommonFuctions.strToTime(cntColumns[0][2]);
				Main.m_AzitMapWindow.m_NextAzitBattleEndTime 		= (int)CommonFuctions.strToTime(cntColumns[0][3]);
				
				// Columns 4 and 5 of the first pack are read only when the user belongs to a clan;
				// a clan index of -1 means none.
				if( Main.m_UserData.m_UserInfo.m_MyClanIndex != -1 )
				{
					Main.m_UserData.m_MyClanData.m_CurRegAzitBattleUniqueIndex = int.Parse(cntColumns[0][4]);
					Main.m_UserData.m_MyClanData.m_CurRegAttackAzitIndex 		  = int.Parse(cntColumns[0][5]);
				}
			}
			
			
			
			// 1~n 값까지 확인.
			for (int i=1; i < cntColumns.Length - 1 ; ++i)
			{
				// Each later pack holds an azit index, an owner clan index and an owner clan name.
				// Packs whose index has no AZT row are skipped, and the loop stops before the last
				// '&' pack, which is never read.
				int pivot = 0;
				int iAzitIndex = int.Parse(cntColumns[i][pivot++]);
				
				AzitTable pAZT = Main.m_GameTableManager.Find_AZT_Table(iAzitIndex);
				if( pAZT != null )
				{
					pAZT.m_OwnerClanIndex = int.Parse(cntColumns[i][pivot++]);
					pAZT.m_OwnerClanName = cntColumns[i][pivot++];
				}
			}

			UpdateWindow();
		}
			break;
		}
		
		return _Result;
	}	
}
