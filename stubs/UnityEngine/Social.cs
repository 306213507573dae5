// Stand-in for Unity's Social API: no platform is signed in, so authentication and reports fail.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		string id { get; }
		string userName { get; }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback)
			{
				// This fails on every call, while Unity's local platform signs the user in.
				callback(false);
			}

			public string id
			{
				get { return "0"; }
			}

			public string userName
			{
				get { return "Lerpz"; }
			}
		}

		static readonly ILocalUser s_LocalUser = new LocalUser();

		public static ILocalUser localUser
		{
			get { return s_LocalUser; }
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			callback?.Invoke(false);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			callback?.Invoke(false);
		}

		public static void ShowAchievementsUI()
		{
		}

		public static void ShowLeaderboardUI()
		{
		}
	}
}
