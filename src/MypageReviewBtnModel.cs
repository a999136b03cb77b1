/*
 * Holds the number given to Init; a click plays two sounds, destroys this button's grandparent and
 * passes that number to ActionReviewPopup.
 */
using UnityEngine;

public class MypageReviewBtnModel : MonoBehaviour {
	private int _selectId;
	private MypageManageController mymc;
	
	public MypageReviewBtnModel () {
	}
	
	public void Init(int sNo){
		_selectId = sNo;
	}
	
	void OnClick(){
		mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
		
		SoundManager.Instance.PlaySE(AudioCommon.SE_TOUCH);
		SoundManager.Instance.PlaySE(SEConst.SEDEF_MY_SCENEBACK1);
		Destroy(gameObject.transform.parent.gameObject.transform.parent.gameObject);
		mymc.ActionReviewPopup(_selectId);
	}
}
