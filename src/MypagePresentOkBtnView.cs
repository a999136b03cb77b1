/*
 * A white flash button that destroys the object held in targetObj when its fade ends. Start builds
 * the flash layer from CommonButtonFactory and registers FinishedCallback on its TweenAlpha.
 * OnClick resizes the layer and replays the tween using dur, so set dur and targetObj before the
 * first tap.
 */
using UnityEngine;

public class MypagePresentOkBtnView : MonoBehaviour
{
    private CommonButtonFactory cbf;
    private GameObject whiteLayer;
    private float _dur;
    private GameObject _targetObj;

    //  Property  Setting
    public float dur { set{ _dur = value; } get { return _dur; } }
    public GameObject targetObj { set{ _targetObj = value; } get { return _targetObj; } }
    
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
        // Uses a fixed 230 by 56 size; the zero offset is applied again after the resize.
        layer.SetRect(0, 0, 230.0f, 56.0f);
        whiteLayer.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void FinishedCallback()
    {
        // Runs on each finished fade; the target is removed, not just hidden.
        Object.Destroy(_targetObj);
    }
}
