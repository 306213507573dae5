/*
 * Keeps the client's friend list and handles the friend request, add and remove exchanges with the
 * game server. The REQ_ coroutines wait until the shared server layer is idle, send an encrypted
 * form holding an action name, the user's ID and the friend's ID, and then read the reply. The
 * RES_ methods take a result code and a text body, show messages, change m_FriendList and refresh
 * the friend windows. In a body, rows are split on '&' and columns on '`', and each row's columns
 * are read in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One friend's profile. RES_AddFriend fills 22 of these fields; the raid, PvP, guild boss, server
/// battle and dungeon fields are not set in this file.
/// </summary>
public class FriendData
{
	public string m_UserName;
	public string m_UserID;

	public float m_Exp;
	public int m_ExpCharTableIndex;
	public int m_ExpCharCurGrade;

	/// <summary>
	/// Subtracted from Main.m_ServerTime in GetLastConnectTimeString and read there as seconds.
	/// </summary>
	public int m_iLastConnectTime;

	//레이드정보.
	public long m_TotalRaidDamage;
	public long m_MaxRaidDamage;


	public int m_PvPPoint;
	public int m_PvPStraightVictoriesCnt;

	//클랜정보.
	public int m_ClanIndex;
	public int m_ClanLevel;
	public string m_ClanName; 
	public string m_ClanJoinDay;

	//아지트정보
	public long m_AzitBattleAttackPoint;
	public int m_LastEnterAzitBattleUniqueIndex;
	public int m_AzitBattleEnterCnt;

	/// <summary>
	/// RES_AddFriend assigns int.Parse results to these two fields, which works through
	/// ObscuredInt's conversion from int.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_MaxBattleRating; 
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_CurBattleRating;

	public int m_CurPrincessCostumIndex;
	public int m_CurKimyongsaCostumIndex;

	public int m_iPetIndex;
	public float m_fPetExp;

	public string m_ArtifactState;

	public string m_CurSelectedChar;
	public string m_strChar4Infos;

	public string m_FriendMessage;
	public int m_LastPvPChangeTime;

	//길드보스정보.
	public long m_GuildBossPoint;
	public int m_GuildBossEnterCnt;
	public int m_LastEnterGuildBossUniqueIndex;

	//서버대전정보.
	public long			m_ServerBattleAttackPoint;	// 공격형서버배틀에 참여하였을때의 총공격력.
	public int			m_ServerBattleEnterCnt;	// 공격형서버배틀에 참여한 횟수
	public int			m_LastServerBattleUniqueIndex;

	public int 			m_ServerBattleWeekEnterCnt;
	public int 			m_AzitBattleWeekEnterCnt;
	public int 			m_GuildBossWeekEnterCnt;

	public int m_ClanPoint;
	public int m_iRubyDungeonGibuPoint;
	public int m_iRubyDungeonGetRubyCnt;
}

public class FriendManager : MonoBehaviour
{
	/// <summary>
	/// AddFriend, RemoveFriend and isFriend search this list front to back by m_UserID, and
	/// RES_AddFriend appends to it directly.
	/// </summary>
	public List< FriendData > m_FriendList = new List< FriendData >();

	public int m_ServerFriendMaxCnt = 1;

	// Use this for initialization
	void Start()
	{

	}

	/// <summary>
	/// Builds a relative "time ago" text from the gap between server time and the last connect
	/// time, reporting only the largest whole unit. Example: a gap of 90061 seconds gives 1501
	/// minutes, 25 hours and 1 day. That leaves iHour 1 and iMin 1, and the day text with 1 is
	/// returned.
	/// </summary>
	public String GetLastConnectTimeString(int _iLastConnectTime)
	{
		int iTotalSecond = (int)(Main.m_ServerTime - _iLastConnectTime);

		int iRestTime = iTotalSecond;
		int iMin = iRestTime / 60;
		int iSec = iRestTime % 60;
		int iHour = iMin / 60;
		int iDay = iHour / 24;
		iHour = iHour % 24;
		iMin = iMin % 60;

		// The default text is kept when the gap is under a minute. It is also kept when the gap is
		// negative, because every unit then comes out at zero or below.
		string sRetString = ErrorList.GetErrorText(248);

		// The checks run from smallest to largest unit, and each later match overwrites the text,
		// so days win over hours and hours win over minutes.
		if(iMin > 0)
		{
			sRetString = string.Format(ErrorList.GetErrorText(249), iMin);
		}

		if(iHour > 0)
		{
			sRetString = string.Format(ErrorList.GetErrorText(250), iHour);//"{0}시간전";
		}

		if(iDay > 0)
		{
			sRetString = string.Format(ErrorList.GetErrorText(251), iDay);//"{0}일전";
		}

		return sRetString;
	}

	/// <summary>
	/// A comparison for List.Sort that puts higher m_Exp first. Equal values return 0, and
	/// List.Sort does not keep the order of equal items.
	/// </summary>
	public int ListSort(FriendData p1, FriendData p2)
	{
		if(p1.m_Exp < p2.m_Exp)
		{
			return 1;
		}
		if(p1.m_Exp > p2.m_Exp)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Removes the first record with the same user ID and then appends the new one, so an updated
	/// friend moves to the end of the list.
	/// </summary>
	public void AddFriend(FriendData _FriendData)
	{
		FriendData frddata = m_FriendList.Find(rdm => rdm.m_UserID == _FriendData.m_UserID);
		if(frddata != null)
		{
			m_FriendList.Remove(frddata);
		}

		m_FriendList.Add(_FriendData);
	}
	/// <summary>
	/// Only the first match is removed. A missing ID changes nothing.
	/// </summary>
	public void RemoveFriend(string _UserID)
	{
		FriendData frddata = m_FriendList.Find(rdm => rdm.m_UserID == _UserID);

		if(frddata != null)
		{
			m_FriendList.Remove(frddata);
			return;
		}
	}
	
	
	public bool isFriend(string _FriendID)
	{
		FriendData frddata = m_FriendList.Find(rdm => rdm.m_UserID == _FriendID);
		if(frddata != null)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Waits for the server layer's other-user-info request, called with an empty string and the
	/// friend type.
	/// </summary>
	public IEnumerator GetFriendServerInfo()
	{
		yield return StartCoroutine(Main.m_PHPServerLayer.REQ_OtherUserInfo(string.Empty, FriendType.Friend));
		print("end GetFriendServerInfo");
		yield return null;
	}

	/// <summary>
	/// Returns _Result unchanged. Codes not listed show no message. For "1", each row gives a
	/// friend ID and then a name; the ID is dropped from the search window and a message is shown
	/// for each friend.
	/// </summary>
	public String RES_RequestFriend(String _Result, String _text)
	{
		switch(_Result)
		{
		case "0" : // 성공
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "12": //자신에게 친구요청 불가.
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(119));
			break;
		case "13": //존재하지않는 사용자
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(120));
			break;
		case "1" :
			string[] word = _text.Split('&');
			string[][] rows = new string[word.Length][];

			for(int i = 0 ; i < word.Length ; ++i)
			{
				rows[i] = word[i].Split('`');
			}

			if(_Result == "1")
			{
				// The last piece after splitting is skipped, so the body must end with '&'.
				// Example: "a`b&c`d&" splits into three pieces, and only the first two rows are
				// read. Each row needs at least two columns, or the index throws.
				for(int i = 0 ; i < (rows.Length - 1) ; ++i)
				{
					
					string[] columns = rows[i];
					int col = 0;
					
					string friendID = columns[col++];
					string friendName = columns[col++];
					
					Main.m_SearchFriendListWindow.RemoveList(friendID);   ///서버싱크코드 추가...
					
					string message = string.Format(ErrorList.GetErrorText(121) , friendName);
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, message);
				}
				
				// Redraws the search window once, after every row has been handled.
				Main.m_SearchFriendListWindow.UpdateWindow();
			}
			
			break;
		}
		
		return _Result;
	}


	/// <summary>
	/// Code "2" shows nothing. For "1", each row must hold all 22 columns in the order read below,
	/// or parsing throws.
	/// </summary>
	public String RES_AddFriend(String _Result, String _text)
	{
		switch(_Result)
		{
		case "0" : // 성공
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "2" : //친구맥스 도달
			break;
		case "12": //신청마감.
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(119));
			break;
		case "1" :
			string[] word = _text.Split('&');
			string[][] rows = new string[word.Length][];
			for(int i = 0 ; i < word.Length ; ++i)
			{
				rows[i] = word[i].Split('`');
			}

			if(_Result == "1")
			{
				for(int i = 0 ; i < (rows.Length - 1) ; ++i)
				{
					
					string[] columns = rows[i];
					int col = 0;
					
					FriendData frdData = new FriendData();
					frdData.m_UserID 				= columns[col++];
					frdData.m_UserName				= columns[col++];
					frdData.m_ClanLevel				= int.Parse(columns[col++]);
					frdData.m_ClanName				= columns[col++];
					// Exp and pet exp are parsed with the invariant culture, so "1.5" reads the
					// same whatever the device locale is. The int and long fields use the current
					// culture.
					frdData.m_Exp					= float.Parse(columns[col++], System.Globalization.CultureInfo.InvariantCulture);
					frdData.m_ExpCharTableIndex		= int.Parse(columns[col++]);
					frdData.m_ExpCharCurGrade		= int.Parse(columns[col++]);

					frdData.m_AzitBattleAttackPoint = long.Parse(columns[col++]);
					frdData.m_LastEnterAzitBattleUniqueIndex = int.Parse(columns[col++]);
					frdData.m_AzitBattleEnterCnt	= int.Parse(columns[col++]);

					frdData.m_ClanJoinDay			= columns[col++];
					frdData.m_iLastConnectTime		= int.Parse(columns[col++]);

					frdData.m_MaxBattleRating 		= int.Parse(columns[col++]);
					frdData.m_CurBattleRating		= int.Parse(columns[col++]);

					frdData.m_CurSelectedChar		= columns[col++];

					frdData.m_strChar4Infos			= columns[col++];

					frdData.m_CurPrincessCostumIndex= int.Parse(columns[col++]);
					frdData.m_CurKimyongsaCostumIndex= int.Parse(columns[col++]);

					frdData.m_iPetIndex				= int.Parse(columns[col++]);
					frdData.m_fPetExp				= float.Parse(columns[col++], System.Globalization.CultureInfo.InvariantCulture);

					frdData.m_ArtifactState			= columns[col++];
					frdData.m_FriendMessage			= columns[col++];

					// Appends without the same-ID replacement that AddFriend does, so a record for
					// an ID that is already listed sits beside the old one.
					m_FriendList.Add(frdData);
		
					string message = string.Format(ErrorList.GetErrorText(122) , frdData.m_UserName);
					Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, message);
				}

				// Both friend windows are refreshed once, after all rows have been added.
				Main.m_OtherFriendListWindow.UpdateWindow();
				Main.m_FriendListWindow.UpdateWindow();
			}
			break;

		}

		return _Result;
	}

	public String RES_RemoveFriend(String _Result, String _text)
	{
		switch(_Result)
		{
		case "0" : // 성공
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "2": //데이타가 없음.
			break;
		case "1" :
			string[] word = _text.Split('&');
			string[][] rows = new string[word.Length][];
			for(int i = 0 ; i < word.Length ; ++i)
			{
				rows[i] = word[i].Split('`');
			}

			// The trailing piece is skipped here too. Each removed ID goes through RemoveFriend.
			for(int i = 0 ; i < (rows.Length - 1) ; ++i)
			{

				string[] columns = rows[i];
				int col = 0;

				// The first column is read only to move past it; the friend ID is in the second
				// column.
				string firstColumn = columns[col++];
				string friendID = columns[col++];

				RemoveFriend(friendID);
			}

			Main.m_FriendListWindow.UpdateWindow();
			break;
		}

		return _Result;
	}

	/// <summary>
	/// Polls every 0.1 seconds while another send is in flight, because the request is stored in
	/// the server layer's single www field. Starting too early would overwrite the request already
	/// waiting there.
	/// </summary>
	public IEnumerator REQ_RequestFriend(string _FriendID)
	{
		while(Main.m_PHPServerLayer.isSending())
			yield return new WaitForSeconds(0.1f);
		
		WWWForm form = new WWWForm();
		Dictionary<string,string> dic = new Dictionary<string, string>();
		
		dic.Add("select", "requestfriend");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("FriendID", _FriendID);


		
		//요청문자열을 하나로 통합 함.
		form.AddField("data", AES256.GetEncryptString(dic));
		
		// SentPacket is called before the request is awaited and ReceivePacket after it, and then
		// the reply is parsed from that same shared field.
		Main.m_PHPServerLayer.www =  new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if(Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
		}
	}
	/// <summary>
	/// Follows the same wait, send and parse steps as REQ_RequestFriend, with the "addfriend"
	/// action.
	/// </summary>
	public IEnumerator REQ_AddFriend(string _FriendID)
	{
		while(Main.m_PHPServerLayer.isSending())
			yield return new WaitForSeconds(0.1f);
		
		WWWForm form = new WWWForm();
		Dictionary<string,string> dic = new Dictionary<string, string>();
		
		dic.Add("select", "addfriend");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("FriendID", _FriendID);
		
		//요청문자열을 하나로 통합 함.
		form.AddField("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www =  new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if(Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
		}
		
	}
	/// <summary>
	/// Follows the same wait, send and parse steps, with the "removefriend" action.
	/// </summary>
	public IEnumerator REQ_RemoveFriend(string _FriendID)
	{
		while(Main.m_PHPServerLayer.isSending())
			yield return new WaitForSeconds(0.1f);
		
		WWWForm form = new WWWForm();
		Dictionary<string,string> dic = new Dictionary<string, string>();
		
		dic.Add("select", "removefriend");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);
		dic.Add("FriendID", _FriendID);
		
		//요청문자열을 하나로 통합 함.
		form.AddField("data", AES256.GetEncryptString(dic));
		
		Main.m_PHPServerLayer.www =  new WWW(Main.m_PHPServerLayer.url, form);
		Main.m_PHPServerLayer.SentPacket();
		
		yield return Main.m_PHPServerLayer.www;
		Main.m_PHPServerLayer.ReceivePacket();
		
		if(Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
		}
	}
}
