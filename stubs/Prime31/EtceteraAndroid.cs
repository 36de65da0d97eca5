// Stands in for the Prime31 Etcetera plug-in's Android local notifications: the device's notification tray, which keeps
// what is scheduled (Scheduled, one entry per requestCode) and drops what is cancelled, logging both.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class AndroidNotificationConfiguration
	{
		public long secondsFromNow;
		public string title;
		public string subtitle;
		public string tickerText;
		public string extraData;
		public string smallIcon;
		public int requestCode = -1;
		public string groupKey;
		public bool isGroupSummary;

		public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
		{
			this.secondsFromNow = secondsFromNow;
			this.title = title;
			this.subtitle = subtitle;
			this.tickerText = tickerText;
		}
	}

	public static class EtceteraAndroid
	{
		public static readonly List<AndroidNotificationConfiguration> Scheduled = new List<AndroidNotificationConfiguration>();

		/// <summary>A notification with the same requestCode as a waiting one replaces it. Returns the requestCode.</summary>
		public static int scheduleNotification(AndroidNotificationConfiguration config)
		{
			Scheduled.RemoveAll(n => n.requestCode == config.requestCode);
			Scheduled.Add(config);
			Debug.Log("Notification tray: scheduled #" + config.requestCode + " in " + config.secondsFromNow + "s: " + config.title + " - " + config.subtitle);
			return config.requestCode;
		}

		public static void cancelNotification(int notificationId)
		{
			int removed = Scheduled.RemoveAll(n => n.requestCode == notificationId);
			Debug.Log("Notification tray: cancelled #" + notificationId + " (" + removed + " removed)");
		}

		public static void cancelAllNotifications()
		{
			Debug.Log("Notification tray: cancelled all (" + Scheduled.Count + " removed)");
			Scheduled.Clear();
		}
	}
}
