/*
 * Plays two sounds and passes this button's grandparent to CloseInterruptPopup, finding the manage
 * controller anew on each click.
 */
using UnityEngine;

public class MypageUnlockCloseModel : MonoBehaviour {
	private MypageManageController mymc;
	public MypageUnlockCloseModel () {
	}
	
	void OnClick(){
		mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();

		SoundManager.Instance.PlaySE(AudioCommon.SE_TOUCH);
		SoundManager.Instance.PlaySE(SEConst.SEDEF_MY_SCENEBACK1);
		mymc.CloseInterruptPopup(gameObject.transform.parent.gameObject.transform.parent.gameObject);
	}
}
