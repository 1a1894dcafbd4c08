using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

/// <summary>
/// Receives the service messages the other scripts send: sign-in, leaderboards, scores, ads and
/// analytics.
/// </summary>
[Serializable]
public class GameServices : MonoBehaviour
{
	// The side menu's leaderboard entry, dimmed while the player is not signed in.
	public Image leaderboard_icon;

	/// <summary>
	/// Signs in to the games service, then goes on to the title whether or not it succeeded.
	/// </summary>
	public void Sign_In()
	{
		Social.localUser.Authenticate(success => SendMessage("Logo_End"));
	}

	public void Show_Leaderboard(int level)
	{
		Social.ShowLeaderboardUI("level" + level);
	}

	/// <summary>
	/// Reports every stored record, in hundredths of a second, to its level's leaderboard.
	/// </summary>
	public void Check_All()
	{
		for (int i = 0; i < 7; i++)
		{
			float record = PlayerPrefs.GetFloat("NewRecord" + i);
			if (record > 0)
				Social.ReportScore((long)(record * 100), "level" + i, success => { });
		}
	}

	public void Update_Icons()
	{
		leaderboard_icon.color = Social.localUser.authenticated ? Color.white : Color.gray;
	}

	public void Show_AD()
	{
		Advertisement.Show();
	}

	public void Level_Unlocked(int level)
	{
		Analytics.CustomEvent("Level_Unlocked", new Dictionary<string, object> { { "level", level } });
	}
}
