/// <summary>
/// Dialog buttons that switch pack notifications on or off, log the choice and hide the overlay;
/// SetOverlay must run before Yes or No, which both use the stored Overlay.
/// </summary>
public class ReminderDialogButtons : DialogButtons, IOverlayItem
{
	Overlay _overlay;
	
	
	public override void Yes()
	{
		Analytics.script.trackEvent("overlays:reminders-on");
		PackNotificationSender.script.AllowNotifications();
		_overlay.Hide();
	}
	
	public void SetOverlay (Overlay overlay) {
		_overlay = overlay;
	}

	public override void No()
	{
		PackNotificationSender.script.DisallowNotifications();
		Analytics.script.trackEvent("overlays:reminders-off");
		_overlay.Hide();
	}
	
}
