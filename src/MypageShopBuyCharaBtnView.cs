/*
 * A buy-character button: a tap plays a white flash and two sounds, and when the flash finishes
 * the shop manager is asked to buy the character in targetId. Start builds the flash layer from
 * CommonButtonFactory and hooks its TweenAlpha finish to FinishedCallback. As a result, the
 * purchase starts only after the animation, not on the tap itself.
 */
using UnityEngine;

public class MypageShopBuyCharaBtnView : MonoBehaviour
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

        //  アニメーション終了後のコールバック設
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

        // The tap and decide sounds start back to back in the same frame.
        SoundManager.Instance.PlaySE((int)SED.BUTTON_TAP);

        SoundManager.Instance.PlaySE((int)SED.DECIDE);
    }

    /// <summary>
    /// レイヤーのサイズを調整する
    /// </summary>
    public void ResizeLayer()
    {
        //  Resize
        var layer = whiteLayer.GetComponent<UISprite>().GetComponent<UIRect>();
        // Uses a fixed 230 by 56 flash size, then applies the zero offset again.
        layer.SetRect(0, 0, 230.0f, 56.0f);
        whiteLayer.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void FinishedCallback()
    {
        //アイテム購入処理開始
        ShopManageController smc = GameObject.Find("ShopManageController").gameObject.GetComponent<ShopManageController>();
        // Passes the button's parent object along with the ID; the manager is looked up by name on
        // every purchase.
        smc.ExecBuyChara(_targetId,this.gameObject.transform.parent.gameObject);
    }
}
