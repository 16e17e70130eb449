/*
 * Connects progress reporting to Game Center. It handles authentication, then loads the user's
 * info and friend list, keeps a cache of achievement progress by id, opens the achievement and
 * leaderboard screens, and submits scores. Each callback unsubscribes after its first event.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ProgressionManagerIOS : ProgressionManagerAbstract
{
	private Hashtable                   _achievementsByName              = new Hashtable();
	
	public ProgressionManagerIOS() 
	{
	}
	
	public override void authenticate()
	{
		GameCenterManager.OnAchievementsLoaded += onAchievementsLoaded;
		GameCenterManager.OnAuthFinished += onAuthentionSuccess;
		GameCenterManager.OnUserInfoLoaded += onInfoLoaded;
		GameCenterManager.init();
	}
	
	private void onAuthentionSuccess(ISN_Result res)
	{
		processAuthentication(true);
	}
	
	private void onAuthenticationFailed(ISN_Result res)
	{
		processAuthentication(false);
	}
	
	private void onInfoLoaded(ISN_Result res)
	{
		GameCenterManager.OnUserInfoLoaded -= onInfoLoaded;
		GameCenterManager.OnFriendsListLoaded += onFriendsLoaded;
		GameCenterManager.RetrieveFriends();
	}
	
	/// <summary>
	/// The success flag is not read: authenticated listeners are told either way and can learn the
	/// outcome only through authenticated().
	/// </summary>
	private void processAuthentication(bool success)
	{
		GameCenterManager.OnAuthFinished -= onAuthentionSuccess;
		
		fireOnUserAuthenticated();
	}
	
	public override bool authenticated()
	{
		return GameCenterManager.IsPlayerAuthenticated;
	}
	
	private void onFriendsLoaded(ISN_Result res)
	{
		GameCenterManager.OnFriendsListLoaded -= onFriendsLoaded;

		List<string> ids 		 = GameCenterManager.FriendsList;							 
		string id                = null;
		int    numberOfFriends   = ids.Count;

		for (int i = 0; i < numberOfFriends; i++)
		{
			id               = ids[i];							

			// Friends start with an empty name and no avatar.
			friends.add(id, string.Empty, null);
    	}
	}

	protected override CollectionScores createCollectionScores(string levelId)
	{
		return new CollectionScoresIOS(friends, levelId);
	}
	
	private void onAchievementsLoaded(ISN_Result res)
	{
		GameCenterManager.OnAchievementsLoaded -= onAchievementsLoaded;
		
		List<AchievementTemplate>        achievements     = GameCenterManager.Achievements;
		int 							 n				  = achievements.Count;
		AchievementTemplate              template         = null;
		
		for (int i = 0; i < n; i++)
		{
			template        	   = achievements[i];
			
			if(_achievementsByName.ContainsKey(template.id))
			{
				_achievementsByName.Remove(template.id);
			}

			_achievementsByName.Add(template.id, template);
		}
		
		fireOnAchievementsReady();
	}
	
	public override double getAchievementProgress(string id)
	{
		AchievementTemplate template = _achievementsByName[id] as AchievementTemplate;
		// Unknown ids read as null from the Hashtable and report 0.
		return (template != null) ? template.progress : 0f;
	}
	
	public override void reportAchievementProgress(string id, double progress)
	{
		// Progress is capped at 100. It is sent only when connected, higher than the cached value,
		// and not already complete in Game Center; e.g. 150 is sent as 100, while 30 against a
		// cached 40 is dropped.
		if(progress > 100d)
		{
			progress = 100d;
		}
		
		if(!authenticated())
			return;
		
		AchievementTemplate template = _achievementsByName[id] as AchievementTemplate;
		
		if(template != null && progress <= template.progress)
		{
			return;
		}
		
		if(GameCenterManager.GetAchievementProgress(id) == 100)
		{
			return;
		}

		GameCenterManager.SubmitAchievement((float)progress, id);
	}
	
	public override void openAchievements()
	{
		if(!authenticated())
		{
			return;
		}
		
		GameCenterManager.ShowAchievements();
	}
	
	public override void openScoreboard()
	{
		if(!authenticated())
		{
			return;
		}
		
		GameCenterManager.ShowLeaderboards();
	}
	
	public override void setHighscore(string levelId, float time)
	{
		// save the local one
		SaveDataManager.getInstance().setFloatIfHigher("highscore_" + levelId, time);
		
		if(authenticated())
		{
			// Scores go to Game Center as hundredths rounded by Convert.ToInt64, so 12.34 becomes
			// 1234. They are submitted on every call, while the local copy only grows.
			long longHighscore = Convert.ToInt64(time * 100);
			GameCenterManager.ReportScore(longHighscore, levelId);
		}
	}
}
