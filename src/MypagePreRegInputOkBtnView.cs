/*
 * Start creates the white flash under the button and hooks its TweenAlpha finish to
 * FinishedCallback. Each click resizes the flash and replays it over dur seconds, so sending the
 * answer and closing both wait for the fade to end.
 */
using UnityEngine;

/// <summary>
/// An OK button for pre-registration input. After its white flash it sends the answer, closes
/// rootObj and shows the login bonus popup.
/// </summary>
public class MypagePreRegInputOkBtnView : MonoBehaviour
{
    private CommonButtonFactory cbf;
    private GameObject whiteLayer;
    public GameObject rootObj;
    public GameObject inputObj;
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
        // The -44 y offset lasts only until the first click, because ResizeLayer moves the layer
        // back to the origin.
        whiteLayer.transform.localPosition = new Vector3 (0f, -44f, 0f);
        EventDelegate.Set(whiteLayer.GetComponent<TweenAlpha>().onFinished, FinishedCallback);
    }
    

    void OnClick()
    {
        Debug.Log("click");
        ResizeLayer();
        whiteLayer.GetComponent<TweenAlpha>().enabled = true;
        // dur is 0 unless a caller sets it.
        whiteLayer.GetComponent<TweenAlpha>().duration = _dur;
        whiteLayer.GetComponent<TweenAlpha>().ResetToBeginning();
    }

    public void ResizeLayer()
    {
        UIRect rect = whiteLayer.GetComponent<UISprite>().GetComponent<UIRect>();
        rect.SetRect(0, 0, 230, 56);
        whiteLayer.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void FinishedCallback()
    {
        Client.GetInstance().SetAnswerPreReg();
        GameObject.Destroy(rootObj);
        // The controller is looked up by name when the fade ends, so it must exist at that point.
        GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>().CreateLoginBonusPopup();
    }
}
