// Stand-in for the Amazon GameCircle plugin: Whispersync, leaderboards, friends and the GameCircleSocial platform.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

public enum LeaderboardScope { ALLTIME }

public class AGSSyncableString
{
	private string _value;

	public string GetValue()
	{
		return _value;
	}

	public void Set(string value)
	{
		_value = value;
	}
}

public class AGSGameDataMap
{
	private readonly Dictionary<string, AGSSyncableString> _strings = new Dictionary<string, AGSSyncableString>();

	public AGSSyncableString GetLatestString(string name)
	{
		if (!_strings.TryGetValue(name, out AGSSyncableString value))
		{
			_strings[name] = value = new AGSSyncableString();
		}
		return value;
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
	private static readonly AGSGameDataMap _gameData = new AGSGameDataMap();
	private static bool _synchronized;

	public static AGSGameDataMap GetGameData()
	{
		return _gameData;
	}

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

	public static void newCloudData(string name, string value)
	{
		_gameData.GetLatestString(name).Set(value);
		OnNewCloudDataEvent?.Invoke();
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

	public bool IsError()
	{
		return false;
	}
}

public static class AGSLeaderboardsClient
{
	public static event Action<AGSRequestScoreForPlayerResponse> RequestScoreForPlayerCompleted;
	private static readonly Dictionary<(string, string), long> _scores = new Dictionary<(string, string), long>();

	public static void RequestScoreForPlayer(string leaderboardId, string playerId, LeaderboardScope scope, int userData = 0)
	{
		bool found = _scores.TryGetValue((leaderboardId, playerId), out long score);
		RequestScoreForPlayerCompleted?.Invoke(new AGSRequestScoreForPlayerResponse { leaderboardId = leaderboardId, playerId = playerId, score = score, error = !found });
	}

	public static void addScore(string leaderboardId, string playerId, long score)
	{
		if (!_scores.TryGetValue((leaderboardId, playerId), out long best) || score > best)
		{
			_scores[(leaderboardId, playerId)] = score;
		}
	}
}

public static class AGSPlayerClient
{
	public const string localPlayerId = "me";
	public static event Action<AGSRequestFriendIdsResponse> RequestFriendIdsCompleted;
	private static readonly List<string> _friendIds = new List<string>();

	public static void RequestFriendIds(int userData = 0)
	{
		RequestFriendIdsCompleted?.Invoke(new AGSRequestFriendIdsResponse { friendIds = new List<string>(_friendIds) });
	}

	public static void addFriend(string playerId)
	{
		_friendIds.Add(playerId);
	}
}

public class GameCircleSocial : ISocialPlatform
{
	private static GameCircleSocial _instance;
	private readonly LocalUser _localUser = new LocalUser();
	private readonly Dictionary<string, double> _achievements = new Dictionary<string, double>();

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
		foreach (var entry in _achievements)
		{
			list.Add(new Achievement { id = entry.Key, percentCompleted = entry.Value });
		}
		callback(list.ToArray());
	}

	public void ReportProgress(string achievementID, double progress, Action<bool> callback)
	{
		if (_localUser.authenticated && (!_achievements.TryGetValue(achievementID, out double old) || progress > old))
		{
			_achievements[achievementID] = progress;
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
			AGSLeaderboardsClient.addScore(board, AGSPlayerClient.localPlayerId, score);
		}
		callback(_localUser.authenticated);
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("GameCircle: achievements");
	}

	public void ShowLeaderboardUI()
	{
		Debug.Log("GameCircle: leaderboards");
	}
}
