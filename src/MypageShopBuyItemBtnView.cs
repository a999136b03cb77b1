/*
 * A buy-item button with the same flow as the character button, except the finished flash starts
 * an item purchase for itemId. Start builds the white layer and registers FinishedCallback on its
 * TweenAlpha. OnClick resizes the layer, replays the fade with dur and plays the tap sound, so set
 * dur and itemId before the first tap.
 */
using UnityEngine;

public class MypageShopBuyItemBtnView : MonoBehaviour
{
    private CommonButtonFactory cbf;
    private GameObject whiteLayer;

    private float _dur;
    private int _itemId;

    //  Property  Setting
    public float dur { set{ _dur = value; } get { return _dur; } }
    public int itemId { set { _itemId = value; } get { return _itemId; } }
    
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

        SoundManager.Instance.PlaySE((int)SED.BUTTON_TAP);
    }

    /// <summary>
    /// レイヤーのサイズを調整する
    /// </summary>
    public void ResizeLayer()
    {
        //  Resize
        var layer = whiteLayer.GetComponent<UISprite>().GetComponent<UIRect>();
        // Uses a fixed 230 by 56 flash size; the zero local offset is reapplied after SetRect.
        layer.SetRect(0, 0, 230.0f, 56.0f);
        whiteLayer.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void FinishedCallback()
    {
        //アイテム購入処理開始
        ShopManageController smc = GameObject.Find("ShopManageController").gameObject.GetComponent<ShopManageController>();
        // ShopManageController is found by name on every purchase and receives the item ID and
        // this button's parent object.
        smc.ExecBuyItem(_itemId,this.gameObject.transform.parent.gameObject);

    }
}
