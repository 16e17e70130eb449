// Stand-in for the Android Native plugin's Google Play services: sign-in, cloud save, leaderboards, achievements, players.
using System.Collections.Generic;
using UnionAssets.FLE;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public enum GPAchievementState { STATE_REVEALED, STATE_UNLOCKED }

public enum GPBoardTimeSpan { ALL_TIME }

public enum GPCollectionType { FRIENDS }

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static GPConnectionState state { get; private set; }

	public void connect()
	{
		state = GPConnectionState.STATE_CONNECTED;
		dispatch("player_connected");
	}
}

public class GoogleCloudResult
{
	public int stateKey;
	public string resolvedVersion;
	public string serverConflictDataString;
}

public class GoogleCloudManager : SA_Singleton<GoogleCloudManager>
{
	private readonly Dictionary<int, byte[]> _states = new Dictionary<int, byte[]>();
	private int _version;

	public byte[] GetStateData(int stateKey)
	{
		return _states.TryGetValue(stateKey, out byte[] data) ? data : null;
	}

	public void updateState(int stateKey, byte[] data)
	{
		_states[stateKey] = data;
	}

	public void loadAllStates()
	{
		dispatch("all_states_loaded");
	}

	public void resolveState(int stateKey, byte[] resolvedData, string resolvedVersion)
	{
		_states[stateKey] = resolvedData;
	}

	public void conflict(int stateKey, string serverData)
	{
		_version++;
		dispatch("state_conflict", new GoogleCloudResult { stateKey = stateKey, resolvedVersion = _version.ToString(), serverConflictDataString = serverData });
	}
}

public class GooglePlayerTemplate
{
	public string playerId;
	public string name;
	public Texture2D icon;
}

public class GPAchievement
{
	public string id;
	public GPAchievementState state;
}

public class GPScore
{
	public long score;
}

public class GPLeaderBoard
{
	internal readonly Dictionary<string, GPScore> scores = new Dictionary<string, GPScore>();

	public GPScore GetScoreByPlayerId(string playerId, GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		return scores.TryGetValue(playerId, out GPScore score) ? score : null;
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public const string localPlayerId = "me";
	public Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();
	public List<string> friendsList = new List<string>();
	private readonly Dictionary<string, GooglePlayerTemplate> _players = new Dictionary<string, GooglePlayerTemplate>();
	private readonly Dictionary<string, GPLeaderBoard> _leaderboards = new Dictionary<string, GPLeaderBoard>();

	public void LoadAchievements()
	{
		dispatch("achievements_loaded");
	}

	public void UnlockAchievementById(string achievementId)
	{
		if (achievements.TryGetValue(achievementId, out GPAchievement achievement) && achievement.state != GPAchievementState.STATE_UNLOCKED)
		{
			achievement.state = GPAchievementState.STATE_UNLOCKED;
			Debug.Log("Google Play: achievement unlocked " + achievementId);
		}
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("Google Play: achievements");
	}

	public void ShowLeaderBoardsUI()
	{
		Debug.Log("Google Play: leaderboards");
	}

	public void LoadConnectedPlayers()
	{
		dispatch("players_loaded");
	}

	public GooglePlayerTemplate GetPlayerById(string playerId)
	{
		return _players.TryGetValue(playerId, out GooglePlayerTemplate player) ? player : null;
	}

	public void LoadTopScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
	{
		dispatch("score_request_received");
	}

	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		return _leaderboards.TryGetValue(leaderboardId, out GPLeaderBoard board) ? board : null;
	}

	public void SubmitScoreById(string leaderboardId, long score)
	{
		addScore(leaderboardId, localPlayerId, score);
	}

	public void addAchievement(string achievementId)
	{
		achievements[achievementId] = new GPAchievement { id = achievementId };
	}

	public void addFriend(string playerId, string name, Texture2D icon)
	{
		_players[playerId] = new GooglePlayerTemplate { playerId = playerId, name = name, icon = icon };
		if (!friendsList.Contains(playerId))
		{
			friendsList.Add(playerId);
		}
	}

	public void addScore(string leaderboardId, string playerId, long score)
	{
		if (!_leaderboards.TryGetValue(leaderboardId, out GPLeaderBoard board))
		{
			_leaderboards[leaderboardId] = board = new GPLeaderBoard();
		}
		if (!board.scores.TryGetValue(playerId, out GPScore best) || score > best.score)
		{
			board.scores[playerId] = new GPScore { score = score };
		}
	}
}
