/*
 * Shows the player's clan and hideout status in a panel and sends clan requests to a server
 * through Main.m_PHPServerLayer. Each REQ_ coroutine waits until the shared layer is idle, posts
 * one AES256-encrypted field holding the command, user ID and clan index, and then yields on the
 * download. Each RES_ method takes a result code plus '&'/'`'-delimited text, writes into
 * Main.m_UserData and redraws through UpdateWindow. UpdateWindow reads only
 * Main.m_UserData.m_MyClanData and m_isExistClanReward, so a response must store its data there
 * before redrawing. InitGUI must run before OpenWindow or UpdateWindow, which use the controls it
 * looks up.
 */
using UnityEngine;
using System.Collections;
using System;

using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class Clan_MyClanInfo_Window : MonoBehaviour {

	GameObject m_MainPanel;

	#region GUI
	public bool m_isVisible = false;
	bool m_InitGUI = false;

	UILabel m_ClanNameLabel;
	UILabel m_ClanLevelLabel;
	UILabel m_ClanMasterNickNameLabel;
	UILabel m_ClanCoMasterNickNameLabel;
	UILabel m_ClanHaveAzitNameLabel;
	UILabel m_ClanRankLabel;
	UILabel m_ClanMemberLabel;

	UILabel m_AzitNameLabel;
	UILabel m_AzitLevel;
	UILabel m_AzitGetRewardGoldLabel;

	UILabel m_ClanCreatePriceLabel;

	UIButton m_LeaveClanBtn;
	UIButton m_GetClanRewardBtn;

	UISlider m_ClanPointGauge;
	UILabel m_ClanPointValueLabel;

	UILabel m_DayRewardLabel;
	/// <summary>
	/// UpdateWindow treats this as a flag: 1 shows m_ExistDayClanRewardObj and any other value
	/// hides it. RES_getclanreward sets it back to 0.
	/// </summary>
	public int m_isExistClanReward = 0;
	public GameObject m_ExistDayClanRewardObj;

	public UILabel m_ClanNoticeLabel;
	#endregion GUI

	/// <summary>
	/// UpdateWindow fills the clan labels when it activates index 0 and shows the create price when
	/// it activates index 1, and only one is active after a redraw. m_AzitShowHideObjs uses the
	/// same pairing for the hideout section.
	/// </summary>
	GameObject[] m_ClanShowHideObjs = new GameObject[2];
	GameObject[] m_AzitShowHideObjs = new GameObject[2];

	public void InitGUI()
	{
		// Repeat calls return at once, so the lookups and event bindings happen only once.
		if(m_InitGUI)
			return;
		m_InitGUI = true;

		m_MainPanel = NGUI_IDManager.FindInID<Transform>( 5500).gameObject;

		m_ClanNameLabel = NGUI_IDManager.FindInID<UILabel>( 5501);
		m_ClanLevelLabel = NGUI_IDManager.FindInID<UILabel>( 5502);
		m_ClanMasterNickNameLabel = NGUI_IDManager.FindInID<UILabel>( 5503);
		m_ClanCoMasterNickNameLabel = NGUI_IDManager.FindInID<UILabel>( 5504);
		m_ClanRankLabel = NGUI_IDManager.FindInID<UILabel>( 5505);
		m_ClanMemberLabel = NGUI_IDManager.FindInID<UILabel>( 5506);

		m_AzitNameLabel = NGUI_IDManager.FindInID<UILabel>( 5510);
		m_AzitLevel = NGUI_IDManager.FindInID<UILabel>( 5511);
		m_AzitGetRewardGoldLabel = NGUI_IDManager.FindInID<UILabel>( 5512);

		m_ClanShowHideObjs[0] = NGUI_IDManager.FindInID<Transform>( 5520).gameObject;
		m_ClanShowHideObjs[1] = NGUI_IDManager.FindInID<Transform>( 5521).gameObject;

		// Both halves of each pair start hidden; UpdateWindow later switches one of each pair on.
		m_ClanShowHideObjs[0].SetActive(false);
		m_ClanShowHideObjs[1].SetActive(false);

		m_AzitShowHideObjs[0] = NGUI_IDManager.FindInID<Transform>( 5530).gameObject;
		m_AzitShowHideObjs[1] = NGUI_IDManager.FindInID<Transform>( 5531).gameObject;

		m_AzitShowHideObjs[0].SetActive(false);
		m_AzitShowHideObjs[1].SetActive(false);

		m_ClanCreatePriceLabel = NGUI_IDManager.FindInID<UILabel>( 5540);
		// Handlers are bound by method name, so these strings must match the method names below.
		NGUI_IDManager.SetButtonEvent( 5541, gameObject, "ClickOpenCreateClanWindowBtn");

		m_LeaveClanBtn = NGUI_IDManager.FindInID<UIButton>( 5542);
		NGUI_IDManager.SetButtonEvent( 5542, gameObject, "ClickLeaveClanBtn");

		m_GetClanRewardBtn = NGUI_IDManager.FindInID<UIButton>( 5543);
		NGUI_IDManager.SetButtonEvent( 5543, gameObject, "ClickGetClanRewardBtn");

		m_ClanPointGauge = NGUI_IDManager.FindInID<UISlider>( 5544);
		m_ClanPointValueLabel = NGUI_IDManager.FindInID<UILabel>( 5545);

		m_DayRewardLabel = NGUI_IDManager.FindInID<UILabel>( 5546);

		m_ExistDayClanRewardObj = NGUI_IDManager.FindInID<Transform>( 5547).gameObject;
		NGUI_IDManager.SetButtonEvent( 5548, gameObject, "ClickGetClanGibuBtn");

		NGUI_IDManager.SetButtonEvent( 5549, gameObject, "ClickEditClanNotice");
		m_ClanNoticeLabel = NGUI_IDManager.FindInID<UILabel>( 5550);
	}

	void ClickEditClanNotice()
	{
		// Only the clan master or co-master can open the notice editor; anyone else gets a message
		// instead.
		if(Main.m_UserData.m_MyClanData.m_MasterUserID != Main.m_UserData.m_UserInfo.m_ID &&
		   (Main.m_UserData.m_MyClanData.m_CoMasterUserID != Main.m_UserData.m_UserInfo.m_ID))
		{
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText( 156));
			return;
		}

		Main.m_ChangeClanNoticeWindow.OpenWindow();
	}

	void ClickGetClanGibuBtn()
	{
		// The gold check runs locally before any request, so when isEnoughValue(10000) fails,
		// REQ_clangibu is never started.
		if( !Main.m_UserData.m_GoldController.isEnoughValue(10000))
		{
			Main.m_MessageBoxManager.Add_Message( GameMessageType.NorMessage, ErrorList.GetErrorText( 125));
			return;
		}

		// The coroutine is started by name, so this string must match the method name exactly.
		StartCoroutine( "REQ_clangibu");
	}

	void ClickGetClanRewardBtn()
	{
		StartCoroutine( "REQ_getclanreward");
	}

	void ClickLeaveClanBtn()
	{
		// This only queues a message of type LeaveClan; nothing here starts REQ_leaveclan.
		Main.m_MessageBoxManager.Add_Message( GameMessageType.LeaveClan, ErrorList.GetErrorText( 157));
	}

	// 클랜 생성창 오픈
	public void ClickOpenCreateClanWindowBtn()
	{
		Main.m_Clan_CreateClan_Window.OpenWindow();
	}

	// 클랜 정보 릭퀘
	public IEnumerator REQ_myclaninfo()
	{
		// The server layer holds a single www field, so waiting until it stops sending keeps this
		// request from replacing one in flight; the check repeats every 0.1 seconds.
		while( Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds( 0.1f);
		}

		WWWForm form = new WWWForm();
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add( "select", "myclaninfo");
		dic.Add( "UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add( "ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());
		
		// The command and its arguments travel only inside this one encrypted "data" field.
		form.AddField("data", AES256.GetEncryptString( dic));
		
		Main.m_PHPServerLayer.www = new WWW (Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		
		// Yielding the WWW resumes the coroutine once the download has finished.
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		string _Result = Main.m_PHPServerLayer.ParseDownloadData();
		if(_Result == "1") // 성공
		{
		}
	}
	// 클랜 정보 응답
	public string RES_myclaninfo( string _Result, string _text)
	{
		// The code is returned unchanged in every case. Code 0 shows an empty message, 2 does
		// nothing, 4 and -2 show messages, and 1 parses clan data; any other code changes nothing.
		switch(_Result)
		{
		case "0":	// 메시지 출력
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "2":
			break;
		case "4":	// 해당 클랜인덱스가 없을때
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText( 158));
			// The server reports no such clan, so local clan info is reset before the redraw,
			// which keeps the window from showing the old clan.
			Main.m_UserData.m_UserInfo.ResetClanInfo();
			UpdateWindow();
			break;
		case "-2":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText( 159));
			break;
		case "1":
		{
			// Records are split on '&' and fields on '`'. The loop below stops one short of the
			// record count, skipping the last segment: "a`b&" splits into "a`b" and an empty
			// string, so only one record is read.
			string[] _Data = _text.Split(new char[]{ '&'});
			string[][] _Data2 = new string[_Data.Length][];
			for( int index=0; index<_Data.Length; ++index)
			{
				_Data2[index] = _Data[index].Split(new char[]{ '`'} );
			}

			for( int index=0; index<_Data2.Length-1; ++index)
			{
				// The 19 fields are read by position in a fixed order. int.Parse and long.Parse
				// throw FormatException on a non-numeric field, and a short record throws
				// IndexOutOfRangeException.
				int _nIndex = 0;
				ClanData _ClanData = new ClanData();
				_ClanData.m_ClanIndex = int.Parse( _Data2[index][_nIndex++]);
				_ClanData.m_ClanName = _Data2[index][_nIndex++];
				_ClanData.m_ClanSecurityCode = int.Parse(_Data2[index][_nIndex++]);
				_ClanData.m_ClanCreateDay = _Data2[index][_nIndex++];
				_ClanData.m_ClanLevel = int.Parse( _Data2[index][_nIndex++]);
				_ClanData.m_ClanPoint = int.Parse( _Data2[index][_nIndex++]);
				_ClanData.m_MemberCnt = int.Parse( _Data2[index][_nIndex++]);
				_ClanData.m_MasterUserID = _Data2[index][_nIndex++];
				_ClanData.m_MasterUserNickName = _Data2[index][_nIndex++];

				_ClanData.m_CurRegAzitBattleUniqueIndex = int.Parse( _Data2[index][_nIndex++]);
				_ClanData.m_CurRegAttackAzitIndex = int.Parse( _Data2[index][_nIndex++]);
				_ClanData.m_CurRegAttackAzitLeftHP = long.Parse( _Data2[index][_nIndex++]);
				_ClanData.m_CurRegAzitAttackMemberCnt = int.Parse( _Data2[index][_nIndex++]);

				_ClanData.m_HaveAzitIndex = int.Parse( _Data2[index][_nIndex++]);

				_ClanData.m_ClanNotice = _Data2[index][_nIndex++];

				_ClanData.m_CoMasterUserID = _Data2[index][_nIndex++];				
				_ClanData.m_CoMasterUserNickName = _Data2[index][_nIndex++];

				_ClanData.m_iRubyDungeonGauge = int.Parse(  _Data2[index][_nIndex++]);
				_ClanData.m_iRubyDungeonLeftRuby = int.Parse(  _Data2[index][_nIndex++]);

				// If the reply holds several records, each one overwrites m_MyClanData, so the
				// last one wins.
				Main.m_UserData.m_MyClanData = _ClanData;
				// This compares against the previous index before it is overwritten below, so the
				// message appears only on going from no clan (-1) to a clan.
				if(Main.m_UserData.m_UserInfo.m_MyClanIndex == -1 && _ClanData.m_ClanIndex != -1)
				{
					string _Buffer = string.Format(ErrorList.GetErrorText(202), _ClanData.m_ClanName);
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, _Buffer);
				}
				Main.m_UserData.m_UserInfo.m_MyClanIndex = _ClanData.m_ClanIndex;
				Main.m_UserData.m_UserInfo.m_MyClanName = _ClanData.m_ClanName;
			}

			UpdateWindow();
			break;
		}

		}
		
		return _Result;
	}

	// 클랜 탈퇴 리퀘
	public IEnumerator REQ_leaveclan()
	{
		while( Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds( 0.1f);
		}

		WWWForm form = new WWWForm();
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add( "select", "leaveclan");
		dic.Add( "UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add( "ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());
		
		form.AddField("data", AES256.GetEncryptString( dic));
		
		Main.m_PHPServerLayer.www = new WWW (Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		string _Result = Main.m_PHPServerLayer.ParseDownloadData();
		if(_Result == "1") // 성공
		{
		}
	}
	// 클랜 탈퇴 응답
	public string RES_leaveclan( string _Result, string _text)
	{
		switch(_Result)
		{
		case "0":	// 메시지 출력
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "4":	// 해당 클랜인덱스가 없을때
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText( 160));
			break;
		case "1":
		{
			string[] _Data = _text.Split(new char[]{ '&'});
			string[][] _Data2 = new string[_Data.Length][];
			for( int index=0; index<_Data.Length; ++index)
			{
				_Data2[index] = _Data[index].Split(new char[]{ '`'} );
			}
			
			for( int index=0; index<_Data2.Length-1; ++index)
			{
			}

			// After a successful leave, local clan info is cleared, the lobby's user info is
			// refreshed and m_ClanWindow is reopened.
			Main.m_UserData.m_UserInfo.ResetClanInfo();
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText( 161));
			Main.m_LobbyWindowManager.UpdateUserInfo();

			Main.m_ClanWindow.OpenWindow();

			break;
		}
			
		}
		
		return _Result;
	}


	// 일일 보상 리퀘
	public IEnumerator REQ_getclanreward()
	{
		while( Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds( 0.1f);
		}
		
		WWWForm form = new WWWForm();
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add( "select", "getclanreward");
		dic.Add( "UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add( "ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());
		
		form.AddField("data", AES256.GetEncryptString( dic));
		
		Main.m_PHPServerLayer.www = new WWW (Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		string _Result = Main.m_PHPServerLayer.ParseDownloadData();
		if(_Result == "1") // 성공
		{
		}
	}
	// 일일 보상 응답
	public string RES_getclanreward( string _Result, string _text)
	{
		switch(_Result)
		{
		case "0":	// 메시지 출력
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "4":	// 해당 클랜인덱스가 없을때
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText( 115));
			break;
		case "1":
		{
			string[] _Data = _text.Split(new char[]{ '&'});
			string[][] _Data2 = new string[_Data.Length][];
			for( int index=0; index<_Data.Length; ++index)
			{
				_Data2[index] = _Data[index].Split(new char[]{ '`'} );
			}
			
			for( int index=0; index<_Data2.Length-1; ++index)
			{
				// Field 1 of each record is passed to SetValue as the gold value; field 0 is not
				// read.
				long _Gold = long.Parse( _Data2[index][1]);
				Main.m_UserData.m_GoldController.SetValue(_Gold);
			}

			// Clearing the flag before UpdateWindow makes the redraw hide the reward marker.
			m_isExistClanReward = 0;
			UpdateWindow();

			break;
		}
			
		}
		
		return _Result;
	}

	public void OpenWindow()
	{
		// The request runs asynchronously, so UpdateWindow first draws the cached m_MyClanData,
		// and RES_myclaninfo redraws when new data arrive.
		StartCoroutine( "REQ_myclaninfo");
		UpdateWindow();
		m_MainPanel.SetActive(true);
		m_isVisible = true;
	}

	public void CloseWindow()
	{
		m_MainPanel.SetActive(false);
		m_isVisible = false;
	}

	public void UpdateWindow()
	{
		Main.m_LobbyWindowManager.UpdateUserInfo();

		ClanData _ClanData = Main.m_UserData.m_MyClanData;
		
		// 클랜을 만들수 있다의 의미
		if(_ClanData.m_ClanIndex == -1)
		{
			// A clan index of -1 means no clan, so only the create view with the fixed price is
			// shown. The format {0:N0} groups digits, for example 500,000 under a culture that
			// uses commas.
			m_ClanCreatePriceLabel.text = string.Format( "{0:N0}", 500000);

			m_ClanShowHideObjs[0].SetActive(false);
			m_ClanShowHideObjs[1].SetActive(true);

		}
		// 클랜 정보창
		else
		{
			m_ClanNameLabel.text = string.Format( "{0}", _ClanData.m_ClanName);
			m_ClanLevelLabel.text = string.Format( "Lv.{0}", _ClanData.m_ClanLevel);
			m_ClanMasterNickNameLabel.text = string.Format( "{0}", _ClanData.m_MasterUserNickName);
			m_ClanCoMasterNickNameLabel.text = string.Format( "{0}", _ClanData.m_CoMasterUserNickName);
			// Only the remainder modulo 100 is shown: 250 points gives a gauge of 0.5 and the
			// label "50/100".
			m_ClanPointGauge.value = (_ClanData.m_ClanPoint%100)/100.0f;
			m_ClanPointValueLabel.text = string.Format( "{0}/100", _ClanData.m_ClanPoint%100);
			// The daily reward shown is level times 10000, so level 3 shows 30000.
			m_DayRewardLabel.text = string.Format( "{0}", _ClanData.m_ClanLevel*10000);

			// Highlighting compares nicknames, not user IDs: a matching name turns yellow and any
			// other name is reset to white.
			if(_ClanData.m_MasterUserNickName == Main.m_UserData.m_UserInfo.m_NickName)
			{
				m_ClanMasterNickNameLabel.color = new Color32( 255, 255, 0, 255);
			}
			else
			{
				m_ClanMasterNickNameLabel.color = new Color32( 255, 255, 255, 255);
			}
			if(_ClanData.m_CoMasterUserNickName == Main.m_UserData.m_UserInfo.m_NickName)
			{
				m_ClanCoMasterNickNameLabel.color = new Color32( 255, 255, 0, 255);
			}
			else
			{
				m_ClanCoMasterNickNameLabel.color = new Color32( 255, 255, 255, 255);
			}


			m_ClanRankLabel.text = string.Format( "{0}위", _ClanData.m_ClanRanking);
			// The member cap is shown as level times 5, so 7 members at level 3 reads "7 / 15".
			m_ClanMemberLabel.text = string.Format( "{0} / {1}", _ClanData.m_MemberCnt, _ClanData.m_ClanLevel*5);

			m_ClanShowHideObjs[0].SetActive(true);
			m_ClanShowHideObjs[1].SetActive(false);
		
			m_ClanNoticeLabel.text = string.Format( "{0}", _ClanData.m_ClanNotice);
		}

		// A value of -1 means no hideout. Otherwise the hideout's name, level and gold come from
		// the AZT and LVT tables.
		if(_ClanData.m_HaveAzitIndex == -1)
		{
			m_AzitShowHideObjs[0].SetActive(false);
			m_AzitShowHideObjs[1].SetActive(true);
		}
		else
		{
			AzitTable _AZT_Table = Main.m_GameTableManager.Find_AZT_Table(_ClanData.m_HaveAzitIndex);

			// The name array is indexed by the selected language.
			m_AzitNameLabel.text = string.Format( "{0}", _AZT_Table.m_Name[Main.m_UserData.m_SelectedLanguageIndex]);
			m_AzitLevel.text = string.Format( "Lv. {0}", _AZT_Table.m_AzitMonsterLevel);
			CharLevelTable _LVT = Main.m_GameTableManager.Find_LVT_Table(_AZT_Table.m_AzitMonsterLevel);
			// The gold shown is the level table's m_iMinExp times 3, truncated to int; 1234 gives
			// 3702.
			m_AzitGetRewardGoldLabel.text = string.Format( "{0}", (int)((int)_LVT.m_iMinExp*3f));

			m_AzitShowHideObjs[0].SetActive(true);
			m_AzitShowHideObjs[1].SetActive(false);
		}

		if(m_isExistClanReward == 1)
		{
			m_ExistDayClanRewardObj.SetActive(true);
		}
		else
		{
			m_ExistDayClanRewardObj.SetActive(false);
		}
	}

	/// <summary>
	/// Update is empty, so the window redraws only when UpdateWindow is called.
	/// </summary>
	void Update()
	{
	}



	// 클랜기부 리퀘
	public IEnumerator REQ_clangibu()
	{
		while( Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds( 0.1f);
		}
		
		WWWForm form = new WWWForm();
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add( "select", "clangibu");
		dic.Add( "UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add( "ClanIndex", Main.m_UserData.m_UserInfo.m_MyClanIndex.ToString());
		
		form.AddField("data", AES256.GetEncryptString( dic));
		
		Main.m_PHPServerLayer.www = new WWW (Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		
		Main.m_PHPServerLayer.ReceivePacket();
		
		string _Result = Main.m_PHPServerLayer.ParseDownloadData();
		if(_Result == "1") // 성공
		{
		}
	}
	// 클랜기부 응답
	public string RES_clangibu( string _Result, string _text)
	{
		// Code 5 shows its own message, and only code 1 changes any stored state.
		switch(_Result)
		{
		case "0":	// 메시지 출력
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "5":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText( 162));
			break;
		case "1":
		{
			string[] _Data = _text.Split(new char[]{ '&'});
			string[][] _Data2 = new string[_Data.Length][];
			for( int index=0; index<_Data.Length; ++index)
			{
				_Data2[index] = _Data[index].Split(new char[]{ '`'} );
			}
			
			for( int index=0; index<_Data2.Length-1; ++index)
			{
				// Fields 1 to 3 of each record are gold, clan point and clan level. They overwrite
				// the stored values, then one UpdateWindow call redraws the gauge and the level.
				long _Gold = long.Parse( _Data2[index][1]);
				int _ClanPoint = int.Parse( _Data2[index][2]);
				int _ClanLevel = int.Parse( _Data2[index][3]);

				Main.m_UserData.m_MyClanData.m_ClanPoint = _ClanPoint;
				Main.m_UserData.m_MyClanData.m_ClanLevel = _ClanLevel;

				Main.m_UserData.m_GoldController.SetValue(_Gold);
			}

			UpdateWindow();
			break;
		}
			
		}
		
		return _Result;
	}
}
