/*
 * Tracks other players' FriendData in a list, with AddOtherFriend replacing any entry that has the
 * same user ID. The removal request waits for the shared server layer to be idle, then posts an
 * AES-encrypted form naming the current user. RES_removeallfriendrequest handles the result code,
 * clearing the list and refreshing the friend window on "1".
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class OtherFriendManager : MonoBehaviour
{
	static Dictionary<string, int> abc;

	public List<FriendData>		m_OtherFriendList		= new List<FriendData>();

	void Start ()
	{
		
	}

	/// <summary>
	/// Comparison for List.Sort that orders by m_Exp, highest first: with exp 10 against 5 it
	/// returns -1, so 10 sorts first.
	/// </summary>
	public int ListSort(FriendData p1, FriendData p2)
	{
		if (p1.m_Exp < p2.m_Exp)
		{
			return 1;
		}
		else if (p1.m_Exp > p2.m_Exp)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Find returns only the first match, so the new data always ends up appended at the end of the
	/// list.
	/// </summary>
	public void AddOtherFriend(FriendData _pFriendData)
	{
		FriendData pOldData = m_OtherFriendList.Find
		(
			delegate(FriendData rdm)
			{ 
				return rdm.m_UserID == _pFriendData.m_UserID;
			} 
		);
		if (pOldData != null)
		{
			m_OtherFriendList.Remove(pOldData);
		}
		m_OtherFriendList.Add(_pFriendData);
	}

	public void RemoveOtherFriend(string _UserID)
	{
		FriendData pOldData = m_OtherFriendList.Find
		(
			delegate(FriendData rdm)
			{ 
				return rdm.m_UserID == _UserID;
			} 
		);
		if (pOldData != null)
		{
			m_OtherFriendList.Remove(pOldData);
			return;
		}
	}

	public IEnumerator GetOtherFriendServerInfo()
	{		
		yield return StartCoroutine(Main.m_PHPServerLayer.REQ_OtherUserInfo(string.Empty, FriendType.RequestFriend));		
		yield return null;
	}

	public IEnumerator REQ_removeallfriendrequest()
	{
		// Polls every 0.1 s so this request does not overwrite the shared www while another
		// request is in flight.
		while (Main.m_PHPServerLayer.isSending())
		{
			yield return new WaitForSeconds(0.1f);
		}

		WWWForm form = new WWWForm();
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("select", "removeallfriendrequest");
		dic.Add("UserID", Main.m_UserData.m_UserInfo.m_ID);

		form.AddField("data", AES256.GetEncryptString(dic));
		Main.m_PHPServerLayer.www = new WWW(Main.m_PHPServerLayer.url, form);

		Main.m_PHPServerLayer.SentPacket();
		yield return Main.m_PHPServerLayer.www;

		Main.m_PHPServerLayer.ReceivePacket();

		if (Main.m_PHPServerLayer.ParseDownloadData() == "1")
		{
		}
	}

	public string RES_removeallfriendrequest(string _Result, string _text)
	{
		switch(_Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "-2":
			//아무것도 처리 해 주지 않음
			break;
		case "1":
			string [] token = _text.Split('&');
			string [] [] record = new string[token.Length][];
			for (int i = 0; i < token.Length; i++)
			{
				record[i] = token[i].Split('`');
			}

			m_OtherFriendList.Clear();
			Main.m_OtherFriendListWindow.UpdateWindow();
			break;
		}
		
		return _Result;
	}
}
