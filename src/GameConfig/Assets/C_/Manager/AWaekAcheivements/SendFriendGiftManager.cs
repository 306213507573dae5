/*
 * Splits a comma-separated string and appends each non-empty entry to the public list; earlier
 * entries stay, so repeated loads can add duplicates.
 */
using System.Collections.Generic;
using UnityEngine;

public class SendFriendGiftManager : MonoBehaviour 
{
	public List<string> m_TodaySendGiftFriendList = new List<string>();
	
	// Use this for initialization
	void Start ()
	{
	
	}

	public void LoadTodaySendGiftFriendListString(string _TodaySendGiftFriendListString)
	{
		string[] List = _TodaySendGiftFriendListString.Split(',');
		
		for( int i = 0; i < List.Length ; ++i )
		{
			if( List[i] != string.Empty )
			{
				m_TodaySendGiftFriendList.Add(List[i]);
			}
		}
	}	
}
