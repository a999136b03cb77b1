// Stands in for the native plugin's iOS types: declared only (no handler is subscribed on Android); popups log their text.
using UnityEngine;

public class ISN_Error {
	public int Code;
	public string Description;
}

public class ISN_Result {
	public bool IsSucceeded;
	public ISN_Error Error;
}

public class IOSStoreKitRestoreResult : ISN_Result {
}

public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

public class IOSStoreKitResult {
	public InAppPurchaseState State;
	public string ProductIdentifier;
	public string Receipt;
}

public class IOSStoreKitVerificationResponse {
	public int status;
	public string originalJSON;
}

public static class IOSNativePopUpManager {
	public static void showMessage(string title, string message) {
		Debug.Log("Popup: " + title + ": " + message);
	}
}
