/// <summary>
/// Schedules local notifications through AndroidNotificationManager and keeps the base message
/// registry in step. Create builds the notification with fixed icon names and vibration, writes the
/// id the manager returns onto the message, then registers it in the base dictionary under that id.
/// Delete and DeleteAll cancel with the manager before the base removal. DeleteById looks the
/// message up first, so an unknown id throws KeyNotFoundException before anything is cancelled.
/// </summary>
public class AndroidLocalPushHandler : AbstractLocalPushHandler
{
	public override void Create(LocalPushMessage message)
	{
		bool useBuilder = true;
		int localNotificationId = 0;
		if (useBuilder)
		{
			AndroidNotificationBuilder androidNotificationBuilder = new AndroidNotificationBuilder(0, message.title, message.message, message.delayInSeconds);
			androidNotificationBuilder.SetIconName("small_pack_icon");
			androidNotificationBuilder.SetLargeIcon("large_notification_icon");
			androidNotificationBuilder.SetVibration(true);
			localNotificationId = AndroidNotificationManager.instance.ScheduleLocalNotification(androidNotificationBuilder);
		}
		else
		{
			localNotificationId = AndroidNotificationManager.instance.ScheduleLocalNotification(message.title, message.message, message.delayInSeconds);
		}
		message.id = localNotificationId;
		base.Create(message);
	}

	public override void Delete(LocalPushMessage message)
	{
		DeleteFromManager(message);
		base.Delete(message);
	}

	public override void DeleteById(int id)
	{
		DeleteFromManager(messages[id]);
		base.DeleteById(id);
	}

	public override void DeleteAll()
	{
		AndroidNotificationManager.instance.CancelAllLocalNotifications();
		base.DeleteAll();
	}

	private void DeleteFromManager(LocalPushMessage message)
	{
		AndroidNotificationManager.instance.CancelLocalNotification(message.id, true);
	}
}
