/*
 * Loads friends' scores from the Amazon leaderboard client, one request per friend, and feeds each
 * answer into add.
 */
using P31;
using UnityEngine;

public class CollectionScoresAmazon : CollectionScores {



	public CollectionScoresAmazon(CollectionFriends friends, string levelId) : base(friends, levelId) {

	}

	protected override void reload() {

		int numFriends = friends.count ();

		// Removing before adding keeps exactly one subscription of this handler across repeated
		// reloads.
		AGSLeaderboardsClient.RequestScoreForPlayerCompleted -= OnRequestScoreForPlayerCompleted;
		AGSLeaderboardsClient.RequestScoreForPlayerCompleted += OnRequestScoreForPlayerCompleted;
		for (int i=0; i<numFriends; i++) {
			AGSLeaderboardsClient.RequestScoreForPlayer(id, friends.getAt(i).id, LeaderboardScope.ALLTIME, 0);
		}
	

	}

	private void OnRequestScoreForPlayerCompleted(AGSRequestScoreForPlayerResponse response) {


		// The completion event is static and shared by every collection, so responses meant for
		// other leaderboards are ignored here.
		if (response.leaderboardId != id) {
			return;
		}

		if (response.IsError()) {
		} else {
			this.add(response.playerId, response.score/10);
		}
		doneReloading();
	}

} 
