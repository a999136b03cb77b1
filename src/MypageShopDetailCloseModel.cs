using UnityEngine;

public class MypageShopDetailCloseModel : MonoBehaviour {

	private ShopManageController shmc;

	public MypageShopDetailCloseModel () {
	}

	void OnClick(){
		shmc = GameObject.Find("ShopManageController").gameObject.GetComponent<ShopManageController>();
		
		SoundManager.Instance.PlaySE(2);
		SoundManager.Instance.PlaySE(13);

		// Closing is handed to ShopManageController with the grandparent popup.
		shmc.CloseDetailPopup(gameObject.transform.parent.gameObject.transform.parent.gameObject);
	}
}
