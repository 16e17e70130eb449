/*
 * Fills a level's scores with three fixed entries and finishes at once, without any network
 * request.
 */
using P31;
using UnityEngine;

public class CollectionScoresDekstop : CollectionScores {



	public CollectionScoresDekstop(CollectionFriends friends, string levelId) : base(friends, levelId) {

	}

	protected override void reload() {

		this.add ("test-1", 1000);
		this.add ("test-2", 2000);
		this.add ("test-3", 3000);
		
		doneReloading();
	}


} 
