/*
 * Drives a 16-slot farm screen where the player picks a seed, plants it in an unlocked slot,
 * cancels it, or collects the reward when it finishes. InitGUI must run first: it binds the 16
 * slots, the buttons and the labels that every other method uses. Button handlers check local
 * state and then start a REQ_ coroutine that waits for the shared server layer to be idle, posts
 * an encrypted command and waits for the reply. The matching RES_ method splits the reply text
 * into records and pushes the results into the slots, the seed selection and the user's gold and
 * jewels. Update counts finished slots every two seconds for the lobby badge.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Position of each field within one '`'-separated record of a getfarminfo reply; field 0 is the
/// result value.
/// </summary>
public enum GetFarmInfoIndex
{
	RetVal = 0,
	FarmArrayIndex,
	MITIndex,
	iSetTime,
	dTime,
}

/// <summary>
/// Field positions in a setplant reply record; RES_cancelplant also reads its FarmArrayIndex
/// position.
/// </summary>
public enum SetPlantIndex
{
	RetVal = 0,
	FarmArrayIndex,
	MITIndex,
	iSetTime,
}
/// <summary>
/// Field positions in a getcompleteplantreward reply record.
/// </summary>
public enum GetPlantCompleteReward
{
	RetVal = 0,
	FarmArrayIndex,
	Gold,
	Jewel,
	DropJewelCnt,
	DropGoldCnt,	
}


public class FarmWindow : MonoBehaviour
{
	/// <summary>
	/// Filled by InitGUI from UI ids 2510 to 2525; array position equals each slot's
	/// FarmArrayIndex.
	/// </summary>
	FarmSlot[] m_FarmSlots       = new FarmSlot[ 16 ];
	NGUI_MyPanelManager m_MainPanel;
	public bool			m_isVisible;
	public double		m_MiningTime;
	bool				m_InitGUI;
	int					m_CurMiningTicketCnt;
	public DateTime		m_LastCheckTime;
	float				m_fMiningInterval;
	int					m_iGetTicketCnt;
	[HideInInspector] public MaterialItemTable		m_CurSelectedSeed;
	MaterialInvenSlot	m_CurSeedSlot;
	[HideInInspector] public int m_LobbyNoticeCnt;
	GameObject			m_LobbyNoticeCntLabelRoot;
	UILabel				m_LobbyNoticeCntLabel;
	/// <summary>
	/// Starts at 1 so the first badge count runs one second after start; later counts run every 2
	/// seconds.
	/// </summary>
	float				m_LeftUpdateTime = 1.0f;
	/// <summary>
	/// Relies on InitGUI having filled all 16 slots before the first count runs.
	/// </summary>
	void Update () 
	{
		m_LeftUpdateTime -= Time.deltaTime;
		if( m_LeftUpdateTime < 0.0f )
		{
			// Resets the countdown, recounts every completed slot from zero, and refreshes the
			// badge.
			m_LeftUpdateTime = 2.0f;

			m_LobbyNoticeCnt = 0;
			for(int i = 0; i < 16; i++ )
			{
				if( m_FarmSlots[i].isComplte() == true )
				{
					m_LobbyNoticeCnt++;
				}
			}
			UpdateLobbyNoticeCnt();
		}
	}

	/// <summary>
	/// Hides the badge root when the count is zero or below; otherwise shows the count as text.
	/// </summary>
	public void UpdateLobbyNoticeCnt()
	{
		if( m_LobbyNoticeCnt <= 0 )
		{
			m_LobbyNoticeCntLabelRoot.SetActive( false );
		}
		else
		{
			m_LobbyNoticeCntLabel.text = string.Format( "{0}", m_LobbyNoticeCnt);
			m_LobbyNoticeCntLabelRoot.SetActive( true );
		}
	}

	/// <summary>
	/// A slot unlocks once the highest cleared normal stage index reaches its FarmUnLockStageIndex;
	/// for example, slot 1 holds 9 after InitGUI, so it unlocks when that index is 9 or more.
	/// </summary>
	public void FarmLockProcess()
	{
		for( int i = 0; i < 16; i++)
		{
			if( m_FarmSlots[i].FarmUnLockStageIndex <= Main.m_UserData.m_UserInfo.m_iMaxClearNormalStageIndex )
			{
				m_FarmSlots[i].m_isLock = false;
			}
			else
			{
				m_FarmSlots[i].m_isLock = true;
			}
		}
	}

	/// <summary>
	/// Runs only once; later calls return at once because m_InitGUI stays true.
	/// </summary>
	public void InitGUI ()
	{
		if (m_InitGUI == true) {
			return;
		}
		m_InitGUI = true;

		m_MainPanel = NGUI_IDManager.FindInID<NGUI_MyPanelManager> (2500);

		NGUI_IDManager.SetButtonEvent (2501, gameObject, "CloseWindow");
		NGUI_IDManager.SetButtonEvent (2504, gameObject, "ClickSelectSeed");
		
		for (int i = 0; i < 16; i++) {
			m_FarmSlots [i] = NGUI_IDManager.FindInID<FarmSlot> (2510 + i);
			m_FarmSlots [i].FarmArrayIndex = i;
		
			// Sets each slot's unlock stage before the decrement below.
			if (i == 0) {
				m_FarmSlots [i].FarmUnLockStageIndex = -2;
			}
			if (i == 1) {
				m_FarmSlots [i].FarmUnLockStageIndex = 10;
			}
			if (i == 2) {
				m_FarmSlots [i].FarmUnLockStageIndex = 20;
			}
			if (i == 3) {
				m_FarmSlots [i].FarmUnLockStageIndex = 50;
			}
			if (i == 4) {
				m_FarmSlots [i].FarmUnLockStageIndex = 100;
			}
			if (i == 5) {
				m_FarmSlots [i].FarmUnLockStageIndex = 150;
			}
			if (i == 6) {
				m_FarmSlots [i].FarmUnLockStageIndex = 200;
			}
			if (i == 7) {
				m_FarmSlots [i].FarmUnLockStageIndex = 250;
			}
			if (i == 8) {
				m_FarmSlots [i].FarmUnLockStageIndex = 300;
			}
			if (i == 9) {
				m_FarmSlots [i].FarmUnLockStageIndex = 350;
			}
			if (i == 10) {
				m_FarmSlots [i].FarmUnLockStageIndex = 400;
			}
			if (i == 11) {
				m_FarmSlots [i].FarmUnLockStageIndex = 450;
			}	
			if (i == 12) {
				m_FarmSlots [i].FarmUnLockStageIndex = 500;
			}
			if (i == 13) {
				m_FarmSlots [i].FarmUnLockStageIndex = 550;
			}
			if (i == 14) {
				m_FarmSlots [i].FarmUnLockStageIndex = 600;
			}	
			if (i == 14) {
				m_FarmSlots [i].FarmUnLockStageIndex = 650;
			}	
			if (i == 15) {
				m_FarmSlots [i].FarmUnLockStageIndex = 700;
			}
			// Lowers every threshold by one, so slot 0 ends at -3 and slot 15 at 699.
			m_FarmSlots [i].FarmUnLockStageIndex--;
						
			// Starts every slot with no seed selected.
			m_FarmSlots [i].UpdateSetSeed (null);
		}
		m_CurSeedSlot = NGUI_IDManager.FindInID<MaterialInvenSlot> (2503);
		// Hidden until SetCurSeed receives a seed.
		m_CurSeedSlot.gameObject.SetActive (false);

		m_LobbyNoticeCntLabelRoot = NGUI_IDManager.FindInID<Transform> (2505).gameObject;
		m_LobbyNoticeCntLabel = NGUI_IDManager.FindInID<UILabel> (2506);
	}

	/// <summary>
	/// Opens the info window of the slot whose FarmArrayIndex matches the clicked one and closes
	/// the info windows of all the others.
	/// </summary>
	public void ClickFarmInfoBtn( FarmSlot _FarmSlot )
	{
		for (int i = 0; i < 16; i++)
		{
			if (m_FarmSlots [i].FarmArrayIndex != _FarmSlot.FarmArrayIndex) {
				m_FarmSlots [i].CloseInfoWindow ();
			}
			else {
				m_FarmSlots [i].OpenInfoWindow ();
			}
		}
	}

	public void ClickCompleteBtn( FarmSlot _FarmSlot )
	{
		StartCoroutine( REQ_getcompleteplantreward( _FarmSlot.FarmArrayIndex ) );
	}
	/// <summary>
	/// Shows error 163 when no seed is selected and error 164 when the selected seed count is zero,
	/// and sends no request in either case.
	/// </summary>
	public void ClickSetPlantBtn( FarmSlot _FarmSlot )
	{
		if( m_CurSelectedSeed == null)
		{
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(163));   //선택된 씨앗이 없다
			return;
		}
		else
		{
			if( m_CurSelectedSeed.m_CurCnt == 0 )
			{
				Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText(164));   // 씨앗 개수가 없다
				return;
			}
		}

		// Looks up the farm table for the seed's item index; if none is found, nothing is sent and
		// no message is shown. The table's own m_Index is sent, not the seed index.
		FarmTable pFarmTable = Main.m_GameTableManager.Find_FAT_Table_by_MITIndex( m_CurSelectedSeed.m_iIndex );
		if( pFarmTable != null )
		{
			StartCoroutine( REQ_setplant( _FarmSlot.FarmArrayIndex, pFarmTable.m_Index ));
		}
	}

	public void ClickCancelPlantBtn( FarmSlot _FarmSlot)
	{
		StartCoroutine( REQ_cancelplant( _FarmSlot.FarmArrayIndex ) );
	}

	/// <summary>
	/// Null hides the selected-seed slot; in either case, every farm slot gets the new selection.
	/// </summary>
	public void SetCurSeed( MaterialItemTable _CurSeed ) 
	{
		m_CurSelectedSeed = _CurSeed;
		
		if (_CurSeed != null) {
			m_CurSeedSlot.gameObject.SetActive (true);
			m_CurSeedSlot.SetData (m_CurSelectedSeed, MaterialInvenSlotOpenType.SelectedSeedSlot);			
		}
		else {
			m_CurSeedSlot.gameObject.SetActive (false);
		}

		for (int i = 0; i < 16; i++)
		{
			m_FarmSlots [i].UpdateSetSeed (m_CurSelectedSeed);
		}
	}

	public void ClickSelectSeed()
	{
		Main.m_SeedListWindow.OpenWindow ();
	}
	
	/// <summary>
	/// Requests item state, recomputes locks, and resets each slot's info window, lock display and
	/// update timer before showing the panel.
	/// </summary>
	public void OpenWindow ()
	{

		Main.m_PHPServerLayer.GetMITState ();
		FarmLockProcess ();
		for( int i = 0; i < 16; i++)
		{
			m_FarmSlots[i].CloseInfoWindow();
			m_FarmSlots[i].LockUpdate();
			m_FarmSlots[i].m_fUpdateTime = 0.0f;
		}

		if( m_CurSelectedSeed != null )
		{
			m_CurSeedSlot.SetData(m_CurSelectedSeed, MaterialInvenSlotOpenType.SelectedSeedSlot);	
		}

		m_MainPanel.BringIn ();
		m_isVisible = true;

	
		Main.m_OptionWindow.ShowTutorialTalk( TutorialType.FARM, false );
	
	}

	public void CloseWindow ()
	{
		m_MainPanel.Dismiss ();
		m_isVisible = false;
		
	}
	
	/// <summary>
	/// Polls every 0.1 seconds until the shared server layer is idle, so only one request uses its
	/// www field at a time.
	/// </summary>
	public IEnumerator REQ_getfarminfo()
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1F);
		}
		WWWForm form = new WWWForm();
		
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "getfarminfo");			
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
	


		// The command name and user id travel AES256-encrypted in a single "data" form field.
		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
				
		// Suspends until the download finishes, then the server layer takes the reply.
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1") {

		} 
	}

	/// <summary>
	/// Result "0" shows an empty message, "2" does nothing, and "1" parses slot records.
	/// </summary>
	public string RES_getfarminfo (string _Result, string _text)
	{
		switch (_Result) {
		case "0":
			Main.m_MessageBoxManager.Add_Message (GameMessageType.NorMessage, string.Empty);
			break;
			
		case "2":
			break;
			
		case "1":
			// Records are split on '&' and fields on '`'; the loop skips the last piece, so
			// "1`3`7`120`5.5&" gives one record that sets slot 3 with item 7, set time 120 and
			// time 5.5.
			string[] pTemp = _text.Split( '&');
			string[][] ParseData = new string[pTemp.Length][];
			for( int i = 0; i < pTemp.Length; i++ )
			{
				ParseData[i] = pTemp[i].Split('`');
			}
			
			for( int i = 0; i < ParseData.Length-1; i++)
			{
				int FarmArrayIndex = int.Parse(ParseData[i][(int)GetFarmInfoIndex.FarmArrayIndex]);
				int MITIndex = int.Parse(ParseData[i][(int)GetFarmInfoIndex.MITIndex]);
				int iSetTime = int.Parse(ParseData[i][(int)GetFarmInfoIndex.iSetTime]);
				// Invariant culture keeps a '.' decimal point parsed the same on every device
				// locale.
				double dTime = double.Parse(ParseData[i][(int)GetFarmInfoIndex.dTime], System.Globalization.CultureInfo.InvariantCulture);
				m_FarmSlots[FarmArrayIndex].SetData( MITIndex, dTime , iSetTime );
										
			}
			break;
			
		}
		
		return _Result;
	}


	/// <summary>
	/// Sends the slot index and the farm table index; apart from those two fields, it works like
	/// REQ_getfarminfo.
	/// </summary>
	IEnumerator REQ_setplant( int _FarmArrayIndex, int _SetPlantIndex )
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1F);
		}
		WWWForm form = new WWWForm();
		
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "setplant");			
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("FarmArrayIndex", _FarmArrayIndex.ToString() );
		dic.Add("SetPlantIndex", _SetPlantIndex.ToString() );


		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
				
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1") {
		
		} 
	}

	public string RES_setplant (string _Result, string _text)
	{
		switch (_Result) {
		case "0":
			Main.m_MessageBoxManager.Add_Message (GameMessageType.NorMessage, string.Empty);
			break;
			
		case "2":
			break;
			
		case "1":
			string[] pTemp = _text.Split( '&');
			string[][] ParseData = new string[pTemp.Length][];
			for( int i = 0; i < pTemp.Length; i++ )
			{
				ParseData[i] = pTemp[i].Split('`');
			}
			
			for( int i = 0; i < ParseData.Length-1; i++)
			{
				int FarmArrayIndex = int.Parse(ParseData[i][(int)SetPlantIndex.FarmArrayIndex]);
				int MITIndex = int.Parse(ParseData[i][(int)SetPlantIndex.MITIndex]);
				// A newly planted slot starts with elapsed time 0.
				double dTime = 0.0f;

				int iSetTime = int.Parse(ParseData[i][(int)SetPlantIndex.iSetTime]);

				// Each record uses one seed; at zero or below, the selection is cleared through
				// SetCurSeed, which also updates every slot. Otherwise only the seed slot's
				// displayed count is refreshed.
				m_CurSelectedSeed.m_CurCnt--;
				if( m_CurSelectedSeed.m_CurCnt <= 0)
				{
					SetCurSeed(null);
				}
				else
				{
					m_CurSeedSlot.SetData (m_CurSelectedSeed, MaterialInvenSlotOpenType.SelectedSeedSlot);
				}
				m_FarmSlots[FarmArrayIndex].SetData(MITIndex, dTime, iSetTime);
			}
			
			break;
			
		}
		
		return _Result;
	}

	/// <summary>
	/// Sends only the slot index to cancel that slot's plant.
	/// </summary>
	IEnumerator REQ_cancelplant( int _FarmArrayIndex )
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1F);
		}
		WWWForm form = new WWWForm();
		
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "cancelplant");			
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("FarmArrayIndex", _FarmArrayIndex.ToString() );	


		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
				
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1") {
		
		} 
	}

	public string RES_cancelplant (string _Result, string _text)
	{
		switch (_Result) {
		case "0":
			Main.m_MessageBoxManager.Add_Message (GameMessageType.NorMessage, string.Empty);
			break;
			
		case "2":
			break;
			
		case "1":
			string[] pTemp = _text.Split( '&');
			string[][] ParseData = new string[pTemp.Length][];
			for( int i = 0; i < pTemp.Length; i++ )
			{
				ParseData[i] = pTemp[i].Split('`');
			}
			
			for( int i = 0; i < ParseData.Length-1; i++)
			{
				int FarmArrayIndex = int.Parse(ParseData[i][(int)SetPlantIndex.FarmArrayIndex]);
				// Item -1 with zero times empties the slot.
				m_FarmSlots[FarmArrayIndex].SetData( -1, 0, 0);
			}
			
			break;
			
		}
		
		return _Result;
	}


	/// <summary>
	/// Asks for the reward of one slot; the reply is handled record by record in
	/// RES_getcompleteplantreward.
	/// </summary>
	IEnumerator REQ_getcompleteplantreward( int _FarmArrayIndex )
	{
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1F);
		}
		WWWForm form = new WWWForm();
		
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "getcompleteplantreward");			
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("FarmArrayIndex", _FarmArrayIndex.ToString() );


		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
				
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if (Main.m_PHPServerLayer.ParseDownloadData() == "1") {

		} 
	}

	public string RES_getcompleteplantreward (string _Result, string _text)
	{
		switch (_Result) {
		case "0":
			Main.m_MessageBoxManager.Add_Message (GameMessageType.NorMessage, string.Empty);
			break;
			
		case "2":
			break;
			
		case "1":
			string[] pTemp = _text.Split( '&');
			string[][] ParseData = new string[pTemp.Length][];
			for( int i = 0; i < pTemp.Length; i++ )
			{
				ParseData[i] = pTemp[i].Split('`');
			}
			
			for( int i = 0; i < ParseData.Length-1; i++)
			{
				int FarmArrayIndex = int.Parse(ParseData[i][(int)GetPlantCompleteReward.FarmArrayIndex]);
				// Gold and jewel values are passed to SetValue as they arrive, not added to the
				// current amounts.
				long iGetGold = long.Parse(ParseData[i][(int)GetPlantCompleteReward.Gold]);
				long iGetJewel = long.Parse(ParseData[i][(int)GetPlantCompleteReward.Jewel]);
				
				
				int iGetGoldCnt = int.Parse( ParseData[i][ (int)GetPlantCompleteReward.DropGoldCnt ] ); // 복숭아 드랍 개수 파싱.
				int iGetJewelCnt = int.Parse(  ParseData[i][(int)GetPlantCompleteReward.DropJewelCnt] ); // 보석 드랍 개수 파싱.
				

				
				// 유저 데이터 갱신.
				Main.m_UserData.m_GoldController.SetValue( iGetGold );
				Main.m_UserData.m_JewelController.SetValue( iGetJewel );
				
				
				// One gold drop per 10000, with at least one when the count is nonzero: 25000
				// gives 2, 3000 gives 1, 0 gives none.
				int iFarmGoldDropCnt = iGetGoldCnt / 10000;
				
				
				
				if( iFarmGoldDropCnt == 0 && iGetGoldCnt != 0 )
				{
					iFarmGoldDropCnt = 1;
				}
				
				// Drops use the slot's current farm table and position, so they are created before
				// the slot is reset below.
				for( int j = 0; j < (int)iFarmGoldDropCnt; j++ )
				{
					Main.m_FarmDropItemManager.CreateEnemyDieDropItem( DropItemType.FARM, 
					                                                  m_FarmSlots[FarmArrayIndex].m_pCurFarmTable.MITIndex,
					                                                  m_FarmSlots[FarmArrayIndex].transform.position );	
				}
				
				// 보석.
				int iFarmJewelDropCnt = iGetJewelCnt / 10;
				
				if( iFarmJewelDropCnt == 0 && iGetJewelCnt != 0 )
				{
					iFarmJewelDropCnt = 1;
				}				
				
				for( int j = 0; j < (int)iFarmJewelDropCnt; j++ )
				{
					Main.m_FarmDropItemManager.CreateEnemyDieDropItem( DropItemType.FARM, 
					                                                  -100,   //특별한 의미없음 보석이기떔시
					                                                  m_FarmSlots[FarmArrayIndex].transform.position );
					
				}
				
				
				
				// Resets the slot to empty after its drops have been spawned.
				m_FarmSlots[FarmArrayIndex].SetData( -1, 0, 0 );
			}
			
			break;
		}
		
		return _Result;
	}


}
