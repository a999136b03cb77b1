// Stands in for Unity Ads (UnityEngine.Advertisements): plain, ready (only a test sets Ready to false);
// a shown video finishes at once.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool isSupported { get { return true; } }

		public static void Initialize(string appId, bool testMode) {
			Debug.Log("Advertisement: initialized " + appId + (testMode ? " (test mode)" : ""));
		}

		public static bool Ready = true;

		public static bool IsReady() {
			return Ready;
		}

		public static bool IsReady(string zoneId) {
			return Ready;
		}

		// The video is taken as watched to the end: the callback gets Finished, once.
		public static void Show(string zoneId, ShowOptions options) {
			Debug.Log("Advertisement: shown " + zoneId);
			if (options != null && options.resultCallback != null) {
				options.resultCallback(ShowResult.Finished);
			}
		}
	}
}
