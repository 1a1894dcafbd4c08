// Stand-ins for the services the game calls: the games service behind Social (signs in a local
// player, logs each leaderboard it is asked to show and each score reported), ads (shows nothing,
// logs that an ad was asked for) and analytics (logs each event with its values).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }
			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Debug.Log("Social: signed in the local player");
				callback(true);
			}
		}

		public static ILocalUser localUser { get; private set; } = new LocalUser();

		public static void ShowLeaderboardUI(string leaderboardID) => Debug.Log($"Social: show leaderboard {leaderboardID}");

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log(localUser.authenticated ? $"Social: report score {score} to {board}" : $"Social: score {score} to {board} refused, not signed in");
			callback(localUser.authenticated);
		}

		// Signs the player out: for a host's fresh start.
		public static void SignOut() => localUser = new LocalUser();
	}
}

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static void Show() => Debug.Log("Advertisement: an ad was asked for; none is shown here");
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data)
		{
			Debug.Log($"Analytics: {name} " + string.Join(", ", data.Select(kv => $"{kv.Key}={kv.Value}")));
			return AnalyticsResult.Ok;
		}
	}
}
