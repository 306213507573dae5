// Stand-ins for the platform plug-ins: Google Play Games (never signed in), OpenUDID (this device's
// id), ShareBunch (prints what would be shared) and the Google Analytics plug-in (prints what it logs).
using System;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames()
			{
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform s_Instance = new PlayGamesPlatform();

		public static PlayGamesPlatform Instance
		{
			get { return s_Instance; }
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
		}

		public static PlayGamesPlatform Activate()
		{
			return s_Instance;
		}

		public bool IsAuthenticated()
		{
			return false;
		}

		public void SignOut()
		{
		}
	}
}

public static class OpenUDID
{
	/// <summary>This device's id: the machine's name and user, hashed.</summary>
	public static string GetUDID()
	{
		byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}
}

public class ShareBunch
{
	static readonly ShareBunch s_Instance = new ShareBunch();

	public static ShareBunch GetInstance()
	{
		return s_Instance;
	}

	public void ShareText(string text)
	{
		Console.Out.WriteLine("[Share] " + text);
	}
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void LogScreen(string title)
	{
		Console.Out.WriteLine("[Analytics] screen " + title);
	}

	public void StopSession()
	{
	}
}
