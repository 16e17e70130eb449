/// <summary>
/// Loads the top 30 all-time Game Center friend scores for one leaderboard and adds each score,
/// plus the player's name and avatar, to the shared collections.
/// </summary>
public class CollectionScoresIOS : CollectionScores
{
	public CollectionScoresIOS(CollectionFriends friends, string levelId) : base(friends, levelId)
	{
		GameCenterManager.OnScoresListLoaded += onListLoaded;
	}

	override protected void reload()
	{
		GameCenterManager.LoadScore(id, 1, 30, GCBoardTimeSpan.ALL_TIME, GCCollectionType.FRIENDS);
	}

	private void onListLoaded(ISN_Result res)
	{
		if (res.IsSucceeded)
		{
			GCLeaderboard l = GameCenterManager.GetLeaderboard(id);
			for (int i = 1; i <= 30; i++)
			{
				GCScore s = l.GetScore(i, GCBoardTimeSpan.ALL_TIME, GCCollectionType.FRIENDS);
				if (s == null)
					continue;

				add(s.playerId, s.GetLongScore());

				GameCenterPlayerTemplate p = GameCenterManager.GetPlayerById(s.playerId);

				if (p != null)
					friends.add(s.playerId, p.DisplayName, p.Avatar);
			}
		}

		// Reloading is reported finished even when loading fails.
		doneReloading();
	}
}
