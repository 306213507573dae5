/*
 * Shows one server-battle "azit" (its owner, reward counts and registered clans) and runs the
 * client side of registering for, fighting and finishing a battle on it. OpenWindow stores the
 * table row and requests fresh data, and RES_getazitinfo parses the reply into that row, the map
 * window's battle state and m_ClanList before calling UpdateWindow, which fills the labels and
 * rebuilds the pooled slot list. Each REQ_ coroutine posts an encrypted field set on a shared PHP
 * channel, and its matching RES_ handler takes a result code plus '&'-separated records of
 * '`'-separated fields. Game state is shared through the static Main managers, and InitGUI must
 * run before any other method because every widget reference is bound there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The RES_ handlers parse replies by fixed field position, so the server's field order must match
/// the k++ sequences below exactly.
/// </summary>
public class ServerBattleInfoWindow : MonoBehaviour
{
	NGUI_MyPanelManager m_MainPanel;
	public bool m_isVisible = false;
	UIPanel m_UIScrollViewPanel;
	UIScrollView m_UIScrollView;
	UIGrid m_Grid;
	GameObject m_SlotPrefab;
	
	/// <summary>
	/// The azit being shown. OpenWindow sets it, and the click handlers, UpdateWindow and
	/// RES_regazitattack/RES_endazit dereference it, so they rely on OpenWindow having run first.
	/// </summary>
	public ServerBattleTable	m_pCurAZT = null;

	UISprite m_SlectedAreaImage;
	UILabel m_SlectedAreaImageAreaName;
	UILabel m_OwnerClanNameLabel;
	UILabel m_RubyRespawnTimeLabel;
	UILabel m_RegClanCntLabel;
	UILabel m_PastOwnerClanNameLabel;

	UIButton m_RegBtn;
	UIButton m_AttackBtn;
	UILabel m_RegBtnPriceLabel;
	UILabel m_AttackBtnPriceLabel;
	public UILabel m_AzitStateLabel;
	UILabel m_AzitHPLabel;

	int m_iRegPrice = 0;
	int m_iAttackPrice = 0;
	bool m_InitGUI = false;
	/// <summary>
	/// Pool of instantiated row widgets. Slots are hidden and reused rather than destroyed, so the
	/// pool only grows to the largest list shown.
	/// </summary>
	List<ServerBattleRegClanListSlot> m_SlotList = new List<ServerBattleRegClanListSlot>();
	/// <summary>
	/// Filled by RES_getazitinfo and rendered by UpdateList, which also sorts it in place by left
	/// HP.
	/// </summary>
	public List<ClanData> m_ClanList = new List<ClanData>();
	bool m_RegEnable = false;
	bool m_AttackAble = false;

	/// <summary>
	/// Countdown to the deferred scroll-view refresh in Update. UpdateList sets it to 0.1, and the
	/// huge value keeps the refresh from firing again until the next UpdateList.
	/// </summary>
	float m_UpdateInvenLefeTime = 1000000000.0f;

	/// <summary>
	/// One instance is reused across battles and handed to the result window, so each RES_endazit
	/// call overwrites the previous values.
	/// </summary>
	AzitResultInfo m_AzitResultInfo = new AzitResultInfo();
	
	/// <summary>
	/// Sent with every damage report; nothing in this class changes it from 0.
	/// </summary>
	long	m_LastMessageTime = 0;

	/// <summary>
	/// Counts flagged damage reports down by 1 each. The notice fires when it drops below 0, then
	/// it resets to 3.
	/// </summary>
	float	m_ShowDelayTime = 3.0f;
	
	int		m_TestAttack = 0;
				
	/// <summary>
	/// Binds every widget by numeric id and wires button callbacks by method name. The flag makes
	/// repeat calls no-ops, so handlers are never registered twice.
	/// </summary>
	public void InitGUI()
	{
		if( m_InitGUI == true )
			return;
		
		m_InitGUI = true;
		
		m_MainPanel 					= NGUI_IDManager.FindInID<NGUI_MyPanelManager>(11400);
		m_UIScrollView 					= NGUI_IDManager.FindInID<UIScrollView>(11420);
		m_UIScrollViewPanel 			= NGUI_IDManager.FindInID<UIPanel>(11420);
		
		m_Grid 							= NGUI_IDManager.FindInID<UIGrid>(11421);
		m_SlotPrefab	 				= NGUI_IDManager.FindInID<Transform>(11499).gameObject;
		// The template row stays hidden; visible rows are clones made in GetEmptySlot.
		m_SlotPrefab.SetActive(false);
		
		NGUI_IDManager.SetButtonEvent(11402, 		gameObject, "CloseWindow");
		
		m_SlectedAreaImage 				= NGUI_IDManager.FindInID<UISprite>(11403);
		m_SlectedAreaImageAreaName 		= NGUI_IDManager.FindInID<UILabel>(11404);
		
		m_OwnerClanNameLabel			= NGUI_IDManager.FindInID<UILabel>(11410);
		m_RubyRespawnTimeLabel			= NGUI_IDManager.FindInID<UILabel>(11411);
		m_RegClanCntLabel				= NGUI_IDManager.FindInID<UILabel>(11412);
		m_PastOwnerClanNameLabel		= NGUI_IDManager.FindInID<UILabel>(11413);
		
	
		NGUI_IDManager.SetButtonEvent(11414, 		gameObject, "ClickAttackBtn");
		NGUI_IDManager.SetButtonEvent(11426, 		gameObject, "ClickTestAttackBtn");
		
		NGUI_IDManager.SetButtonEvent(11416, 		gameObject, "ClickRegBtn");
		
		m_AttackBtn 					= NGUI_IDManager.FindInID<UIButton>(11414);
		m_RegBtn 						= NGUI_IDManager.FindInID<UIButton>(11416);
		m_RegBtnPriceLabel 				= NGUI_IDManager.FindInID<UILabel>(11417);
		m_AttackBtnPriceLabel 			= NGUI_IDManager.FindInID<UILabel>(11415);
		m_AzitStateLabel				= NGUI_IDManager.FindInID<UILabel>(11418);
		m_AzitHPLabel				    = NGUI_IDManager.FindInID<UILabel>(11419);
		
		NGUI_IDManager.SetButtonEvent(11422, 		gameObject, "ClickUpdateConquerState");
	}
	
	/// <summary>
	/// Re-requests azit data. The reply goes through RES_getazitinfo, which redraws the whole
	/// window.
	/// </summary>
	void ClickUpdateConquerState()
	{
		StartCoroutine(REQ_getazitinfo(m_pCurAZT.m_Index));
	}
	
	/// <summary>
	/// Only the clan master or co-master may register, and the jewel balance must cover the same
	/// 300 shown on the register price label. Either failure shows a message and sends nothing.
	/// </summary>
	void ClickRegBtn()
	{
		if( Main.m_UserData.m_MyClanData.m_MasterUserID != Main.m_UserData.m_UserInfo.m_ID
			&& Main.m_UserData.m_MyClanData.m_CoMasterUserID != Main.m_UserData.m_UserInfo.m_ID )
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(168));
			return;
		}
		
		if( Main.m_UserData.m_JewelController.isEnoughValue(300) == false )
		{
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(123));
			return;
		}
		
		StartCoroutine(REQ_regazitattack(m_pCurAZT.m_Index, Main.m_UserData.m_UserInfo.m_MyClanIndex));
	}
	
	/// <summary>
	/// Reports whether the player's clan is in the registered list. A clan counts only when both
	/// its clan index and its server index match the player's, and null entries are skipped.
	/// </summary>
	public bool isExistReg()
	{
		for( int i=0; i<m_ClanList.Count; ++i )
		{
			ClanData pData = m_ClanList[i];
			if( pData == null )
				continue;
			
			if( pData.m_ClanIndex == Main.m_UserData.m_UserInfo.m_MyClanIndex &&
				pData.m_ServerIndex == Main.m_UserData.m_SelectedServerIndex )
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Opens deck selection for a server-battle stage built from fixed map, table and monster-level
	/// values. The battle itself starts later, outside this method.
	/// </summary>
	void ClickAttackBtn()
	{
		StageStateTable pCurStage = new StageStateTable();
		pCurStage.m_UseMapIndex = 23;
		pCurStage.m_iMGT_Index = 1010;
		pCurStage.m_iMonsterLevel = 50;

		Main.m_DeckWindowManager.OpenWindow(pCurStage, ErrorList.GetErrorText(20505), StageType.ServerBattle );			
	}
	#region Set Window.
	/// <summary>
	/// Order matters. The azit is set first because ClearWindow and the request read it, and the
	/// old data is cleared so stale labels do not show while the reply is pending. The window is
	/// shown at once, and UpdateWindow runs only when the reply arrives.
	/// </summary>
	public void OpenWindow( ServerBattleTable _pAZT)
	{
		m_pCurAZT = _pAZT;
		ClearWindow();
		StartCoroutine(REQ_getazitinfo(m_pCurAZT.m_Index));

		Main.m_LobbyWindowManager.ShowGoldPanel(true);
		m_MainPanel.BringIn();
		m_isVisible = true;
	}
	/// <summary>
	/// Calling UpdateList on the emptied list hides every pooled slot. The state label and sprite
	/// are left as they were.
	/// </summary>
	void ClearWindow()
	{
		m_ClanList.Clear();
		UpdateList();

		m_SlectedAreaImageAreaName.text = string.Empty;

		m_OwnerClanNameLabel.text = string.Empty;
		m_RubyRespawnTimeLabel.text = string.Empty;
		m_RegClanCntLabel.text = string.Empty;
		m_PastOwnerClanNameLabel.text = string.Empty;
		
		m_RegBtnPriceLabel.text = string.Empty;
		m_AttackBtnPriceLabel.text = string.Empty;
		
		m_AzitHPLabel.text = string.Empty;
	}
	/// <summary>
	/// Decides whether registering and attacking are enabled from the map window's battle state.
	/// State 0 allows registration only. Any other state blocks registration and allows attack only
	/// when the azit has no owner (owner index -1).
	/// </summary>
	void UpdateWindow()
	{
		if( Main.m_ServerBattleMapWindow.m_AzitBattleState == 0 )
		{
			m_RegEnable = true;
			m_AttackAble = false;

			m_AzitStateLabel.text = ErrorList.GetErrorText(20417);
		}
		else
		{
			m_RegEnable = false;
			if( m_pCurAZT.m_OwnerClanIndex != -1 )
			{
				m_AzitStateLabel.text = ErrorList.GetErrorText(20418);
				m_AttackAble = false;
			}
			else
			{
				m_AzitStateLabel.text = ErrorList.GetErrorText(20419);
				m_AttackAble = true;
			}
		}

		// Override: if the player's clan is registered for this battle instance and this very
		// azit, attack is allowed even in state 0.
		if( Main.m_ServerBattleMapWindow.m_AzitBattleUniqueIndex == Main.m_UserData.m_MyClanData.m_CurRegAzitBattleUniqueIndex
			&& m_pCurAZT.m_Index == Main.m_UserData.m_MyClanData.m_CurRegAttackAzitIndex )
		{
			if( Main.m_ServerBattleMapWindow.m_AzitBattleState == 0 )
			{
				m_AttackAble = true;
			}			
		}
			
		
		m_SlectedAreaImage.spriteName = string.Format("{0}", m_pCurAZT.m_ImageFileName);		
		m_SlectedAreaImageAreaName.text = string.Format("Lv.{0} {1}", m_pCurAZT.m_AzitMonsterLevel, m_pCurAZT.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
		
		
		m_OwnerClanNameLabel.text = string.Format("({0}) {1}", CommonFuctions.GetServerName(m_pCurAZT.m_OwnerServerIndex), m_pCurAZT.m_OwnerClanName);
		
		CharLevelTable _pVLT = Main.m_GameTableManager.Find_LVT_Table(m_pCurAZT.m_AzitMonsterLevel);

		m_RubyRespawnTimeLabel.text = string.Format("{0:N0}", m_pCurAZT.m_RewardServerRubyCnt);
		
		m_RegClanCntLabel.text = string.Format("{0}", m_pCurAZT.m_RegClanCnt);
		m_PastOwnerClanNameLabel.text = string.Format("{0}", m_pCurAZT.m_OldOwnerClanName);
				
		m_RegBtnPriceLabel.text = string.Format("{0:N0}", 300);
		// Attack price is ten times the row's one-battle gold. For example, 120 gold gives 1200,
		// which "N0" shows as "1,200" (group separator per current culture).
		m_AttackBtnPriceLabel.text = string.Format("{0:N0}", (int)_pVLT.m_iOneBattleGetGold * 10);
		
		m_AzitHPLabel.text = string.Format("{0:N0}", m_pCurAZT.m_RewardRubyCnt);

		m_iRegPrice = (int)_pVLT.m_iNextLevelNeedExp;
		m_iAttackPrice = (int)_pVLT.m_iOneBattleGetGold * 10;
		
		UpdateList();
	}
	/// <summary>
	/// Sets the stage type and current stage table before OpenStage, which receives m_CurSST, and
	/// then closes the PvP window.
	/// </summary>
	void OpenAzitStage()
	{
		Main.m_Stage.m_StageType = StageType.ServerBattle;
	
		StageStateTable pStage = new StageStateTable();
		pStage.m_UseMapIndex = 23;
		pStage.m_iMGT_Index = 1010;
		
		Main.m_Stage.m_CurSST = pStage;
		
		Main.m_Stage.OpenStage(Main.m_Stage.m_CurSST);
		Main.m_PvPWindow.CloseWindow();
	}
	
	/// <summary>
	/// Resets the world-map focus before dismissing, so the map regains input when this panel
	/// leaves.
	/// </summary>
	public void CloseWindow()
	{
		Main.m_WorldMapWindow.SetResetFocus();
		m_MainPanel.Dismiss();
		m_isVisible = false;
	}
	#endregion
	
	#region Data List.
	
	#region Get Slot.
	/// <summary>
	/// Only deactivates slots and marks them free; the row objects stay in the grid for reuse.
	/// </summary>
	void ClearList()
	{
		for( int i=0; i<m_SlotList.Count; ++i )
		{
			if( m_SlotList[i].m_isUse == true )
			{
				m_SlotList[i].m_isUse = false;
				m_SlotList[i].gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Returns the first free pooled slot, or clones the template under the grid when all are in
	/// use.
	/// </summary>
	ServerBattleRegClanListSlot GetEmptySlot()
	{
		for( int i=0; i<m_SlotList.Count; ++i )
		{
			if( m_SlotList[i].m_isUse == false )
			{
				m_SlotList[i].m_isUse = true;
				m_SlotList[i].gameObject.SetActive(true);
				return m_SlotList[i];
			}
		}	
		
		GameObject pObj = NGUITools.AddChild(m_Grid.gameObject, m_SlotPrefab);
							
		UIPanel pPanel = pObj.GetComponent<UIPanel>();
		// The clone's own UIPanel is removed, so the row is drawn by the scroll view's panel
		// rather than as a separate panel.
		if( pPanel )
			Destroy(pPanel);
		
		ServerBattleRegClanListSlot pSlot = pObj.GetComponent<ServerBattleRegClanListSlot>();
		// If the clone lacks the slot component, the method returns null and the clone stays in
		// the grid without being pooled. Callers skip null.
		if( pSlot != null )
		{
			pSlot.m_isUse = true;
			pSlot.gameObject.SetActive(true);
			m_SlotList.Add(pSlot);
		}

		return pSlot;	
	}
	#endregion
	
	/// <summary>
	/// Comparison for List.Sort that puts higher left HP first: returns 1 when p1 has less HP, so
	/// p1 sorts after p2.
	/// </summary>
	public int LeftHPSort(ClanData p1, ClanData p2)
	{
		if (p1.m_CurRegAttackAzitLeftHP < p2.m_CurRegAttackAzitLeftHP) return 1;
		else if (p1.m_CurRegAttackAzitLeftHP > p2.m_CurRegAttackAzitLeftHP) return -1;
		return 0;
	}
	

	/// <summary>
	/// Rebuilds the visible rows from m_ClanList. It frees all slots, sorts by left HP descending,
	/// fills a slot per non-null entry with its sorted index, and then schedules the grid and
	/// scroll refresh.
	/// </summary>
	public void UpdateList()
	{
		ClearList();
		m_ClanList.Sort(LeftHPSort);
			
		for( int i=0; i<m_ClanList.Count; ++i )
		{
			ClanData pData = m_ClanList[i];
			if( pData == null )
				continue;

			ServerBattleRegClanListSlot pSlot = GetEmptySlot();
			if( pSlot != null )
			{
				pSlot.SetData(pData, i);

				// Slot names act as order keys. The player's clan gets "00000", which is the
				// lowest string any slot here can receive.
				if( pData.m_ClanIndex == Main.m_UserData.m_UserInfo.m_MyClanIndex )
				{
					pSlot.name =  string.Format("00000");
				}
				else
				{
					// HPPer is the fraction of HP already lost. For left 250 and max 1000, HPPer =
					// 0.75, so 10000 - 75 = 9925, formatted "09925". A max of 0 throws no
					// exception; float division gives Infinity or NaN.
					var HPPer = 1.0f - ((float)pData.m_CurRegAttackAzitLeftHP/(float)pData.m_CurRegAttackAzitMaxHP);
					pSlot.name = string.Format("{0:00000}", 10000f - HPPer * 100);
				}
			}
		}

		// The grid repositions now, and the scroll view is refreshed about 0.1 s later in Update,
		// after the rows have been laid out.
		m_Grid.repositionNow = true;
		m_UpdateInvenLefeTime = 0.1f;
	}
	/// <summary>
	/// Runs the deferred scroll-view refresh once per UpdateList and then parks the timer far in
	/// the future.
	/// </summary>
	void Update()
	{
		m_UpdateInvenLefeTime -= Time.deltaTime;
		if( m_UpdateInvenLefeTime < 0.0f )
		{
			// The timer is re-armed first, so the block runs once even if a step below throws.
			m_UpdateInvenLefeTime = 1000000000.0f;
			// Setting alpha to a different value and back forces the panel to register a change
			// and redraw its children.
			m_UIScrollViewPanel.alpha = 0.999f;
			m_UIScrollViewPanel.alpha = 1.0f;
			
			if( m_UIScrollView.verticalScrollBar != null )
			{
				// Setting 0.01 and then 0 makes the second assignment a real change, so the scroll
				// bar moves to the top even if it already read 0.
				m_UIScrollView.verticalScrollBar.value = 0.01f;
			}
			
			if( m_UIScrollView.verticalScrollBar != null )
			{
				m_UIScrollView.verticalScrollBar.value = 0.0f;
			}
			m_UIScrollView.UpdateScrollbars(true);
			m_UIScrollView.UpdatePosition();
			
			// Set again after UpdateScrollbars/UpdatePosition, since those may move the bar away
			// from the top.
			if( m_UIScrollView.verticalScrollBar != null )
			{
				m_UIScrollView.verticalScrollBar.value = 0.0f;
			}
		}
	}

	#endregion
	
	/// <summary>
	/// All battle-channel requests follow this pattern: poll every 0.1 s until the shared channel
	/// is idle, encrypt the field dictionary into one "data" form field, post it, and mark the
	/// channel sent/received around the yield.
	/// </summary>
	IEnumerator REQ_getazitinfo(int _AzitIndex)
	{
		while(Main.m_PHPServerBattle.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);		
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "getazitinfo");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("AzitIndex", _AzitIndex.ToString());
		dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerBattle.www = new WWW(Main.m_PHPServerBattle.url, form);
		Main.m_PHPServerBattle.SentPacket();
		yield return Main.m_PHPServerBattle.www;
		Main.m_PHPServerBattle.ReceivePacket();
		
		if (Main.m_PHPServerBattle.ParseDownloadData() == "1") {
		}
	}

	
	/// <summary>
	/// Result "0" shows an empty message. For "1", record 0 is the azit header and the middle
	/// records are registered clans.
	/// </summary>
	public string RES_getazitinfo(string _Result, string _text)
	{
		switch( _Result )
		{
			case "0":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				break;
			case "1":
				{
					string[] psTempData1;
					psTempData1 = _text.Split('&');
					string[][] psData = new string[psTempData1.Length][];

					int i=0;
					// i ends equal to the number of '&' pieces; the later loops stop before the
					// last piece.
					for( int j=0; j<psTempData1.Length; ++j )
					{
						psData[j] = psTempData1[j].Split('`');
						++i;
					}
				
					int k = 0;
					// Header fields in order: azit index, battle state, next start, next end,
					// owner clan, owner server, owner name, registered count, previous owner name.
					// The azit looked up is the one named by the reply, not necessarily m_pCurAZT.
					int _AzitIndex = int.Parse(psData[0][k++]);
					
					
					// Used without a null check, so the reply's index must exist in the table.
					ServerBattleTable _Azit = Main.m_GameTableManager.Find_SBT_Table(_AzitIndex);	
					
					Main.m_ServerBattleMapWindow.m_AzitBattleState = int.Parse(psData[0][k++]);
					Main.m_ServerBattleMapWindow.m_NextAzitBattleTime = CommonFuctions.strToTime(psData[0][k++]);		
					Main.m_ServerBattleMapWindow.m_NextAzitBattleEndTime = CommonFuctions.strToTime(psData[0][k++]);		
					
					_Azit.m_OwnerClanIndex = int.Parse(psData[0][k++]);	
					_Azit.m_OwnerServerIndex = int.Parse(psData[0][k++]);				
					_Azit.m_OwnerClanName = psData[0][k++];	
					_Azit.m_RegClanCnt = int.Parse(psData[0][k++]);			
					_Azit.m_OldOwnerClanName = psData[0][k++];	
					
					m_ClanList.Clear();
					
					// Clan records are pieces 1 to i-2. For "h&c1&c2&" Split gives 4 pieces, so j
					// runs 1 and 2, and the empty trailing piece is not parsed.
					for( int j=1; j<i-1; ++j )
					{
						k = 0;
						
						ClanData pData = new ClanData();
						
						// Each clan record needs 11 fields; fewer throws IndexOutOfRangeException,
						// and a non-numeric value throws FormatException.
						pData.m_NewClanIndex = int.Parse(psData[j][k++]);
						pData.m_ClanIndex = int.Parse(psData[j][k++]);
						pData.m_ClanName = psData[j][k++];	
						pData.m_MasterUserNickName = psData[j][k++];
						pData.m_ClanLevel = int.Parse(psData[j][k++]);	
						pData.m_ClanPoint = int.Parse(psData[j][k++]);	
						pData.m_MemberCnt = int.Parse(psData[j][k++]);		
						pData.m_CurRegAttackAzitLeftHP = long.Parse(psData[j][k++]);		
						pData.m_CurRegAttackAzitMaxHP = long.Parse(psData[j][k++]);		
						pData.m_CurRegAzitAttackMemberCnt = int.Parse(psData[j][k++]);
						pData.m_ServerIndex = int.Parse(psData[j][k++]);
		
						m_ClanList.Add(pData);
					}
					
					// UpdateWindow reads m_pCurAZT, so the window reflects the reply only when the
					// reply's azit is the same row object.
					UpdateWindow();
				}
				break;
		}
		
		return _Result;
	}
	
	
	/// <summary>
	/// Starts a battle on the azit for the given clan. StageStartCnt is sent along with it.
	/// </summary>
	public IEnumerator REQ_startazit(int _AttackAzitIndex, int _ClanIndex)
	{
		while(Main.m_PHPServerBattle.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);		
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "startazit");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
		dic.Add("AttackAzitIndex", _AttackAzitIndex.ToString());
		dic.Add("ClanIndex", _ClanIndex.ToString());
		dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerBattle.www = new WWW(Main.m_PHPServerBattle.url, form);
		Main.m_PHPServerBattle.SentPacket();
		yield return Main.m_PHPServerBattle.www;
		Main.m_PHPServerBattle.ReceivePacket();
		
		if (Main.m_PHPServerBattle.ParseDownloadData() == "1") {
		}
	}
	
	/// <summary>
	/// Results "2" to "7" each map to a fixed error text. "1" starts the battle.
	/// </summary>
	public string RES_startazit(string _Result, string _text)
	{
		switch( _Result )
		{
			case "0":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				break;
			case "2":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(170));
				break;
			case "3":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(171));
				break;
			case "4":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(172));
				break;
			case "5":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(173));
				break;
			case "6":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
				break;		
			case "7":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(174));
				break;				
			case "1":
				{			
					string[] psTempData1;
					psTempData1 = _text.Split('&');
					string[][] psData = new string[psTempData1.Length][];
			
					int i=0;
					for( int j=0; j<psTempData1.Length; ++j )
					{
						psData[j] = psTempData1[j].Split('`');
						++i;
					}				
					// Each parsed record builds a fresh start info with boss max HP from field 1
					// and no drops, coins or exp. When several records arrive, the last one set on
					// the battle manager remains.
					for( int j=0; j<i-1; ++j )
					{
						Main.m_Stage.m_StageType = StageType.ServerBattle;
						long _BossMaxHP = long.Parse(psData[j][1]);
						
						ServerStageStartInfo _info = new ServerStageStartInfo();
						_info.m_StageIndex = 0;
						_info.m_ItemDropCnt[0] = -1;
						_info.m_ItemDropCnt[1] = -1;
						_info.m_ItemDropCnt[2] = -1;
						_info.m_DropCoinCnt = 0;
						_info.m_ExpValue = 0;
						_info.m_RaidBossMaxHP = _BossMaxHP;
						
						Main.m_BattleManager.SetServerStageStartInfo(_info); 
					}

					// Both windows close before the group reset and stage open, so the stage opens
					// with no lobby panels on top.
					Main.m_ServerBattleMapWindow.CloseWindow();
					CloseWindow();
					
					Main.m_BattleManager.ResetGroupInfo();
					OpenAzitStage();	
				}
				break;
		}
		
		return _Result;
	}	
	
	/// <summary>
	/// Registers the clan for an attack. Besides the indexes, it sends the clan's security code,
	/// member count, nickname and clan name.
	/// </summary>
	public IEnumerator REQ_regazitattack(int _AttackAzitIndex, int _ClanIndex)
	{		
		while(Main.m_PHPServerBattle.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);		
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "regazitattack");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("AttackAzitIndex", _AttackAzitIndex.ToString());
		dic.Add("ClanIndex", _ClanIndex.ToString());
		dic.Add("ClanSecurityCode", Main.m_UserData.m_MyClanData.m_ClanSecurityCode.ToString());
		dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());
		dic.Add("MemberCnt", Main.m_UserData.m_MyClanData.m_MemberCnt.ToString());
		dic.Add("UserNickName", Main.m_UserData.m_UserInfo.m_NickName.ToString());
		dic.Add("ClanName", Main.m_UserData.m_MyClanData.m_ClanName.ToString());
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerBattle.www = new WWW(Main.m_PHPServerBattle.url, form);
		Main.m_PHPServerBattle.SentPacket();
		yield return Main.m_PHPServerBattle.www;
		Main.m_PHPServerBattle.ReceivePacket();
		
		if (Main.m_PHPServerBattle.ParseDownloadData() == "1") {
		}
	}
	
	/// <summary>
	/// On success it spends the registration rubies and refreshes the azit info. The two requests
	/// use different channels and may overlap.
	/// </summary>
	public string RES_regazitattack(string _Result, string _text)
	{
		switch( _Result )
		{
			case "0":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				break;
			case "2":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(175));
				break;
			case "3":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(176));
				break;
			case "4":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(125));
				break;				
			case "1":
				{			
					string[] psTempData1;
					psTempData1 = _text.Split('&');
					string[][] psData = new string[psTempData1.Length][];
			
					int i=0;
					for( int j=0; j<psTempData1.Length; ++j )
					{
						psData[j] = psTempData1[j].Split('`');
						++i;
					}				
					for( int j=0; j<i-1; ++j )
					{
					}
									
					StartCoroutine(REQ_comsumeserverbattleregruby());
					StartCoroutine(REQ_getazitinfo(m_pCurAZT.m_Index));
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(207));
				}
				break;
		}
		
		return _Result;
	}
	
	
	
	/// <summary>
	/// Reports the battle end with the total attack value and the boss's current local HP.
	/// </summary>
	public IEnumerator REQ_endazit()
	{		
		while(Main.m_PHPServerBattle.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);		
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "endazit");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("StageStartCnt", Main.m_UserData.m_UserInfo.m_StageStartCnt.ToString());
		dic.Add("ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());
		dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());
		
		ServerStageStartInfo _ClientStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
		
		dic.Add("AttackPoint", _ClientStageStartInfo.m_TotalAttackValue.ToString());
		dic.Add("CurBossHP", Main.m_BattleManager.m_ServerBattleBoss.m_CharStateValue.m_CurHP.ToString());
		
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerBattle.www = new WWW(Main.m_PHPServerBattle.url, form);
		Main.m_PHPServerBattle.SentPacket();
		yield return Main.m_PHPServerBattle.www;
		Main.m_PHPServerBattle.ReceivePacket();
		
		if (Main.m_PHPServerBattle.ParseDownloadData() == "1") {
		}
	}
	
	/// <summary>
	/// Results "2" to "5" map to fixed error texts. After the switch, every code other than "1"
	/// still opens the result window using local boss HP and attack totals.
	/// </summary>
	public string RES_endazit(string _Result, string _text)
	{
		switch( _Result )
		{
			case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
			case "2":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(170));
			break;
			case "3":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(173));
			break;
			case "4":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(172));
			break;
			case "5":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(171));
			break;
			case "1":
			{			
				string[] psTempData1;
				psTempData1 = _text.Split('&');
				string[][] psData = new string[psTempData1.Length][];
		
				int i=0;
				for( int j=0; j<psTempData1.Length; ++j )
				{
					psData[j] = psTempData1[j].Split('`');
					++i;
				}				
			
				for( int j=0; j<i-1; ++j )
				{
					int k = 0;
					string _AttackFlag = psData[j][k++];
					// Left HP is parsed as a double with invariant culture and truncated, so
					// "1234.5" becomes 1234. Max HP must be a plain integer.
					m_AzitResultInfo.iLeftHP = (long)double.Parse(psData[j][k++], System.Globalization.CultureInfo.InvariantCulture);
					m_AzitResultInfo.iMaxHP = long.Parse(psData[j][k++]);
					m_AzitResultInfo.iAttackAzitIndex = int.Parse(psData[j][k++]);
					m_AzitResultInfo.iIsMyConqure = int.Parse(psData[j][k++]);
					m_AzitResultInfo.iAttackPoint = long.Parse(psData[j][k++]);
					
					// A conquest flag of 1 claims the reward on the layer channel. Otherwise the
					// message includes the remaining HP.
					if( m_AzitResultInfo.iIsMyConqure == 1 )
					{
						StartCoroutine(REQ_getserverbattlereward(m_pCurAZT.m_Index, Main.m_UserData.m_UserInfo.m_MyClanIndex));
						Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(177));
					}
					else
					{
						string _tempText = string.Format(ErrorList.GetErrorText(178),m_AzitResultInfo.iLeftHP);
						Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, _tempText);
					}

					// The result window opens once per parsed record. A "1" reply with no records
					// opens none.
					StartCoroutine(REQ_endserverbattle());
					Main.m_ServerBattleResultWindow.OpenWindow(m_AzitResultInfo);			
				}
			}
			break;
		}
					
		if (_Result != "1") {
			m_AzitResultInfo.iLeftHP = (long)(double)Main.m_BattleManager.m_ServerBattleBoss.m_CharStateValue.m_CurHP;
			m_AzitResultInfo.iMaxHP = (long)(double)Main.m_BattleManager.m_ServerBattleBoss.m_CharStateValue.m_DefaultHP;
			ServerStageStartInfo _ClientStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
			m_AzitResultInfo.iIsMyConqure = 0;
			m_AzitResultInfo.iAttackPoint = (long)_ClientStageStartInfo.m_TotalAttackValue;
			Main.m_ServerBattleResultWindow.OpenWindow(m_AzitResultInfo);
		}
				
		return _Result;
	}
	
	
	/// <summary>
	/// Sends the attack value gathered since the last report. The counters are reset before the
	/// post, so damage dealt while it is in flight goes into the next report.
	/// </summary>
	public IEnumerator REQ_reportreducehp()
	{		
		while(Main.m_PHPServerBattle.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);		
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "reportreducehp");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("ClanIndex", Main.m_UserData.m_MyClanData.m_ClanIndex.ToString());
		dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());
		dic.Add("LastMessageTime", m_LastMessageTime.ToString());
		
		ServerStageStartInfo _ClientStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
		dic.Add("reportAttackPoint", _ClientStageStartInfo.m_ReportAttackValue.ToString());
		
		_ClientStageStartInfo.m_ReportAttackValue = 0;
		// The check value is reset to int.MaxValue (2147483647).
		_ClientStageStartInfo.m_ReportAttackValueForCheck = 2147483647;
		_ClientStageStartInfo.m_PlayStartTime = Time.time;
		 
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerBattle.www = new WWW(Main.m_PHPServerBattle.url, form);
		// Marks the channel busy directly instead of calling SentPacket/ReceivePacket, so other
		// requests on this channel wait during the report.
		Main.m_PHPServerBattle.m_isSending = true;
		yield return Main.m_PHPServerBattle.www;
		Main.m_PHPServerBattle.m_isSending = false;
		
		if (Main.m_PHPServerBattle.ParseDownloadData() == "1") {
		}
	}
	
	/// <summary>
	/// For each record, field 1 is the server's boss HP and field 2 is an attack flag.
	/// </summary>
	public string RES_reportreducehp(string _Result, string _text)
	{
		switch( _Result )
		{
			case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "1":
			{			
				string[] psTempData1;
				psTempData1 = _text.Split('&');
				string[][] psData = new string[psTempData1.Length][];
		
				int i=0;
				for( int j=0; j<psTempData1.Length; ++j )
				{
					psData[j] = psTempData1[j].Split('`');
					++i;
				}				
			
				for( int j=0; j<i-1; ++j )
				{
					long _CurBossHP = long.Parse(psData[j][1]);
					
					long _AttackFlag = long.Parse(psData[j][2]);
					if( _AttackFlag == 1 )
					{
						// The delay starts at 3 and drops by 1 per flagged record: 3, 2, 1, 0, -1.
						// The notice shows on the fourth flagged record, and then the count
						// restarts.
						m_ShowDelayTime--;
						if (m_ShowDelayTime < 0)
						{
							m_ShowDelayTime = 3.0f;
							Main.m_RewardTextManager.AddRewardText(ErrorList.GetErrorText(171));
						}
					}
					
				
					if (Main.m_BattleManager.m_ServerBattleBoss != null)
					{
						// Local boss HP is only lowered to the server value, never raised, and the
						// HP bar is redrawn only when it changes.
						if (Main.m_BattleManager.m_ServerBattleBoss.m_CharStateValue.m_CurHP >= _CurBossHP)
						{
							Main.m_BattleManager.m_ServerBattleBoss.m_CharStateValue.m_CurHP = (double)_CurBossHP;
							Main.m_BattleManager.m_ServerBattleBoss.UpdateHPBarHeight();
						}	
					}
				}
			}
			break;
		}
					
		return _Result;
	}
	
	
	
	
	/// <summary>
	/// Claims the conquest reward. This request and the ones below use the layer channel and wait
	/// on its busy state, not the battle channel.
	/// </summary>
	public IEnumerator REQ_getserverbattlereward(int _AttackAzitIndex, int _ClanIndex)
	{		
		while(Main.m_PHPServerLayer.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);		
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "getserverbattlereward");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("AttackAzitIndex", _AttackAzitIndex.ToString());
		dic.Add("ClanIndex", _ClanIndex.ToString());
		dic.Add("ServerIndex", Main.m_UserData.m_SelectedServerIndex.ToString());
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1") {
		}
	}
	
	
	/// <summary>
	/// Sends the final total attack value for the battle.
	/// </summary>
	public IEnumerator REQ_endserverbattle()
	{		
		while(Main.m_PHPServerLayer.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);		
		}
		
		ServerStageStartInfo _ClientStageStartInfo = Main.m_BattleManager.GetClientStageStartInfo();
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "endserverbattle");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("AttackPoint", _ClientStageStartInfo.m_TotalAttackValue.ToString());
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1") {
		}
	}
	
	/// <summary>
	/// Reports "0" with an empty message; a "1" reply is split but no fields are read.
	/// </summary>
	public string RES_getserverbattlereward(string _Result, string _text)
	{
		switch( _Result )
		{
			case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "1":
			{			
				string[] psTempData1;
				psTempData1 = _text.Split('&');
				string[][] psData = new string[psTempData1.Length][];
		
				int i=0;
				for( int j=0; j<psTempData1.Length; ++j )
				{
					psData[j] = psTempData1[j].Split('`');
					++i;
				}				
			
				for( int j=0; j<i-1; ++j )
				{		
				}
			}
			break;
		}
					
		return _Result;
	}
	
	/// <summary>
	/// Same handling as RES_getserverbattlereward: "0" shows an empty message, and "1" is split
	/// with no fields read.
	/// </summary>
	public string RES_endserverbattle(string _Result, string _text)
	{
		switch( _Result )
		{
			case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
			case "1":
			{			
				string[] psTempData1;
				psTempData1 = _text.Split('&');
				string[][] psData = new string[psTempData1.Length][];
		
				int i=0;
				for( int j=0; j<psTempData1.Length; ++j )
				{
					psData[j] = psTempData1[j].Split('`');
					++i;
				}				
			
				for( int j=0; j<i-1; ++j )
				{
				}
			}
			break;
		}
					
		return _Result;
	}
	
	
	/// <summary>
	/// Asks the server to deduct the registration rubies. The new balance arrives in the reply.
	/// </summary>
	public IEnumerator REQ_comsumeserverbattleregruby()
	{		
		while(Main.m_PHPServerLayer.isSending() == true)
		{
			yield return new WaitForSeconds(0.1f);		
		}
		
		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "comsumeserverbattleregruby");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1") {
		}
	}
	
	/// <summary>
	/// On "1", field 1 of each record becomes the jewel balance, so with several records the last
	/// one wins.
	/// </summary>
	public string RES_comsumeserverbattleregruby(string _Result, string _text)
	{
		switch( _Result )
		{
			case "0":
				Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
				break;
			case "1":
				{			
					string[] psTempData1;
					psTempData1 = _text.Split('&');
					string[][] psData = new string[psTempData1.Length][];
			
					int i=0;
					for( int j=0; j<psTempData1.Length; ++j )
					{
						psData[j] = psTempData1[j].Split('`');
						++i;
					}				
				
					for( int j=0; j<i-1; ++j )
					{
						int _ServerRuby = int.Parse(psData[j][1]);
						
						Main.m_UserData.m_JewelController.SetValue(_ServerRuby);
					}
				}
				break;
		}
		
		return _Result;
	}
	


}
