/// <summary>
/// Tracks level one achievements from the gameplay events that AchievementCalculatorAbstract
/// forwards, and reports each one at 100 percent to ProgressionManager under the key level plus the
/// achievement's suffix. Distance milestones and streaks are checked live in
/// submitDistanceRealtimeValidated and again at the end of each run in submitDistanceNotValidated.
/// Splits, forward falls, backward falls and total falls are counted in SaveDataManager, so those
/// counts last across sessions. Every report is guarded by getWasSubmitted and followed by
/// setWasSubmitted, which stops an achievement from being sent twice and stops the base class's
/// Hashtable from getting a duplicate key. Achievements already complete on the server are marked
/// in onAchievementsReadyCallback, and reports only go out after that callback has set
/// wasAuthenticated.
/// </summary>
public class AchievementCalculator_level_1 : AchievementCalculatorAbstract
{
	/// <summary>
	/// Each suffix is appended to level to form the achievement id sent to ProgressionManager, and
	/// the bare suffix is the key in the base class's submitted set.
	/// </summary>
	public const string _less_than_10_meters_x10 	= "_less_than_10_meters_x10";
	public const string _10_splits					= "_10_splits";
	public const string _10_falls_forward 			= "_10_falls_forward";
	public const string _10_falls_backward 			= "_10_falls_backward";
	public const string _saved_it 					= "_saved_it";
	public const string _20_meter 					= "_20_meter";
	public const string _50_meter 					= "_50_meter";
	public const string _80_meter 					= "_80_meter";
	public const string _100_club 					= "_100_club";
	public const string _200_club 					= "_200_club";
	public const string _300_club 					= "_300_club";
	public const string _more_than_20_meters_x5 	= "_more_than_20_meters_x5";
	public const string _more_than_50_meters_x5 	= "_more_than_50_meters_x5";
	public const string _more_than_100_meters_x5 	= "_more_than_100_meters_x5";
	public const string _more_than_20_meters_x3 	= "_more_than_20_meters_x3";
	public const string _more_than_50_meters_x3 	= "_more_than_50_meters_x3";
	public const string _more_than_100_meters_x3 	= "_more_than_100_meters_x3";
	public const string _100_falls 					= "_100_falls";
	public const string _250_falls 					= "_250_falls";
	public const string _500_falls 					= "_500_falls";
	public const string _5_friend_beaten 			= "_5_friend_beaten";

	/// <summary>
	/// Streak counters for consecutive finished runs, held only in this instance, so each new
	/// calculator starts them at zero and they are never saved. submitDistanceNotValidated updates
	/// them, and both distance methods read them.
	/// </summary>
	private int _attempsBelow10Consecutive = 0;
	private int _attempsAbove20Consecutive = 0;
	private int _attempsAbove50Consecutive = 0;
	private int _attempsAbove100Consecutive = 0;

	public AchievementCalculator_level_1(string level) : base(level) {

	}

	// event to check for what achievements were already submitted so it won't be submitted again
	protected override void onAchievementsReadyCallback() {
		// Marks every achievement whose server progress is already 100 so the checks below skip
		// it; this can run from the base constructor, which sets level before calling it.
		setSubmittedIfCompleted(_less_than_10_meters_x10);
		setSubmittedIfCompleted(_10_splits);
		setSubmittedIfCompleted(_10_falls_backward);
		setSubmittedIfCompleted(_10_falls_forward);
		setSubmittedIfCompleted(_saved_it);
		setSubmittedIfCompleted(_20_meter);
		setSubmittedIfCompleted(_50_meter);
		setSubmittedIfCompleted(_80_meter);
		setSubmittedIfCompleted(_100_club);
		setSubmittedIfCompleted(_200_club);
		setSubmittedIfCompleted(_300_club);
		setSubmittedIfCompleted(_more_than_20_meters_x5);
		setSubmittedIfCompleted(_more_than_50_meters_x5);
		setSubmittedIfCompleted(_more_than_100_meters_x5);
		setSubmittedIfCompleted(_more_than_20_meters_x3);
		setSubmittedIfCompleted(_more_than_50_meters_x3);
		setSubmittedIfCompleted(_more_than_100_meters_x3);
		setSubmittedIfCompleted(_100_falls);
		setSubmittedIfCompleted(_250_falls);
		setSubmittedIfCompleted(_500_falls);
		setSubmittedIfCompleted(_5_friend_beaten);

		// The base call must still run, since it unsubscribes from onAchievementsReady and sets
		// wasAuthenticated, without which nothing below is ever reported.
		base.onAchievementsReadyCallback();
	}

