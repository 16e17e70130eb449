/*
 * Restores the saved reminder preference as the toggle's state on start, then forwards later
 * toggles to the notification sender and analytics.
 */
using UnityEngine;

public class NotificationReminderButton : ToggleButton {
	/// <summary>
	/// Stays false during Start, so restoring the saved state neither re-sends allow or disallow
	/// nor logs analytics.
	/// </summary>
	private bool _setup;

	public override void Start(){
		base.Start();

		//check existing setting
		if(PlayerPrefs.HasKey(PackNotificationSender.NOTIFICATION_REMINDERS_WANTED_KEY)){
			string str = PlayerPrefs.GetString(PackNotificationSender.NOTIFICATION_REMINDERS_WANTED_KEY);
			// A missing key or any value but "yes" starts the toggle off.
			if(str == "yes"){
				On();
			}else{
				Off();
			}
		}else{
			Off();
		}

		_setup = true;
	}

	public override void On(){
		if(_setup){
			PackNotificationSender.script.AllowNotifications();

			Analytics.script.trackEvent("plus-menu:reminders-on");
		}

		base.On();
	}

	public override void Off(){
		if(_setup){
			PackNotificationSender.script.DisallowNotifications();

			Analytics.script.trackEvent("plus-menu:reminders-off");
		}

		base.Off();
	}
}
