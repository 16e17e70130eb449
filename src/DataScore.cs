/*
 * Pairs a friend's profile with that friend's score on one leaderboard.
 */
using P31;
using UnityEngine;

public class DataScore  {
	public long score;
	public DataProfile profile;
	
	public DataScore(DataProfile profile) {
		this.profile = profile;
	}
}
