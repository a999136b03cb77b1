/*
 * Plays the back sound and destroys this button's grandparent at once, with no slide.
 */
using UnityEngine;

public class MypagePurchaseCloseModel : MonoBehaviour {
	public MypagePurchaseCloseModel () {
	}
	
	void OnClick(){
		SoundManager.Instance.PlaySE(SEConst.SEDEF_MY_SCENEBACK1);
		Destroy(gameObject.transform.parent.gameObject.transform.parent.gameObject);
	}
}
