/*
 * Shows one private azit's state and its registered attackers in a scrolling list, and talks to
 * the PHP server layer for info, registration, stage start, stage end and periodic HP reports.
 * Each REQ_ coroutine waits until the server layer is no longer sending, builds a key/value
 * dictionary, posts it as the "data" field, waits for the reply and hands it to ParseDownloadData.
 * The RES_ methods take a result code and a text body whose records are split on '&' and whose
 * fields are split on '`'. InitGUI must run before OpenWindow, because ClearWindow and
 * UpdateWindow write to labels it looks up. m_pCurAZT, m_UserList and the pooled m_SlotList are
 * the state shared by the window, list and response code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class PrivateAzitInfoWindow : MonoBehaviour
{
	
	NGUI_MyPanelManager		m_MainPanel;
	public	bool			m_isVisible;
	private UIPanel			m_UIScrollViewPanel;
	private UIScrollView	m_UIScrollView;
	private UIGrid			m_Grid;
	private GameObject		m_SlotPrefab;
	/// <summary>
	/// Pool of slot components created under the grid; entries are never removed, only toggled
	/// through m_isUse and SetActive.
	/// </summary>
	private	List<AzitBattleRegUserListSlot>			m_SlotList = new List<AzitBattleRegUserListSlot>();
	
	/// <summary>
	/// Users parsed from the last info reply; UpdateList sorts this list in place before filling
	/// slots.
	/// </summary>
	public	List<UserInfo>			m_UserList = new List<UserInfo>();
	public	PrivateAzitTable    m_pCurAZT;	//현재 보고 있는 지역
	
	
	//슬롯에 들어 있던 이미지들
	private UISprite		m_SlectedAreaImage;
	private	UILabel			m_SlectedAreaImageAreaName;
	private	UILabel			m_OwnerClanNameLabel;
	private	UILabel			m_RubyRespawnTimeLabel;
	private	UILabel			m_RegClanCntLabel;
	private	UILabel			m_PastOwnerClanNameLabel;
	private UIButton		m_RegBtn;
	private UIButton		m_AttackBtn;
	private UILabel			m_RegBtnPriceLabel;
	private UILabel			m_AttackBtnPriceLabel;
	public	UILabel			m_AzitStateLabel;
	private UILabel			m_AzitHPLabel;
	
	/// <summary>
	/// Set by UpdateWindow from the level table and checked by ClickRegBtn against the player's
	/// gold; it stays 0 until the first info reply has been shown.
	/// </summary>
	private	int				m_iRegPrice;
	private	int				m_iAttackPrice;
	
	private	bool			m_InitGUI;
	
	/// <summary>
	/// Countdown used by Update; the huge value keeps it from reaching zero until UpdateList sets
	/// it to 0.1 seconds.
	/// </summary>
	float					m_UpdateInvenLefeTime = 1000000000.0f;

	private AzitResultInfo	m_AzitResultInfo = new AzitResultInfo();

	private	bool			m_RegEnable;
	private	bool			m_AttackAble;
	
	/// <summary>
	/// Counts rewarded HP reports down from 3; see RES_reportreducehp.
	/// </summary>
	float					m_ShowDelayTime = 3.0f;
	long					m_LastMessageTime = 0;


	private UILabel			m_ConquerMITDropBonusLabel;
	private UILabel			m_ConquerGoldDropBonusLabel;
	private UILabel			m_ConquerExpBonusLabel;

	private int				m_TestAttack;
	
	//-----------------------------------------------------------------------------------------
	public void InitGUI()		//최초에 한번만.
	{
		// Guard so the repeated lookups and button bindings happen only once per component.
		if(m_InitGUI)	return;


		m_InitGUI = true;


		
		m_MainPanel				= NGUI_IDManager.FindInID<NGUI_MyPanelManager>(12300);
		
		m_UIScrollView			= NGUI_IDManager.FindInID<UIScrollView>(12320);
		m_UIScrollViewPanel		= NGUI_IDManager.FindInID<UIPanel>(12320);
		m_Grid					= NGUI_IDManager.FindInID<UIGrid>(12321);
		
		m_SlotPrefab			= NGUI_IDManager.FindInID<Transform>(12399).gameObject;
		// The prefab is kept hidden and only cloned by GetEmptySlot.
		m_SlotPrefab.SetActive(false);

		
		NGUI_IDManager.SetButtonEvent(12302,	this.gameObject, "CloseWindow");

		m_SlectedAreaImage					= NGUI_IDManager.FindInID<UISprite>(12303);
		m_SlectedAreaImageAreaName			= NGUI_IDManager.FindInID<UILabel> (12304);
		m_OwnerClanNameLabel				= NGUI_IDManager.FindInID<UILabel>(12310);
		m_RubyRespawnTimeLabel				= NGUI_IDManager.FindInID<UILabel>(12311);
		m_RegClanCntLabel					= NGUI_IDManager.FindInID<UILabel>(12312);
		m_PastOwnerClanNameLabel			= NGUI_IDManager.FindInID<UILabel>(12313);
		NGUI_IDManager.SetButtonEvent(12314,  this.gameObject, "ClickAttackBtn");
		NGUI_IDManager.SetButtonEvent(12326,  this.gameObject, "ClickTestAttackBtn");
		NGUI_IDManager.SetButtonEvent(12316,  this.gameObject, "ClickRegBtn");
		m_AttackBtn							= NGUI_IDManager.FindInID<UIButton>(12314);
		m_RegBtn							= NGUI_IDManager.FindInID<UIButton>(12316);
		m_RegBtnPriceLabel					= NGUI_IDManager.FindInID<UILabel>(12317);
		m_AttackBtnPriceLabel				= NGUI_IDManager.FindInID<UILabel>(12315);
		m_AzitStateLabel					= NGUI_IDManager.FindInID<UILabel>(12318);
		m_AzitHPLabel						= NGUI_IDManager.FindInID<UILabel>(12319);
		NGUI_IDManager.SetButtonEvent(12322,  this.gameObject, "ClickUpdateConquerState");

		m_ConquerMITDropBonusLabel			= NGUI_IDManager.FindInID<UILabel>(12323);
		m_ConquerGoldDropBonusLabel			= NGUI_IDManager.FindInID<UILabel>(12324);
		m_ConquerExpBonusLabel				= NGUI_IDManager.FindInID<UILabel>(12325);
	}

	private void ClickUpdateConquerState()
	{
		// Re-requests the current azit; the reply refills the labels and list through
		// RES_getazitinfo.
		StartCoroutine(REQ_getazitinfo(m_pCurAZT.m_Index));
	}
	#region [신청 버튼]
	void ClickRegBtn()
	{
		// The player cannot register against an azit whose owner name equals their own nickname.
		if(Main.m_UserData.m_UserInfo.m_NickName == m_pCurAZT.m_OwnerUserName)
		{
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage,
			                                     ErrorList.GetErrorText(20561)
			                                     );
			return;
		}
		
		//등록
		if(!Main.m_UserData.m_GoldController.isEnoughValue(m_iRegPrice))
		{
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage,
			                                     ErrorList.GetErrorText(125)
			                                     );
			return;
		}
		
		// The gold check uses m_iRegPrice, so it reflects the level-table price only after
		// UpdateWindow has run for this azit.
		StartCoroutine(REQ_regazitattack(m_pCurAZT.m_Index, Main.m_UserData.m_UserInfo.m_MyClanIndex));
	}
	#endregion
	
	#region [공격 버튼]
	void ClickAttackBtn()
	{
		// Builds a fixed stage description in code and passes it to the deck window together with
		// StageType.PrivateAzit.
		StageStateTable SST		= new StageStateTable();
		SST.m_UseMapIndex		= 15;
		SST.m_iMGT_Index		= 1008; 
		SST.m_iMonsterLevel		= 50;
		Main.m_DeckWindowManager.OpenWindow(SST, ErrorList.GetErrorText(20503), StageType.PrivateAzit, 0);
		
	}
	#endregion

	// 창 열었을 때 처리----------------------------------------------------------------------
	public void OpenWindow(PrivateAzitTable _pAZT)
	{
		m_pCurAZT	= _pAZT;
		
		// Labels and list are emptied first, so values from a previously viewed azit do not remain
		// while the request is in flight.
		ClearWindow();
		
		StartCoroutine(REQ_getazitinfo(m_pCurAZT.m_Index));
		
		Main.m_LobbyWindowManager.ShowGoldPanel(true);
		
		m_MainPanel.BringIn();
		m_isVisible = true;
	}
	
	// 창 지웠을 때 처리.
	void ClearWindow()
	{
		// Emptying the list before UpdateList hides every slot that is in use.
		m_UserList.Clear();
		UpdateList();
		
		m_SlectedAreaImageAreaName.text		= string.Empty;
		m_OwnerClanNameLabel.text			= string.Empty;
		m_RubyRespawnTimeLabel.text			= string.Empty;
		m_RegClanCntLabel.text				= string.Empty;
		m_PastOwnerClanNameLabel.text		= string.Empty;
		m_RegBtnPriceLabel.text				= string.Empty;
		m_AttackBtnPriceLabel.text			= string.Empty;
		m_AzitHPLabel.text					= string.Empty;
	}
	
	void UpdateWindow()
	{
		// In the Reg state registration is on and attack is off; otherwise attack depends only on
		// whether the azit has an owner (an owner index of -1 means none).
		if(Main.m_PrivateAzitMapWindow.m_AzitBattleState == (int)EAzitBattleState.Reg)
		{
			m_RegEnable			= true;
			m_AttackAble		= false;
			m_AzitStateLabel.text = ErrorList.GetErrorText(20417);
		}
		else
		{
			m_RegEnable			= false;
			
			if(m_pCurAZT.m_OwnerUserIndex != -1)
			{
				m_AzitStateLabel.text = ErrorList.GetErrorText(20418);
				m_AttackAble		= false;
			}
			else
			{
				m_AzitStateLabel.text = ErrorList.GetErrorText(20419);
				m_AttackAble		= true;
			}
		}
		// Overrides the result above: during Reg, the azit that the player's clan registered for
		// in the current battle becomes attackable.
		if(   Main.m_PrivateAzitMapWindow.m_AzitBattleUniqueIndex == Main.m_UserData.m_MyClanData.m_CurRegPrivateAzitBattleUniqueIndex
		      &&m_pCurAZT.m_Index == Main.m_UserData.m_MyClanData.m_CurRegAttackPrivateAzitIndex
		      && Main.m_PrivateAzitMapWindow.m_AzitBattleState == (int)EAzitBattleState.Reg
		      )
		{
			//내가 신청한 지역..
			m_AttackAble = true;
		}
		
		m_SlectedAreaImage.spriteName = string.Format("ui_personalworld_{0}", m_pCurAZT.m_ImageIndex);
		m_SlectedAreaImage.MakePixelPerfect();
		
		m_SlectedAreaImageAreaName.text			= string.Format("Lv.{0} {1}", 
		                                                    m_pCurAZT.m_AzitMonsterLevel,
		                                                    m_pCurAZT.m_Name[Main.m_UserData.m_SelectedLanguageIndex]
		                                                    );
		m_OwnerClanNameLabel.text			= string.Format("{0}",m_pCurAZT.m_OwnerUserName);
		CharLevelTable pCLT					= Main.m_GameTableManager.Find_LVT_Table(m_pCurAZT.m_AzitMonsterLevel);
		// The cast to int happens before the division, so this is integer division: 12345 shows as
		// "12,345"/10 = 1,234 with N0 grouping.
		m_RubyRespawnTimeLabel.text			= string.Format("{0:N0}", (int)pCLT.m_iMinExp/10);
		
		m_RegClanCntLabel.text				= string.Format("{0}",m_pCurAZT.m_RegUserCnt);
		m_PastOwnerClanNameLabel.text		= string.Format("{0}",m_pCurAZT.m_OldOwnerUserName);
		// MonsterLevel별 가격
		m_RegBtnPriceLabel.text				= string.Format("{0:N0}", (int)pCLT.m_iNextLevelNeedExp*1);
		m_AttackBtnPriceLabel.text			= string.Format("{0:N0}", (int)pCLT.m_iOneBattleGetGold*10);
		
		
		m_AzitHPLabel.text					= string.Format("{0:N0}",m_pCurAZT.m_RewardRuby);

		// Stored again as ints so ClickRegBtn can compare them with gold without parsing the
		// labels.
		m_iRegPrice							= (int)pCLT.m_iNextLevelNeedExp * 1;
		m_iAttackPrice						= (int)pCLT.m_iOneBattleGetGold * 10;
		
		
		UpdateList();
	}
	
	void OpenAzitStage()
	{
		// Stage type is set before OpenStage so the stage opens in private azit mode with a fixed
		// map and group index.
		Main.m_Stage.m_StageType	= StageType.PrivateAzit;
		
		StageStateTable SST			= new StageStateTable();
		SST.m_UseMapIndex			= 15;
		SST.m_iMGT_Index			= 1008; 
		
		Main.m_Stage.m_CurSST		= SST;
		Main.m_Stage.OpenStage(Main.m_Stage.m_CurSST);
		// Closes the PvP window as part of entering the stage.
		Main.m_PvPWindow.CloseWindow();
	}
	
	// 창 닫기.
	public void CloseWindow()
	{
		Main.m_WorldMapWindow.SetResetFocus();
		
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}
	
	//슬롯 리스트 초기화
	#region [슬롯 초기화 정보 관련]
	private void ClearList()
	{
		// Used slots are only deactivated and marked free, so GetEmptySlot can reuse them without
		// creating new objects.
		for(int i =0; i<m_SlotList.Count; i++)
		{
			if(m_SlotList[i].m_isUse == false)continue;
			
			m_SlotList[i].m_isUse = false;
			m_SlotList[i].gameObject.SetActive(false);
		}
	}
	#endregion
	
	//안쓰는 슬롯 준비
	#region [슬롯 초기화 정보 관련]
	private AzitBattleRegUserListSlot GetEmptySlot()
	{	//안쓰는 슬롯이 있나 확인
		// A free pooled slot is reused first; a new clone is made only when every pooled slot is
		// in use.
		for(int i =0; i<m_SlotList.Count; i++)
		{
			if(m_SlotList[i].m_isUse == false)
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive(true);
				return m_SlotList[i];
			}
		}
		// The clone is parented under the grid; any UIPanel copied from the prefab is destroyed so
		// the new slot does not carry a panel of its own.
		GameObject SlotObject							= NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
		UIPanel pChild = SlotObject.GetComponent<UIPanel>();
		if(pChild)
		{
			Destroy(pChild);
		}
		AzitBattleRegUserListSlot pSlot		= SlotObject.GetComponent<AzitBattleRegUserListSlot>();
		// If the clone has no slot component, null is returned and UpdateList skips that user.
		if(pSlot != null)
		{
			pSlot.m_isUse								= true;
			pSlot.gameObject.SetActive(true);
			m_SlotList.Add(pSlot);
		}
		
		return pSlot;
	}
	#endregion
	
	/// <summary>
	/// Comparison for List.Sort that puts higher left HP first: 500 vs 200 returns -1, so 500 comes
	/// first; equal values return 0.
	/// </summary>
	public	int LeftHPSort(UserInfo p1, UserInfo p2)
	{	//남은 체력 내림차순
		if((long)p1.m_CurRegAttackPrivateAzitLeftHP < (long)p2.m_CurRegAttackPrivateAzitLeftHP)
			return 1;
		else if((long)p1.m_CurRegAttackPrivateAzitLeftHP > (long)p2.m_CurRegAttackPrivateAzitLeftHP)
			return -1;
		return 0;
	}
	
	#region [슬롯 정보 업데이트]
	public void UpdateList()
	{
		ClearList();
		
		// Sorting happens here and not in the reply parser, so every refresh orders by left HP.
		m_UserList.Sort(LeftHPSort);
		
		//남은 체력 순으로 정렬된 순서대로.
		for(int i=0; i<m_UserList.Count; ++i)
		{
			UserInfo pUI	= m_UserList[i];
			if(pUI == null)continue;
			
			AzitBattleRegUserListSlot pSlot		= GetEmptySlot();
			if(pSlot != null)
			{
				// The index passed is the sorted position, so slot data reflects the order after
				// sorting.
				pSlot.SetData(pUI, i);
				
				if(pUI.m_ID	== Main.m_UserData.m_UserInfo.m_ID)
				{
					// The player's own entry is named "00000", the smallest name given out.
					pSlot.name		= string.Format("{0:00000}",0);
				}
				else
				{
					// Name is built from the fraction of HP removed: left 250 of max 1000 gives
					// percent 0.75, 10000 − 75 = 9925 and the name "09925"; less HP left gives a
					// smaller number.
					float percent =  1.0f - ((long)pUI.m_CurRegAttackPrivateAzitLeftHP / (float)(long)pUI.m_CurRegAttackPrivateAzitMaxHP);
					pSlot.name		= string.Format("{0:00000}",10000.0f - (percent*100.0f));
				}
				
				//미리 정렬한 대로에 이름에 순서를 주고 그대로 남은 체력이 적게 남은 순대로 배치되게 한다.
			}
		}
		m_Grid.repositionNow = true;	//곧바로 재정렬 하라고 하지만 그래도 제대로 정렬되지 않아서 맨 위부터 아래로.
		// Starts the short countdown that makes Update refresh the scroll view about 0.1 seconds
		// after the grid is rebuilt.
		m_UpdateInvenLefeTime = 0.1f;
	}
	#endregion

	void Update()
	{
		// 위치가 이상하게 잡혀서.Panel까지 바꾸게함.
		m_UpdateInvenLefeTime -= Time.deltaTime;
		if(m_UpdateInvenLefeTime< 0.0f)
		{
			// Resetting to the huge value makes the refresh below run once per UpdateList call.
			m_UpdateInvenLefeTime = 1000000000.0f;
			
			// Alpha is changed and restored, and the scrollbar is moved to 0.01 first, so the
			// final 0 is a real change rather than a repeat of its current value; the scroll view
			// then recomputes scrollbars and position.
			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1.0f;
			if(m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.01f;
			if(m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.0f;
			m_UIScrollView.UpdateScrollbars(true);
			m_UIScrollView.UpdatePosition();
			if(m_UIScrollView.verticalScrollBar != null)
				m_UIScrollView.verticalScrollBar.value = 0.0f;
		}
	}

	private IEnumerator REQ_getazitinfo(int _AzitIndex)
	{
		// Requests are serialized through the shared server layer: each coroutine polls every 0.1
		// seconds until no other send is active.
		while(Main.m_PHPServerLayer.isSending() == true)
			yield return new WaitForSeconds(0.1f);
		
		WWWForm form=new WWWForm();
		
		Dictionary<string,string> dic=new Dictionary<string,string>();
		dic.Add("select","getprivateazitinfo");
		dic.Add("UserID",Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("AzitIndex",_AzitIndex.ToString());
		// The dictionary is passed to AES256.GetEncryptString and only its output is posted.
		form.AddField( "data", AES256.GetEncryptString(dic) );
		
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1") {

		}
	}
	
	/// <summary>
	/// On "1" the first record holds the azit header (8 fields) and each later record holds one
	/// user (8 fields).
	/// </summary>
	public string RES_getazitinfo( string _Result , string _text )
	{
		switch(_Result)
		{
		case "0":
			// Code "0" shows a message box with an empty text.
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, "");
			break;
		case "1":
			string[] get;
			string[][] azit;
			
			// The last piece after splitting is skipped below: "h&u1&u2&" gives four pieces, so
			// users are read from pieces 1 and 2 only.
			get = _text.Split('&');
			
			azit = new string[get.Length][];
			for(int i=0;i<get.Length;i++)
			{
				azit[i]=get[i].Split('`');
			}
			
			int count			= 0;
			int iPaztIndex		= int.Parse(azit[0][count++]);
			// The header is written into the table entry looked up by index, and the battle state
			// and times go into the map window; UpdateWindow later reads m_pCurAZT and the map
			// window.
			PrivateAzitTable invPAZT = Main.m_GameTableManager.Find_PAZ_Table(iPaztIndex);

			Main.m_PrivateAzitMapWindow.m_AzitBattleState = int.Parse(azit[0][count++]);
			Main.m_PrivateAzitMapWindow.m_NextAzitBattleTime = CommonFuctions.strToTime(azit[0][count++]);
			Main.m_PrivateAzitMapWindow.m_NextAzitBattleEndTime = CommonFuctions.strToTime(azit[0][count++]);
			invPAZT.m_OwnerUserIndex	= int.Parse(azit[0][count++]);
			invPAZT.m_OwnerUserName		= azit[0][count++];
			invPAZT.m_RegUserCnt		= int.Parse(azit[0][count++]);
			invPAZT.m_OldOwnerUserName	= azit[0][count++];
			
			// The list is rebuilt from scratch, so a user missing from the reply disappears.
			m_UserList.Clear();
			for(int i =1;i<azit.Length-1;i++)
			{
				count = 0;
				UserInfo pUI			= new UserInfo();
				pUI.server_id			= int.Parse(azit[i][count++]);
				pUI.m_ID				= azit[i][count++];
				pUI.m_NickName			= azit[i][count++];
				pUI.m_MyClanName		= azit[i][count++];
				pUI.m_PrivateAzitAttackCnt = int.Parse(azit[i][count++]);
				pUI.m_PrivateAzitWinCnt	= int.Parse(azit[i][count++]);
				pUI.m_CurRegAttackPrivateAzitLeftHP	= long.Parse(azit[i][count++]);
				pUI.m_CurRegAttackPrivateAzitMaxHP	= long.Parse(azit[i][count++]);
				m_UserList.Add (pUI);
			}
			
			// UpdateWindow also calls UpdateList, which sorts the new users and fills the slots.
			UpdateWindow();
			break;
		}
		return _Result;
	}
	
	//------------------------------------------------------------ 스테이지 들어가는 요청
	
	public IEnumerator REQ_startazit(int _AttackAzitIndex, int _ClanIndex)
	{
		while(Main.m_PHPServerLayer.isSending() == true)
			yield return new WaitForSeconds(0.1f);
		
		WWWForm form=new WWWForm();
		
		Dictionary<string,string> dic=new Dictionary<string,string>();
		dic.Add("select","startprivateazit");
		dic.Add("UserID",Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("StageStartCnt",Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
		dic.Add("AttackAzitIndex",_AttackAzitIndex.ToString());
		dic.Add("ClanIndex",_ClanIndex.ToString());
		form.AddField( "data", AES256.GetEncryptString(dic) );
		
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1") {

		}
	}
	
	/// <summary>
	/// Codes "2" to "7" each show their own error text; only "1" enters the stage.
	/// </summary>
	public string RES_startazit( string _Result , string _text)
	{
		switch(_Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, "");
			break;
		case "2":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(170));
			break;
		case "3":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(171));
			break;
		case "4":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(172));
			break;
		case "5":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(173));
			break;
		case "6":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(125));
			break;
		case "7":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(174));
			break;
		case "1":
			string[] get;
			string[][] azit;
			
			get = _text.Split('&');
			azit = new string[get.Length][];
			for(int i=0;i<get.Length;i++)
			{
				azit[i]=get[i].Split('`');
			}
			
			// Every record except the trailing piece is applied; field 0 is skipped because count
			// starts at 1, and fields 1 to 3 are stage start count, gold and boss HP.
			for(int i=0;i<azit.Length-1;i++)
			{
				int count = 1;
				Main.m_Stage.m_StageType				= StageType.PrivateAzit;
				Main.m_UserData.m_UserInfo.m_StageStartCnt	= int.Parse(azit[i][count++]);
				long golda = long.Parse(azit[i][count++]);
				Main.m_UserData.m_GoldController.SetValue(golda);
				long bossHp = long.Parse(azit[i][count++]);
				
				// Drop counts are -1, and the coin count, experience and stage index are 0; only
				// the boss max HP comes from the server.
				ServerStageStartInfo pSSSI		= new ServerStageStartInfo();
				pSSSI.m_StageIndex				= 0;
				pSSSI.m_ItemDropCnt[0]			= -1;
				pSSSI.m_ItemDropCnt[1]			= -1;
				pSSSI.m_ItemDropCnt[2]			= -1;
				pSSSI.m_DropCoinCnt				= 0;
				pSSSI.m_ExpValue				= 0;
				pSSSI.m_RaidBossMaxHP			= (long)bossHp;
				
				Main.m_BattleManager.SetServerStageStartInfo(pSSSI);
			}
			
			// Both windows are closed and group info reset before OpenAzitStage, so the stage
			// opens with no azit windows left showing.
			Main.m_PrivateAzitMapWindow.CloseWindow();
			CloseWindow();
			
			Main.m_BattleManager.ResetGroupInfo();
			OpenAzitStage();			
			break;
		}
		return _Result;
	}
	
	
	//------------------------------------------------------------ 아지트 공격 등록하기
	
	
	public IEnumerator REQ_regazitattack(int _AttackAzitIndex, int _ClanIndex)
	{
		while(Main.m_PHPServerLayer.isSending() == true)
			yield return new WaitForSeconds(0.1f);
		
		WWWForm form=new WWWForm();
		
		Dictionary<string,string> dic=new Dictionary<string,string>();
		dic.Add("select","regprivateazitattack");
		dic.Add("UserID",Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("AttackAzitIndex",_AttackAzitIndex.ToString());
		form.AddField( "data", AES256.GetEncryptString(dic) );
		
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1") {

		}
	}
	
	/// <summary>
	/// On "1" the gold is updated from field 1 of each record, then the azit is re-requested so the
	/// count and list show the new registration.
	/// </summary>
	public string RES_regazitattack( string _Result , string _text)
	{
		switch(_Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, "");
			break;
		case "2":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(175));
			break;
		case "3":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(20562));
			break;
		case "4":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(125));
			break;
		case "1":
			string[] get;
			string[][] azit;
			
			get = _text.Split('&');
			azit = new string[get.Length][];
			for(int i=0;i<get.Length;i++)
			{
				azit[i]=get[i].Split('`');
			}
			
			for(int i=0;i<azit.Length-1;i++)
			{
				int count = 1;
				long golda = long.Parse(azit[i][count++]);
				Main.m_UserData.m_GoldController.SetValue(golda);
			}
			// The refetch uses m_pCurAZT, so it refreshes whichever azit is open in this window.
			StartCoroutine(REQ_getazitinfo(m_pCurAZT.m_Index));
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(207));
			break;
		}
		return _Result;
	}
	
	
	//------------------------------------------------------------ 스테이지 종료
	
	public IEnumerator REQ_endazit()
	{
		while(Main.m_PHPServerLayer.isSending() == true)
			yield return new WaitForSeconds(0.1f);
		
		WWWForm form=new WWWForm();
		
		Dictionary<string,string> dic=new Dictionary<string,string>();
		dic.Add("select","endprivateazit");
		dic.Add("UserID",Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("StageStartCnt",Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
		
		// The total attack value and the boss's current HP are read from the running battle at
		// send time.
		ServerStageStartInfo pClientStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
		
		dic.Add("AttackPoint",pClientStageStartInfo.m_TotalAttackValue.ToString());
		dic.Add("CurBossHP",Main.m_BattleManager.m_PrivateAzitBattleBoss.m_CharStateValue.m_CurHP.ToString());
		
		// The achievement count is added before the post, so it is counted whatever the server
		// replies.
		Main.m_AchievementListWindow.AddAchievementCnt(ENUM_ACHIEVEMENT_LIST.AchievementPrivateAzit, 1);
		
		form.AddField( "data", AES256.GetEncryptString(dic) );
		
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1") {

		}
	}
	
	/// <summary>
	/// Each failure code increments the local stage start count; on "1" the count is taken from the
	/// server reply instead.
	/// </summary>
	public string RES_endazit( string _Result , string _text)
	{
		switch(_Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, "");
			++Main.m_UserData.m_UserInfo.m_StageStartCnt;
			break;
		case "2":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(170));
			++Main.m_UserData.m_UserInfo.m_StageStartCnt;
			break;
		case "3":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(173));
			++Main.m_UserData.m_UserInfo.m_StageStartCnt;
			break;
		case "4":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(20563));
			++Main.m_UserData.m_UserInfo.m_StageStartCnt;
			break;
		case "5":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(171));
			++Main.m_UserData.m_UserInfo.m_StageStartCnt;
			break;
		case "1":
			string[] get;
			string[][] azit;
			
			get = _text.Split('&');
			azit = new string[get.Length][];
			for(int i=0;i<get.Length;i++)
			{
				azit[i]=get[i].Split('`');
			}
			
			for(int i=0;i<azit.Length-1;i++)
			{
				int count = 0;
				// Field 0 is read only to advance past it; the six fields after it fill the result
				// info.
				string OwnerClanName		= azit[i][count++];
				Main.m_UserData.m_UserInfo.m_StageStartCnt = int.Parse(azit[i][count++]);
				// Left HP is parsed as a double with invariant culture and then truncated:
				// "1234.7" becomes 1234.
				m_AzitResultInfo.iLeftHP			= (long)double.Parse(azit[i][count++], System.Globalization.CultureInfo.InvariantCulture);
				m_AzitResultInfo.iMaxHP		= long.Parse(azit[i][count++]);
				m_AzitResultInfo.iAttackAzitIndex	= int.Parse(azit[i][count++]);
				m_AzitResultInfo.iIsMyConqure		= int.Parse(azit[i][count++]);
				m_AzitResultInfo.iAttackPoint		= long.Parse(azit[i][count++]);
				
				// A value of 1 shows one message; any other value shows a message formatted with
				// the left HP.
				if(m_AzitResultInfo.iIsMyConqure == 1)
				{
					Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage,
					                                     ErrorList.GetErrorText(177));
				}
				else
				{
					string sMSG = string.Format(ErrorList.GetErrorText(178),m_AzitResultInfo.iLeftHP);
					Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage,
					                                     sMSG
					                                     );
				}
				
				// Opened once per record; a normal reply with one record plus the trailing piece
				// opens it once.
				Main.m_PrivateAzitResultWindow.OpenWindow(m_AzitResultInfo);
			}
			break;
		}
		
		// On any code other than "1", including "0", the result is built from the local battle
		// state and shown in the separate azit result window.
		if(_Result != "1")
		{
			m_AzitResultInfo.iLeftHP 			= (long)Main.m_BattleManager.m_PrivateAzitBattleBoss.m_CharStateValue.m_CurHP;
			m_AzitResultInfo.iMaxHP			= (long)Main.m_BattleManager.m_PrivateAzitBattleBoss.m_CharStateValue.m_DefaultHP;
			// The azit index comes from the clan's current registration, not from the server.
			m_AzitResultInfo.iAttackAzitIndex	= Main.m_UserData.m_MyClanData.m_CurRegAttackPrivateAzitIndex;
			ServerStageStartInfo pClientStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
			m_AzitResultInfo.iIsMyConqure		= 0;
			m_AzitResultInfo.iAttackPoint		= (long)pClientStageStartInfo.m_TotalAttackValue;
			
			
			Main.m_AzitResultWindow.OpenWindow(m_AzitResultInfo);
		}
		return _Result;
	}
	
	
	
	
	//------------------------------------- 유지시간 체크를 위한 reportreducehp
	public IEnumerator REQ_reportreducehp()
	{
		while(Main.m_PHPServerLayer.isSending() == true)
			yield return new WaitForSeconds(0.1f);
		
		WWWForm form=new WWWForm();
		
		Dictionary<string,string> dic=new Dictionary<string,string>();
		dic.Add("select","reportprivateazitreducehp");
		dic.Add("UserID",Main.m_UserData.m_UserInfo.m_ID);
		// LastMessageTime is sent as it is; m_LastMessageTime is set only at construction in this
		// class.
		dic.Add("LastMessageTime",m_LastMessageTime.ToString());
		
		ServerStageStartInfo pClientStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
		
		
		dic.Add("reportAttackPoint",pClientStageStartInfo.m_ReportAttackValue.ToString());
		
		// The reported amount is cleared and the timer restarted right after it is added to the
		// request, so the next report covers only damage dealt after this point.
		pClientStageStartInfo.m_ReportAttackValue		= 0;
		pClientStageStartInfo.m_ReportAttackValueForCheck		= int.MaxValue;
		pClientStageStartInfo.m_PlayStartTime			= Time.time;
		
		
		form.AddField( "data", AES256.GetEncryptString(dic) );
		
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		// Unlike the other requests, this one toggles m_isSending directly instead of calling
		// SentPacket and ReceivePacket.
		Main.m_PHPServerLayer.m_isSending	= true;
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.m_isSending	= false;
		
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1") {
		}
	}
	
	public string RES_reportreducehp( string _Result , string _text)
	{
		switch(_Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, "");
			break;
		case "1":
			string[] get;
			string[][] azit;
			
			get = _text.Split('&');
			azit = new string[get.Length][];
			for(int i=0;i<get.Length;i++)
			{
				azit[i]=  get[i].Split('`');
			}
			
			// Fields 1 and 2 of each record are the server's boss HP and a reward flag; field 0 is
			// skipped.
			for(int i=0;i<azit.Length-1;i++)
			{
				int count = 1;
				long bossHP			= long.Parse(azit[i][count++]);
				long bReward		= long.Parse(azit[i][count++]);
				if(bReward ==1)	//보상을 받아도 된다고 하면
				{
					// m_ShowDelayTime starts at 3 and drops by 1 per rewarded record: 3, 2, 1, 0,
					// then -1 shows the reward text and resets to 3, so the text appears on every
					// fourth rewarded record.
					--m_ShowDelayTime;
					if(m_ShowDelayTime<0.0f)
					{
						m_ShowDelayTime = 3.0f;
						Main.m_RewardTextManager.AddRewardText(ErrorList.GetErrorText(171));
					}
				}
				
				// Boss HP is only ever lowered to the server value; a higher server value is
				// ignored, and nothing happens when no boss exists.
				if(Main.m_BattleManager.m_PrivateAzitBattleBoss != null && (double)Main.m_BattleManager.m_PrivateAzitBattleBoss.m_CharStateValue.m_CurHP >= bossHP)		//줄어들기만 하면 된다.다른 사람 보는 것이므로.
				{
					Main.m_BattleManager.m_PrivateAzitBattleBoss.m_CharStateValue.m_CurHP	= bossHP;
					Main.m_BattleManager.m_PrivateAzitBattleBoss.UpdateHPBarHeight();
				}
			}
			break;
		}
		return _Result;
	}
}
