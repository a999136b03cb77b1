/*
 * Runs in-app purchases for Google Play billing and for iOS StoreKit results. A purchase request
 * shows the inherited loading object. The store's result is sent through Client to the server, and
 * the server's reply hides the loading object and opens a result popup through
 * MypageManageController. Start subscribes to the Android billing events and loads the store once,
 * guarded by a static flag. A successful Android purchase is consumed at once, and its SKU, order
 * id, signature and JSON are forwarded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PurchaseManageController : CommonController 
{

    public CharacterGameDataController cgdc;

    private MypageManageController mymc;

    /// <summary>
    /// Static, so it is shared by every instance: after Init or Start sets it, no later Start
    /// subscribes to the billing events again.
    /// </summary>
    private static bool IsInitialized = false;
	/// <summary>
	/// Product id of the purchase being reported to the server; it is set from each store result
	/// and emptied when the server replies.
	/// </summary>
	private string _purchaseId = string.Empty;

    protected override void Awake() {
        
        base.Awake();
        // Looks the object up by name, so an object called CharacterGameDataController must exist
        // in the scene when this component wakes.
        cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();

    }

    /// <summary>
    /// Sets the same flag as Start without subscribing or loading the store, so calling it before
    /// Start makes Start skip billing setup.
    /// </summary>
    public void Init()
    {
        if (!IsInitialized)
        {
            Debug.Log("init purchase ");
            IsInitialized = true;
        }
    }

	// Use this for initialization
	void Start ()
    {
		
		if(!IsInitialized)
		{
			Debug.Log("init purchase ");


			AndroidInAppPurchaseManager.ActionProductPurchased 		+= OnProductPurchased;
			AndroidInAppPurchaseManager.ActionProductConsumed 		+= OnProductConsumed;
			AndroidInAppPurchaseManager.ActionBillingSetupFinished 	+= OnBillingConnected;		

			string key = AndroidNativeSettings.Instance.base64EncodedPublicKey;
            Debug.Log("key:"+AndroidNativeSettings.Instance.base64EncodedPublicKey);
			// When the connection finishes, ActionBillingSetupFinished fires, which reaches
			// OnBillingConnected and then the product-detail request.
			AndroidInAppPurchaseManager.Instance.LoadStore(key);

			IsInitialized = true;
		}
	}

    public void ExecPurchaseApp(string productId)
    {
        // The loading object doubles as a busy flag: while it is active, a new request is ignored.
        // It is cleared by InvokeLoadingFalse after a failure or a server reply.
        if(loading.activeSelf == true)
        {
            return;   
        }

        loading.SetActive(true);

		AndroidInAppPurchaseManager.Instance.Purchase(productId); 
    }

    private void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) 
    {
    }

    private void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
    {

    }



	private void OnProductPurchased(BillingResult result) {
		if(result.isSuccess) {
            GooglePurchaseTemplate pt = result.purchase;
            // Consuming the SKU right away lets the same product be bought again. The consume
            // result arrives in OnProductConsumed, which takes no action.
            AndroidInAppPurchaseManager.Instance.Consume (result.purchase.SKU);
			_purchaseId = pt.SKU;
			Client.GetInstance().SetAppPurchaseDataAndroid(pt.SKU, pt.orderId, pt.signature, pt.originalJson, new Client.Receiver(SetPurchaseSuccessCallBack));
		} else {
			Invoke("InvokeLoadingFalse",0.5f);
        }
	}


	
	private void OnProductConsumed(BillingResult result) {
		if(result.isSuccess) {
		}
	}	

	private void OnBillingConnected(BillingResult result) {
		// Each setup handler removes itself, so it runs once per connection attempt.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

		if(result.isSuccess) {
			AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
		}
		Debug.Log ("Connection Responce: " + result.response.ToString() + " " + result.message);
	}

	private void OnRetrieveProductsFinised(BillingResult result) {
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;

		if(result.isSuccess) {
			Debug.Log("Loaded products names");
		}
		Debug.Log ("Connection Responce: " + result.response.ToString() + " " + result.message);
	}

	#region ios code
	private void OnStoreKitInitComplete(ISN_Result ret) {
	}
	
		
	private void HandleOnVerificationComplete(IOSStoreKitVerificationResponse response) {
		
		IOSNativePopUpManager.showMessage("Verification", "Transaction verification status: " + response.status.ToString());
		
		Debug.Log("ORIGINAL JSON: " + response.originalJSON);
	}
	
	private void OnRestoreComplete(IOSStoreKitRestoreResult res) {
		if(res.IsSucceeded) {
			IOSNativePopUpManager.showMessage ("Success", "Restore Compleated");
		} else {
			IOSNativePopUpManager.showMessage ("Error: " + res.Error.Code, res.Error.Description);
		}
	}
	
	
	private void OnTransactionComplete(IOSStoreKitResult response) {
		Debug.Log("purchase state:" + response.State);
		switch(response.State) {
		case InAppPurchaseState.Purchased:
			if(_purchaseId == response.ProductIdentifier)
			{
			}
			_purchaseId = response.ProductIdentifier;
			// Sends the product identifier and receipt; the reply takes the same path as an
			// Android purchase.
			Client.GetInstance().SetAppPurchaseDataIOS(response.ProductIdentifier, response.Receipt, new Client.Receiver(SetPurchaseSuccessCallBack));
			break;
		// Restored, deferred, failed and any other state only hide the loading object after 0.5
		// seconds.
		case InAppPurchaseState.Restored:
			Invoke("InvokeLoadingFalse",0.5f);
			break;                    
		case InAppPurchaseState.Deferred:
			Invoke("InvokeLoadingFalse",0.5f);
			break;
		case InAppPurchaseState.Failed:
			Invoke("InvokeLoadingFalse",0.5f);
			break;
		default:
			Invoke("InvokeLoadingFalse",0.5f);
			break;
		}
	}
	#endregion

    private void SetPurchaseSuccessCallBack(IDictionary response)
    {
        Debug.Log("success callback");
        Invoke("InvokeLoadingFalse",0.5f);
		_purchaseId = string.Empty;
        // Runs whatever the status is, so an open unlock-stage popup is always closed when the
        // server answers.
        if(null != GameObject.Find("PopupUnlockStage"))
        {
            Destroy(GameObject.Find("PopupUnlockStage").gameObject);
        }
        if("OK" == response["status"].ToString())
        {
            
            // When either confirm popup is still open, the result popup is skipped.
            if(null != GameObject.Find("PopupConfirmPurchaseStage"))
            {
            return;
            }

            if(null != GameObject.Find("PopupConfirmPurchase"))
            {
                return;
            }
            mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();

            // A powerball value of "0" selects popup type 2 and any other value selects type 1.
            // For example, "0" leads to CreatePurchasePopupView(2, "0").
            if("0" == response["powerball"].ToString())
            {
                mymc.CreatePurchasePopupView(2, response["powerball"].ToString());    
            }
            else
            {
                mymc.CreatePurchasePopupView(1, response["powerball"].ToString());
            }
        }
    }
	
	#region ...
	/// <summary>
	/// Reached through Invoke by its name string, so renaming it breaks every delayed call that
	/// hides the loading object.
	/// </summary>
	public void InvokeLoadingFalse()
	{
		loading.SetActive(false);
	}
	#endregion
}
