/*
 * A shop top tile: a tap plays a scale tween, then the page holding the tile slides off screen and
 * is hidden, and the shop page named by a tag opens. Control passes from OnClick to the TweenScale
 * finish, FinishedCallback, the iTween completion and CompleteMoveOutCallBack. Each later step
 * relies on the _contentsObj set in OnClick.
 */
using UnityEngine;
using System.Collections;

public class MypageShopTopContentsView : MonoBehaviour
{
    /// <summary>
    /// 移動アニメーション後にコールバックされる関数に渡す
    /// </summary>
    private GameObject _contentsObj;

	// Use this for initialization
	void Start () {
        EventDelegate.Set(this.gameObject.GetComponent<TweenScale>().onFinished, FinishedCallback);
	}

    // Tap
    private void OnClick()
    {
        //  親の親オブジェクトを取得する
        _contentsObj = this.gameObject.transform.parent.gameObject.transform.parent.gameObject;

        //  タップ時のアニメーション

        this.gameObject.GetComponent<TweenScale>().enabled = true;
        // Restarts the scale tween from its start, so each tap replays the animation.
        this.gameObject.GetComponent<TweenScale>().ResetToBeginning();

        SoundManager.Instance.PlaySE((int)SED.BUTTON_TAP);
    }

    //  アニメーションが完了した
    public void FinishedCallback()
    {
        //  移動アニメーション
        GameObject tObj = _contentsObj.transform.parent.gameObject;
        // tObj is the parent of the tile's grandparent. It slides to the off-screen Y over 0.2 s,
        // then iTween calls CompleteMoveOutCallBack on this object by name.
        Hashtable args = new Hashtable();
        args.Add("islocal", true);
        args.Add("y", AppDefine.OUTSIDE_Y_PIXEL_POS);
        args.Add("time", 0.2f);
        args.Add("easetype", iTween.EaseType.easeInQuad);
        args.Add("oncomplete", "CompleteMoveOutCallBack");
        args.Add("oncompletetarget", this.gameObject);
        args.Add("oncompleteparams", tObj);        

        iTween.MoveTo(tObj, args);

        SoundManager.Instance.PlaySE((int)SED.DECIDE);
    }

    /// <summary>
    /// 親を非表示にし、指定したページを表示する
    /// </summary>
    /// <param name="tObj"></param>
    public void CompleteMoveOutCallBack(GameObject tObj)
    {
        GameObject rootObj = _contentsObj.transform.parent.gameObject;
        //  ページを非表示にする
        rootObj.SetActive(false);

        //  対象のページを表示する
        ShopManageController smc = GameObject.Find("ShopManageController").gameObject.GetComponent<ShopManageController>();
        // The grandparent's tag must hold a number: 3 opens items, 2 characters, 1 the power ball
        // page. Any other number opens nothing after the page is hidden.
        int targetId = int.Parse(_contentsObj.tag);
        if (targetId == 3) smc.CreateShopItem();
        else if (targetId == 2) smc.CreateShopCharacter();
        else if (targetId == 1) smc.CreateShopPowerBall();

        SoundManager.Instance.PlaySE(Common.SE_TYPE.PAGE_IN);   //  ページ推移SE
    }
}
