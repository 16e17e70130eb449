using System.Collections;

/// <summary>
/// Base for per-level calculators. The public submit methods run the Validated hooks only when
/// wasAuthenticated is true. The NotValidated hooks always run, so local counters keep moving while
/// unauthenticated.
/// </summary>
public class AchievementCalculatorAbstract
{
	protected string level;

	/// <summary>
	/// Set only in onAchievementsReadyCallback; false until it runs.
	/// </summary>
	protected bool wasAuthenticated;

	/// <summary>
	/// Keys are id suffixes, not level + id. Hashtable.Add throws on a duplicate key, so
	/// setWasSubmitted is only called after getWasSubmitted returned false.
	/// </summary>
	private Hashtable _alreadySubmitted = new Hashtable();

	// Use this for initialization
	public AchievementCalculatorAbstract(string level)
	{
		// Must be set before the callback below, which builds ids from it.
		this.level = level;

		// if  the ProgressionManager has authenticated, then run onAchievementsReadyCallback, otherwise add the onAchievementsReadyCallback to the listeners..
		if (ProgressionManager.getInstance().achievementsWasLoaded) {
			// Calls the virtual callback inside this constructor, so derived overrides run before
			// their own constructor bodies and can rely only on field initializers.
			onAchievementsReadyCallback();
		} else {
			ProgressionManager.getInstance().onAchievementsReady += onAchievementsReadyCallback;
		}
	}

	protected void setSubmittedIfCompleted(string id) {
		if (ProgressionManager.getInstance().getAchievementProgress(level + id) >= 100d) {
			setWasSubmitted(id);
		}
	}

	protected bool getWasSubmitted(string id) {
		return _alreadySubmitted.ContainsKey(id);
	}

	protected void setWasSubmitted(string id) {
		_alreadySubmitted.Add(id, true);
	}

	// Allow the script to save the float of meters during gameplay..
	public void submitDistanceRealTime(float distance) {
		// if we aren't authenticated, it makes no sense to save it..
		if (!wasAuthenticated) {
			return;
		}

		submitDistanceRealtimeValidated(distance);
	}
	
	public void submitDistance(float distance, bool restartedBeforeDied = false) {
		// Order matters: the realtime check must see the streaks before this run is added to them.
		submitDistanceRealTime(distance);
		submitDistanceNotValidated(distance, restartedBeforeDied);
	}

	// Allow the script to save the int of friends beaten during gameplay..
	public void submitFriendBeaten(int amount) {
		// if we aren't authenticated, it makes no sense to save it..
		if (!wasAuthenticated) {
			return;
		}

		submitFriendBeatenValidated(amount);
	}

	public void submitSplit() {
		submitSplitNotValidated();
	}

	public void submitFallBackward() {
		submitFallBackwardNotValidated();
	}

	public void submitFallForward() {
		submitFallForwardNotValidated();
	}

	public void submitSavedIt() {
		// if we aren't authenticated, it makes no sense to save it..
		if (!wasAuthenticated) {
			return;
		}

		submitSavedItValidated();
	}

	// event to check for what achievements were already submitted so it won't be submitted again
	protected virtual void onAchievementsReadyCallback() {
		// remove the event because it's no longer needed..
		ProgressionManager.getInstance().onAchievementsReady -= onAchievementsReadyCallback;

		// has the user authenticated..
		wasAuthenticated = ProgressionManager.getInstance().authenticated();
	}

	protected virtual void submitDistanceRealtimeValidated(float distance) {

	}

	protected virtual void submitDistanceNotValidated(float distance, bool restartedBeforeDied) {

	}

	protected virtual void submitFriendBeatenValidated(int amount) {

	}

	protected virtual void submitSplitNotValidated() {

	}

	protected virtual void submitFallBackwardNotValidated() {
		
	}

	protected virtual void submitFallForwardNotValidated() {
		
	}

	protected virtual void submitSavedItValidated() {

	}
}
