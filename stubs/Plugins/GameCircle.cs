// Stand-in for the Amazon GameCircle plugin: Whispersync, leaderboards, friends and the GameCircleSocial platform; the servers' side is kept by Servers.cs.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

public enum LeaderboardScope { ALLTIME }

public class AGSSyncableString
{
	private readonly string _name;

	internal AGSSyncableString(string name)
	{
		_name = name;
	}

	public string GetValue()
	{
		return Servers.get("whispersync " + _name);
	}

	public void Set(string value)
	{
		Servers.put("whispersync " + _name, value);
	}
}

public class AGSGameDataMap
{
	public AGSSyncableString GetLatestString(string name)
	{
		return new AGSSyncableString(name);
	}
}

public static class AGSWhispersyncClient
{
	public static event Action OnNewCloudDataEvent;
	public static event Action OnDataUploadedToCloudEvent;
	public static event Action OnThrottledEvent;
	public static event Action OnDiskWriteCompleteEvent;
	public static event Action OnFirstSynchronizeEvent;
	public static event Action OnAlreadySynchronizedEvent;
	public static event Action OnSyncFailedEvent;
	private static bool _synchronized;

	public static AGSGameDataMap GetGameData()
	{
		return new AGSGameDataMap();
	}

	/// <summary>
	/// Fires its event within the call and never raises OnSyncFailedEvent, whereas Whispersync
	/// answers asynchronously and can fail.
	/// </summary>
	public static void Synchronize()
	{
		if (_synchronized)
		{
			OnAlreadySynchronizedEvent?.Invoke();
			return;
		}
		_synchronized = true;
		OnFirstSynchronizeEvent?.Invoke();
	}
}

public class AGSRequestScoreForPlayerResponse
{
	public string leaderboardId;
	public string playerId;
	public long score;
	internal bool error;

	public bool IsError()
	{
		return error;
	}
}

public class AGSRequestFriendIdsResponse
{
	public List<string> friendIds;

	/// <summary>
	/// Always false in this stub, unlike GameCircle, whose friend responses can carry an error.
	/// </summary>
	public bool IsError()
	{
		return false;
	}
}

public static class AGSLeaderboardsClient
{
	public static event Action<AGSRequestScoreForPlayerResponse> RequestScoreForPlayerCompleted;

	/// <summary>
	/// Answers synchronously and ignores scope and userData. A missing stored score comes back as
	/// an error with score 0, whereas GameCircle replies later from Amazon's servers.
	/// </summary>
	public static void RequestScoreForPlayer(string leaderboardId, string playerId, LeaderboardScope scope, int userData = 0)
	{
		string score = Servers.get("score " + leaderboardId + " " + playerId);
		RequestScoreForPlayerCompleted?.Invoke(new AGSRequestScoreForPlayerResponse { leaderboardId = leaderboardId, playerId = playerId, score = score == null ? 0 : long.Parse(score), error = score == null });
	}
}

public static class AGSPlayerClient
{
	public const string localPlayerId = "me";
	public static event Action<AGSRequestFriendIdsResponse> RequestFriendIdsCompleted;

	public static void RequestFriendIds(int userData = 0)
	{
		List<string> friendIds = new List<string>();
		foreach (string[] friend in Servers.find("friend", 3))
		{
			friendIds.Add(friend[1]);
		}
		RequestFriendIdsCompleted?.Invoke(new AGSRequestFriendIdsResponse { friendIds = friendIds });
	}
}

public class GameCircleSocial : ISocialPlatform
{
	private static GameCircleSocial _instance;
	private readonly LocalUser _localUser = new LocalUser();

	public static GameCircleSocial Instance
	{
		get { return _instance ??= new GameCircleSocial(); }
	}

	public ILocalUser localUser
	{
		get { return _localUser; }
	}

	public IAchievement CreateAchievement()
	{
		return new Achievement();
	}

	public void LoadAchievements(Action<IAchievement[]> callback)
	{
		List<IAchievement> list = new List<IAchievement>();
		foreach (string[] achievement in Servers.find("achievement", 3))
		{
			list.Add(new Achievement { id = achievement[1], percentCompleted = double.Parse(achievement[2]) });
		}
		callback(list.ToArray());
	}

	public void ReportProgress(string achievementID, double progress, Action<bool> callback)
	{
		string old = Servers.get("achievement " + achievementID);
		if (_localUser.authenticated && (old == null || progress > double.Parse(old)))
		{
			Servers.put("achievement " + achievementID, progress.ToString());
			if (progress >= 100d)
			{
				Debug.Log("GameCircle: achievement unlocked " + achievementID);
			}
		}
		callback(_localUser.authenticated);
	}

	public void ReportScore(long score, string board, Action<bool> callback)
	{
		if (_localUser.authenticated)
		{
			Servers.submit(board, AGSPlayerClient.localPlayerId, score);
			Debug.Log("GameCircle: score " + score + " submitted to " + board);
		}
		callback(_localUser.authenticated);
	}

	/// <summary>
	/// Only logs here; GameCircle opens its achievements overlay.
	/// </summary>
	public void ShowAchievementsUI()
	{
		Debug.Log("GameCircle: achievements");
	}

	public void ShowLeaderboardUI()
	{
		Debug.Log("GameCircle: leaderboards");
	}
}
