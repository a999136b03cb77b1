/*
 * A click passes this button's grandparent to the title controller's CloseOtherPopup, with no
 * sound played here.
 */
using UnityEngine;

public class MypageTitleOtherCloseModel : MonoBehaviour {
	public MypageTitleOtherCloseModel () {
	}
	
	void OnClick(){
		TitleManageController tmc = GameObject.Find("TitleManageController").gameObject.GetComponent<TitleManageController>();
		tmc.CloseOtherPopup(gameObject.transform.parent.gameObject.transform.parent.gameObject);
	}
}