	/// <summary>
	/// Reached through submitDistanceRealTime only when wasAuthenticated is true, both during play
	/// and as the first step of submitDistance. The milestones are independent, so one call at 120
	/// meters reports 20, 50, 80 and the 100 club together if none were sent yet.
	/// </summary>
	protected override void submitDistanceRealtimeValidated(float distance) {
		if (getWasSubmitted(_20_meter) == false && distance > 20f) {
			setWasSubmitted(_20_meter);

			ProgressionManager.getInstance().reportAchievementProgress(level + _20_meter, 100.0);
		}
		
		if (getWasSubmitted(_50_meter) == false && distance > 50f) {
			setWasSubmitted(_50_meter);
			
			ProgressionManager.getInstance().reportAchievementProgress(level + _50_meter, 100.0);
		}
		
		if (getWasSubmitted(_80_meter) == false && distance > 80f) {
			setWasSubmitted(_80_meter);

			ProgressionManager.getInstance().reportAchievementProgress(level + _80_meter, 100.0);
		}
		
		if (getWasSubmitted(_100_club) == false && distance > 100f) {
			setWasSubmitted(_100_club);

			ProgressionManager.getInstance().reportAchievementProgress(level + _100_club, 100.0);
		}
		
		if (getWasSubmitted(_200_club) == false && distance > 200f) {
			setWasSubmitted(_200_club);

			ProgressionManager.getInstance().reportAchievementProgress(level + _200_club, 100.0);
		}
		
		if (getWasSubmitted(_300_club) == false && distance > 300f) {
			setWasSubmitted(_300_club);

			ProgressionManager.getInstance().reportAchievementProgress(level + _300_club, 100.0);
		}

		// for 3 shots in a row
		if (getWasSubmitted(_more_than_20_meters_x3) == false && _attempsAbove20Consecutive >= 2 && distance > 20f) {
			// The streak counter does not include the current run yet, because submitDistance
			// calls this method before submitDistanceNotValidated. A count of 2 plus a live
			// distance over 20 meters therefore makes the third run: runs of 25 and 30 meters
			// leave the counter at 2, and the third run reports once it passes 20 meters.
			setWasSubmitted(_more_than_20_meters_x3);
			
			ProgressionManager.getInstance().reportAchievementProgress(level + _more_than_20_meters_x3, 100.0);
		}
		
		if (getWasSubmitted(_more_than_50_meters_x3) == false && _attempsAbove50Consecutive >= 2 && distance > 50f) {
			setWasSubmitted(_more_than_50_meters_x3);
			
			ProgressionManager.getInstance().reportAchievementProgress(level + _more_than_50_meters_x3, 100.0);
		}
		
		if (getWasSubmitted(_more_than_100_meters_x3) == false && _attempsAbove100Consecutive >= 2 && distance > 100f) {
			setWasSubmitted(_more_than_100_meters_x3);
			
			ProgressionManager.getInstance().reportAchievementProgress(level + _more_than_100_meters_x3, 100.0);
		}

		// for 5 shots in a row
		if (getWasSubmitted(_more_than_20_meters_x5) == false && _attempsAbove20Consecutive >= 4 && distance > 20f) {
			// Same rule for five runs: four earlier consecutive runs in the counter plus the
			// current run beyond the threshold.
			setWasSubmitted(_more_than_20_meters_x5);
			
			ProgressionManager.getInstance().reportAchievementProgress(level + _more_than_20_meters_x5, 100.0);
		}
		
		if (getWasSubmitted(_more_than_50_meters_x5) == false && _attempsAbove50Consecutive >= 4 && distance > 50f) {
			setWasSubmitted(_more_than_50_meters_x5);
			
			ProgressionManager.getInstance().reportAchievementProgress(level + _more_than_50_meters_x5, 100.0);
		}
		
		if (getWasSubmitted(_more_than_100_meters_x5) == false && _attempsAbove100Consecutive >= 4 && distance > 100f) {
			setWasSubmitted(_more_than_100_meters_x5);
			
			ProgressionManager.getInstance().reportAchievementProgress(level + _more_than_100_meters_x5, 100.0);
		}
	}

