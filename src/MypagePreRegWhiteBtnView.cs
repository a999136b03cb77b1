/*
 * Gives a pre-registration popup button a white flash. When the flash ends, the popup's
 * "Background" panel slides off screen, and targetId then decides whether the input panel opens or
 * the popup closes. Start builds the flash layer and hooks its TweenAlpha finish to
 * FinishedCallback. OnClick sizes the layer and replays the tween. FinishedCallback starts an
 * iTween move whose completion calls CompleteMovePreReg by name. Set dur, targetId and rootObj
 * before the first tap, because every later step reads them.
 */
using UnityEngine;
using System.Collections;

public class MypagePreRegWhiteBtnView : MonoBehaviour
{
    /// <summary>
    /// Looked up in Start and used only when the popup closes, to show the login bonus popup.
    /// </summary>
    private MypageManageController mymc;
    private CommonButtonFactory cbf;
    private GameObject whiteLayer;

    /// <summary>
    /// Popup root holding the "Background" and "BackgroundInput" children; it is destroyed on close
    /// unless targetId is 1.
    /// </summary>
    public GameObject rootObj;
    private float _dur;
    /// <summary>
    /// Selects the outcome: 1 opens the input panel, 3 also sets the serial flag, and any other
    /// value closes the popup.
    /// </summary>
    private int _targetId;

    //  Property  Setting
    public float dur { set{ _dur = value; } get { return _dur; } }
    public int targetId { set{ _targetId = value; } get { return _targetId; } }
    
    // Use this for initialization
    void Start () {
        //  Manager取得
        mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
        cbf = GameObject.Find("CommonButtonFactory").gameObject.GetComponent<CommonButtonFactory>();

        //  Button白レイヤー作成
        whiteLayer = cbf.CreateButtonLayerWhite();
        // The layer becomes a child of the button at unit scale, 44 units below its pivot;
        // ResizeLayer restores the same offset.
        whiteLayer.transform.SetParent(this.transform);
        whiteLayer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        whiteLayer.transform.localPosition = new Vector3(0, -44.0f, 0);

        //  アニメーション終了後のコールバック設定
        EventDelegate.Set(whiteLayer.GetComponent<TweenAlpha>().onFinished, FinishedCallback);

    }

    private void OnClick()
    {
        Debug.Log("click");
        //  Sizeを調整
        ResizeLayer();
        //  tween開始
        whiteLayer.GetComponent<TweenAlpha>().enabled = true;   // 無効になっているので有効化する
        whiteLayer.GetComponent<TweenAlpha>().duration = _dur;
        whiteLayer.GetComponent<TweenAlpha>().ResetToBeginning();

        // This sound plays on the tap; FinishedCallback plays a second one when the flash ends.
        SoundManager.Instance.PlaySE(SoundManager.SE.SE_DECIDE1);

    }

    /// <summary>
    /// レイヤーのサイズを調整する
    /// </summary>
    public void ResizeLayer()
    {
        //  Resize
        var layer = whiteLayer.GetComponent<UISprite>().GetComponent<UIRect>();
        // Uses a fixed 938 by 68 size for this button's flash; the position is set again after the
        // resize so the layer keeps its (0, -44) offset.
        layer.SetRect(0, 0, 938.0f, 68.0f);
        whiteLayer.transform.localPosition = new Vector3(0, -44.0f, 0);
    }

    public void FinishedCallback()
    {
        Debug.Log("other_no:"+_targetId);
        //  Manager取得
        var cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();

        SoundManager.Instance.PlaySE((int)SED.DECIDE);

        //  ボタンの種類によって挙動が違う
        if (_targetId == 1)
        {
        }
        else if (_targetId == 2)
        {
        }
        else if (_targetId == 3)
        {
            //  「クレジットをみる」ボタン
            cgdc.etcData.serialFlg = true;
        }

            //--------
            //  Close背景のTION
            //--------
            Hashtable args = new Hashtable();
            // Background slides to the off-screen Y over 0.2 s, then iTween calls
            // CompleteMovePreReg on this object by name and passes rootObj, so renaming that
            // method breaks the close.
            args.Add("islocal", true);
            args.Add("y", AppDefine.OUTSIDE_Y_PIXEL_POS);
            args.Add("time", 0.2f);
            args.Add("oncomplete", "CompleteMovePreReg");
            args.Add("oncompletetarget", this.gameObject);
            args.Add("oncompleteparams", rootObj);
            args.Add("easetype", iTween.EaseType.easeInQuad);
            iTween.MoveTo(rootObj.transform.FindChild("Background").gameObject, args);
    }

    //  移動完了後の処理
    private void CompleteMovePreReg(GameObject obj)
    {
        Debug.Log(" move complete:"+obj.name);

        //  親の非表示にする
        rootObj.gameObject.transform.FindChild("Background").gameObject.SetActive(false);
        // For targetId 1, the input panel is shown. Its OK button gets a
        // MypagePreRegInputOkBtnView wired with a 0.15 s flash, rootObj and the input box, the
        // box's button is bound to DeleteInputValue, and the panel slides to local y 320. Any
        // other targetId destroys the whole popup and asks the manager for the login bonus popup.
        if(_targetId == 1)
        {
            rootObj.gameObject.transform.FindChild("BackgroundInput").gameObject.SetActive(true);
            var childObj = rootObj.gameObject.transform.FindChild("BackgroundInput").gameObject;
            childObj.transform.FindChild("GroupInput/OkBtn").gameObject.AddComponent<MypagePreRegInputOkBtnView>();
            childObj.transform.FindChild("GroupInput/OkBtn").gameObject.GetComponent<MypagePreRegInputOkBtnView>().dur = 0.15f;
            childObj.transform.FindChild("GroupInput/OkBtn").gameObject.GetComponent<MypagePreRegInputOkBtnView>().rootObj = rootObj;
            childObj.transform.FindChild("GroupInput/OkBtn").gameObject.GetComponent<MypagePreRegInputOkBtnView>().inputObj = childObj.transform.FindChild("GroupInput/InputBox").gameObject;

            UIButton deleteButton = childObj.transform.FindChild("GroupInput/InputBox/Button").gameObject.GetComponent<UIButton>();
            EventDelegate.Set(deleteButton.onClick, this.DeleteInputValue);

            Hashtable args = new Hashtable();
            args.Add("islocal", true);
            args.Add("y", 320);
            args.Add("time", 0.2f);
            args.Add("easetype", iTween.EaseType.easeInQuad);
            iTween.MoveTo(rootObj.transform.FindChild("BackgroundInput").gameObject, args);
        }
        else
        {
            //  Close
            GameObject.Destroy(rootObj);
            //  ログインボーナスポップアップ表示
            mymc.CreateLoginBonusPopup();
        }
    }

    /// <summary>
    /// Input内の値をけす
    /// </summary>
    private void DeleteInputValue()
    {
        //  値を削除する
        var labelObj = rootObj.gameObject.transform.FindChild("BackgroundInput/GroupInput/InputBox/Input/Label").gameObject;
        // Clears the label inside the input box; this runs only through the box's button, which is
        // bound only when targetId is 1.
        labelObj.GetComponent<UILabel>().text = string.Empty;
    }
}
