/*
 * Confirms the item choice. A click replays the button's TweenScale with the decide sound, and
 * only the tween's finish calls MypageManageController.ExecChangeSetItem.
 */
using UnityEngine;

public class MypageItemSetBtnView : MonoBehaviour
{
	void Start ()
	{	
        EventDelegate.Set( gameObject.GetComponent<TweenScale>().onFinished , FinishedCallback);
	}
	
	void OnClick ()
	{
        gameObject.GetComponent<TweenScale>().enabled = true;
        gameObject.GetComponent<TweenScale>().ResetToBeginning();
        SoundManager.Instance.PlaySE(SEConst.SEDEF_COM_DECIDE1);
	}	

    public void FinishedCallback()
    {
        MypageManageController myc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
        myc.ExecChangeSetItem();
    }
}
