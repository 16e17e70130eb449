// Stand-in for the Android Native plugin's Google Play services: sign-in, cloud save, leaderboards, achievements, players; the servers' side is kept by Servers.cs.
using System.Collections.Generic;
using System.Text;
using UnionAssets.FLE;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public enum GPAchievementState { STATE_REVEALED, STATE_UNLOCKED }

public enum GPBoardTimeSpan { ALL_TIME }

public enum GPCollectionType { FRIENDS }

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static GPConnectionState state { get; private set; }

	/// <summary>
	/// Signs in at once and dispatches player_connected within the call, whereas the plugin
	/// connects asynchronously and reports later.
	/// </summary>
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
	public byte[] GetStateData(int stateKey)
	{
		string data = Servers.get("cloud " + stateKey);
		return data == null ? null : Encoding.UTF8.GetBytes(data);
	}

	public void updateState(int stateKey, byte[] data)
	{
		Servers.put("cloud " + stateKey, Encoding.UTF8.GetString(data));
	}

	public void loadAllStates()
	{
		Engine.nextFrame("server-call", () => dispatch("all_states_loaded"));
	}

	/// <summary>
	/// resolvedVersion is ignored in this stub, and the data simply overwrites the slot, whereas
	/// the plugin hands both to Google Play's conflict resolution.
	/// </summary>
	public void resolveState(int stateKey, byte[] resolvedData, string resolvedVersion)
	{
		updateState(stateKey, resolvedData);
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
	private static readonly string[] _listing = ("CgkIzNvK4_4MEAIQAg CgkIzNvK4_4MEAIQAw CgkIzNvK4_4MEAIQBQ CgkIzNvK4_4MEAIQBg CgkIzNvK4_4MEAIQBA CgkIzNvK4_4MEAIQBw CgkIzNvK4_4MEAIQCA "
		+ "CgkIzNvK4_4MEAIQCQ CgkIzNvK4_4MEAIQCg CgkIzNvK4_4MEAIQCw CgkIzNvK4_4MEAIQDA CgkIzNvK4_4MEAIQGA CgkIzNvK4_4MEAIQFw CgkIzNvK4_4MEAIQGQ CgkIzNvK4_4MEAIQDg "
		+ "CgkIzNvK4_4MEAIQDw CgkIzNvK4_4MEAIQEA CgkIzNvK4_4MEAIQEQ CgkIzNvK4_4MEAIQEg CgkIzNvK4_4MEAIQEw CgkIzNvK4_4MEAIQFA CgkIzNvK4_4MEAIQHQ CgkIzNvK4_4MEAIQHg CgkIzNvK4_4MEAIQHw "
		+ "CgkIzNvK4_4MEAIQIA CgkIzNvK4_4MEAIQIQ CgkIzNvK4_4MEAIQIg").Split(' ');
	public Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();
	public List<string> friendsList = new List<string>();
	private readonly Dictionary<string, GooglePlayerTemplate> _players = new Dictionary<string, GooglePlayerTemplate>();
	private readonly Dictionary<string, GPLeaderBoard> _leaderboards = new Dictionary<string, GPLeaderBoard>();

	public void LoadAchievements()
	{
		foreach (string id in _listing)
		{
			achievements[id] = new GPAchievement { id = id, state = Servers.get("achievement " + id) == null ? GPAchievementState.STATE_REVEALED : GPAchievementState.STATE_UNLOCKED };
		}
		dispatch("achievements_loaded");
	}

	public void UnlockAchievementById(string achievementId)
	{
		if (achievements.TryGetValue(achievementId, out GPAchievement achievement) && achievement.state != GPAchievementState.STATE_UNLOCKED)
		{
			achievement.state = GPAchievementState.STATE_UNLOCKED;
			Servers.put("achievement " + achievementId, "100");
			Debug.Log("Google Play: achievement unlocked " + achievementId);
		}
	}

	/// <summary>
	/// Only logs here; the plugin opens Google Play's achievements screen.
	/// </summary>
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
		foreach (string[] friend in Servers.find("friend", 3))
		{
			_players[friend[1]] = new GooglePlayerTemplate { playerId = friend[1], name = friend[2], icon = new Texture2D(96, 96) { name = friend[1] } };
			if (!friendsList.Contains(friend[1]))
			{
				friendsList.Add(friend[1]);
			}
		}
		dispatch("players_loaded");
	}

	public GooglePlayerTemplate GetPlayerById(string playerId)
	{
		return _players.TryGetValue(playerId, out GooglePlayerTemplate player) ? player : null;
	}

	/// <summary>
	/// Ignores span, collection and maxResults and synchronously fills the board with every stored
	/// score for it, whereas the plugin asks Google Play for at most maxResults entries.
	/// </summary>
	public void LoadTopScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
	{
		GPLeaderBoard board = _leaderboards[leaderboardId] = new GPLeaderBoard();
		foreach (string[] score in Servers.find("score", 4))
		{
			if (score[1] == leaderboardId)
			{
				board.scores[score[2]] = new GPScore { score = long.Parse(score[3]) };
			}
		}
		dispatch("score_request_received");
	}

	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		return _leaderboards.TryGetValue(leaderboardId, out GPLeaderBoard board) ? board : null;
	}

	public void SubmitScoreById(string leaderboardId, long score)
	{
		Servers.submit(leaderboardId, localPlayerId, score);
		Debug.Log("Google Play: score " + score + " submitted to " + leaderboardId);
	}
}
