/*
 * A click plays two sounds and passes this button's grandparent to the shop controller's
 * CloseDetailPopup; the controller is looked up anew on every click.
 */
using UnityEngine;

public class MypageShopDetailCloseModel : MonoBehaviour {

	private ShopManageController shmc;

	public MypageShopDetailCloseModel () {
	}

	void OnClick(){
		shmc = GameObject.Find("ShopManageController").gameObject.GetComponent<ShopManageController>();
		
		SoundManager.Instance.PlaySE(AudioCommon.SE_TOUCH);
		SoundManager.Instance.PlaySE(SEConst.SEDEF_MY_SCENEBACK1);

		shmc.CloseDetailPopup(gameObject.transform.parent.gameObject.transform.parent.gameObject);
	}
}
