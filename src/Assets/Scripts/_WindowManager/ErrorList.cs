using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The message texts by number, from Resources/Table/ErrorList.txt.
/// </summary>
public class ErrorList
{
	static Dictionary<int, string> m_Texts;

	// One "number<TAB>text" a line; an unknown number gives the number itself.
	public static string GetErrorText(int _Index)
	{
		if (m_Texts == null)
		{
			m_Texts = new Dictionary<int, string>();
			TextAsset pTable = (TextAsset)Resources.Load("Table/ErrorList");
			foreach (string line in pTable.text.Split('\n'))
			{
				int iTab = line.IndexOf('\t');
				if (iTab > 0)
				{
					m_Texts[int.Parse(line.Substring(0, iTab))] = line.Substring(iTab + 1).TrimEnd('\r');
				}
			}
		}

		string strText;
		if (m_Texts.TryGetValue(_Index, out strText))
		{
			return strText;
		}
		return _Index.ToString();
	}
}
