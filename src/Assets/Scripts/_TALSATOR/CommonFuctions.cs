using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Helpers the windows share.
/// </summary>
public class CommonFuctions
{
	static string[] m_BadWords = { "fuck", "shit", "bitch", "asshole", "bastard", "씨발", "시발", "개새끼", "병신" };

	// What a nickname or id may not hold besides bad words: the server's field and row separators, and the operator's names.
	static string[] m_BadIDWords = { "`", "&", ",", "admin", "운영자" };

	// The button's sprites follow isEnabled: greyed while disabled.
	public static void ActiveSubBtnState(UIButton _Btn)
	{
		Color pColor = _Btn.isEnabled ? new Color(1f, 1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f);
		foreach (UISprite pSprite in _Btn.GetComponentsInChildren<UISprite>(true))
		{
			pSprite.color = pColor;
		}
	}

	// Enemy level against the player's level: green weaker, white even, yellow stronger, red much stronger.
	public static Color GetLevelDiffEnemyLevelColor(int _EnemyLevel)
	{
		int iDiff = _EnemyLevel - Main.m_CharacterManager.GetLevel((int)Main.m_UserData.m_UserInfo.m_Exp);
		if (iDiff < 0)
		{
			return new Color(0.4f, 1f, 0.4f, 1f);
		}
		if (iDiff < 5)
		{
			return new Color(1f, 1f, 1f, 1f);
		}
		if (iDiff < 10)
		{
			return new Color(1f, 0.9f, 0.2f, 1f);
		}
		return new Color(1f, 0.3f, 0.3f, 1f);
	}

	public static string GetRuneFullName(RuneTable _RuneTable)
	{
		string strName = _RuneTable.m_Name[Main.m_UserData.m_SelectedLanguageIndex];
		if (_RuneTable.iEnchant > 0)
		{
			return string.Format("{0} +{1}", strName, _RuneTable.iEnchant);
		}
		return strName;
	}

	// The rune's explanation with its effect value in green, as the weapon slots show it.
	public static string GetRuneExpName(RuneTable _RuneTable)
	{
		string strValue = string.Format("[22ff22]{0}[-]", (float)_RuneTable.RuneEffectsValue);
		return string.Format(_RuneTable.m_Explain[Main.m_UserData.m_SelectedLanguageIndex], strValue);
	}

	// Server indexes count from 0 (the login buttons 1021..1025).
	public static string GetServerName(int _ServerIndex)
	{
		return string.Format("Server {0}", _ServerIndex + 1);
	}

	public static bool isContainBadMent(string _Text)
	{
		string strText = _Text.ToLower();
		foreach (string strWord in m_BadWords)
		{
			if (strText.Contains(strWord))
			{
				return true;
			}
		}
		return false;
	}

	public static bool isContainBadMentID(string _Text)
	{
		if (isContainBadMent(_Text))
		{
			return true;
		}
		string strText = _Text.ToLower();
		foreach (string strWord in m_BadIDWords)
		{
			if (strText.Contains(strWord))
			{
				return true;
			}
		}
		return false;
	}

	// A server date and time ("yyyy-MM-dd HH:mm:ss", UTC) in seconds since 1970, as Main.m_ServerTime counts.
	public static int strToTime(string _Time)
	{
		DateTime pTime = DateTime.Parse(_Time, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
		return (int)(pTime - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}
}
