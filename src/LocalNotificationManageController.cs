using UnityEngine;

public class LocalNotificationManageController : MonoBehaviour {

	private int _notification_id = 0;

	void Start () {
		Debug.Log ("start notification ");
	}
	
	public void AddLocalPush(string msg, float addSec) {
		Debug.Log ("fire ! local notify ");
		#if UNITY_ANDROID
		AddLocalPushAndroid(msg, addSec);
		#endif
	} 
	
	public void ResetLocalPush() {
		
		#if UNITY_ANDROID
		ResetLocalPushAndroid();
		#endif
	} 
	
	
	void AddLocalPushAndroid(string msg, float addSec) {

		var title = "エネルギーが全回復したよ！";

		_notification_id = AndroidNotificationManager.instance.ScheduleLocalNotification (title, msg, (int)addSec);
	}
	
	void ResetLocalPushAndroid() {
		
		AndroidNotificationManager.instance.CancelLocalNotification (_notification_id, true);
	}
}
