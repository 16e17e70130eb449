/*
 * Base for the platform progression managers: it holds the friends collection, caches one score
 * collection per level, maps game ids for levels and achievements to platform ids, and raises
 * events on authentication and when achievements are ready. The virtual members default to doing
 * nothing, returning 0, or reporting not authenticated.
 */
using System.Collections;
using P31;
using UnityEngine;

using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class ProgressionManagerAbstract {


	public ProgressionManagerAbstract() {

	}

	public bool achievementsWasLoaded = false;

	public delegate void UserAuthenticated();
	public event UserAuthenticated onUserAuthenticated;

	public delegate void AchievementsReady();
	public event AchievementsReady onAchievementsReady;


	// --------------------------------------------------------------------------
	
	private Hashtable _levelIdMapping = new Hashtable();
	/// <summary>
	/// Keys are the game's own ids and values are platform ids; Hashtable.Add throws on a duplicate
	/// key, so each id can be mapped only once.
	/// </summary>
	private Hashtable _achievementIdMapping = new Hashtable();
	private Hashtable _highscores = new Hashtable();
	
	protected CollectionFriends friends = new CollectionFriends (); // friends user ids mapped to usernames

	// --------------------------------------------------------------------------

	protected void fireOnUserAuthenticated () {
		if (onUserAuthenticated != null) {
			onUserAuthenticated();
		}
	}

	protected void fireOnAchievementsReady () {
		// The flag is set before the event fires, so code that subscribes later can check it
		// instead.
		achievementsWasLoaded = true;
		if (onAchievementsReady != null) {
			onAchievementsReady();
		}	
	}

	public virtual void authenticate () {

	}
	
	public virtual bool authenticated () {
		return false;
	}

	public virtual void reportAchievementProgress(string id, double progress) {

	}

	public virtual double getAchievementProgress(string id) {
		return 0;
	}

	public virtual void setHighscore(string levelId, float time) {

	}

	/// <summary>
	/// Returns null until the user is authenticated and has at least one friend. A new collection
	/// is cached and force-refreshed; the autoReload refresh that follows then does nothing, since
	/// either a reload is still running or no time has passed.
	/// </summary>
	public CollectionScores getFriendHighscores(string levelId, bool autoReload = true) {

	
		if (!authenticated() || friends.count() == 0) {
			return null;
		}

		CollectionScores collection = null;


		if (_highscores.Contains(levelId)) {
			collection = _highscores[levelId] as CollectionScores;

	
		} else {
			collection = createCollectionScores(levelId);
			_highscores.Add(levelId, collection);
			collection.refresh(true);
		}

		if (autoReload) {
			collection.refresh();
		}

		return collection;
	}
	

	protected virtual CollectionScores createCollectionScores(string levelId) {
		return new CollectionScores(friends, levelId);
	}



	public CollectionFriends getFriends() {
		return friends;
	}

	public virtual void openAchievements () {
	}
	
	public virtual void openScoreboard () {
	}

	// --------------------------------------------------------------------------

	public void addAchievementMap(string from, string to) {
		_achievementIdMapping.Add(from, to);
	}

	public void addLevelMap(string from, string to) {
		_levelIdMapping.Add(from, to);
	}
	
	public string getLevelId(string levelId) {

		string newLevelId = levelId;

		// The Hashtable indexer gives null for an unknown key, so unmapped ids come back
		// unchanged.
		newLevelId = _levelIdMapping[levelId] as string ?? newLevelId;
		return newLevelId;
	}

	public string getAchievementId (string achievementId) {

		string newAchievementId = achievementId;

		newAchievementId = _achievementIdMapping[achievementId] as string ?? newAchievementId;

		return newAchievementId;

	}
}
