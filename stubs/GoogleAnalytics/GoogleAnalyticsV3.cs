// Stands in for the Google Analytics plugin (GoogleAnalyticsV3 and its hit builders): plain, each hit is logged.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	public void LogScreen(AppViewHitBuilder builder) {
		Debug.Log("GoogleAnalytics screen: " + builder.screenName);
	}

	public void LogEvent(EventHitBuilder builder) {
		Debug.Log("GoogleAnalytics event: " + builder.category + "/" + builder.action);
	}
}

public class AppViewHitBuilder {
	internal string screenName;

	public AppViewHitBuilder SetScreenName(string screenName) {
		this.screenName = screenName;
		return this;
	}
}

public class EventHitBuilder {
	internal string category;
	internal string action;

	public EventHitBuilder SetEventCategory(string category) {
		this.category = category;
		return this;
	}

	public EventHitBuilder SetEventAction(string action) {
		this.action = action;
		return this;
	}
}