	/// <summary>
	/// Called by submitDistance after the live check whether or not the player is authenticated, so
	/// the streaks and the fall total keep updating offline.
	/// </summary>
	protected override void submitDistanceNotValidated(float distance, bool restartedBeforeDied) {
		// save the user consecutive attemps..
		if (distance < 10f) {
			// Each counter grows on a run that meets its bound and resets to 0 on a run that does
			// not. Example: runs of 25, 60 and 110 meters leave above20 at 3, above50 at 2 and
			// above100 at 1. The comparisons are strict, so a run of exactly 20 meters resets
			// above20, and a run between 10 and 20 meters resets every counter.
			_attempsBelow10Consecutive++;
		} else {
			_attempsBelow10Consecutive = 0;
		}

		if (distance > 20f) {
			_attempsAbove20Consecutive++;
		} else {
			_attempsAbove20Consecutive = 0;
		}

		if (distance > 50f) {
			_attempsAbove50Consecutive++;
		} else {
			_attempsAbove50Consecutive = 0;
		}

		if (distance > 100f) {
			_attempsAbove100Consecutive++;
		} else {
			_attempsAbove100Consecutive = 0;
		}

		// The total fall count for this level lives in SaveDataManager under level plus "_falls",
		// so it carries across sessions.
		int falls = SaveDataManager.getInstance().getInt(level + "_falls");

		// A run restarted before the character died is not counted as a fall, although it has
		// already counted toward the streaks above.
		if (restartedBeforeDied == false) {
			falls++;

			SaveDataManager.getInstance().setInt(level + "_falls", falls);
		}

		// if we aren't authenticated, it makes no sense to continue..
		if (!wasAuthenticated) {
			// The updated counters stay in place after this early return, so a fall total reached
			// offline is reported by the first authenticated call while it still meets its
			// threshold.
			return;
		}

		// Ten runs in a row under 10 meters. The counter keeps growing past 10, but the submitted
		// check prevents a second report.
		if (getWasSubmitted(_less_than_10_meters_x10) == false && _attempsBelow10Consecutive >= 10) {
			setWasSubmitted(_less_than_10_meters_x10);

			ProgressionManager.getInstance().reportAchievementProgress(level + _less_than_10_meters_x10, 100.0);
		}
		
		// when the dude travelled above 20 meters 3 three time with no consecutive fail betwen them..
		if (getWasSubmitted(_more_than_20_meters_x3) == false && _attempsAbove20Consecutive >= 3) {
			// These end-of-run checks count the finished run itself, so three consecutive runs are
			// needed here, compared with two earlier runs plus the live distance in the realtime
			// method; whichever path sees the streak first reports it.
			setWasSubmitted(_more_than_20_meters_x3);

			ProgressionManager.getInstance().reportAchievementProgress(level + _more_than_20_meters_x3, 100.0);
		}

		// when the dude travelled above 50 meters 3 three time with no consecutive fail betwen them..
		if (getWasSubmitted(_more_than_50_meters_x3) == false && _attempsAbove50Consecutive >= 3) {
			setWasSubmitted(_more_than_50_meters_x3);

			ProgressionManager.getInstance().reportAchievementProgress(level + _more_than_50_meters_x3, 100.0);
		}

		// when the dude travelled above 100 meters 3 three time with no consecutive fail betwen them..
		if (getWasSubmitted(_more_than_100_meters_x3) == false && _attempsAbove100Consecutive >= 3) {
			setWasSubmitted(_more_than_100_meters_x3);

			ProgressionManager.getInstance().reportAchievementProgress(level + _more_than_100_meters_x3, 100.0);
		}

		// when the dude travelled above 20 meters 5 five time with no consecutive fail betwen them..
		if (getWasSubmitted(_more_than_20_meters_x5) == false && _attempsAbove20Consecutive >= 5) {
			// Five consecutive finished runs over the threshold, counted the same way as the
			// three-run checks above.
			setWasSubmitted(_more_than_20_meters_x5);

			ProgressionManager.getInstance().reportAchievementProgress(level + _more_than_20_meters_x5, 100.0);
		}

		// when the dude travelled above 50 meters 5 five time with no consecutive fail betwen them..
		if (getWasSubmitted(_more_than_50_meters_x5) == false && _attempsAbove50Consecutive >= 5) {
			setWasSubmitted(_more_than_50_meters_x5);

			ProgressionManager.getInstance().reportAchievementProgress(level + _more_than_50_meters_x5, 100.0);
		}

		// when the dude travelled above 100 meters 5 five time with no consecutive fail betwen them..
		if (getWasSubmitted(_more_than_100_meters_x5) == false && _attempsAbove100Consecutive >= 5) {
			setWasSubmitted(_more_than_100_meters_x5);

			ProgressionManager.getInstance().reportAchievementProgress(level + _more_than_100_meters_x5, 100.0);
		}

		// when the dude falls 100 times..
		if (getWasSubmitted(_100_falls) == false && falls >= 100) {
			// The thresholds use >=, so a total already past 100 when first checked, for example
			// 120 after playing offline, still reports, and one call can report 100, 250 and 500
			// together.
			setWasSubmitted(_100_falls);

			ProgressionManager.getInstance().reportAchievementProgress(level + _100_falls, 100.0);
		}
		
		// when the dude falls 250 times..
		if (getWasSubmitted(_250_falls) == false && falls >= 250) {
			setWasSubmitted(_250_falls);
			
			ProgressionManager.getInstance().reportAchievementProgress(level + _250_falls, 100.0);
		}
		
		// when the dude falls 500 times..
		if (getWasSubmitted(_500_falls) == false && falls >= 500) {
			setWasSubmitted(_500_falls);
			
			ProgressionManager.getInstance().reportAchievementProgress(level + _500_falls, 100.0);
		}
	}

