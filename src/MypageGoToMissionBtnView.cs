/*
 * Starts a mission from My Page. A click replays the button's TweenScale and plays the decide
 * sound. Only when that tween finishes does FinishedCallback pass the id stored by Init to
 * MypageManageController.ExecGoToMission.
 */
using UnityEngine;

public class MypageGoToMissionBtnView : MonoBehaviour
{
    public MypageManageController mymc;
    private int _missionId;

	void Awake ()
    {
        mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
        EventDelegate.Set( gameObject.GetComponent<TweenScale>().onFinished , FinishedCallback);
	}
	
	void OnClick ()
	{
        gameObject.GetComponent<TweenScale>().enabled = true;
        gameObject.GetComponent<TweenScale>().ResetToBeginning();
        SoundManager.Instance.PlaySE(SEConst.SEDEF_COM_DECIDE1);
	}

    /// <summary>
    /// If Init is never called, _missionId stays 0.
    /// </summary>
    public void Init(int mId)
    {
        _missionId = mId;
    }


    public void FinishedCallback()
    {
        MypageManageController myc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
        myc.ExecGoToMission(_missionId);
    }
}
