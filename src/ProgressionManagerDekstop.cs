/*
 * Offline manager that always reports itself authenticated and fires both events as soon as
 * authenticate is called. It keeps high scores only in local save data and fills score lists with
 * fixed entries.
 */
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class ProgressionManagerDekstop : ProgressionManagerAbstract {

	public ProgressionManagerDekstop() {
	}
	
	public override void authenticate () {
		fireOnUserAuthenticated ();
		fireOnAchievementsReady();
	}

	protected override CollectionScores createCollectionScores(string levelId) {
		return new CollectionScoresDekstop(friends, levelId);
	}

	public override void setHighscore(string levelId, float time) {
		SaveDataManager.getInstance ().setFloatIfHigher ("highscore_" + levelId, time);
	}



	public override bool authenticated () {
		return true;
	}

} 
