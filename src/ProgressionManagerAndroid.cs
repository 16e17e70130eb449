/*
 * Runs progression through a Google Play plugin's singletons. The constructor maps game level and
 * achievement ids to Play ids, and authenticate connects and then loads achievements and connected
 * players. Scores are cached per level in CollectionScoresAndroid. Achievements are handled as
 * unlock-only, and high scores are saved locally and, when signed in, submitted in hundredths of a
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using P31;
using UnityEngine;
using UnionAssets.FLE;

using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class ProgressionManagerAndroid : ProgressionManagerAbstract {

	private Hashtable _achievementsByName = new Hashtable();


	public ProgressionManagerAndroid() {
		// Achievement keys are the level id plus a suffix, e.g. level_1 with _20_meter gives
		// level_1_20_meter, which getAchievementId turns into the Play id.
		string levelId = "level_1";


		addLevelMap (levelId, "CgkIzNvK4_4MEAIQAQ"); // level one

		addAchievementMap (levelId+"_less_than_10_meters_x10", "CgkIzNvK4_4MEAIQAg"); // fail - be under 10 meters 10 times
		addAchievementMap (levelId+"_10_splits", "CgkIzNvK4_4MEAIQAw"); // fail - split 10 times
		addAchievementMap (levelId+"_10_falls_backward", "CgkIzNvK4_4MEAIQBQ"); // fail - fall back 10 times
		addAchievementMap (levelId+"_10_falls_forward", "CgkIzNvK4_4MEAIQBg"); // fail - fall forward 10 times
		addAchievementMap (levelId+"_saved_it", "CgkIzNvK4_4MEAIQBA"); // to the last foot - be below meter

		addAchievementMap (levelId+"_20_meter", "CgkIzNvK4_4MEAIQBw");
		addAchievementMap (levelId+"_50_meter", "CgkIzNvK4_4MEAIQCA");
		addAchievementMap (levelId+"_80_meter", "CgkIzNvK4_4MEAIQCQ");
		addAchievementMap (levelId+"_100_club", "CgkIzNvK4_4MEAIQCg");
		addAchievementMap (levelId+"_200_club", "CgkIzNvK4_4MEAIQCw");
		addAchievementMap (levelId+"_300_club", "CgkIzNvK4_4MEAIQDA");
		addAchievementMap (levelId+"_more_than_20_meters_x3", "CgkIzNvK4_4MEAIQGA");
		addAchievementMap (levelId+"_more_than_50_meters_x3", "CgkIzNvK4_4MEAIQFw");
		addAchievementMap (levelId+"_more_than_100_meters_x3", "CgkIzNvK4_4MEAIQGQ");
		addAchievementMap (levelId+"_more_than_20_meters_x5", "CgkIzNvK4_4MEAIQDg");
		addAchievementMap (levelId+"_more_than_50_meters_x5", "CgkIzNvK4_4MEAIQDw");
		addAchievementMap (levelId+"_more_than_100_meters_x5", "CgkIzNvK4_4MEAIQEA");
		addAchievementMap (levelId+"_100_falls", "CgkIzNvK4_4MEAIQEQ");
		addAchievementMap (levelId+"_250_falls", "CgkIzNvK4_4MEAIQEg");
		addAchievementMap (levelId+"_500_falls", "CgkIzNvK4_4MEAIQEw");
		addAchievementMap (levelId+"_5_friend_beaten", "CgkIzNvK4_4MEAIQFA");


		// The second level reuses only the distance and club suffixes, so other level_2 keys stay
		// unmapped and pass through unchanged.
		levelId = "level_2";
		addLevelMap (levelId, "CgkIzNvK4_4MEAIQHA"); // level two

		addAchievementMap (levelId+"_20_meter", "CgkIzNvK4_4MEAIQHQ");
		addAchievementMap (levelId+"_50_meter", "CgkIzNvK4_4MEAIQHg");
		addAchievementMap (levelId+"_80_meter", "CgkIzNvK4_4MEAIQHw");
		addAchievementMap (levelId+"_100_club", "CgkIzNvK4_4MEAIQIA");
		addAchievementMap (levelId+"_200_club", "CgkIzNvK4_4MEAIQIQ");
		addAchievementMap (levelId+"_300_club", "CgkIzNvK4_4MEAIQIg");
	}

	public override void authenticate () {

		// The listener is added before the state checks so a connection that finishes later still
		// reaches onPlayerConnected.
		SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_connected", onPlayerConnected);

		// While connecting, nothing more is done here; the pending connection raises the event.
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTING) {

		} else if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			// When already connected, the handler is called directly, and it removes the listener
			// itself.
			onPlayerConnected();

		} else {
			SA_Singleton<GooglePlayConnection>.instance.connect();	
		}
	}

	private void onPlayerConnected() {

		SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_connected", onPlayerConnected);
		
		if (authenticated()) {
			SA_Singleton<GooglePlayManager>.instance.addEventListener("achievements_loaded", onAchievementsLoaded);
			SA_Singleton<GooglePlayManager>.instance.LoadAchievements();

			SA_Singleton<GooglePlayManager>.instance.addEventListener("players_loaded", onFriendsLoaded);
			SA_Singleton<GooglePlayManager>.instance.LoadConnectedPlayers();
		}

		// As on Amazon, this fires even when not connected.
		fireOnUserAuthenticated();
	}

	public override bool authenticated () {
		return GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;
	}

	private void onFriendsLoaded() {
		SA_Singleton<GooglePlayManager>.instance.removeEventListener("players_loaded", onFriendsLoaded);

		List<string> friendsIds =  SA_Singleton<GooglePlayManager>.instance.friendsList;

		int numFriends = friendsIds.Count;
		string friendId;
		GooglePlayerTemplate friend = null;
		for (int i=0; i<numFriends; i++) {
			friendId = friendsIds[i];

			friend = SA_Singleton<GooglePlayManager>.instance.GetPlayerById(friendId);
			if (friend!=null) {
				// Unlike on Amazon, these profiles get a display name and an icon.
				friends.add (friendId, friend.name, friend.icon);
			}


		}	
	}

	protected override CollectionScores createCollectionScores(string levelId) {
		return new CollectionScoresAndroid(friends, levelId, this);
	}
	private void onAchievementsLoaded()
	{

		SA_Singleton<GooglePlayManager>.instance.removeEventListener("achievements_loaded", onAchievementsLoaded);

		Dictionary<string, GPAchievement> achievements =  SA_Singleton<GooglePlayManager>.instance.achievements;

		GPAchievement achievement = null;
		foreach (var entry in achievements) {
			achievement = entry.Value;

			// Removing first lets a reload replace entries rather than throw on duplicate ids.
			if (_achievementsByName.ContainsKey(achievement.id)) {
				_achievementsByName.Remove(achievement.id);
			}
			_achievementsByName.Add(achievement.id, achievement);
		}

		fireOnAchievementsReady();
	}

	/// <summary>
	/// Progress is all or nothing: 100 for an unlocked achievement, otherwise 0, including for ids
	/// not loaded yet.
	/// </summary>
	public override double getAchievementProgress(string id) {
		id = getAchievementId (id);
	
		GPAchievement achievement = _achievementsByName [id] as GPAchievement;

		if (achievement == null) {
						return 0;
				}

		if (achievement.state == GPAchievementState.STATE_UNLOCKED) {
			return 100;
		}

		return 0;
	}

	public override void reportAchievementProgress(string id, double progress) {

		// Callers pass game ids; mapping must happen before the cache lookup because the cache is
		// keyed by Play ids.
		id = getAchievementId (id);
	
		if (progress > 100) {
			progress = 100;
		} 

		if (!authenticated()) {
			return;
		}


	
		GPAchievement achievement = _achievementsByName [id] as GPAchievement;
		// Only loaded, still-locked achievements are touched, and progress below 100 is never
		// sent, so e.g. 99 does nothing.
		if (achievement != null && achievement.state != GPAchievementState.STATE_UNLOCKED) {

			if (progress >= 100) {
				SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(id);
			} 
		}

	}

	public override void openAchievements() {
		if (authenticated()) {
			SA_Singleton<GooglePlayManager>.instance.ShowAchievementsUI();
		}
	}
	
	public override void openScoreboard() {
		if (authenticated()) {
			SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardsUI();
		}
	}

	public override void setHighscore(string levelId, float time) {

		SaveDataManager.getInstance ().setFloatIfHigher ("highscore_" + levelId, time);

		if (authenticated()) {
				// Seconds become hundredths, rounded to a whole number, so 12.34 gives 1234; the
				// leaderboard id is mapped through getLevelId.
				long scoreMs = System.Convert.ToInt64 (time * 100);
				SA_Singleton<GooglePlayManager>.instance.SubmitScoreById (getLevelId (levelId), scoreMs);
				
		}
	}

}
