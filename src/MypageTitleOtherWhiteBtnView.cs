/*
 * A title menu button with a white flash; when the flash ends it opens a page or a support mail
 * based on targetId. Start builds the layer from CommonButtonFactory and hooks FinishedCallback to
 * its TweenAlpha. OnClick resizes the layer and replays the fade using dur.
 */
using UnityEngine;

public class MypageTitleOtherWhiteBtnView : MonoBehaviour
{
    private CommonButtonFactory cbf;
    private GameObject whiteLayer;

    private float _dur;
    private int _targetId;

    //  Property  Setting
    public float dur { set{ _dur = value; } get { return _dur; } }
    public int targetId { set{ _targetId = value; } get { return _targetId; } }
    
    // Use this for initialization
    void Start () {
        //  相対Managerを登録
        cbf = GameObject.Find("CommonButtonFactory").gameObject.GetComponent<CommonButtonFactory>();

        //  Button白レイヤー作成
        whiteLayer = cbf.CreateButtonLayerWhite();
        whiteLayer.transform.SetParent(this.transform);
        whiteLayer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        whiteLayer.transform.localPosition = new Vector3(0, 0, 0);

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

    }

    /// <summary>
    /// レイヤーのサイズを調整する
    /// </summary>
    public void ResizeLayer()
    {
        //  Resize
        var layer = whiteLayer.GetComponent<UISprite>().GetComponent<UIRect>();
        // Uses a fixed 655 by 106 flash size; the zero offset is set again after the resize.
        layer.SetRect(0, 0, 655.0f, 106.0f);
        whiteLayer.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void FinishedCallback()
    {
        Debug.Log("other_no:"+_targetId);
        //  Manager取得
        var cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();

        // Values 1 and 2 each open a fixed web page in the browser, 3 composes a support mail, and
        // other values do nothing.
        if (_targetId == 1)
        {
            Application.OpenURL("http://www.game.example/hp/view_sp/kiyaku.html");   
        }
        else if (_targetId == 2)
        {
            Application.OpenURL("http://www.game.example/hp/view_sp/privacy.html");
        }
        else if (targetId == 3)
        {
            //  お問い合わせメール
            string versionName=string.Empty; ;
            string os=string.Empty;

            // The OS field is always "Android" here, whatever platform is running.
            os = "Android";
            versionName = Common.GetBundleVersion();
                
            //ユーザーIDが設定される前でエラーメールが発生していた場合は0を設定
            var userId = 0;
            if(cgdc.userData!=null)
            {
                userId = cgdc.userData.userId;
            }
            
            //----------------
            //  関数に渡す引数
            //----------------
            var userInfo = "\n\n\n\n\n\n\n\n\n\n\n\n※下記はユーザー様の情報を確認する為に利用しております。\n絶対に変更しないで下さい。\n----\n" + "ID:" + userId.ToString() + "\nOS:" + os + "\nVERSION:" + versionName + "\n----";
            var URLDATA = string.Format ("mailto:{0}?subject={1}&body={2}", 
                                             WWW.EscapeURL("support@company.example"), 
                                             WWW.EscapeURL("ワギャ弱お問い合わせ"),
                                             WWW.EscapeURL(userInfo) );
            Application.OpenURL (URLDATA);
        }
    }
}
