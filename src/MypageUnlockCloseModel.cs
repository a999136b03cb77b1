using UnityEngine;

public class MypageUnlockCloseModel : MonoBehaviour {
	private MypageManageController mymc;
	public MypageUnlockCloseModel () {
	}
	
	/// <summary>
	/// Plays sounds 2 and 13, then asks MypageManageController to close the grandparent popup.
	/// </summary>
	void OnClick(){
		mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();

		SoundManager.Instance.PlaySE(2);
		SoundManager.Instance.PlaySE(13);
		mymc.CloseInterruptPopup(gameObject.transform.parent.gameObject.transform.parent.gameObject);
	}
}
