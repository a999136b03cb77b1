// Stands in for the native plugin's Android local notifications: scheduled ones are kept in a list and logged.
using System.Collections.Generic;
using UnityEngine;

public class AndroidNotificationManager {
	public static readonly AndroidNotificationManager instance = new AndroidNotificationManager();

	readonly List<int> scheduled = new List<int>();
	int lastId = 0;

	public int ScheduleLocalNotification(string title, string message, int seconds) {
		lastId++;
		scheduled.Add(lastId);
		Debug.Log("Notification " + lastId + " in " + seconds + " s: " + title + " " + message);
		return lastId;
	}

	public void CancelLocalNotification(int id, bool clearFromPrefs) {
		bool had = scheduled.Remove(id);
		Debug.Log("Notification " + id + (had ? " cancelled" : " cancelled (none scheduled)"));
	}
}
