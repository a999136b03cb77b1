/*
 * Builds and drives the shop screens under MypageScene. These are a top menu, a pack list built
 * from cgdc.pbData, a character list, an item list split into active and passive, and a single
 * detail popup held in confirmContents. Awake and Start look up shared controllers by GameObject
 * name. Each Create method gets a panel from the factory, parents it under topContents at local y
 * 960 and slides it to y -30 with iTween. The detail methods parent the popup under
 * selCharaContents or selItemContents, so the matching list must be built first. ExecBuyChara and
 * ExecBuyItem update ownership in cgdc, deduct powerBall, save, refresh the header and list entry,
 * and close the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// ショップ管理コントローラ
public class ShopManageController : CommonController {
	/// <summary>
	/// Start replaces any Inspector value with the ShopContents node found in the scene, and every
	/// panel created here is parented under it.
	/// </summary>
	public GameObject topContents;			// トップボタンコンテンツ
	public GameObject selPowerContents; 	// 魔力の泡購入画面
	public GameObject selItemContents;		// アイテム購入画面
	public GameObject selCharaContents;		// 仲間を探して画面
	/// <summary>
	/// Holds the one open detail popup; both detail methods return early while it is non-null, and
	/// CloseDetailPopup reads DetailContents from it.
	/// </summary>
	public GameObject confirmContents;		// 購入確認画面

	/// <summary>
	/// Shared player state read throughout: owned characters and items, the pbData list, and
	/// userData whose powerBall balance decides affordability.
	/// </summary>
	public CharacterGameDataController cgdc;
	MypageManageController mymc;				// マイページ操作部分
	MypageFactory myf;

	/// <summary>
	/// Looked up in Start and used only by the two Exec methods to log purchase events.
	/// </summary>
	private GoogleAnalyticsV3 analytics = null;

	/// <summary>
	/// Each lookup dereferences the Find result directly, so a missing object of that name raises a
	/// NullReferenceException here.
	/// </summary>
	override protected void Awake () {
		base.Awake();
		// コントロールオブジェクト
		cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();
		myf = GameObject.Find("MypageFactory").gameObject.GetComponent<MypageFactory>();
	}

	void Start () {
		// コントロールオブジェクト
		mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();

		// 画面構成オブジェクト
		rootView = GameObject.Find("MypageScene").gameObject;
		// RecreateShopTop and every Create method depend on this node, so they cannot run before
		// Start.
		topContents = rootView.transform.FindChild("Mypage/BackGround/ShopContents").gameObject;

		// アナリティクス
		analytics = GameObject.Find("SceneManageController").gameObject.GetComponent<GoogleAnalyticsV3>();
	}

	// キャラクターステータス表示星作成
	void SetParamStar(GameObject paramObj, CommonCharacterData ccData) {
		// 星を格納するオブジェクト取得
		GameObject grpSpeed = paramObj.transform.FindChild("Forwards/Stars").gameObject;
		GameObject grpFuel = paramObj.transform.FindChild("Fuels/Stars").gameObject;
		GameObject grpWeght = paramObj.transform.FindChild("UpDowns/Stars").gameObject;

		// 各パラメータ値計算（星表示1～5のランクを取得）
		int speed = CalculateParamStar(1, ccData);
		// Kinds 1, 2 and 3 are speed, fuel and gravity; e.g. a rocketSpeed of 300 fails the 280
		// and 290 bounds and passes 310, giving 3 stars.
		int fuel = CalculateParamStar(2, ccData);
		int weght = CalculateParamStar(3, ccData);

		// 色設定
		foreach(Transform item in grpSpeed.transform) {
			// Every star is hidden first so that only the count set below is visible, whatever the
			// prefab's initial state was.
			item.gameObject.SetActive(false);
		}
		foreach(Transform item in grpFuel.transform) {
			item.gameObject.SetActive(false);
		}
		foreach(Transform item in grpWeght.transform) {
			item.gameObject.SetActive(false);
		}
		
		// 各パラメータに渡されたランク数分、星表示
		int i = 0;
		// Activates the first N children in transform order; e.g. speed 3 with five star children
		// shows the first three, and if N exceeds the child count all are shown.
		foreach(Transform item in grpSpeed.transform) {
			if(speed <= i) {
				break;
			}
			i++;
			item.gameObject.SetActive(true);
		}

		i = 0;
		foreach(Transform item in grpFuel.transform) {
			if(fuel <= i) {
				break;
			}
			i++;
			item.gameObject.SetActive(true);
		}

		i = 0;
		foreach(Transform item in grpWeght.transform) {
			if(weght <= i) {
				break;
			}
			i++;
			item.gameObject.SetActive(true);
		}
	}

	// ステータスランク計算
	int CalculateParamStar(int kind, CommonCharacterData ccData) {
		// Compares the value against ascending inclusive upper bounds and returns rank 1 to 5;
		// values above the last bound also give 5, and an unknown kind returns the initial 1.
		int ret = 1;
		switch(kind) {
			case 1:	// 速度
				if(280 >= ccData.rocketSpeed) {
					ret = 1;
				} else if(290 >= ccData.rocketSpeed) {
					ret = 2;
				} else if(310 >= ccData.rocketSpeed) {
					ret = 3;
				} else if(340 >= ccData.rocketSpeed) {
					ret = 4;
				} else if(355 >= ccData.rocketSpeed) {
					ret = 5;
				} else {
					ret = 5;
				}
				break;
			case 2:	// 燃料
				// e.g. fuelMax 560 is over 550 and at most 600, giving 3; exactly 550 would give
				// 2.
				if(500 >= ccData.fuelMax) {
					ret = 1;
				} else if(550 >= ccData.fuelMax) {
					ret = 2;
				} else if(600 >= ccData.fuelMax) {
					ret = 3;
				} else if(650 >= ccData.fuelMax) {
					ret = 4;
				} else if(750 >= ccData.fuelMax) {
					ret = 5;
				} else {
					ret = 5;
				}
				break;
			case 3:	// 重力
				// Higher gravity gives more stars; e.g. 0.5 exceeds 0.40 but not 0.60, giving 2.
				if(0.40f >= ccData.gravity) {
					ret = 1;
				} else if(0.60f >= ccData.gravity) {
					ret = 2;
				} else if(0.85f >= ccData.gravity) {
					ret = 3;
				} else if(1.15f >= ccData.gravity) {
					ret = 4;
				} else if(1.25f >= ccData.gravity) {
					ret = 5;
				} else {
					ret = 5;
				}
				break;
			case 4:	// 回転速度
				// e.g. rSpeed 150 passes the inclusive 150 bound and gives 4, while 151 gives 5.
				if(95 >= ccData.rSpeed) {
					ret = 1;
				} else if(120 >= ccData.rSpeed) {
					ret = 2;
				} else if(140 >= ccData.rSpeed) {
					ret = 3;
				} else if(150 >= ccData.rSpeed) {
					ret = 4;
				} else if(180 >= ccData.rSpeed) {
					ret = 5;
				} else {
					ret = 5;
				}
				break;
		}
		return ret;
	}

	// ショップトップ再表示
	public void RecreateShopTop() {
		// Reactivates the existing TopContents node and slides it to local y -30 over 0.2 s with
		// the same easing the panels use.
		topContents.transform.FindChild("TopContents").gameObject.SetActive(true);
		SoundManager.Instance.PlaySE(Common.SE_TYPE.PAGE_IN);

		Hashtable hashM = new Hashtable();
		hashM.Add("islocal", true);
		hashM.Add("y", -30);
		hashM.Add("time", 0.2f);
		hashM.Add("easetype", iTween.EaseType.easeInQuad);
		iTween.MoveTo(topContents.transform.FindChild("TopContents").gameObject, hashM);
	}

	// 魔力の泡購入コンテンツ構築
	public void CreateShopPowerBall() {
		// 魔力の泡購入コンテンツ作成
		selPowerContents = myf.CreateShopPbContents();
		// The panel starts at local y 960 and is moved down to -30 by the iTween call at the end
		// of this method.
		selPowerContents.transform.parent = topContents.transform;
		selPowerContents.transform.localScale = new Vector3(1f,1f,1f);
		selPowerContents.transform.localPosition = new Vector3(0f, 960f, 0f);

		// 無料魔力の泡ボタン
		var freeBtnObj = selPowerContents.transform.FindChild("ShopFreeObj").gameObject;
		var adsManager = GameObject.Find("UnityAdsManager").gameObject.GetComponent<UnityAdsManager>();
		// The free button is shown and given its view only when an ad is ready at build time;
		// otherwise it stays hidden for this panel.
		if(adsManager.CheckAdReady() == true) {
			freeBtnObj.gameObject.SetActive(true);
			freeBtnObj.gameObject.AddComponent<MypagePowerBallFreeBtnView>();
			freeBtnObj.GetComponent<MypagePowerBallFreeBtnView>().Init();
		} else {
			freeBtnObj.gameObject.SetActive(false);
		}

		// 魔力の泡情報作成
		GameObject objParent = selPowerContents.transform.FindChild("PbList/IconList").gameObject;
		// Each pbData entry is matched to a prebuilt slot named ShopPbListObj_ plus its shopId;
		// entries without a slot are skipped, and slots without an entry keep their prefab state.
		foreach(var pb in cgdc.pbData) {
			GameObject obj = null;
			if(objParent.transform.FindChild("ShopPbListObj_" + pb.shopId.ToString())) {
				obj = objParent.transform.FindChild("ShopPbListObj_" + pb.shopId.ToString()).gameObject;
			}
			if(null == obj) {
				continue;
			}
			Debug.Log("product_id:" + pb.productId.ToString());
			obj.SetActive(true);
			obj.transform.FindChild("TextPrice").gameObject.GetComponent<UILabel>().text = pb.yen.ToString();
			obj.transform.FindChild("ItemName").gameObject.GetComponent<UILabel>().text = pb.powerball.ToString() + " ワギャナイト";

			obj.gameObject.AddComponent<CommonBtnWhiteView>();
			// cbNo differs per list (7 for packs, 6 for characters, 5 for items), and only this
			// list also stores an ID string, the product ID, in cmnStr.
			obj.gameObject.GetComponent<CommonBtnWhiteView>().cbNo = 7;
			obj.gameObject.GetComponent<CommonBtnWhiteView>().dur = 0.3f;
			obj.gameObject.GetComponent<CommonBtnWhiteView>().cmnStr = pb.productId;
		}

		Hashtable hashM = new Hashtable();
		hashM.Add("islocal", true);
		hashM.Add("y", -30);
		hashM.Add("time", 0.2f);
		hashM.Add("easetype", iTween.EaseType.easeInQuad);
		iTween.MoveTo(selPowerContents, hashM);
	}

	// キャラクター画面作成
	public void CreateShopCharacter() {
		Debug.Log("contents_item:");

		// トップコンテンツにキャラクターコンテンツ配置
		selCharaContents = myf.CreateShopCharaContents();
		selCharaContents.transform.parent = topContents.transform;
		selCharaContents.transform.localScale = new Vector3(1f,1f,1f);
		selCharaContents.transform.localPosition = new Vector3(0f, 960f, 0f);
		GameObject itemList = selCharaContents.transform.FindChild("CharaList/IconList").gameObject;
		foreach(Transform ch in itemList.transform) {

			// Each child's tag must be a hero ID as text; int.Parse throws on any tag that is not
			// an integer.
			int chId = int.Parse(ch.gameObject.tag);
			CommonCharacterData tmpData = loadXmlObj.GetCommonCharacterDataFromHeroId(chId);
			
			var hasData = cgdc.GetHasCharaData(tmpData.heroId);
			// Owned entries show Join and hide the price and symbol; unowned entries show the
			// price. ExecBuyChara later applies the same owned layout to one entry.
			if(null != hasData && tmpData.heroId == hasData.heroId) {
				ch.gameObject.transform.FindChild("Join").gameObject.SetActive(true);
				ch.gameObject.transform.FindChild("PbSymbol").gameObject.SetActive(false);
				ch.gameObject.transform.FindChild("TextPrice").gameObject.SetActive(false);
			} else {
				ch.gameObject.transform.FindChild("Join").gameObject.SetActive(false);
				ch.gameObject.transform.FindChild("TextPrice").gameObject.GetComponent<UILabel>().text = tmpData.price.ToString();
			}

			// タップ演出
			ch.gameObject.AddComponent<CommonBtnWhiteView>();
			ch.gameObject.GetComponent<CommonBtnWhiteView>().cbNo = 6;
			ch.gameObject.GetComponent<CommonBtnWhiteView>().dur = 0.3f;
		}

		Hashtable hashM = new Hashtable();
		hashM.Add("islocal", true);
		hashM.Add("y", -30);
		hashM.Add("time", 0.2f);
		hashM.Add("easetype", iTween.EaseType.easeInQuad);
		iTween.MoveTo(selCharaContents, hashM);
	}

	// アイテム画面作成
	public void CreateShopItem() {
		Debug.Log("contents_item:");

		// トップコンテンツにアイテムコンテンツ配置
		selItemContents = myf.CreateShopItemContents();
		selItemContents.transform.parent = topContents.transform;
		selItemContents.transform.localScale = new Vector3(1f,1f,1f);
		selItemContents.transform.localPosition = new Vector3(0f, 960f, 0f);

		// スクロールエリアにリスト作成
		GameObject itemList = selItemContents.transform.FindChild("ActiveList/IconList").gameObject;

		// アクティブアイテムの作成
		Dictionary<int, CommonItemData> activeItems =  loadXmlObj.GetCommonItemInfoList((int)Common.ITEM_TYPE.ACTIVE);

		// アイテム作成（グリッド配置）
		float gpos = 80f;
		// Icons are stacked vertically from y 80 in steps of 130, giving 80, -50, -180 and so on,
		// in the dictionary's enumeration order.
		foreach(var item in activeItems) {
			// アイテム作成（グリッド配置）
			GameObject icon = myf.CreateShopItemIcon(item.Value.itemId);
			icon.transform.parent = itemList.transform;
			icon.transform.localScale = new Vector3(1f,1f,1f);
			icon.transform.localPosition = new Vector3(0f, gpos, 0f);
			// The tag stores the item ID as text so ExecBuyItem can find this icon again with
			// int.Parse.
			icon.tag = item.Value.itemId.ToString();
			GameObject atlasObj = Resources.Load("Atlas/" + item.Value.atlasName, typeof(GameObject)) as GameObject;
			icon.transform.FindChild("Icon").gameObject.GetComponent<UISprite>().atlas = atlasObj.GetComponent<UIAtlas>();
			icon.transform.FindChild("Icon").gameObject.GetComponent<UISprite>().spriteName = "item_icon_" + item.Value.itemId.ToString();
			icon.transform.FindChild("ItemName").gameObject.GetComponent<UILabel>().text = item.Value.itemName.ToString();
			// Only active item names get font size 19; passive names keep the prefab size.
			icon.transform.FindChild("ItemName").gameObject.GetComponent<UILabel>().fontSize = 19;
			icon.transform.FindChild("ItemSetCount").gameObject.SetActive(false);
			icon.transform.FindChild("TextPrice").gameObject.GetComponent<UILabel>().text = item.Value.price.ToString();
			var hasItem = cgdc.GetHasItemDataByItemId(item.Value.itemId);
			// TextHasCount always ends up holding a plain integer, 0 when the item is not owned,
			// because ExecBuyItem parses and increments it.
			if(null != hasItem) {
				icon.transform.FindChild("TextHasCount").gameObject.GetComponent<UILabel>().text = hasItem.hasCount.ToString();
			} else {
				icon.transform.FindChild("TextHasCount").gameObject.GetComponent<UILabel>().text = "0";
			}

			// タップ演出
			icon.AddComponent<CommonBtnWhiteView>();
			icon.GetComponent<CommonBtnWhiteView>().cbNo = 5;
			icon.GetComponent<CommonBtnWhiteView>().dur = 0.2f;

			gpos -= 130f;
		}

		// スクロールエリアにリスト作成
		itemList = selItemContents.transform.FindChild("PassiveList/IconList").gameObject;

		// パッシブアイテムの作成
		Dictionary<int, CommonItemData> passiveItems =  loadXmlObj.GetCommonItemInfoList((int)Common.ITEM_TYPE.PASSIVE);

		// アイテム作成（グリッド配置）
		gpos = 80f;
		// Same layout as the active list, restarting at y 80 inside PassiveList.
		foreach(var item in passiveItems) {
			// アイテム作成（グリッド配置）
			GameObject icon = myf.CreateShopItemIcon(item.Value.itemId);
			icon.transform.parent = itemList.transform;
			icon.transform.localScale = new Vector3(1f,1f,1f);
			icon.transform.localPosition = new Vector3(0f, gpos, 0f);
			icon.tag = item.Value.itemId.ToString();
			GameObject atlasObj = Resources.Load("Atlas/" + item.Value.atlasName, typeof(GameObject)) as GameObject;
			icon.transform.FindChild("Icon").gameObject.GetComponent<UISprite>().atlas = atlasObj.GetComponent<UIAtlas>();
			icon.transform.FindChild("Icon").gameObject.GetComponent<UISprite>().spriteName = "item_icon_" + item.Value.itemId.ToString();
			icon.transform.FindChild("ItemName").gameObject.GetComponent<UILabel>().text = item.Value.itemName.ToString();
			icon.transform.FindChild("ItemSetCount").gameObject.SetActive(false);
			icon.transform.FindChild("TextPrice").gameObject.GetComponent<UILabel>().text = item.Value.price.ToString();
			var hasItem = cgdc.GetHasItemDataByItemId(item.Value.itemId);
			if(null != hasItem) {
				icon.transform.FindChild("TextHasCount").gameObject.GetComponent<UILabel>().text = hasItem.hasCount.ToString();
			} else {
				icon.transform.FindChild("TextHasCount").gameObject.GetComponent<UILabel>().text = "0";
			}

			// タップ演出
			icon.AddComponent<CommonBtnWhiteView>();
			icon.GetComponent<CommonBtnWhiteView>().cbNo = 5;
			icon.GetComponent<CommonBtnWhiteView>().dur = 0.2f;

			gpos -= 130f;
		}

		Hashtable hashM = new Hashtable();
		hashM.Add("islocal", true);
		hashM.Add("y", -30);
		hashM.Add("time", 0.2f);
		hashM.Add("easetype", iTween.EaseType.easeInQuad);
		iTween.MoveTo(selItemContents, hashM);
	}

	// キャラクター購入画面個別表示
	public void CreateShopCharaDetail(int cId) {
		// 表示中なら保留
		if(null != confirmContents) {
			// Unity's overloaded null comparison treats a destroyed object as null, so a new popup
			// can open once the stored one has been destroyed.
			return;
		}
		
		// 購入確認
		confirmContents = myf.CreateShopConfirmChara();
		// Parented to selCharaContents, so CreateShopCharacter must have run before this.
		confirmContents.transform.parent = selCharaContents.transform;
		confirmContents.transform.localScale = new Vector3(1f,1f,1f);
		confirmContents.transform.localPosition = new Vector3(0f, 0f, 0f);

		GameObject _detailContents = confirmContents.transform.FindChild("DetailContents").gameObject;
		// Rewinds the popup's TweenScale to its start values.
		_detailContents.GetComponent<TweenScale>().ResetToBeginning();
		
		// 個別キャラクターデータ再作成
		var objData = loadXmlObj.GetCommonCharacterDataFromHeroId(cId);
		
		// キャラ作成
		CommonCharaFactory ccf = GameObject.Find("CommonCharaFactory").gameObject.GetComponent<CommonCharaFactory>();
		var character = ccf.CreateCharacterView(objData.heroId);
		character.transform.parent = _detailContents.transform.FindChild("CharaView").gameObject.transform;
		character.transform.localScale = new Vector3(1f,1f,1f);
		character.transform.localPosition = new Vector3(0f, 0f, 0f);
		GameObject grpCha = null;
		// Only the first child tagged chara gets animation number 7; if none has the tag, no
		// animation is set.
		foreach (Transform child in character.transform) {
			if("chara" == child.gameObject.tag) {
				grpCha = child.gameObject;
				grpCha.GetComponent<Script_SpriteStudio_PartsRoot>().AnimationNo = 7;
				break;
			}
		}
		// Removing the 2D collider and rigidbody leaves the preview as a display-only model inside
		// the popup.
		Destroy(character.GetComponent<BoxCollider2D>());
		Destroy(character.GetComponent<Rigidbody2D>());

		// ステータス星作成
		SetParamStar(_detailContents.transform.FindChild("Params").gameObject, objData);
		// タイトル作成
		_detailContents.transform.FindChild("CharaTitle").gameObject.GetComponent<UILabel>().text = objData.heroName.ToString();
		// 説明文作成
		_detailContents.transform.FindChild("TextDetail").gameObject.GetComponent<UILabel>().text = objData.shopText.ToString();
		// 値段作成
		_detailContents.transform.FindChild("TextPlace").gameObject.GetComponent<UILabel>().text = objData.price.ToString();
		
		// 購入確認文言作成
		var hasCh = cgdc.GetHasCharaData(objData.heroId);
		// Ownership is checked before price, so an owned character shows the owned message even
		// when affordable; a price equal to the balance counts as affordable.
		if(null != hasCh) {
			_detailContents.transform.FindChild("TextConfirm").gameObject.GetComponent<UILabel>().text = "すでに　もっています";
			_detailContents.transform.FindChild("OkBtn/Gray").gameObject.SetActive(true);
		} else if(objData.price <= cgdc.userData.powerBall) {
			_detailContents.transform.FindChild("TextConfirm").gameObject.GetComponent<UILabel>().text = "このキャラクターを　かいますか？";
			// Only this branch attaches the buy view with the hero ID; the other two branches just
			// show the Gray overlay on OkBtn.
			_detailContents.transform.FindChild("OkBtn").gameObject.AddComponent<MypageShopBuyCharaBtnView>();
			_detailContents.transform.FindChild("OkBtn").gameObject.GetComponent<MypageShopBuyCharaBtnView>().dur = 0.2f;
			_detailContents.transform.FindChild("OkBtn").gameObject.GetComponent<MypageShopBuyCharaBtnView>().targetId = objData.heroId;
			_detailContents.transform.FindChild("OkBtn/Gray").gameObject.SetActive(false);
		} else {
			_detailContents.transform.FindChild("TextConfirm").gameObject.GetComponent<UILabel>().text = "ワギャナイトが　たりません";
			_detailContents.transform.FindChild("OkBtn/Gray").gameObject.SetActive(true);
		}
	}

	// アイテム購入画面作成
	public void CreateShopItemDetail(int iId) {
		// 表示中なら保留
		if(null != confirmContents) {
			return;
		}

		// 購入確認作成
		confirmContents = myf.CreateShopConfirm();
		// Parented to selItemContents, so CreateShopItem must have run before this.
		confirmContents.transform.parent = selItemContents.transform;
		confirmContents.transform.localScale = new Vector3(1f,1f,1f);
		confirmContents.transform.localPosition = new Vector3(0f, 0f, 0f);

		GameObject _detailContents = confirmContents.transform.FindChild("DetailContents").gameObject;
		_detailContents.GetComponent<TweenScale>().ResetToBeginning();
		
		// 個別アイテムデータ再作成
		var objData = loadXmlObj.GetCommonItemInfo(iId);
		
		Debug.Log("item_atlas:" + objData.atlasName);
		GameObject atlasObj = Resources.Load("Atlas/" + objData.atlasName, typeof(GameObject)) as GameObject;
		_detailContents.transform.FindChild("TitleIcon").gameObject.GetComponent<UISprite>().atlas = atlasObj.GetComponent<UIAtlas>();
		_detailContents.transform.FindChild("TitleIcon").gameObject.GetComponent<UISprite>().spriteName = "item_icon_" + objData.itemId.ToString();
		
		// 説明文作成
		_detailContents.transform.FindChild("TextDetail").gameObject.GetComponent<UILabel>().text = objData.itemName.ToString() + "\n";
		_detailContents.transform.FindChild("TextDetail").gameObject.GetComponent<UILabel>().text += objData.explanation.ToString();
		// 値段作成
		_detailContents.transform.FindChild("TextPlace").gameObject.GetComponent<UILabel>().text = objData.price.ToString();
		// 所持数
		var hasItemData = cgdc.GetHasItemDataByItemId(objData.itemId);
		if(null != hasItemData) {
			_detailContents.transform.FindChild("TextHasCount").gameObject.GetComponent<UILabel>().text = hasItemData.hasCount.ToString() + "個所持" ;
		} else {
			_detailContents.transform.FindChild("TextHasCount").gameObject.GetComponent<UILabel>().text = "0個所持" ;
		}
		
		// 購入確認文言作成
		if(null != hasItemData && (hasItemData.hasCount >= 99)) {
			// The 99 cap is checked before price: with 99 held the button is grayed whatever the
			// balance.
			_detailContents.transform.FindChild("TextConfirm").gameObject.GetComponent<UILabel>().text = "これいじょう　もてません";
			_detailContents.transform.FindChild("OkBtn/Gray").gameObject.SetActive(true);
		} else if(objData.price <= cgdc.userData.powerBall) {
			_detailContents.transform.FindChild("TextConfirm").gameObject.GetComponent<UILabel>().text = "このアイテムを　かいますか？";
			_detailContents.transform.FindChild("OkBtn").gameObject.AddComponent<MypageShopBuyItemBtnView>();
			_detailContents.transform.FindChild("OkBtn").gameObject.GetComponent<MypageShopBuyItemBtnView>().dur = 0.2f;
			_detailContents.transform.FindChild("OkBtn").gameObject.GetComponent<MypageShopBuyItemBtnView>().itemId = objData.itemId;
			_detailContents.transform.FindChild("OkBtn/Gray").gameObject.SetActive(false);
		} else {
			_detailContents.transform.FindChild("TextConfirm").gameObject.GetComponent<UILabel>().text = "ワギャナイトが　たりません";
			_detailContents.transform.FindChild("OkBtn/Gray").gameObject.SetActive(true);
		}
	}
	
	// 購入確認ボタン（キャラクター）
	public void ExecBuyChara(int cId, GameObject obj) {
		// 値段取得
		var objData = loadXmlObj.GetCommonCharacterDataFromHeroId(cId);
		
		// 泡足りないまたは所持中の場合、購入処理無し
		if(objData.price > cgdc.userData.powerBall) {
			// Price and ownership are checked again here at purchase time instead of relying on
			// the popup's earlier state.
			return;
		}
		CommonHasCharacterData hasData;
		var tmpData = cgdc.GetHasCharaData(objData.heroId);
		// A new character is recorded with active false; an existing record ends the method before
		// any currency is deducted.
		if(null == tmpData) {
			hasData = new CommonHasCharacterData();
			hasData.active = false;
			hasData.heroId = objData.heroId;
			cgdc.SetHasCharaData(objData.heroId, hasData);
		} else {
			return;
		}

		// 対象キャラ購入
		cgdc.userData.SubPowerBall(objData.price);
		// Saving happens only after both the ownership record and the deduction are applied, and
		// the header is then redrawn from the new balance.
		slMng.SaveAllData();
		mymc.InitHeader();
		
		// 開放済みで更新
		GameObject chList = selCharaContents.transform.FindChild("CharaList/IconList").gameObject;
		foreach(Transform ch in chList.transform) {
			// Switches only the entry whose tag equals cId to the owned layout, matching what
			// CreateShopCharacter shows for owned characters.
			if(int.Parse(ch.gameObject.tag) == cId) {
				ch.gameObject.transform.FindChild("Join").gameObject.SetActive(true);
				ch.gameObject.transform.FindChild("PbSymbol").gameObject.SetActive(false);
				ch.gameObject.transform.FindChild("TextPrice").gameObject.SetActive(false);
				break;
			}
		}
		
		analytics.LogEvent(new EventHitBuilder().SetEventCategory("Buy").SetEventAction("BuyChara_" + objData.heroId));
		// The button's parent is the object passed to CloseDetailPopup for delayed destruction.
		CloseDetailPopup(obj.transform.parent.gameObject);
	}
	
	// 購入確認ボタン（アイテム）
	public void ExecBuyItem(int itemId, GameObject obj) {
		// 値段取得
		var objData = loadXmlObj.GetCommonItemInfo(itemId);
		
		// 泡足りない場合、購入処理無し
		if(objData.price > cgdc.userData.powerBall) {
			// No ownership check here: owning the item already only raises its count.
			return;
		}
		
		// アイテム追加
		CommonHasItemData hasData;
		var tmpData = cgdc.GetHasItemDataByItemId(itemId);
		// A first purchase creates a record with count 1 and the item's type; later purchases add
		// 1 through IncreaseHasItemData.
		if(null == tmpData) {
			hasData = new CommonHasItemData();
			hasData.itemId = objData.itemId;
			hasData.itemType = objData.itemType;
			hasData.hasCount = 1;
			cgdc.SetHasItemData(itemId, hasData);
		} else {
			cgdc.IncreaseHasItemData(itemId, 1);
		}

		// 対象アイテム購入
		cgdc.userData.SubPowerBall(objData.price);
		slMng.SaveAllData();
		mymc.InitHeader();
		
		// 所持数を更新
		GameObject itemList = null;
		// The item's type picks the list that holds its icon; any type other than ACTIVE is looked
		// up in PassiveList.
		if(objData.itemType == (int)Common.ITEM_TYPE.ACTIVE) {
			itemList = selItemContents.transform.FindChild("ActiveList/IconList").gameObject;
		} else {
			itemList = selItemContents.transform.FindChild("PassiveList/IconList").gameObject;
		}

		foreach(Transform icon in itemList.transform) {
			if(int.Parse(icon.gameObject.tag) == itemId) {
				// Reads the displayed count, adds 1 and writes it back; e.g. a label of 3 becomes
				// 4.
				int nowHasCount = int.Parse(icon.transform.FindChild("TextHasCount").GetComponent<UILabel>().text);
				nowHasCount++;
				icon.transform.FindChild("TextHasCount").GetComponent<UILabel>().text = nowHasCount.ToString();
				break;
			}
		}

		// SE再生
		SoundManager.Instance.PlaySE((int)SED.DECIDE);
		
		analytics.LogEvent(new EventHitBuilder().SetEventCategory("Buy").SetEventAction("BuyItem_" + itemId));
		CloseDetailPopup(obj.transform.parent.gameObject);
	}
	
	// 共通 確認ダイアログ削除
	public void CloseDetailPopup(GameObject obj) {
		// 各ダイアログ閉じるアクション
		GameObject _detailContents = confirmContents.transform.FindChild("DetailContents").gameObject;
		// DetailContents is taken from confirmContents rather than from obj, so confirmContents
		// must still exist when this runs.
		Hashtable hashTD = new Hashtable();
		hashTD.Add("x", 0);
		hashTD.Add("y", 0);
		hashTD.Add("time", 0.15f);
		// Shrinks the popup's x and y to zero over 0.15 s; obj is destroyed after 0.3 s, so the
		// shrink finishes first.
		iTween.ScaleTo(_detailContents, hashTD);

		Destroy(obj, 0.3f);
	}
}
