/*
 * Caches friends' scores for one leaderboard id and rate-limits the reloads that subclasses
 * perform in reload and finish by calling doneReloading. Results arrive through add, which only
 * accepts ids present in the shared CollectionFriends.
 */
using P31;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectionScores  {

	public string id;
	public CollectionFriends friends;

	public float lastRefreshTime = Time.time;

	private int _count = 0;
	private Hashtable _scoresOrdered = new Hashtable(); // key = id value = DataScore
	private List<DataScore> _scores = new List<DataScore>();

	private bool _isRefresing = false;

	public CollectionScores(CollectionFriends friends, string id) {
		this.friends = friends;
		this.id = id;
	}
	
	/// <summary>
	/// A reload starts only when none is running and either force is set or more than 120 seconds
	/// of Time.time have passed since the last one; e.g. a last reload at 10 s and a call at 100 s
	/// gives 90, so the call is skipped.
	/// </summary>
	public void refresh(bool force = false) {

		if (_isRefresing) {
			return;
		}
		float curTime = Time.time;
		float deltaTime = (curTime-lastRefreshTime);

		if (deltaTime>120 || force) {
			lastRefreshTime = curTime;
			_isRefresing = true;
			reload();
		}
		
	}
	

	/// <summary>
	/// Overrides must eventually call doneReloading; otherwise _isRefresing stays true and every
	/// later refresh returns at once.
	/// </summary>
	protected virtual void reload() {
	}

	protected void doneReloading() {
		_isRefresing = false;

	}

	/// <summary>
	/// Ids that aren't in the friends collection are dropped; for known ones the score is
	/// overwritten on each call.
	/// </summary>
	public void add(string id, long score) {
		DataScore dataScore = get (id);
		if (dataScore == null) {

			DataProfile dataProfile = friends.get(id);
			if (dataProfile == null) {
				return;
			}

						dataScore = new DataScore (dataProfile);
						_scoresOrdered.Add (id, dataScore);
						_scores.Add (dataScore);
						_count++;
				} 
		dataScore.score = score;
	}

	public List<DataScore>getList() {
		return _scores;
	}
	
	public int count() {
		return _count;
	}

	public DataScore getAt(int index) {
		return _scores [index];
	}
	
	public DataScore get(string id) {
		
		if (!_scoresOrdered.Contains (id)) {
			return null;
		}
		
		return _scoresOrdered [id] as DataScore;
	}
}
