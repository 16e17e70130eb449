// Stand-in for the Android Native plugin's local notifications: scheduled notifications kept under new ids.
using System.Collections.Generic;
using UnionAssets.FLE;
using UnityEngine;

public class AndroidNotificationBuilder
{
	public readonly string Title;
	public readonly int Time;

	/// <summary>
	/// The id and message are dropped and the setters below are empty, unlike the real builder,
	/// which passes them on to the notification.
	/// </summary>
	public AndroidNotificationBuilder(int id, string title, string message, int time)
	{
		Title = title;
		Time = time;
	}

	public void SetIconName(string iconName)
	{
	}

	public void SetLargeIcon(string iconName)
	{
	}

	public void SetVibration(bool vibration)
	{
	}
}

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
	public readonly Dictionary<int, AndroidNotificationBuilder> scheduled = new Dictionary<int, AndroidNotificationBuilder>();
	private int _lastId;

	public int ScheduleLocalNotification(AndroidNotificationBuilder builder)
	{
		scheduled[++_lastId] = builder;
		Debug.Log("Notification scheduled in " + builder.Time + " s: " + builder.Title);
		return _lastId;
	}

	public int ScheduleLocalNotification(string title, string message, int time)
	{
		return ScheduleLocalNotification(new AndroidNotificationBuilder(0, title, message, time));
	}

	public void CancelLocalNotification(int id, bool clearFromPrefs = true)
	{
		scheduled.Remove(id);
	}

	public void CancelAllLocalNotifications()
	{
		scheduled.Clear();
	}
}
