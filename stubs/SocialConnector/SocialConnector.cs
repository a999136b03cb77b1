// Stands in for SocialConnector (the phone's share sheet for Twitter/Facebook): plain, each post is logged.
using UnityEngine;

public static class SocialConnector {
	public enum ServiceType { SERVICE_TWITTER, SERVICE_FACEBOOK }

	public static void PostMessage(ServiceType serviceType, string text, string url) {
		Debug.Log("SocialConnector post to " + serviceType + ": " + text + " " + url);
	}

	public static void PostMessage(ServiceType serviceType, string text, string url, string imagePath) {
		Debug.Log("SocialConnector post to " + serviceType + ": " + text + " " + url + " image " + imagePath);
	}
}
