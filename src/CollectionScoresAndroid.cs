/*
 * Loads up to 25 friends' all-time scores from Google Play for the leaderboard mapped from this
 * collection's id. It then passes to add every score that belongs to a player in the plugin's
 * friends list.
 */
using P31;
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;


public class CollectionScoresAndroid : CollectionScores {

	private ProgressionManagerAndroid _manager;

	public CollectionScoresAndroid(CollectionFriends friends, string levelId, ProgressionManagerAndroid manager) : base(friends, levelId) {
		_manager = manager;
	}
		
	protected override void reload() {
		// The listener is added on each reload and removed in the handler, so it stays attached
		// only while a request is pending.
		SA_Singleton<GooglePlayManager>.instance.addEventListener("score_request_received", onScoreboardLoaded);
		SA_Singleton<GooglePlayManager>.instance.LoadTopScores(_manager.getLevelId(id), GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS, 25);
	}

	private void onScoreboardLoaded() {

		SA_Singleton<GooglePlayManager>.instance.removeEventListener("score_request_received", onScoreboardLoaded);

		// The id is mapped again through the manager so the lookup uses the same platform id the
		// request used.
		string levelId = _manager.getLevelId (id);
		GPLeaderBoard leaderboard = SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard (levelId);

		if (leaderboard != null) {
			// process it	
			List<string> friendsIds =  SA_Singleton<GooglePlayManager>.instance.friendsList;
			if (friendsIds != null) {

				int numFriends = friendsIds.Count;
				string friendId;
				GooglePlayerTemplate friend = null;
				GPScore score = null;
				for (int i=0; i<numFriends; i++) {
					friendId = friendsIds[i];
					
					friend = SA_Singleton<GooglePlayManager>.instance.GetPlayerById(friendId);
					if (friend!=null) {
						score = leaderboard.GetScoreByPlayerId(friend.playerId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.FRIENDS);
						if (score!=null) {
							this.add(friendId, score.score);
						}
					}
				
					
				}	
			}
		} 

		// This runs even when no leaderboard came back, so a later refresh can still start another
		// reload.
		doneReloading();
	}
}
