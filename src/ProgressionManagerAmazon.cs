/*
 * Runs progression through Unity's Social API backed by GameCircleSocial. Authentication loads
 * achievements into a cache by id and fetches friend ids, and achievement reports are clamped and
 * only ever raise progress. High scores are saved locally and reported in milliseconds.
 * Achievement ids are used as given, without the base mapping tables.
 */
using System.Collections;
using System.Collections.Generic;
using P31;
using UnityEngine;

using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class ProgressionManagerAmazon : ProgressionManagerAbstract {

	private Hashtable _achievementsByName = new Hashtable();

	public ProgressionManagerAmazon() {

		Social.Active = GameCircleSocial.Instance;

	}

	public override void authenticate () {
		Social.localUser.Authenticate (processAuthentication);

	}

	private void processAuthentication (bool success) {
	
		// authenticated is also checked, so an already signed-in user gets the same follow-up
		// loads.
		if (success || authenticated()) {
			Social.LoadAchievements(onAchievementsLoaded);
			
			AGSPlayerClient.RequestFriendIdsCompleted += OnRequestFriendsCompleted;
			AGSPlayerClient.RequestFriendIds(0);
		} else {
		}

		// This fires even when sign-in fails, so listeners must check authenticated themselves.
		fireOnUserAuthenticated();
	}

	private void OnRequestFriendsCompleted(AGSRequestFriendIdsResponse response) {
		AGSPlayerClient.RequestFriendIdsCompleted -= OnRequestFriendsCompleted;
		
		if (response.IsError()) {
			
		} else  if (response.friendIds.Count > 0) {
			int numFriends = response.friendIds.Count;
			string friendId = string.Empty;
			for (int i=0; i<numFriends;i++) {
				friendId = response.friendIds[i];
				// Friends arrive here only as ids, so their profiles start with an empty name and
				// no image.
				friends.add(friendId, string.Empty, null);
			}
		} else {
		}	
	
	}

	public override bool authenticated () {
		return 	Social.localUser.authenticated;
	}

	protected override CollectionScores createCollectionScores(string levelId) {
		return new CollectionScoresAmazon(friends, levelId);
	}

	private void onAchievementsLoaded(IAchievement[] achievements) {
		
		GameCenterPlatform.ShowDefaultAchievementCompletionBanner (true);	
		int numAchievements = achievements.Length;
		IAchievement achievement = null;
		for (int i=0;i<numAchievements;i++) {
			achievement = achievements[i];
			
			// Removing first lets a reload replace entries instead of throwing on a duplicate key.
			if (_achievementsByName.ContainsKey(achievement.id)) {
				_achievementsByName.Remove(achievement.id);
			}
			_achievementsByName.Add(achievement.id, achievement);
		}

		fireOnAchievementsReady();
	}

	public override double getAchievementProgress(string id) {

		IAchievement achievement = _achievementsByName[id] as IAchievement;
		return (achievement!=null ? achievement.percentCompleted : 0);
	}

	public override void reportAchievementProgress(string id, double progress) {
		
		
		// Progress is capped, so e.g. 150 becomes 100.
		if (progress > 100) {
			progress = 100;
		} 
		
		IAchievement achievement = _achievementsByName[id] as IAchievement;

		// Unknown ids get a new cached achievement starting at 0.
		if (achievement == null) {
			achievement = Social.CreateAchievement();
			achievement.id = id;
			achievement.percentCompleted = 0;

			_achievementsByName.Add(id, achievement);
		} else {
			
			// Known achievements are skipped unless the new value is higher, e.g. 30 against a
			// stored 40 does nothing.
			if (progress <= achievement.percentCompleted) {
				return;
			}
		}
		
		// Completed or already full achievements are never reported again.
		if (!achievement.completed && achievement.percentCompleted != 100) {
			achievement.percentCompleted = progress;			
			achievement.ReportProgress(onProgressReported);
		}
	}

	public override void openAchievements() {
		Social.ShowAchievementsUI();
	}
	
	public override void openScoreboard() {
		Social.ShowLeaderboardUI();
	}

	public override void setHighscore(string levelId, float time) {
		
		SaveDataManager.getInstance ().setFloatIfHigher ("highscore_" + levelId, time);
		
		// Seconds become whole milliseconds, e.g. 12.34 gives 12340; CollectionScoresAmazon
		// divides the scores it reads by 10.
		long timeMs = System.Convert.ToInt64 (time * 1000);
		Social.ReportScore (timeMs, levelId, onProgressReported) ;
	}

	private void onProgressReported (bool result) {

	}
}
