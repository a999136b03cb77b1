/*
 * A title-screen button that plays a scale tween and a tap sound when tapped. When the tween
 * finishes, it asks TitleManageController, found by name, to open the other-options popup.
 */
using UnityEngine;

public class MypageTitleOtherBtnView : MonoBehaviour
{
    // Use this for initialization
    void Start () {
        EventDelegate.Set(this.gameObject.GetComponent<TweenScale>().onFinished, FinishedCallback);
	}

    //  Tap
    private void OnClick()
    {
        //  タップ時のアニメーション
        this.gameObject.GetComponent<TweenScale>().enabled = true;
        this.gameObject.GetComponent<TweenScale>().ResetToBeginning();

        SoundManager.Instance.PlaySE((int)SED.BUTTON_TAP);
    }

    //  アニメーションが完了した
    public void FinishedCallback()
    {
        TitleManageController tmc = GameObject.Find("TitleManageController").gameObject.GetComponent<TitleManageController>();
        tmc.CreateOtherPopup();
    }
}
