/*
 * A set button that, when clicked, plays its scale tween and the decide sound. When the tween
 * ends, it reads the character id from the sibling CharaCursor and asks the page controller to
 * switch the used character to it.
 */
using UnityEngine;

public class MypageCharaSetBtnView : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// EventDelegate.Set replaces any delegates already on onFinished, so only this callback
		// runs.
		EventDelegate.Set(this.gameObject.GetComponent<TweenScale>().onFinished,FinishedCallback);
	}

	void OnClick() {
		this.gameObject.GetComponent<TweenScale>().enabled = true;
		this.gameObject.GetComponent<TweenScale>().ResetToBeginning();
		SoundManager.Instance.PlaySE(SoundManager.SE.SE_DECIDE1);
	}

	public void FinishedCallback()
	{
		MypageManageController mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
		int cid = this.gameObject.transform.parent.gameObject.
			transform.parent.gameObject.transform.FindChild("CharaCursor").GetComponent<MypageCharaCursorView>().charaId;
		mymc.ExecChangeUseChara(cid);
	}
}
