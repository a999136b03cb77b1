/*
 * OK button that drives the login bonus roulette through LoginBonusManageController.loginSts.
 * Start builds a white flash layer and hooks its TweenAlpha finish. A click replays the flash over
 * dur seconds, and when it finishes the current status decides the action: 1 starts the roulette,
 * 2 slows it, and 3 plays sounds and destroys the button's grandparent. SetLoginStatusFirst and
 * SetLoginStatusSecond re-enable the collider, relabel the button and move the status to 2 and
 * then 3.
 */
using UnityEngine;

public class MypageLoginOkBtnView : MonoBehaviour
{
    private LoginBonusManageController lbmc;
    private CommonButtonFactory cbf;
    private GameObject whiteLayer;
    private float _dur;

    public float dur
    {
        get { return _dur; }
        set { _dur = value; }
    }

    void Start()
    {
        cbf = GameObject.Find("CommonButtonFactory").gameObject.GetComponent<CommonButtonFactory>();
        whiteLayer = cbf.CreateButtonLayerWhite();
        whiteLayer.transform.SetParent(transform);
        whiteLayer.transform.localScale = new Vector3(1f,1f,1f);
        whiteLayer.transform.localPosition = new Vector3 (0f, 0f, 0f);
        EventDelegate.Set(whiteLayer.GetComponent<TweenAlpha>().onFinished, FinishedCallback);
        lbmc = GameObject.Find("LoginBonusManageController").gameObject.GetComponent<LoginBonusManageController>();
    }

    public void Init(GameObject obj)
    {
    }

    void OnClick()
    {
        ResizeLayer();
        whiteLayer.GetComponent<TweenAlpha>().enabled = true;
        whiteLayer.GetComponent<TweenAlpha>().duration = _dur;
        whiteLayer.GetComponent<TweenAlpha>().ResetToBeginning();

        SoundManager.Instance.PlaySE(SEConst.SEDEF_COM_DECIDE1);
    }

    public void ResizeLayer()
    {
        UIRect rect = whiteLayer.GetComponent<UISprite>().GetComponent<UIRect>();
        rect.SetRect(0, 0, 132, 112);
        whiteLayer.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void FinishedCallback()
    {
        // The status is read when the fade ends, not when the click happens. Any value other than
        // 1, 2 or 3 does nothing.
        if (lbmc.loginSts == 1)
        {
            lbmc.StartRoullete();
        }
        else if (lbmc.loginSts == 2) {
            lbmc.DecelerateRoullete();
        }else if (lbmc.loginSts == 3){
            SoundManager.Instance.PlaySE(SEConst.SEDEF_COM_DECIDE1);
            SoundManager.Instance.PlaySE(SEConst.SEDEF_MY_SCENEBACK1);
            Destroy(gameObject.transform.parent.gameObject.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Enabling or disabling the BoxCollider2D turns clicks on this button on or off.
    /// </summary>
    public void ControlCollider(bool flg)
    {
        gameObject.GetComponent<BoxCollider2D>().enabled = flg;
    }

    public void SetLoginStatusFirst()
    {
        gameObject.GetComponent<BoxCollider2D>().enabled = true;
        gameObject.transform.FindChild("Text").gameObject.GetComponent<UILabel>().text = "STOP";
        lbmc.loginSts = 2;
    }

    public void SetLoginStatusSecond()
    {
        gameObject.GetComponent<BoxCollider2D>().enabled = true;
        gameObject.transform.FindChild("Text").gameObject.GetComponent<UILabel>().text = "NEXT";
        lbmc.loginSts = 3;
    }
}
