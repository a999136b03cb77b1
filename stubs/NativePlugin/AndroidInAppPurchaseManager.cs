// Stands in for the native plugin's Android billing (AndroidInAppPurchaseManager and its result types).
// The store loads, and a purchase ends unpaid (a failed result) unless a test sets AnswerPaid.
// Results arrive on the engine's frame loop, as a store's callbacks would, not inside the call.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

public class AndroidInAppPurchaseManager {
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;

	public static readonly AndroidInAppPurchaseManager Instance = new AndroidInAppPurchaseManager();

	// A new run of the game starts with no listeners, as a new process would.
	static AndroidInAppPurchaseManager() {
		Engine.Resetting += () => ActionProductPurchased = ActionProductConsumed = ActionBillingSetupFinished = ActionRetrieveProducsFinished = null;
	}

	// Set only by a test: purchases then succeed as if paid.
	public static bool AnswerPaid = false;

	const int OK = 0, USER_CANCELED = 1, ITEM_NOT_OWNED = 8;
	readonly HashSet<string> owned = new HashSet<string>();
	int orders = 0;

	public void LoadStore(string base64EncodedPublicKey) {
		Raise(() => ActionBillingSetupFinished, new BillingResult(OK, "Setup successful", null));
	}

	public void RetrieveProducDetails() {
		Raise(() => ActionRetrieveProducsFinished, new BillingResult(OK, "Inventory loaded", null));
	}

	public void Purchase(string SKU) {
		Debug.Log("Billing: purchase " + SKU + (AnswerPaid ? " (paid)" : " (unpaid)"));
		if (!AnswerPaid) {
			Raise(() => ActionProductPurchased, new BillingResult(USER_CANCELED, "User canceled", null));
			return;
		}
		orders++;
		GooglePurchaseTemplate p = new GooglePurchaseTemplate();
		p.SKU = SKU;
		p.orderId = "GPA.0000-" + orders;
		p.originalJson = JsonSerializer.Serialize(new Dictionary<string, object> {
			{ "orderId", p.orderId }, { "productId", SKU }, { "purchaseState", 0 },
			{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }, { "purchaseToken", Guid.NewGuid().ToString("N") } });
		// No developer key here: a digest of the purchase data stands in for its signature.
		p.signature = Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes(p.originalJson)));
		owned.Add(SKU);
		Raise(() => ActionProductPurchased, new BillingResult(OK, "Purchase successful", p));
	}

	public void Consume(string SKU) {
		bool had = owned.Remove(SKU);
		Debug.Log("Billing: consume " + SKU + (had ? "" : " (not owned)"));
		Raise(() => ActionProductConsumed, new BillingResult(had ? OK : ITEM_NOT_OWNED, had ? "Consumed" : "Item not owned", null));
	}

	// The handlers are read when the frame loop runs the result, so a late subscriber still gets it.
	static void Raise(Func<Action<BillingResult>> handlers, BillingResult result) {
		Engine.Post(() => {
			Action<BillingResult> h = handlers();
			if (h != null) {
				h(result);
			}
		});
	}
}

public class AndroidNativeSettings {
	public static readonly AndroidNativeSettings Instance = new AndroidNativeSettings();

	public string base64EncodedPublicKey = "";
}

public class BillingResult {
	public readonly int response;
	public readonly string message;
	public readonly GooglePurchaseTemplate purchase;

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase) {
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}

	public bool isSuccess { get { return response == 0; } }
}

public class GooglePurchaseTemplate {
	public string SKU;
	public string orderId;
	public string signature;
	public string originalJson;
}