	protected override void submitFriendBeatenValidated(int amount) {
		// Reached only through submitFriendBeaten while authenticated; amount is taken as given,
		// so any single call with 5 or more reports.
		if (getWasSubmitted(_5_friend_beaten) == false && amount >= 5) {
			setWasSubmitted(_5_friend_beaten);
			
			ProgressionManager.getInstance().reportAchievementProgress(level + _5_friend_beaten, 100.0);
		}
	}

	protected override void submitSplitNotValidated() {
		// The whole body sits inside this check, so the saved split count stops growing once the
		// achievement is submitted.
		if (getWasSubmitted(_10_splits) == false) {
			// how many splits..
			int splits = SaveDataManager.getInstance().getInt(level + "_splits");

			// The increment is saved before the authentication check, so splits made offline still
			// add up. If the count reaches 10 offline, the next split made while authenticated
			// raises it to 11 and reports.
			splits++;

			SaveDataManager.getInstance().setInt(level + "_splits", splits);

			if (!wasAuthenticated) {
				return;
			}

			if (splits >= 10) {
				setWasSubmitted(_10_splits);
				
				ProgressionManager.getInstance().reportAchievementProgress(level + _10_splits, 100.0);
			}
		}
	}

	protected override void submitFallBackwardNotValidated() {
		// Same pattern as submitSplitNotValidated, using the "_falls_backward" key, which is a
		// separate count from the "_falls" total.
		if (getWasSubmitted(_10_falls_backward) == false) {
			// how many falls backward..
			int falls = SaveDataManager.getInstance().getInt(level + "_falls_backward");

			falls++;

			SaveDataManager.getInstance().setInt(level + "_falls_backward", falls);

			if (!wasAuthenticated) {
				return;
			}

			if (falls >= 10) {
				setWasSubmitted(_10_falls_backward);
				
				ProgressionManager.getInstance().reportAchievementProgress(level + _10_falls_backward, 100.0);
			}
		}
	}

	protected override void submitFallForwardNotValidated() {
		// Mirrors the backward-fall method with the "_falls_forward" key and its own achievement.
		if (getWasSubmitted(_10_falls_forward) == false) {
			// how many falls forward..
			int falls = SaveDataManager.getInstance().getInt(level + "_falls_forward");

			falls++;

			SaveDataManager.getInstance().setInt(level + "_falls_forward", falls);

			if (!wasAuthenticated) {
				return;
			}

			if (falls >= 10) {
				setWasSubmitted(_10_falls_forward);
				
				ProgressionManager.getInstance().reportAchievementProgress(level + _10_falls_forward, 100.0);
			}
		}
	}

	protected override void submitSavedItValidated() {
		// Reached only through submitSavedIt while authenticated; the first call reports, and
		// later calls do nothing.
		if (getWasSubmitted(_saved_it) == false) {
			setWasSubmitted(_saved_it);
			
			ProgressionManager.getInstance().reportAchievementProgress(level + _saved_it, 100.0);
		}
	}
}
