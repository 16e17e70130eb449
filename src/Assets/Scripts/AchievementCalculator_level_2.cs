/// <summary>
/// Tracks the six distance achievements for level two and reports each one to ProgressionManager at
/// 100 percent under level plus its suffix. Ones already finished on the server are marked in
/// onAchievementsReadyCallback, and submitDistanceRealtimeValidated reports new ones while
/// authenticated. Only the distance method is overridden, so splits, falls, friends beaten and
/// streaks reach the empty base methods and count nothing for this level.
/// </summary>
public class AchievementCalculator_level_2 : AchievementCalculatorAbstract
{
	public const string _20_meter 					= "_20_meter";
	public const string _50_meter 					= "_50_meter";
	public const string _80_meter 					= "_80_meter";
	public const string _100_club 					= "_100_club";
	public const string _200_club 					= "_200_club";
	public const string _300_club 					= "_300_club";

	public AchievementCalculator_level_2(string level) : base(level) {

	}

	// event to check for what achievements were already submitted so it won't be submitted again
	protected override void onAchievementsReadyCallback() {
		setSubmittedIfCompleted(_20_meter);
		setSubmittedIfCompleted(_50_meter);
		setSubmittedIfCompleted(_80_meter);
		setSubmittedIfCompleted(_100_club);
		setSubmittedIfCompleted(_200_club);
		setSubmittedIfCompleted(_300_club);

		// The base call sets wasAuthenticated, and until it runs, submitDistanceRealTime returns
		// early without reaching the checks below.
		base.onAchievementsReadyCallback();
	}

	protected override void submitDistanceRealtimeValidated(float distance) {
		// Each milestone uses a strict greater-than, so exactly 20 meters does not count; a call
		// at 90 meters reports 20, 50 and 80 at once.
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
	}
}
