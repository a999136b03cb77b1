/*
 * A title "touch start" area. Init must run first to find the KeyVisual and TitleManageController
 * and to enable the collider. A tap disables the collider and flashes the TouchStart mask. Half a
 * second later, the mask fades out and the app version check starts.
 */
using UnityEngine;

public class MypageTitleStartView : MonoBehaviour
{
    private TitleManageController tmc;

    private GameObject _topObj;

	// Use this for initialization
	void Start () {

    }

    public void Init(GameObject sceneTitle)
    {
        _topObj = sceneTitle.transform.FindChild("KeyVisual").gameObject;
        tmc = sceneTitle.transform.FindChild("TitleManageController").gameObject.GetComponent<TitleManageController>();
        this.gameObject.GetComponent<BoxCollider2D>().enabled = true;
    }

    //  Tap
    private void OnClick()
    {
        // Turning off the collider blocks repeat taps; only Init turns it back on.
        this.gameObject.GetComponent<BoxCollider2D>().enabled = false;

        var maskObj = _topObj.transform.FindChild("TouchStart").gameObject;
        TweenAlpha ta = maskObj.GetComponent<TweenAlpha>();
        ta.duration = 0.1f;
        ta.ResetToBeginning();


        SoundManager.Instance.PlaySE(11);

        this.Invoke("InvokeTouchStart", 0.5f);
    }


    //-------------------------------
    //  オープニング画面を移動
    //-------------------------------
    public void InvokeTouchStart()
    {
        var maskObj = _topObj.transform.FindChild("TouchStart").gameObject;
        TweenAlpha ta = maskObj.GetComponent<TweenAlpha>();
        // Switches the tween to a single run ending at alpha 0, so enabling it fades the mask out.
        ta.style = UITweener.Style.Once;
        ta.to = 0.0f;
        ta.enabled = true;

        //  アプリバージョン確認～ユーザーデータの登録
        tmc.CheckAppVersion();
    }
}
