/*
 * Starts an in-app purchase for the product id stored by Init. A click always plays the decide
 * sound but calls ExecPurchaseApp only when a non-null id has been stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class MypageUnlockPurchaseModel : MonoBehaviour {
	private PurchaseManageController pchmc;
	private string _productId;
	
	public MypageUnlockPurchaseModel () {
	}

	public void Init(string productId){
		_productId = productId;
	}
	
	void OnClick(){
		PurchaseManageController purchaseController = GameObject.Find("PurchaseManageController").gameObject.GetComponent<PurchaseManageController>();

		SoundManager.Instance.PlaySE(SoundManager.SE.SE_DECIDE1);
		if(_productId != null){
			Debug.Log("Unlock product id is "+_productId);
			purchaseController.ExecPurchaseApp(_productId);
		}
	}
}
