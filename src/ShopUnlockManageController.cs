/*
 * On start, finds the product ID of the first pbData entry with shopId 8 and passes it to
 * MypageUnlockPurchaseModel.Init on DetailContents/Button1 under this object's parent.
 */
using UnityEngine;

// 解禁ボタン
public class ShopUnlockManageController : CommonController {
	CharacterGameDataController cgdc;
	GameObject _rootObject;

	protected override void Awake () {
		base.Awake();
		// コントロールオブジェクト
		cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();
	}

	// 初期化
	void Start () {
		// 画面構成オブジェクト
		rootView = GameObject.Find("MypageScene").gameObject;
		_rootObject = gameObject.transform.parent.gameObject;


		string pbid = string.Empty;
		// Only the first matching entry is used.
		foreach(var pb in cgdc.pbData) {
			if(pb.shopId == 8) {
				pbid = pb.productId;
				break;
			}
		}
		_rootObject.transform.FindChild("DetailContents/Button1").gameObject.GetComponent<MypageUnlockPurchaseModel>().Init(pbid);
	}

}
