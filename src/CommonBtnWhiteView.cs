/*
 * A button that flashes a white overlay on click and runs an action chosen by cbNo once the
 * overlay's alpha tween ends. Start builds the overlay through CommonButtonFactory, parents it
 * under this button and hooks FinishedCallback to its TweenAlpha. OnClick resizes the overlay for
 * the button kind, applies dur as the tween length and replays the tween. cbNo, cmnStr and dur are
 * read at click and finish time, so they must be set through the properties before the first
 * click.
 */
using UnityEngine;

public class CommonBtnWhiteView : MonoBehaviour {

	private CommonButtonFactory 	cbf;
	private GameObject 				whiteLayer;

	private int _cmnNo;			// 共通的に汎用できる数値（ダイアログの判別用など）
	private string _cmnStr;		// 共通的に汎用できる文字列（アプリの課金ID用）
	private int _cbNo;			// 共通ボタン番号
	private float _dur;

	public int cmnNo
	{
		get{ return _cmnNo; }
		set{ _cmnNo = value; }
	}
	public string cmnStr
	{
		get{ return _cmnStr; }
		set{ _cmnStr = value; }
	}
	public int cbNo
	{
		get{ return _cbNo; }
		set{ _cbNo = value; }
	}
	public float dur
	{
		get{ return _dur; }
		set{ _dur = value; }
	}
	void Start()
	{
		cbf = GameObject.Find("CommonButtonFactory").gameObject.GetComponent<CommonButtonFactory>();
		whiteLayer = cbf.CreateButtonLayerWhite();
		// SetParent keeps the world transform by default, so local scale and position are reset
		// just after.
		whiteLayer.transform.SetParent(this.transform);
		whiteLayer.transform.localScale = new Vector3 (1, 1, 1);
		whiteLayer.transform.localPosition = new Vector3(0.0f, 0.0f, 0);

		// Set replaces the tween's other finish delegates, leaving FinishedCallback as the only
		// one.
		EventDelegate.Set(whiteLayer.GetComponent<TweenAlpha>().onFinished, new EventDelegate.Callback(this.FinishedCallback));
	}
	void OnClick()
	{
		Debug.Log ("click");
		ResizeLayer ();
		// TweenAlphaを再開させてからリセットさせる
		whiteLayer.GetComponent<TweenAlpha>().enabled = true;
		// The duration is applied on each click, so a change to dur takes effect on the next
		// press.
		whiteLayer.GetComponent<TweenAlpha>().duration = _dur;
		whiteLayer.GetComponent<TweenAlpha>().ResetToBeginning();
		SoundManager.Instance.PlaySE(SoundManager.SE.SE_DECIDE1);
	}
	//
	// 白レイヤーサイズ変更処理
	//
	public void ResizeLayer()
	{
		// Each kind gets a fixed overlay size; for example, cbNo 2 gets 130 by 65, raised 5 units.
		// Kind 1 and any unlisted kind keep the prefab's own size.
		if (_cbNo == 2) {
			// 再生ボタン
			UIRect uir = whiteLayer.GetComponent <UISprite> ().GetComponent<UIRect> ();
			uir.SetRect(0, 0, 130, 65);
			whiteLayer.transform.localPosition = new Vector3(0.0f, 5.0f, 0);
		} else if (_cbNo == 3) {
			// 次へボタン
			UIRect uir = whiteLayer.GetComponent <UISprite> ().GetComponent<UIRect> ();
			uir.SetRect(0, 0, 130, 116);
			whiteLayer.transform.localPosition = new Vector3(0.0f, 0.0f, 0);
		} else if (_cbNo == 4) {
			// シェアボタン
			UIRect uir = whiteLayer.GetComponent <UISprite> ().GetComponent<UIRect> ();
			uir.SetRect(0, 0, 176, 94);
			whiteLayer.transform.localPosition = new Vector3(0.0f, 0.0f, 0);
		} else if (_cbNo == 5 || _cbNo == 6 || _cbNo == 7) {
			// 購入ボタン
			UIRect uir = whiteLayer.GetComponent <UISprite> ().GetComponent<UIRect> ();
			uir.SetRect(0, 0, 363, 125);
			whiteLayer.transform.localPosition = new Vector3(0.0f, 0.0f, 0);
		}
	}
	public void FinishedCallback()
	{
		if (_cbNo == 1) {
			// 終わったら白レイヤーと自身を消す
			Destroy (whiteLayer.transform.parent.gameObject.GetComponent<CommonBtnWhiteView> ());
			Destroy (whiteLayer.gameObject);

			var mmc = GameObject.Find ("MissionManageController").gameObject.GetComponent<MissionManageController> ();
			mmc.UseActiveItem (int.Parse (gameObject.tag));
		} else if (_cbNo == 2) {
			var mmc = GameObject.Find ("MypageManageController").gameObject.GetComponent<MypageManageController> ();
			// Passes the icon's mId plus one, so an mId of 0 opens the details for 1.
			mmc.CreateDetailContents (gameObject.GetComponent<MypageSelectMissionIconView> ().mId + 1);
		} else if (_cbNo == 3) {
			var mmc = GameObject.Find ("MypageManageController").gameObject.GetComponent<MypageManageController> ();
			mmc.CreateChgCharaContents ();
		} else if (_cbNo == 4) {
			Debug.Log ("finish");
			var mmc = GameObject.Find ("MypageManageController").gameObject.GetComponent<MypageManageController> ();
			mmc.CreateChgItemContents ();
		} else if (_cbNo == 5) {
			var smc = GameObject.Find ("ShopManageController").gameObject.GetComponent<ShopManageController> ();
			int tgtId = int.Parse(gameObject.tag);
			smc.CreateShopItemDetail (tgtId);
		} else if (_cbNo == 6) {
			var smc = GameObject.Find ("ShopManageController").gameObject.GetComponent<ShopManageController> ();
			int tgtId = int.Parse(gameObject.tag);
			smc.CreateShopCharaDetail (tgtId);
		} else if (_cbNo == 7) {
			var pmc = GameObject.Find ("PurchaseManageController").gameObject.GetComponent<PurchaseManageController> ();
			Debug.Log("product_id:"+_cmnStr);
			// cmnStr is passed unchanged as the purchase's product id.
			pmc.ExecPurchaseApp(_cmnStr);
		}
	}
}
