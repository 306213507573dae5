/*
 * Handles one reply and returns its result code unchanged. "0" posts a normal message with empty
 * text, "2" and unknown codes do nothing, and "1" splits the text into rows on '&' and fields on
 * '`'.
 */
using UnityEngine;

public class StoryQuestWindow : MonoBehaviour
{
	// Reply 1: a row of (_, index of the last story quest rewarded, rubies held, gold held).
	public string RES_getstoryquestreward(string _Result, string _text)
	{
		switch (_Result)
		{
		case "0":
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, string.Empty);
			break;
		case "2":
			break;
		case "1":
			string[] pTemp = _text.Split('&');
			string[][] ParseData = new string[pTemp.Length][];
			for (int i = 0; i < pTemp.Length; i++)
			{
				ParseData[i] = pTemp[i].Split('`');
			}

			// The last row is skipped: "a`5`100`200&" splits into two rows, the second empty. Each
			// row read overwrites the previous one.
			for (int i = 0; i < ParseData.Length - 1; i++)
			{
				Main.m_StoryQuestLobbyWindow.SetServerLastGetSQTIndex(int.Parse(ParseData[i][1]));
				Main.m_UserData.m_JewelController.SetValue(long.Parse(ParseData[i][2]));
				Main.m_UserData.m_GoldController.SetValue(long.Parse(ParseData[i][3]));
			}
			Main.m_StoryQuestLobbyWindow.UpdateWindow();
			break;
		}
		return _Result;
	}
}
