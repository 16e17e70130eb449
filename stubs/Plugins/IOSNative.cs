// Stand-in for the iOS Native plugin's Game Center (GameCenterManager): signs in at init, keeps achievements and scores.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GCBoardTimeSpan { ALL_TIME }

public enum GCCollectionType { FRIENDS }

public class ISN_Result
{
	public readonly bool IsSucceeded;

	internal ISN_Result(bool succeeded)
	{
		IsSucceeded = succeeded;
	}
}

public class AchievementTemplate
{
	public string id;
	public float progress;
}

public class GameCenterPlayerTemplate
{
	public string DisplayName;
	public Texture2D Avatar;
}

public class GCScore
{
	public string playerId;
	internal long score;

	public long GetLongScore()
	{
		return score;
	}
}

public class GCLeaderboard
{
	internal readonly List<GCScore> scores = new List<GCScore>();

	public GCScore GetScore(int rank, GCBoardTimeSpan timeSpan, GCCollectionType collection)
	{
		scores.Sort((a, b) => b.score.CompareTo(a.score));
		return rank >= 1 && rank <= scores.Count ? scores[rank - 1] : null;
	}
}

public static class GameCenterManager
{
	public static event Action<ISN_Result> OnAuthFinished;
	public static event Action<ISN_Result> OnAchievementsLoaded;
	public static event Action<ISN_Result> OnUserInfoLoaded;
	public static event Action<ISN_Result> OnFriendsListLoaded;
	public static event Action<ISN_Result> OnScoresListLoaded;
	public static readonly List<AchievementTemplate> Achievements = new List<AchievementTemplate>();
	public static readonly List<string> FriendsList = new List<string>();
	private static readonly Dictionary<string, GCLeaderboard> _leaderboards = new Dictionary<string, GCLeaderboard>();

	public static bool IsPlayerAuthenticated { get; private set; }

	/// <summary>
	/// Marks the player signed in and fires the auth, achievements and user-info events at once,
	/// whereas the plugin waits for Game Center's sign-in.
	/// </summary>
	public static void init()
	{
		IsPlayerAuthenticated = true;
		OnAuthFinished?.Invoke(new ISN_Result(true));
		OnAchievementsLoaded?.Invoke(new ISN_Result(true));
		OnUserInfoLoaded?.Invoke(new ISN_Result(true));
	}

	public static void RetrieveFriends()
	{
		OnFriendsListLoaded?.Invoke(new ISN_Result(true));
	}

	/// <summary>
	/// Always null in this stub, whereas the plugin returns the player once that player is loaded.
	/// </summary>
	public static GameCenterPlayerTemplate GetPlayerById(string playerId)
	{
		return null;
	}

	public static float GetAchievementProgress(string id)
	{
		return Achievements.Find(a => a.id == id)?.progress ?? 0f;
	}

	public static void SubmitAchievement(float percent, string id)
	{
		AchievementTemplate achievement = Achievements.Find(a => a.id == id);
		if (achievement == null)
		{
			Achievements.Add(achievement = new AchievementTemplate { id = id });
		}
		achievement.progress = Math.Max(achievement.progress, percent);
	}

	public static void ShowAchievements()
	{
		Debug.Log("Game Center: achievements");
	}

	public static void ShowLeaderboards()
	{
		Debug.Log("Game Center: leaderboards");
	}

	public static GCLeaderboard GetLeaderboard(string id)
	{
		if (!_leaderboards.TryGetValue(id, out GCLeaderboard board))
		{
			_leaderboards[id] = board = new GCLeaderboard();
		}
		return board;
	}

	public static void ReportScore(long score, string id)
	{
		GCLeaderboard board = GetLeaderboard(id);
		GCScore mine = board.scores.Find(s => s.playerId == "me");
		if (mine == null)
		{
			board.scores.Add(mine = new GCScore { playerId = "me" });
		}
		mine.score = Math.Max(mine.score, score);
	}

	/// <summary>
	/// Ignores its range and filters and only fires OnScoresListLoaded, so the board holds just the
	/// scores reported locally.
	/// </summary>
	public static void LoadScore(string id, int from, int to, GCBoardTimeSpan timeSpan, GCCollectionType collection)
	{
		OnScoresListLoaded?.Invoke(new ISN_Result(true));
	}
}
