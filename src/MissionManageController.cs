/*
 * Runs one mission play session. On Start it reads the mission's data, builds the character, the
 * menu UI, the stage blocks and three back layers, then plays the start animation. The stage is
 * one "MissionStage" object whose children are blocks in order sequence; only the current and next
 * orders stay active, and older blocks are destroyed as the player moves forward. The fields
 * orderId, _cpOrder, _cpOrderPosition, medalCount and medalGetInfo carry progress through crash,
 * retry, warp and clear. RetryMission rebuilds the stage, the character and the menu in that
 * order, reusing the menu objects that already exist. FinishClearMission writes the result into
 * the user data and saves it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Members such as rootView, sceneMng, loadXmlObj, cf and slMng are used here as members inherited
/// through CommonController.
/// </summary>
public class MissionManageController : CommonController {

	/// <summary>
	/// Read from CommonMissionData in Start. It selects the BGM, the back-layer art and the people
	/// object that the stage builder creates.
	/// </summary>
	private int stageId;			// StageId
	/// <summary>
	/// Set from sceneMng.mIdPlan in Start. Mission 1 turns on the tutorial parts, ids up to 10
	/// suppress the free-character popup, and multiples of 20 grant a clear reward.
	/// </summary>
	public int missionId;			// MissionId
	/// <summary>
	/// One-based order of the block the player is in. Start sets it to 1, CreateNextMissionStage
	/// moves it forward, and WarpMission and RetryMission overwrite it.
	/// </summary>
	public int orderId;				// OrderId
	/// <summary>
	/// nDirect of the current order's stage data. It is refreshed each time orderId is set through
	/// stage data.
	/// </summary>
	public int direct;
	/// <summary>
	/// cam_height of the current order's stage data, refreshed together with direct.
	/// </summary>
	public float camHeightFix;		// Cameraの明け幅

	/// <summary>
	/// Reused by RetryMission to rebuild the same character. RewardCharaFree replaces it, so a
	/// rewarded character stays for later retries.
	/// </summary>
	private int charaId;			// 所有してるキャラ（フリーキャラの報酬後はそのキャラ）.

	/// <summary>
	/// Compared with Const.HANDED.RIGHT and LEFT throughout the layout code. Any other value skips
	/// the position assignments, leaving objects where their prefab put them.
	/// </summary>
	private int handed;				// 左右持ちフラグ.
	
	/// <summary>
	/// Cleared on every stage build and by PauseMission(true). Set to true by ResumeMission when no
	/// cannon reticle exists.
	/// </summary>
	public bool mapPartsPause;				// アイテム発動によるマップ停止するときTrue
	
	/// <summary>
	/// Start and RetryMission set it to MSTAT_WAIT_CATAPULT_BOOST, and StartMissionClear sets it to
	/// MSTAT_RESULT. It is passed to ResumeCharaMove so the character resumes in the right mode.
	/// </summary>
	public int missionStatus;				// ミッションの状態（-1：停止中、0：通常、1：クリア演出中(ミッション完全停止)、2：クリア加算演出中）
	private Vector3 mainPos;				// 水平Mainカメラの初期化時の座標
	/// <summary>
	/// Added to in GetMedal. Kept by retry types 1 and 2 and zeroed by other retries.
	/// FinishClearMission stores it only when it beats the saved count.
	/// </summary>
	private int medalCount;					// メダル取得時にカウントアップ、リタイア時など初期化はされない
	/// <summary>
	/// Order that a checkpoint retry restarts from. A value of 1 means no checkpoint has been
	/// taken, which also blocks the free continue offer in CrushCharacter.
	/// </summary>
	[SerializeField]
	private int _cpOrder;							// 現在の中間点のオーダー
	// GetCheckPoint()で取得した実際のポジション
	private Vector3 _cpOrderPosition;
	/// <summary>
	/// Maps a warp number, parsed from the tag of each WarpExit's "Warp" child, to that exit's
	/// world position. It is rebuilt on each stage build, and a repeated warp number makes Add
	/// throw.
	/// </summary>
	public Dictionary<int,Vector3> warpInfo;	// ワープリスト
	/// <summary>
	/// Same keys as warpInfo, mapped to the order of the block holding the exit. WarpMission jumps
	/// orderId to this value.
	/// </summary>
	public Dictionary<int,int> warpExitOrder;	// ワープエグジットのオーダーリスト
	
	/// <summary>
	/// The four factory and data references are looked up by scene object name in Awake, before
	/// Start uses them.
	/// </summary>
	private MissionStageFactory msf;
	private CommonCharaFactory ccf;
	private CommonPopupFactory cpf;
	private CharacterGameDataController cgdc;
	
	public GameObject tutoObj_1;
	public GameObject tutoObj_2;

	// ミッションゲーム画面
	// ※ゲーム中の画像は子のPrefabにセットする形
	
	// ▼カメラ
	// MainCamera
	public GameObject charaView;
	/// <summary>
	/// The live character object. InitCharacterObject destroys and recreates it, so the back
	/// layers, boost button and reticle must be re-pointed after each rebuild.
	/// </summary>
	public GameObject rescuerObj;
	
	
	// FixCamera
	public GameObject mainCamera;			// (public)
	/// <summary>
	/// Overwritten in Start by a lookup of the scene object "FixCamera".
	/// </summary>
	public GameObject fixCamera;
	
	// BackLayerCamera : カメラで撮影のため子にセットしてない
	public GameObject backLayerCamera;
	
	/// <summary>
	/// Parent of the "MissionStage" object and of the cannon object.
	/// </summary>
	public GameObject stageContents;		// public 
	/// <summary>
	/// Assigned when InitMissionMenu first builds the status meter. The fuel coroutine writes the
	/// fuel ratio into its UISlider.
	/// </summary>
	public GameObject charaFuelMeter;		// CharacterFuelMeter.cs : ゲージ更新
	public GameObject charaMedalMeter;		// MissionMedalMeterView.cs : メダル取得枚数更新
	/// <summary>
	/// Taken from the menu's "BoostButton" child when the menu is first built. Its
	/// MissionTouchBoostBtn holds the boost sound index that is stopped on pause and on clear.
	/// </summary>
	public GameObject boostBtn;				// MissionTouchBoostButton.cs : 加速
	
	// OverLayCamera
	public GameObject missionUI;
	/// <summary>
	/// Two slots. Index i belongs to menu button ItemButton_0(i+1), and a null slot is empty or
	/// already used.
	/// </summary>
	CommonItemData[] charaActItem = new CommonItemData[2];	// アクティブアイテム
	
	/// <summary>
	/// Index i is medal number i+1, matching the numeric tag on each medal object. Retry types 1
	/// and 2 keep these flags so collected medals stay hidden.
	/// </summary>
	bool[] medalGetInfo = new bool[3];	// メダルの情報（メダルゲットもしくはポーズ時のリトライをしない場合はtrue）

	/// <summary>
	/// Filled in Start from the SceneManageController object. It is used only to log the
	/// first-clear event.
	/// </summary>
	GoogleAnalyticsV3 analytics;		// トラッキング用.
	
	/// <summary>
	/// Public access to _cpOrder. CrushCharacter reads it to decide whether a free continue can be
	/// offered.
	/// </summary>
	public int cpOrder {
		get {
			return _cpOrder;
		}
		set {
			_cpOrder = value;
		}
	}
	
	
	/// <summary>
	/// The base Awake runs first. After it, the frame rate is capped and the factories are
	/// resolved, so Start can use them.
	/// </summary>
	protected override void Awake() {
		base.Awake();

		// PCでFPSが上がると物理演算が正しく動作しなくなるので
		// 60FPSで固定する.
		Application.targetFrameRate = 60;

		// If any named object is missing, GameObject.Find returns null and the .gameObject access
		// throws during Awake.
		msf = GameObject.Find ("MissionStageFactory").gameObject.GetComponent<MissionStageFactory> ();
		ccf = GameObject.Find ("CommonCharaFactory").gameObject.GetComponent<CommonCharaFactory> ();
		cpf = GameObject.Find ("CommonPopupFactory").gameObject.GetComponent<CommonPopupFactory> ();
		cgdc = GameObject.Find ("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController> ();
	}
	
	// Use this for initialization
	void Start () {
		// 基準オブジェクトのセット等.
		rootView = GameObject.Find ("MissionMainScene").gameObject;
		// Found by name here, and then used as the root for missionUI.
		fixCamera = GameObject.Find("FixCamera").gameObject;
		missionUI = fixCamera.transform.FindChild ("MissionUIScene").gameObject;

		// 個別データ.
		missionId = sceneMng.mIdPlan;
		// Mission data drives stageId. The rest of Start depends on this lookup returning data for
		// missionId.
		CommonMissionData commonMissionData = loadXmlObj.GetCommonMissionData (missionId);
		stageId = commonMissionData.stageId;

		// 各種ステータス更新.
		orderId = 1;
		// プレイフラグtrue
		cgdc.UpdateUserMissionDataPlayFlg (missionId, true);


		// 所持キャラデータ取得
		charaId = cgdc.GetHasCharaDataActive ().heroId;
		// 左右持ち
		handed = cgdc.etcData.handMode;
		// Start begins in the waiting-for-catapult state, the same state a retry restarts in.
		missionStatus = AppDefine.MSTAT_WAIT_CATAPULT_BOOST;
		
		// 中間点のorderを取得
		_cpOrder = orderId;
		// 中間点オブジェクトの位置調整用
		_cpOrderPosition = new Vector3 (0, 0, 0);

		// セットしてるアイテムの取得
		InitSettingItem();

		// キャラクター画像の作成
		InitCharacterObject(charaId, handed, 0);

		// メインメニュー作成.
		InitMissionMenu(handed, charaId);

		// ステージ作成
		InitMissionStage(0);

		// バックレイヤーのセット
		InitMissionBackLayer(rescuerObj);

		// BGMのセット
		InitPlayBGM();

		// ミッション開始演出の開始.
		StartMissionAnimation();

		// 解析用.
		analytics = GameObject.Find ("SceneManageController").gameObject.GetComponent<GoogleAnalyticsV3>();

		// フリーキャラ解放ポップ表示の抽選メソッド.
		int rand = Common.getRandomValue (1, 100);
		// One random draw per mission start. Values of 10 or below try to open the free-character
		// popup, which can still bail out for its own reasons.
		if (rand <= 10) {
			CreateUseFreeCharacterPopup ();
		}
	}

	// CharacterGameDataControllerからキャラセット（アクティブ・パッシブ）の取得
	private void InitSettingItem() {
		// アクティブアイテム
		for (int i = 0; i < cgdc.charaSetActItem.Length; i++) {
			// Assumes cgdc.charaSetActItem has no more than two entries, the size of charaActItem.
			// Null entries are skipped, so their slots stay empty.
			CommonItemData itemData = cgdc.GetCharaActiveItem(i);
			if (itemData == null) {
				continue;
			}
			// Slots filled here drive InitMissionActiveItem and UseActiveItem.
			charaActItem[i] = itemData;
		}
	}
	
	private void InitCameraObject() {
	}
	
	/// <summary>
	/// ミッション開始時の演出のオブジェクトを生成.
	/// </summary>
	private void StartMissionAnimation() {
		// スタート演出のオブジェクト生成
		GameObject startAnimationWindow = msf.CreateMissionStartAnimation ();
		// The start sound plays right away, and the animation object is then placed under the UI
		// camera.
		SoundManager.Instance.PlaySE (SoundManager.SE.SE_START);
		// Assigning transform.parent keeps the world transform. That is why scale and local
		// position are reset after reparenting, here and in the other builders.
		startAnimationWindow.transform.parent = missionUI.gameObject.transform;
		// The added MissionSsStartView drives the start animation child.
		startAnimationWindow.transform.FindChild ("StartSsObjectView/StartSsObject").gameObject.AddComponent<MissionSsStartView>();
		startAnimationWindow.transform.localScale = new Vector3 (1f, 1f, 1f);
		startAnimationWindow.transform.localPosition = new Vector3 (0f, 0f, 0f);
	}
	
	/// <summary>
	/// 開始演出終了メソッド（アニメーションイベントで呼出し）.
	/// </summary>
	public void StartMissionAnimationFinished() {
	}

	/// <summary>
	/// キャラクターViewのオブジェクトを生成.
	/// </summary>
	/// <param name='cId'>
	/// キャラID
	/// </param>
	/// <param name='hand'>
	/// 左右持ちのフラグ.
	/// </param>
	/// <param name='rType'>
	/// Retry flag.
	/// </param>
	private void InitCharacterObject(int cId, int hand, int rType) {
		// Both the old character and any cannon reticle are removed so a rebuild leaves only one
		// of each under charaView. Destroy takes effect at the end of the frame.
		if (null != rescuerObj) {
			Destroy(rescuerObj);
		}
		if (null != charaView.transform.FindChild ("CannonReticle")) {	// キャラ（レティクル）のオブジェクトを削除.
			Destroy (charaView.transform.FindChild ("CannonReticle").gameObject);
		}

		// The factory makes a fresh character view for cId. The setup below always adds new
		// components to this fresh object.
		rescuerObj = ccf.CreateCharacterView(cId);
		rescuerObj.transform.parent = charaView.transform;
		rescuerObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		// Horizontal start offset depends on the hand setting: right-handed puts the character at
		// x -200, left-handed at x -250.
		if (hand == (int)Const.HANDED.RIGHT) {
			rescuerObj.transform.localPosition = new Vector3 (-200f, 0f, 0f);	// 右持ち：-200オフセット
		} else if (hand == (int)Const.HANDED.LEFT) {
			rescuerObj.transform.localPosition = new Vector3 (-250f, 0f, 0f);	// 左持ち：-250オフセット
		}
		// Retry types 2 and 3 restart at a checkpoint, so the checkpoint position is added.
		// Example: right-handed with a checkpoint at (3000, 40) gives (2800, 40). z becomes 0.
		if (rType == 2 || rType == 3) {
			Vector3 tmpChaSsPos = rescuerObj.transform.localPosition;
			rescuerObj.transform.localPosition = new Vector3 (tmpChaSsPos.x + (_cpOrderPosition.x), tmpChaSsPos.y + (_cpOrderPosition.y));
		}
		
		// MissionCharacterView is added and given its id, start position and a next position 1136
		// units ahead. Init then receives the character data and the selected passive items.
		rescuerObj.AddComponent<MissionCharacterView> ();
		rescuerObj.GetComponent<MissionCharacterView>().charaId = cId;
		rescuerObj.GetComponent<MissionCharacterView>().SetCurrentPos (rescuerObj.transform.localPosition);
		rescuerObj.GetComponent<MissionCharacterView>().SetNextPos (new Vector3 (1136f, 0f, 0f));
		
		// パッシブの取得.
		CommonCharacterData commonCharcterData = loadXmlObj.GetCommonCharacterDataFromHeroId(cId);
		// Character data is looked up by hero id. The passive set from cgdc is passed along with
		// it.
		rescuerObj.GetComponent<MissionCharacterView>().Init(commonCharcterData, cgdc.charaSetPasItem);
		
		// The body starts kinematic, so gravity and forces do not move it yet.
		rescuerObj.GetComponent<Rigidbody2D>().isKinematic = true;
		
		// This is the sprite animation component that pause, resume and clear later look up on the
		// character.
		rescuerObj.AddComponent<MissionCharacterSpriteStudioView> ();
		
		// パッシブアイテム
		rescuerObj.GetComponent<MissionCharacterView>().SetPassiveSsCharacter(cgdc.charaSetPasItem);
	}

	/// <summary>
	/// 照準用オブジェクトを生成（画像はメインの子へ）.
	/// </summary>
	private void CreateCannonObject() {
		// The cannon art follows the current character id. It is placed under stageContents, 20
		// units left of and below the character.
		GameObject createObj = msf.CreateMissionCannonView(rescuerObj.GetComponent<MissionCharacterView>().charaId);
		createObj.transform.SetParent (stageContents.transform);
		createObj.transform.localPosition = new Vector3 (
			rescuerObj.transform.localPosition.x - 20,
			rescuerObj.transform.localPosition.y - 20,
			0
		);
		createObj.transform.localScale = new Vector3 (1f, 1f, 1f);
	}
	
	/// <summary>
	/// 条件に合致するフリーキャラを表示して、キャラのobjを生成.
	/// </summary>
	public void CreateUseFreeCharacterPopup () {
		// Leaves at once when no ad is ready, because the popup's movie button needs one.
		UnityAdsManager unityAdsMng = GameObject.Find("UnityAdsManager").gameObject.GetComponent<UnityAdsManager>();
		if (!unityAdsMng.CheckAdReady ()) {	// Unityads.advertisement.ready()がTrueのときのみ.
			return;
		}

		// 追加したロジック.
		if (missionId <= 10) {
			return;
		}

		// 未所持キャラ一覧を取得.
		Dictionary<int,CommonCharacterData> commonCharaList = new Dictionary<int,CommonCharacterData>();
		// The candidates are every character except the default ID01 and any the player already
		// owns.
		commonCharaList = loadXmlObj.GetCommonCharacterInfoList ();
		
		Dictionary<int,CommonCharacterData> unHasComomonCharaList = new Dictionary<int,CommonCharacterData>();
		
		// Each entry is keyed by heroId, so the candidate list has no duplicates.
		foreach (KeyValuePair<int,CommonCharacterData> keyValue in commonCharaList) {
			if (keyValue.Value.heroId == (int)Const.CHARACTER.ID01) {	// 通常キャラは除外
				continue;
			}
			CommonHasCharacterData commonHasCharaData = cgdc.GetHasCharaData (keyValue.Value.heroId);
			if (commonHasCharaData != null) {	// 所持してると除外
				continue;
			}
			
			unHasComomonCharaList.Add (keyValue.Value.heroId, keyValue.Value);
		}
		
		// When every character is owned, nothing is created.
		if (unHasComomonCharaList.Count == 0) {	// 未所持キャラが存在しない場合は除外.
			return;
		}
		
		int listRand = Common.getRandomValue (0, unHasComomonCharaList.Count);
		// The keys are copied into a list so that one random index can pick an entry from the
		// dictionary.
		List<int> listKeyInt = new List<int>( unHasComomonCharaList.Keys );
		listRand = Common.getRandomValue (0, listKeyInt.Count);
		CommonCharacterData commonData = unHasComomonCharaList[listKeyInt [listRand]];
		
		// The popup is placed under rootView and filled with the chosen character. The icon name
		// is zero-padded, so hero 5 gives "charaicon_05".
		GameObject obj = cpf.CreateFreeCharacterPopupView ();
		obj.transform.parent = rootView.transform;
		obj.transform.localScale = new Vector3(1, 1, 1);
		obj.transform.localPosition = new Vector3(0, 0, 0);
		obj.transform.FindChild("DetailContents/TextTitle/CharaIcon").gameObject.GetComponent<UISprite>().spriteName = "charaicon_" + string.Format ("{0:D2}", commonData.heroId);
		obj.transform.FindChild ("DetailContents/CharaName").gameObject.GetComponent<UILabel>().text = commonData.heroName;
		obj.transform.FindChild ("DetailContents/Explanation").gameObject.GetComponent<UILabel>().text = commonData.explanation;
		// The movie button gets the hero id, and its reward path leads to RewardCharaFree.
		obj.transform.FindChild ("DetailContents/ButtonMovie").gameObject.GetComponent<MissionCharaFreeBtnView>().Init(commonData.heroId);
	}
	
	/// <summary>
	/// フリーキャラの時短報酬.
	/// </summary>
	/// <param name='rewardId'>
	/// Reward identifier.
	/// </param>
	public void RewardCharaFree (int rewardId) {
		// Closes the free-character popup and clears the passive items. It switches charaId to the
		// reward, rebuilds the character, and refreshes the menu; since MenuObject exists, only
		// the icon and passives change. The boost button is then bound to the new rescuerObj.
		GameObject freePopupCharacter = rootView.transform.FindChild ("PopupFreeCharacter").gameObject;
		Destroy (freePopupCharacter);
		// パッシブアイテム全削除
		cgdc.ResetCharaPassiveItem ();
		
		// The free character stays for retries of this mission.
		charaId = rewardId;

		// キャラクター画像の作成
		InitCharacterObject(rewardId, handed, 0);
		
		// メインメニュー作成.
		InitMissionMenu(handed, rewardId);
		
		// 加速ボタンの読み込み用
		boostBtn.GetComponent<MissionTouchBoostBtn>().InitBoostBtn(rescuerObj);
	}

	/// <summary>
	/// アクティブアイテムのセット
	/// </summary>
	private void InitMissionActiveItem() {
		// Needs MenuObject to exist already. Only non-null slots are rebuilt, so a used slot keeps
		// its used icon across retries.
		GameObject menuSprite = missionUI.transform.FindChild ("MenuObject").gameObject;
		// Runs over both slots. FindChild must find ItemButton_01 or ItemButton_02 for each filled
		// slot, or the Destroy call throws.
		for (int i = 0; i < 2; i++) {
			if (charaActItem [i] == null) {
				continue;
			}
			// The existing button is removed and a fresh one is made in its place for the item.
			Destroy (menuSprite.transform.FindChild ("ItemButton_0" + (i + 1).ToString ()).gameObject);	// パーツ使用済の削除
			
			// Slot 0 goes to y -125 and slot 1 to y -250 within the menu.
			GameObject itemButton = msf.CreateMissionItemIcon (i + 1);
			itemButton.transform.SetParent (menuSprite.transform);
			// The two fixed y positions keep the two item buttons stacked one under the other.
			if (i == 0) {
				itemButton.transform.localPosition = new Vector3 (10, -125, 0);	
			} else if (i == 1) {
				itemButton.transform.localPosition = new Vector3 (10, -250, 0);	
			}
			itemButton.transform.localScale = new Vector3 (1f, 1f, 1f);
			
			GameObject atlasObject = Resources.Load ("Atlas/" + charaActItem [i].atlasName, typeof(GameObject)) as GameObject;	// アトラス
			itemButton.GetComponent<UISprite> ().atlas = atlasObject.GetComponent<UIAtlas> ();
			itemButton.GetComponent<UISprite> ().spriteName = "item_icon_" + charaActItem [i].itemId.ToString ();
			Debug.Log ("item_icon_" + charaActItem [i].itemId.ToString ());
			
			itemButton.AddComponent<CommonBtnWhiteView> ();
			itemButton.GetComponent<CommonBtnWhiteView> ().cbNo = 1;
			itemButton.GetComponent<CommonBtnWhiteView> ().dur = 0.02f;
			// The collider starts disabled, so the button cannot be tapped yet.
			itemButton.GetComponent<BoxCollider2D> ().enabled = false;
		}
	}

	/// <summary>
	/// パッシブアイテムのセット
	/// </summary>
	private void InitMissionPassiveItem() {
		// Rebuilds the passive icon row under CharaStatusMeter/PassiveIcon. The character's own
		// passive comes first, followed by each item in cgdc.charaSetPasItem.
		GameObject charaPasIcon = missionUI.transform.FindChild ("CharaStatusMeter/PassiveIcon").gameObject;
		
		// Selected items start at x 10 unless the character's own passive takes the first spot.
		int xPos = 10;
		
		// The passive window stays hidden unless the character has a built-in passive.
		charaPasIcon.transform.parent.gameObject.transform.FindChild ("CharaPassiveWindow").gameObject.SetActive(false);
		
		// 消す
		foreach (Transform item in charaPasIcon.transform) {
			// Old icons are cleared so repeated calls from retries and rewards do not stack
			// duplicates.
			Destroy(item.gameObject);
		}
		
		// A passiveItem of 0 means none. Otherwise its mini icon is drawn at x -60 and the window
		// is shown.
		if (rescuerObj.GetComponent<MissionCharacterView> ().passiveItem != 0) {
			// The built-in passive takes the -60 spot. xPos then returns to 10 for the selected
			// items.
			xPos = -60;
			charaPasIcon.transform.parent.gameObject.transform.FindChild ("CharaPassiveWindow").gameObject.SetActive(true);
			
			GameObject item = msf.CreateMissionItemMiniIcon(rescuerObj.GetComponent<MissionCharacterView> ().passiveItem);
			item.transform.SetParent (charaPasIcon.transform);
			item.transform.localScale = new Vector3 (1f, 1f, 1f);
			item.transform.localPosition = new Vector3 (xPos, 0f, 0f);
			
			CommonItemData commonItemData = loadXmlObj.GetCommonItemInfo(rescuerObj.GetComponent<MissionCharacterView> ().passiveItem); 
			GameObject atlasObject = Resources.Load ("Atlas/" + commonItemData.atlasName, typeof(GameObject)) as GameObject;
			item.GetComponent<UISprite>().atlas = atlasObject.GetComponent<UIAtlas>();
			item.GetComponent<UISprite>().spriteName = "item_minicon_" + commonItemData.itemId.ToString();
			item.name = "CharaPasIcon_" + commonItemData.itemId;
			// Selected items begin at 10 and move by sprite width plus 2. With 40-wide icons they
			// sit at 10, 52 and 94.
			xPos = 10;
		}
		// 選択式パッシブ
		foreach (KeyValuePair<int,CommonItemData> setPasItem in cgdc.charaSetPasItem) {
			// The icon is built from the dictionary key, but the sprite name comes from the
			// value's itemId.
			GameObject item = msf.CreateMissionItemMiniIcon(setPasItem.Key);
			Debug.Log("set pas item:" + setPasItem.Value.itemId);
			item.transform.SetParent (charaPasIcon.transform);
			item.transform.localScale = new Vector3 (1f, 1f, 1f);
			item.transform.localPosition = new Vector3 (xPos, 0f, 0f);
			
			GameObject atlasObject = Resources.Load ("Atlas/" + setPasItem.Value.atlasName, typeof(GameObject)) as GameObject;
			item.GetComponent<UISprite>().atlas = atlasObject.GetComponent<UIAtlas>();
			item.GetComponent<UISprite>().spriteName = "item_minicon_" + setPasItem.Value.itemId.ToString();
			// Each icon's width decides where the next one goes.
			xPos += item.GetComponent<UISprite>().width + 2;
		}
	}

	/// <summary>
	/// メインメニュー作成.
	/// </summary>
	/// <param name='hand'>
	/// Hand.
	/// </param>
	/// <param name='useCharaId'>
	/// Use chara identifier.
	/// </param>
	private void InitMissionMenu(int hand, int useCharaId) {
		
		// メニュー
		if (null != missionUI.transform.FindChild ("MenuObject")) {
			// MenuObject exists only after a first build. Retries and rewards therefore refresh
			// just the character icon and passives, and the full build below runs once.
			GameObject charaStatusObj = missionUI.transform.FindChild ("CharaStatusMeter").gameObject;
			charaStatusObj.transform.FindChild ("CharaIcon").gameObject.GetComponent<UISprite> ().spriteName = "mission_chara_icon_" + string.Format ("{0:D2}", useCharaId);
			
			// パッシブアイテム
			InitMissionPassiveItem();
		} else {
			// First build: creates the menu on the side of the boost hand, then the item buttons,
			// status meter, fuel coroutine, passives and pause button.
			GameObject menuObj = msf.CreateMissionMenuView ("MenuObject");
			menuObj.transform.parent = missionUI.transform;
			menuObj.transform.localScale = new Vector3 (1f, 1f, 1f);
			if (hand == (int)Const.HANDED.RIGHT) {
				// Right-handed: with a 200-wide menu, x = 568 - 100 + 3 = 471.
				menuObj.transform.localPosition = new Vector3 (568 - menuObj.GetComponent<UISprite>().width / 2 + 3, 0f, 0f);	// 左手はタッチ対象から除外
			} else if (hand == (int)Const.HANDED.LEFT) {
				// Left-handed mirror: with a 200-wide menu, x = -568 + 100 - 3 = -471.
				menuObj.transform.localPosition = new Vector3 (-568 + menuObj.GetComponent<UISprite>().width / 2 - 3, 0f, 0f);	// 右手はタッチ対象から除外
			}
			menuObj.AddComponent<MissionMenuView>();
			// boostBtn is captured here, and later steps use it: pause, clear, reward and retry.
			boostBtn = menuObj.transform.FindChild ("BoostButton").gameObject;
			
			// チュートリアルの場合はチュートリアルさせる！
			if (missionId == 1) {
				// チュートリアル暗転オブジェクト設置
				if (null != menuObj.transform.FindChild ("TutoGrayOut").gameObject) {
					// Tutorial mission only: a gray-out layer is shown at x -640 and the boost
					// button's tutorial hints are switched on.
					menuObj.transform.FindChild ("TutoGrayOut").gameObject.SetActive(true);
					menuObj.transform.FindChild ("TutoGrayOut").gameObject.transform.localPosition = new Vector3 (-640, 0);
				}
				
				// Needs the BoostButton/TutoTouch and BoostButton/Tuto_2 children in the menu
				// prefab.
				menuObj.transform.FindChild ("BoostButton/TutoTouch").gameObject.SetActive(true);
				menuObj.transform.FindChild ("BoostButton/Tuto_2").gameObject.SetActive(true);
				tutoObj_2 = menuObj.transform.FindChild ("BoostButton/Tuto_2").gameObject;
				// Left-handed play mirrors the hint: Tuto_2 moves 500 to the right and the
				// gray-out goes to x 640.
				if (hand == (int)Const.HANDED.LEFT) {
					Vector3 tmpVec = menuObj.transform.FindChild ("BoostButton/Tuto_2").gameObject.transform.localPosition;
					menuObj.transform.FindChild ("BoostButton/Tuto_2").gameObject.transform.localPosition = new Vector3 (tmpVec.x + 500, tmpVec.y);
					// チュートリアル暗転オブジェクト位置修正
					menuObj.transform.FindChild ("TutoGrayOut").gameObject.transform.localPosition = new Vector3 (640, 0);
				}
			}
			
			// アクティブアイテムの表示
			InitMissionActiveItem();
			
			// ステータスメーター
			GameObject charaStatusObj = msf.CreateMissionMeterView ("CharaStatusMeter");
			charaStatusObj.transform.parent = missionUI.transform;
			charaStatusObj.transform.localScale = new Vector3 (1f, 1f, 1f);
			if (hand == (int)Const.HANDED.RIGHT) {
				charaStatusObj.transform.localPosition = new Vector3 (-400f, 280f, 0f);	
			} else if (hand == (int)Const.HANDED.LEFT) {
				// Left-handed meter x is -568 + 2 × menu width. A 200-wide menu gives -168.
				charaStatusObj.transform.localPosition = new Vector3 (-568 + menuObj.GetComponent<UISprite>().width*2, 280f, 0f);	
			}
			charaStatusObj.transform.FindChild ("CharaIcon").gameObject.GetComponent<UISprite> ().spriteName = "mission_chara_icon_" + string.Format ("{0:D2}", useCharaId);	// キャラアイコン
			
			// The fuel slider and medal meter are captured once here. Later code reaches them
			// through these fields.
			charaFuelMeter = charaStatusObj.transform.FindChild ("FuelGauge/Slider").gameObject;	//　燃料メータ
			charaMedalMeter = charaStatusObj.transform.FindChild ("MedalObj").gameObject;// メダルゲット数
			charaMedalMeter.AddComponent<MissionMedalMeterView>();
			// Started by name with a 0.001-second wait. Because this branch runs only once, a
			// single monitor loop runs.
			StartCoroutine("CoroutineMonitorCharaFuel", 0.001f);
			
			// パッシブアイテム
			InitMissionPassiveItem();
			
			// ポーズボタン
			GameObject pauseWindow = msf.CreateMissionPauseBtnView("PauseObject");
			pauseWindow.transform.parent = missionUI.transform;
			pauseWindow.transform.localScale = new Vector3 (1f, 1f, 1f);
			if (hand == (int)Const.HANDED.RIGHT) {
				// Right-handed pause button sits one menu width in from the right edge: 568 - 200
				// = 368 for a 200-wide menu.
				pauseWindow.transform.localPosition = new Vector3 (568 - menuObj.GetComponent<UISprite>().width, 320f, 0f);
			} else if (hand == (int)Const.HANDED.LEFT) {
				pauseWindow.transform.localPosition = new Vector3 (568, 320f, 0f);
			}
			// The pause button's sprite gets a CommonBtnView for tap handling.
			pauseWindow.transform.FindChild ("Sprite").gameObject.AddComponent<CommonBtnView>();	
		}
	}
	
	/// <summary>
	/// BGMのセット.
	/// </summary>
	private void InitPlayBGM() {
		// Maps stageId to a BGM track. Several stages share BGM_MAIN02 or BGM_MAIN05, and an
		// unlisted stageId leaves the current music unchanged.
		switch (stageId) {
		case (int)Const.GAME.STAGE01:
			SoundManager.Instance.PlayBGM(SoundManager.BGM.BGM_MAIN01);
			break;
		case (int)Const.GAME.STAGE02:
			SoundManager.Instance.PlayBGM(SoundManager.BGM.BGM_MAIN02);
			break;
		case (int)Const.GAME.STAGE03:
			SoundManager.Instance.PlayBGM(SoundManager.BGM.BGM_MAIN02);
			break;
		case (int)Const.GAME.STAGE04:
			SoundManager.Instance.PlayBGM(SoundManager.BGM.BGM_MAIN02);
			break;
		case (int)Const.GAME.STAGE05:
			SoundManager.Instance.PlayBGM(SoundManager.BGM.BGM_MAIN03);
			break;
		case (int)Const.GAME.STAGE06:
			SoundManager.Instance.PlayBGM(SoundManager.BGM.BGM_MAIN04);
			break;
		case (int)Const.GAME.STAGE07:
			SoundManager.Instance.PlayBGM(SoundManager.BGM.BGM_MAIN02);
			break;
		case (int)Const.GAME.STAGE08:
			SoundManager.Instance.PlayBGM(SoundManager.BGM.BGM_MAIN05);
			break;
		case (int)Const.GAME.STAGE09:
			SoundManager.Instance.PlayBGM(SoundManager.BGM.BGM_MAIN05);
			break;
		case (int)Const.GAME.STAGE10:
			SoundManager.Instance.PlayBGM(SoundManager.BGM.BGM_MAIN06);
			break;
		}
	}
	
	/// <summary>
	/// バックレイヤーのセット.
	/// </summary>
	/// <param name='charaObj'>
	/// 追従するキャラのオブジェクト.
	/// </param>
	private void InitMissionBackLayer(GameObject charaObj) {
		// Old layers are removed first so a retry does not stack a second set.
		foreach (Transform item in backLayerCamera.transform.FindChild ("Panel").gameObject.transform) {
			Destroy(item.gameObject);
		}
		
		// 最背面レイヤーの作成
		GameObject backLayerObj = cf.CreateMissionBackLayerView(stageId, (int)Const.BACKLAYER.ACT1);
		// Three layers share one Panel under backLayerCamera. Each gets a MissionBackLayerView
		// with a value of 30, 50 or 100 and the character object it follows.
		backLayerObj.transform.SetParent (backLayerCamera.transform.FindChild ("Panel").gameObject.transform);
		backLayerObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		backLayerObj.transform.localPosition = new Vector3 (0, 0, 0);
		backLayerObj.AddComponent<MissionBackLayerView>();
		// The character passed in here is the one the layer tracks, so this must run after
		// InitCharacterObject.
		backLayerObj.GetComponent<MissionBackLayerView>().Init((int)Const.BACKLAYER.ACT1, 
		                                                       30f,
		                                                       charaObj
		                                                       );
		
		// 背面レイヤーの作成
		GameObject backLayerObjAdd = cf.CreateMissionBackLayerView(stageId, (int)Const.BACKLAYER.ACT2);
		// The second layer is set up the same way, with 50 as its value.
		backLayerObjAdd.transform.SetParent (backLayerCamera.transform.FindChild ("Panel").gameObject.transform);
		backLayerObjAdd.transform.localScale = new Vector3 (1f, 1f, 1f);
		backLayerObjAdd.transform.localPosition = new Vector3 (0, 0, 0);
		backLayerObjAdd.AddComponent<MissionBackLayerView>();
		backLayerObjAdd.GetComponent<MissionBackLayerView>().Init((int)Const.BACKLAYER.ACT1, 
		                                                          50f,
		                                                          charaObj
		                                                          );
		
		// 前面レイヤーの作成
		GameObject backLayerObjEnd = cf.CreateMissionBackLayerView(stageId, (int)Const.BACKLAYER.ACT3);
		backLayerObjEnd.transform.SetParent (backLayerCamera.transform.FindChild ("Panel").gameObject.transform);
		backLayerObjEnd.transform.localScale = new Vector3 (1f, 1f, 1f);
		backLayerObjEnd.transform.localPosition = new Vector3 (0, 0, 0);
		backLayerObjEnd.AddComponent<MissionBackLayerView>();
		backLayerObjEnd.GetComponent<MissionBackLayerView>().Init((int)Const.BACKLAYER.ACT1, 
		                                                          100f,
		                                                          charaObj
		                                                          );
	}
	
	/// <summary>
	/// ステージファクトリー.
	/// </summary>
	/// <param name='rType'>
	/// Retry type.
	/// </param>
	private void InitMissionStage(int rType) {
		// Clears map pause and the warp tables, because this rebuild brings in fresh warp exits.
		mapPartsPause = false;
		
		// ワープオブジェクト
		warpInfo = new Dictionary<int, Vector3>();
		// ワープエグジットオーダー（ミッションのオーダー基準）
		warpExitOrder = new Dictionary<int, int>();
		
		// すでに作成している場合は消す
		if (null != stageContents.transform.FindChild ("MissionStage")) {
			// The old stage is destroyed before the new one is made. Destroy is deferred, so the
			// old object lingers until the end of the frame.
			Destroy (stageContents.transform.FindChild ("MissionStage").gameObject);
		}
		
		// The whole mission layout comes from one prefab, and each child is one order block in
		// sequence.
		GameObject createObj = msf.CreateMissionStageAllView (missionId);
		createObj.name = "MissionStage";
		createObj.transform.parent = stageContents.transform;
		createObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		createObj.transform.localPosition = new Vector3 (0f, 0f, 0f);
		// tmpOrder counts children from 1 and moves up in both branches. This assumes the prefab
		// children follow order ids 1, 2, 3 and so on.
		int tmpOrder = 1;
		
		Debug.Log("orderId:" + orderId);
		
		// 各種ステータス更新
		MissionStageData tmpStatusData = loadXmlObj.GetMissionStatusDataFromOrderId (missionId, orderId);
		// direct and camHeightFix are read from the stage data of the current orderId.
		direct = tmpStatusData.nDirect;
		camHeightFix = tmpStatusData.cam_height;
		
		
		// セットしたオブジェクトのOrderIdでステージ制御
		foreach (Transform missionObj in createObj.transform) {
			
			// A child with no stage data ends the build. Later children get no components and keep
			// their prefab active state.
			MissionStageData tmpStatus = loadXmlObj.GetMissionStatusDataFromOrderId (missionId, tmpOrder);
			// This return leaves the method rather than skipping the child.
			if (tmpStatus == null) {
				return;
			}
			// Blocks before the restart order are destroyed. With orderId 3, the children for
			// orders 1 and 2 go away.
			if (orderId > tmpStatus.orderId) {
				tmpOrder += 1;
				// tmpOrder still advances on this branch, so later children keep their order
				// numbers.
				Destroy (missionObj.gameObject);
			} else {
				// 　ブロック生成
				missionObj.gameObject.AddComponent<MissionBgView> ();
				// Each kept block gets a MissionBgView holding its mission, order and direction.
				// CreateNextMissionStage later reads its orderId.
				missionObj.gameObject.GetComponent<MissionBgView> ().Init (tmpStatus.missionId,
				                                                          tmpStatus.orderId,
				                                                          tmpStatus.nDirect);
				// SetOrderSensor is set up on the block right after Init.
				missionObj.gameObject.GetComponent<MissionBgView> ().SetOrderSensor ();
				
				// オブジェクト追加
				foreach (Transform subObj in missionObj.transform) {
					// Each direct child's tag picks a component to add. Unmatched tags and
					// "Sensor" children are left as they are.
					if ("BlockWall" == subObj.gameObject.tag) {				// ブロック
						
						subObj.gameObject.AddComponent<MissionBlockWallView> ();
						
					} else if ("DeathWall" == subObj.gameObject.tag) {		// 死亡壁
						
						subObj.gameObject.AddComponent<MissionDeathWallView> ();
						
					} else if ("AllowWall" == subObj.gameObject.tag) {		// 壁すり壁 （ブロックと同じ枠にしてみた）
						
						subObj.gameObject.AddComponent<MissionBlockWallView> ();
						
					} else if ("ParentBlock" == subObj.gameObject.tag) {	// 親持ち
						
						foreach (Transform childWall in subObj.transform) {
							childWall.gameObject.AddComponent<MissionBlockWallView> ();
						}
						
					} else if ("Sensor" == subObj.gameObject.tag) {			// センサ

						
					} else if ("Medal" == subObj.gameObject.tag) {			// メダル
						
						// Medal placeholders are replaced by factory medals at the same local
						// position. The medal number is copied from the tag of the placeholder's
						// "Order" child.
						GameObject medal = cf.CreateMissionMedalIcon ();
						medal.transform.parent = missionObj.transform;
						medal.transform.localScale = new Vector3 (1f, 1f, 1f);
						medal.transform.localPosition = subObj.gameObject.transform.localPosition;
						medal.transform.FindChild("MedalObject").gameObject.AddComponent<MissionMedalView> ();
						// The tag must be a number, because the hide check below parses it with
						// Int32.Parse.
						medal.transform.FindChild("MedalObject").gameObject.tag = subObj.transform.FindChild ("Order").gameObject.tag;
						
						// メダルゲットしてる場合は表示しない
						if (rType == 1 || rType == 2) {
							// Only for retry types 1 and 2: medal number i+1 is hidden if
							// medalGetInfo[i] is set. A medal 2 already taken stays hidden.
							for (int i = 0; i < 3; i++) {
								// Int32.Parse throws on a non-numeric tag.
								if (medalGetInfo [i] && (i + 1) == Int32.Parse (medal.transform.FindChild ("MedalObject").gameObject.tag)) {
									medal.SetActive (false);
								}
							}
						}
						
						// The placeholder is deleted once the real medal stands in its place.
						Destroy (subObj.gameObject);
						
					} else if ("People" == subObj.gameObject.tag) {			// 救助ゲージ
						
						// People placeholders are replaced the same way with the stage's people
						// object.
						GameObject peopleObj = cf.CreateMissionPeople (stageId);
						peopleObj.transform.parent = missionObj.gameObject.transform;
						peopleObj.transform.localScale = new Vector3 (1f, 1f, 1f);
						peopleObj.transform.localPosition = subObj.gameObject.transform.localPosition;
						peopleObj.transform.FindChild("PeopleObject").gameObject.AddComponent<MissionPeopleView> ();
						Destroy (subObj.gameObject);
						
					} else if ("MoveWall" == subObj.gameObject.tag) { 		// 可動壁

						subObj.gameObject.AddComponent<MissionBlockWallView> ();
						subObj.gameObject.AddComponent<MissionGimmickModel> ();
						subObj.gameObject.GetComponent<MissionGimmickModel> ().gimmickType = (int)Const.GIMMICK.MOVEWALL;
						
					} else if ("MoveWallMulti" == subObj.gameObject.tag) {	// 可動壁（複数Ver）
						
						subObj.gameObject.AddComponent<MissionBlockWallView> ();
						subObj.gameObject.AddComponent<MissionGimmickModel> ();
						subObj.gameObject.GetComponent<MissionGimmickModel> ().gimmickType = (int)Const.GIMMICK.MOVEWALLMULTI;
						// Expects the prefab to already carry MissionManageMultiPositionModel. Its
						// Init is called from here.
						subObj.gameObject.GetComponent<MissionManageMultiPositionModel> ().Init();	// アタッチ先で初期化が出来ないので
						
					} else if ("RotateWall" == subObj.gameObject.tag) { 	// 回転壁
						
						// Rotating walls put the block-wall view on each child and the gimmick
						// model on the parent.
						foreach (Transform childWall in subObj.transform) {
							childWall.gameObject.AddComponent<MissionBlockWallView> ();
						}
						subObj.gameObject.AddComponent<MissionGimmickModel> ();
						subObj.gameObject.GetComponent<MissionGimmickModel> ().gimmickType = (int)Const.GIMMICK.ROTATEWALL;
						
					} else if ("CheckPoint" == subObj.gameObject.tag) { 	// 中間点
						
						// Checkpoints get the current _cpOrder at build time.
						subObj.gameObject.transform.FindChild("CheckPointObject").gameObject.AddComponent<MissionCheckPointView>();
						subObj.gameObject.transform.FindChild("CheckPointObject").gameObject.GetComponent<MissionCheckPointView>().Init(_cpOrder);
						
					} else if ("Wind" == subObj.gameObject.tag) {			// 風オブジェクト
						
						// Wind direction is the numeric tag of the GimmickAirDirect child.
						// MissionWindModel must already be on the prefab.
						int tmpWindTagNum = System.Int32.Parse (subObj.gameObject.transform.FindChild ("GimmickAirDirect").gameObject.tag);
						// The three wind kinds differ only in the gimmick type passed to Init.
						subObj.gameObject.GetComponent<MissionWindModel>().Init ();
						subObj.gameObject.AddComponent<MissionGimmickModel> ();
						subObj.gameObject.GetComponent<MissionGimmickModel>().Init ((int)Const.GIMMICK.WIND, tmpWindTagNum);
						
					} else if ("WindAlways" == subObj.gameObject.tag) {		// 風オブジェクト（常時）
						
						int tmpWindTagNum = System.Int32.Parse (subObj.gameObject.transform.FindChild ("GimmickAirDirect").gameObject.tag);
						subObj.gameObject.GetComponent<MissionWindModel>().Init ();
						subObj.gameObject.AddComponent<MissionGimmickModel> ();
						subObj.gameObject.GetComponent<MissionGimmickModel>().Init ((int)Const.GIMMICK.WINDALWAYS, tmpWindTagNum);
						
					} else if ("WindRandom" == subObj.gameObject.tag) {		// 風オブジェクト（ランダム）
						
						int tmpWindTagNum = System.Int32.Parse (subObj.gameObject.transform.FindChild ("GimmickAirDirect").gameObject.tag);
						subObj.gameObject.GetComponent<MissionWindModel>().Init ();
						subObj.gameObject.AddComponent<MissionGimmickModel> ();
						subObj.gameObject.GetComponent<MissionGimmickModel>().Init ((int)Const.GIMMICK.WINDRANDOM, tmpWindTagNum);
						
					} else if ("Warp" == subObj.gameObject.tag) {			// ワープオブジェクト（簡易ワープ）
						
						// Warp entrances and exits are both set up with STRINGGETTAG as the second
						// Init argument.
						subObj.gameObject.AddComponent<MissionGimmickModel> ();
						subObj.gameObject.GetComponent<MissionGimmickModel>().Init ((int)Const.GIMMICK.WARP, (int)Const.STRINGGET.STRINGGETTAG);
						
					} else if ("WarpExit" == subObj.gameObject.tag) {		// ワーパー
						
						subObj.gameObject.AddComponent<MissionGimmickModel> ();
						subObj.gameObject.GetComponent<MissionGimmickModel>().Init ((int)Const.GIMMICK.WARPEXIT, (int)Const.STRINGGET.STRINGGETTAG);
						
						// Registers the exit under its warp number, with its world position and
						// this block's order. WarpMission uses both tables.
						warpInfo.Add (System.Int32.Parse (subObj.gameObject.transform.FindChild ("Warp").gameObject.tag), subObj.gameObject.transform.position);
						warpExitOrder.Add (System.Int32.Parse (subObj.gameObject.transform.FindChild ("Warp").gameObject.tag), tmpStatus.orderId);
						
					} else if ("Tuto" == subObj.gameObject.tag) {			// チュートリアル説明.
						
						// 好きなところから表示させるために＞親を差し替える＜
						// 表示のための別オブジェクトで重たいので、親を差し替えて、SetActive(true)
						subObj.gameObject.SetActive (true);
						// 左右持ち種類別に座標変更
						if (handed == (int)Const.HANDED.RIGHT) {
							// Right-handed tutorial text goes to (-220, -150), left-handed to (50,
							// -50). The local positions are set before reparenting.
							subObj.gameObject.transform.localPosition = new Vector3 (-220, -150);
						} else if (handed == (int)Const.HANDED.LEFT) {
							subObj.gameObject.transform.localPosition = new Vector3 (50, -50);
						}
						tutoObj_1 = subObj.gameObject;
						
						// Needs MenuObject, which is why Start builds the menu before the stage.
						missionUI.transform.FindChild ("MenuObject/BoostButton/Tuto_2").gameObject.SetActive(true);
						tutoObj_2 = missionUI.transform.FindChild ("MenuObject/BoostButton/Tuto_2").gameObject;
						
						// The text is moved under the menu so it shows as UI rather than in the
						// stage.
						subObj.gameObject.transform.SetParent (missionUI.transform.FindChild ("MenuObject").gameObject.transform);
						// Depth 51 for the sprite and 52 for its label keeps the text above the
						// sprite.
						subObj.gameObject.GetComponent<UISprite> ().depth = 51;	// Mission Bg以下の深度指定
						subObj.gameObject.transform.FindChild ("Explanation").gameObject.GetComponent<UILabel>().depth = 52;	// KeyVisual以上にしたい
					}
				}
				
				// Counts this kept block so the next child reads the next order's data.
				tmpOrder += 1;
				
				// 現在と次のブロックのみ表示
				if(orderId == tmpStatus.orderId || (orderId+1) == tmpStatus.orderId) {
					// Only orderId and orderId+1 stay active. With orderId 3, orders 3 and 4 show
					// and 5 onward start hidden.
					missionObj.gameObject.SetActive(true);
				} else {
					missionObj.gameObject.SetActive(false);
				}
			}			
		}
	}
	
	/// <summary>
	/// 次のステージを生成
	/// </summary>
	public void CreateNextMissionStage(int nOrder) {
		// orderId is updated even when no stage data exists for nOrder.
		orderId = nOrder;
		MissionStageData missionStausData = loadXmlObj.GetMissionStatusDataFromOrderId (missionId, orderId);
		// No data means nothing else changes: no blocks are shown or removed.
		if (missionStausData != null) {
			direct = missionStausData.nDirect;
			camHeightFix = missionStausData.cam_height;
			Debug.Log ("o:" + orderId);

			GameObject stageContentsObj = stageContents.transform.FindChild ("MissionStage").gameObject;
			foreach (Transform missionObj in stageContentsObj.transform) {
				MissionBgView bgView = missionObj.gameObject.GetComponent<MissionBgView>();
				
				// 今回または次回のブロックを表示
				if (nOrder == bgView.orderId || (nOrder + 1) == bgView.orderId) {
					// Shows the new block and the one after it. nOrder 5 activates orders 5 and 6.
					missionObj.gameObject.SetActive(true);
				}
				
				// Destroys the block two behind. Moving to 5 removes order 3 and leaves 4 alive
				// behind the player.
				if (nOrder - 2 == bgView.orderId) {	// 2個前のブロックを消す
					Destroy (missionObj.gameObject);
				}
				
			}
		}
	}
	
	/// <summary>
	/// キャノン発射用のレティクル生成.
	/// </summary>
	public void StartCannonLockOn() {
		
		// Builds an aiming reticle under charaView, 500 units to the right of the character.
		GameObject createObj = msf.CreateMissionReticleView();
		createObj.transform.SetParent (charaView.transform);
		createObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		
		createObj.transform.localPosition = new Vector3 (
			rescuerObj.transform.localPosition.x + 500f,
			rescuerObj.transform.localPosition.y,
			0
			);
		
		// The reticle is given the character as its reference object.
		createObj.AddComponent<MissionReticleView> ();
		createObj.GetComponent<MissionReticleView> ().originalObj = rescuerObj;
	}

	/// <summary>
	/// 機体がクラッシュした時.
	/// </summary>
	public void CrushCharacter () {
		// Movement stops, but the crash animation keeps playing.
		PauseMission (false);
		
		// The death is counted when the crash happens, so retries do not count it again.
		cgdc.userData.PlusTotalDeath (1u);	// リトライで加算しないように
		
		// The retry popup goes under missionUI, and CommonPopupView animates it with the arguments
		// 0, 320 and 0.5.
		GameObject retryPopup = cpf.CreateRetryView (2);
		retryPopup.transform.parent = missionUI.gameObject.transform;
		retryPopup.transform.localScale = new Vector3 (1f, 1f, 1f);
		retryPopup.transform.localPosition = new Vector3 (0f, 0f, 0f);
		retryPopup.AddComponent<CommonPopupView> ();
		retryPopup.GetComponent<CommonPopupView> ().Init (0f, 320f, 0.5f, false);
		// An open pause popup is removed so only the retry popup remains.
		if (null != retryPopup.transform.parent.gameObject.transform.FindChild ("PopupMissionPause")) {	// ポーズオブジェクトが開いてたら消す
			Destroy (retryPopup.transform.parent.gameObject.transform.FindChild ("PopupMissionPause").gameObject);
		}
		// Transform's implicit bool conversion is true when the child exists.
		if (missionUI.gameObject.transform.FindChild ("CharaStatusMeter/CharaPassiveWindow")) { // 枠ウィンドウが開いてたら閉じる
			missionUI.gameObject.transform.FindChild ("CharaStatusMeter/CharaPassiveWindow").gameObject.SetActive(false);
		}
		
		// ステージ、エナジー、パワーボールの表示.
		retryPopup.transform.FindChild ("Background/MissionTitle").gameObject.GetComponent<UILabel>().text  = "STAGE " + String.Format ("{0:D3}",missionId);
		// Energy and power-ball labels show the current user data. The title above it zero-pads
		// the id, so mission 7 shows "STAGE 007".
		retryPopup.transform.FindChild ("Background/EnergyInfo/Label").gameObject.GetComponent<UILabel>().text = cgdc.userData.energy.ToString();
		retryPopup.transform.FindChild ("Background/PbInfo/Label").gameObject.GetComponent<UILabel>().text = cgdc.userData.powerBall.ToString();

		// チュートリアルの場合は、チュートリアルボタンを表示する.
		if (missionId == 1) {
			// On the tutorial mission, the retry popup also shows its tutorial button.
			retryPopup.transform.FindChild ("Background/Tutorial").gameObject.SetActive(true);
		}

		// 中間点未取得の場合は、フリーコンティニューできない.
		if (cpOrder == 1) {
			// With no checkpoint taken, a free continue would restart from order 1, so none is
			// offered.
			return;
		}
		
		// The offer needs an ad ready and a roll of 15 or below. It opens on top of the retry
		// popup.
		UnityAdsManager unityAdsMng = GameObject.Find("UnityAdsManager").gameObject.GetComponent<UnityAdsManager>();
		
		if (unityAdsMng.CheckAdReady ()) {
			int rand = Common.getRandomValue (1, 100);
			// The free-continue popup's cancel button is bound to destroy only that popup.
			if (rand <= 15) {
				GameObject freePopup = cpf.CreateFreeContinuePopupView();
				freePopup.transform.parent = retryPopup.transform;
				freePopup.transform.localScale = new Vector3 (1f, 1f, 1f);
				freePopup.transform.localPosition = new Vector3 (0f, 0f, 0f);
				freePopup.transform.FindChild ("DetailContents/CancelBtn").gameObject.GetComponent<CommonPopupDestroy>().Init(freePopup);
			}
		}
	}
	
	/// <summary>
	/// ミッション停止（ゲームオーバー、リトライ）.
	/// </summary>
	public void PauseMission(bool charaAnim) {
		// Both pause and resume look for the character under charaView by the name
		// "CharacterSsObj".
		charaView.transform.FindChild("CharacterSsObj").gameObject.GetComponent<MissionCharacterView>().PauseCharaMove();
		// Only a true argument freezes the animation and clears mapPartsPause. Crash and clear
		// pass false so their animations keep playing.
		if (charaAnim) {
			charaView.transform.FindChild("CharacterSsObj").gameObject.GetComponent<MissionCharacterSpriteStudioView>().PauseAnimation();
			mapPartsPause = false;
		}
		// A live reticle is stopped from moving.
		if (null != charaView.transform.FindChild ("CannonReticle")) {
			charaView.transform.FindChild ("CannonReticle").gameObject.GetComponent<MissionReticleView> ().moveFlg = false;
		}
		// The looping boost sound is stopped by the index the boost button keeps.
		MissionTouchBoostBtn missionBoost = boostBtn.GetComponent<MissionTouchBoostBtn>();
		SoundManager.Instance.StopSETarget(missionBoost.boostSoundIdx);
	}
	
	/// <summary>
	/// ミッション再開.
	/// </summary>
	public void ResumeMission() {
		// With a reticle, only the reticle resumes. Without one, mapPartsPause is set to true.
		if (null != charaView.transform.FindChild ("CannonReticle")) {
			charaView.transform.FindChild ("CannonReticle").gameObject.GetComponent<MissionReticleView> ().moveFlg = true;
		} else {
			mapPartsPause = true;
		}
		// The character resumes in the mode given by the current missionStatus.
		charaView.transform.FindChild("CharacterSsObj").gameObject.GetComponent<MissionCharacterView>().ResumeCharaMove(missionStatus);
		charaView.transform.FindChild("CharacterSsObj").gameObject.GetComponent<MissionCharacterSpriteStudioView>().ResumeAnimation();
	}
	
	/// <summary>
	/// Retries the mission.
	/// </summary>
	/// <param name='retryType'>
	/// <br />Retry type. 0:ポーズ、1:ゲームオーバー（前回都市点）、2:ゲームオーバー（中間点）、3:クリア演出中.
	/// </param>
	public void RetryMission(int retryType) {
		// Every retry starts from the waiting-for-catapult state.
		missionStatus = AppDefine.MSTAT_WAIT_CATAPULT_BOOST;	// 停止状態から再開させる.
		
		// Types 1 and 2 keep medalCount and medalGetInfo, so medals already taken stay counted and
		// hidden. Types 0 and 3 clear both and reset the meter.
		if (retryType == 1 || retryType == 2) {
			// メダルの取得状態リセットを無くす：画面上では0になってるが、中間点、都市点に戻ったら内部では更新処理を走らせる.
		} else {
			// メダル枚数：リトライ、都市点、中間点以外の場合は0
			medalCount = 0;
			// メダルの取得状態リセット
			for (int i = 0; i < 3; i++) {
				// All three medal flags are cleared so every medal shows again.
				medalGetInfo [i] = false;
			}
			// メダル取得のメーターの初期化
			charaMedalMeter.GetComponent<MissionMedalMeterView>().InitMedalMeter();
		}

		// Types 2 and 3 restart at _cpOrder. Type 1 restarts at order 1 but keeps _cpOrder, and
		// type 0 resets it to 1.
		if (retryType == 3 || retryType == 2) {
			// 中間点なら
			orderId = _cpOrder;
		} else {
			// 1のはじめから 0のポーズからのリトライ
			orderId = 1;
			
			// Checkpoint at order 4, then a type 1 retry: play restarts at 1, but _cpOrder stays 4
			// for a later checkpoint retry.
			if (retryType != 1) {
				// ポーズからのリトライor一番初めから
				_cpOrder = 1;
			}
		}

		// A pause popup left open is closed before the rebuild.
		if (null != missionUI.transform.FindChild ("PopupMissionPause")) {
			Destroy (missionUI.transform.FindChild ("PopupMissionPause").gameObject);
		}

		// アクティブアイテムの表示
		InitMissionActiveItem();

		// パッシブアイテム
		if (rescuerObj.GetComponent<MissionCharacterView> ().passiveItem != 0) {
			// Shows the passive window again. The menu refresh below redraws its icons.
			GameObject charaPasIcon = missionUI.transform.FindChild ("CharaStatusMeter/PassiveIcon").gameObject;
			charaPasIcon.transform.parent.gameObject.transform.FindChild ("CharaPassiveWindow").gameObject.SetActive(true);
		}

		// ステージ再生
		InitMissionStage (retryType);
		
		// キャラクター画像
		InitCharacterObject (charaId, handed, retryType);

		// メニュー
		InitMissionMenu (handed, charaId);

		// If the main camera has a MissionMainCameraView, its position is reset and the component
		// is removed.
		if (null != mainCamera.GetComponent<MissionMainCameraView> ()) {
			// カメラポジションの呼び出し方を変えた（set用の再度の呼出し）
			if(1 < orderId) {
				// Past order 1, the camera starts at the checkpoint position. Otherwise it starts
				// at the origin.
				mainCamera.GetComponent<MissionMainCameraView>().InitCameraPosition(_cpOrderPosition);
			} else {
				mainCamera.GetComponent<MissionMainCameraView>().InitCameraPosition(new Vector3 (0, 0, 0));
			}
			// The camera view is removed after its position is set.
			Destroy (mainCamera.GetComponent<MissionMainCameraView> ());						// Main
		}
		// バックレイヤーのセット
		InitMissionBackLayer (rescuerObj);
		
		// 加速ボタンの読み込み用
		boostBtn.GetComponent<MissionTouchBoostBtn>().InitBoostBtn(rescuerObj);
	}
	
	/// <summary>
	/// Warps the mission.
	/// </summary>
	/// <param name='warpNo'>
	/// Warp no.
	/// </param>
	public void WarpMission(int warpNo) {
		// Moves the character to the registered exit. An unknown warpNo throws
		// KeyNotFoundException.
		rescuerObj.GetComponent<MissionCharacterView>().WarpChara (warpInfo[warpNo]);
		
		// カメラ固定
		// 簡易なので数値をベタ打ち
		mainCamera.GetComponent<MissionMainCameraView>().lockNum = 4;
		
		// All blocks are turned on, because the exit may sit outside the current and next range.
		GameObject stageContentsObj = stageContents.transform.FindChild ("MissionStage").gameObject;
		
		// ステージをすべて表示
		foreach (Transform missionObj in stageContentsObj.transform) {
			// Blocks destroyed earlier stay gone. Only those still present are shown.
			missionObj.gameObject.SetActive(true);
		}
		
		// Play continues in the exit's block, with direction and camera height read from that
		// order's data.
		orderId = warpExitOrder [warpNo];
		MissionStageData tmpStatusData = loadXmlObj.GetMissionStatusDataFromOrderId (missionId, orderId);
		direct = tmpStatusData.nDirect;
		camHeightFix = tmpStatusData.cam_height;
	}
	
	/// <summary>
	/// ワープミッション開始時の演出開始. めいん入場
	/// </summary>
	public void WarpMissionFinished() {
		// Scales the character in and tweens the camera onto it. Play resumes after one second.
		rescuerObj.GetComponent<MissionCharacterView>().ScaleInCharacter (0.5f);
		mainCamera.GetComponent<MissionMainCameraView>().ChangeCameraLockTween(rescuerObj.transform.localPosition, 0.001f);
		// Invoke uses the method name as a string, so renaming InvokeWarpMissionFinished would
		// break this silently.
		Invoke ("InvokeWarpMissionFinished", 1f);
	}
	
	/// <summary>
	/// ワープミッション開始演出のInvoke用 ミッション再開実施.
	/// </summary>
	private void InvokeWarpMissionFinished() {
		// This is the one-second delayed step of WarpMissionFinished.
		ResumeMission();
	}
	
	/// <summary>
	/// チェックポイント崩れ中間点の取得.
	/// </summary>
	/// <param name='cpPos'>
	/// チェックポイントの座標
	/// </param>
	public void GetCheckPoint(Vector3 cpPos) {
		// Stores the checkpoint order and position. InitCharacterObject and RetryMission use them
		// for types 2 and 3.
		_cpOrder = orderId;
		_cpOrderPosition = cpPos;
		// 獲得音系の制御
		
		SoundManager.Instance.PlaySE(SoundManager.SE.SE_GET03);	// タッチした。（ここも）
		// After 0.5 seconds, _cpOrder is set again to whatever orderId is at that moment.
		Invoke ("InvokeGetCheckPoint", 0.5f);
	}
	
	/// <summary>
	/// チェックポイント崩れ中間点の取得のInvoke.
	/// </summary>
	public void InvokeGetCheckPoint() {
		// If orderId moved forward during the delay, the checkpoint takes the newer order.
		_cpOrder = orderId;
	}
	
	/// <summary>
	/// メダル取得演出開始.
	/// </summary>
	public void GetMedal(int mIdx) {
		// 燃料回復
		charaView.transform.FindChild("CharacterSsObj").gameObject.GetComponent<MissionCharacterView>().RecoveryFuel (0.05f);
		// Each medal restores 0.05 fuel on the character and adds one to the count. mIdx must be 0
		// to 2, or the flag write throws.
		medalCount += 1;
		// 該当のメダルを獲得済とする.
		medalGetInfo [mIdx] = true;
		// The meter redraws itself after the count and flag change.
		charaMedalMeter.GetComponent<MissionMedalMeterView>().UpdateMedalMeter();
	}

	/// <summary>
	/// ポーズボタンタッチ.
	/// </summary>
	public void CreatePausePopup() {
		// Pausing here also freezes the character animation.
		PauseMission(true);
		
		// The popup is named so that retry and crash can find and remove it.
		GameObject obj = cpf.CreateMissionPausePopupView ("PopupMissionPause");
		obj.transform.parent = missionUI.transform;
		obj.transform.localScale = new Vector3(1, 1, 1);
		obj.transform.localPosition = new Vector3(0, 0, 0);
		
		GameObject pauseWindow = obj.transform.FindChild ("Background").gameObject;
		GameObject boostWindow = boostBtn.transform.parent.gameObject;
		// Right-handed puts the window one boost-panel width in from x 568. Left-handed puts it at
		// 568.
		if (handed == (int)Const.HANDED.RIGHT) {
			pauseWindow.transform.localPosition = new Vector3 (568 - boostWindow.GetComponent<UISprite>().width , 160, 0f);	
		} else if (handed == (int)Const.HANDED.LEFT) {
			pauseWindow.transform.localPosition = new Vector3 (568, 160, 0f);	
		}
		
		// pause
		pauseWindow.AddComponent<CommonPopupView>();
		// The popup keeps its x and animates with the arguments 0 and 0.1.
		pauseWindow.GetComponent<CommonPopupView> ().Init (pauseWindow.transform.localPosition.x, 0, 0.1f, false);
		
		// 各ボタンの操作.
		foreach (Transform icon in pauseWindow.transform.FindChild ("Background2/IconList")) {
			int tagType;
			// Each icon's tag must be a numeric Const.CONFIG value, or Int32.Parse throws.
			tagType = Int32.Parse(icon.gameObject.tag);
			if(tagType==(int)Const.CONFIG.BGM) {
				if (SoundManager.Instance.volume.bgmMute) {
					icon.gameObject.GetComponent<UISprite>().spriteName = "config_icon_bgm_cut";
				} else {
					icon.gameObject.GetComponent<UISprite>().spriteName = "config_icon_bgm";
				}
			} else if (tagType==(int)Const.CONFIG.SE) {
				if (SoundManager.Instance.volume.seMute) {
					icon.gameObject.GetComponent<UISprite>().spriteName = "config_icon_sound_cut";
				} else {
					icon.gameObject.GetComponent<UISprite>().spriteName = "config_icon_sound";
				}
			}
			// Each icon gets a CommonBtnView after its sprite is chosen from the current mute
			// state.
			icon.gameObject.AddComponent<CommonBtnView>();
		}
		
	}
	
	// ステージクリアー時のパーティクルアニメーションを再生
	public void StartMissionClear(GameObject peopleObj) {
		// Movement stops, but the animation keeps going for the clear pose.
		PauseMission (false);
		
		// An open retry popup is closed first.
		if (null != missionUI.gameObject.transform.FindChild ("PopupRetry")) {	// リトライオブジェクトが開いてたら消す
			Destroy (missionUI.gameObject.transform.FindChild ("PopupRetry").gameObject);
		}
		
		// MSTAT_RESULT is now passed to any later ResumeCharaMove.
		missionStatus = AppDefine.MSTAT_RESULT;	
		GameObject charaObj = charaView.transform.FindChild ("CharacterSsObj").gameObject;
		charaObj.GetComponent<MissionCharacterSpriteStudioView> ().ChangeCharaAnimation ((int)Const.MISSIONSS.CLEAR, AppDefine.ANIME_LOOP_INFINITE, 0);	//クリア時のガッツポーズ.
		
		GameObject clearObj = msf.CreateMissionClearSuccess(missionId);

		// The two copies that the invincibility item made are removed.
		if (null != charaObj.transform.parent.transform.FindChild ("CopyChara_1")) {
			Destroy (charaObj.transform.parent.transform.FindChild ("CopyChara_1").gameObject);
		}
		if (null != charaObj.transform.parent.transform.FindChild ("CopyChara_2")) {
			Destroy (charaObj.transform.parent.transform.FindChild ("CopyChara_2").gameObject);
		}
		
		// The clear panel goes under missionUI. When its Twitter scale tween finishes,
		// ExecTwitterNotice is called.
		clearObj.transform.parent = missionUI.transform;
		clearObj.transform.localScale = new Vector3(1, 1, 1);
		clearObj.transform.localPosition = new Vector3(0, 0, 0);
		// Twitterポップ
		EventDelegate.Set(clearObj.transform.FindChild ("BlackLayer/ResultBg/Twitter").gameObject.GetComponent<TweenScale>().onFinished, ExecTwitterNotice);

		// mainパーティクル
		GameObject completeEffecttObj = msf.CreateMissionRescueComplete();
		// The rescue particle sits on the rescued people object, 10 units up.
		completeEffecttObj.transform.parent = peopleObj.transform;
		completeEffecttObj.transform.localScale = new Vector3(1, 1, 1);
		completeEffecttObj.transform.localPosition = new Vector3(0, 10, 0);
		
		// クリア中のSE再生.
		completeEffecttObj.transform.FindChild("MissionClearObject").gameObject.AddComponent<MissionSsClearView>();

		// All sound effects and the BGM stop. The fanfare plays, the result sound comes after one
		// second, and InvokePlayResultBGM is called four seconds after that.
		SoundManager.Instance.StopSE();
		SoundManager.Instance.PlaySE(SoundManager.SE.SE_CLEAR);	// クリアFanfare.
		SoundManager.Instance.StopBGM();
		// Delayed by method name, like the other Invoke calls here.
		Invoke ("InvokePlayResultSound", 1f);

	}

	/// <summary>
	/// This is the second step of the clear sound chain.
	/// </summary>
	public void InvokePlayResultSound() {
		SoundManager.Instance.PlaySE(SoundManager.SE.SE_RESULT);	// リザルトSE.
		// The chain ends by calling InvokePlayResultBGM.
		Invoke ("InvokePlayResultBGM", 4f);
	}

	public void InvokePlayResultBGM() {
	}
	
	/// <summary>
	/// クリア演出終了時のコールバック関数（アニメーションイベントで呼び出し）.
	/// </summary>
	public void FinishClearMission () {
		Debug.Log("FinishClearMission");
		
		// The boost sound is stopped again, in case it is still running at clear.
		MissionTouchBoostBtn missionBoost = boostBtn.GetComponent<MissionTouchBoostBtn>();
		SoundManager.Instance.StopSETarget(missionBoost.boostSoundIdx);
		
		// クリアしたミッションの情報取得
		UserMissionData nowUserMissionData = cgdc.GetUserMissionData(missionId);

		// クリアしていない場合に、初回クリア時（リトライ、プレイ回数など状態で使用）.
		if (!nowUserMissionData.clearFlg) {
			// ミッションクリア情報を突っ込む
			nowUserMissionData.clearFlg = true;

			// トラッキング.
			analytics.LogEvent(new EventHitBuilder().SetEventCategory ("Clear").SetEventAction ("Mission_" +missionId.ToString ()));

			// 次ミッションの情報追加
			CommonMissionData nextCommonMissionData = loadXmlObj.GetCommonMissionData(missionId + 1);
			// The next mission's user record is added only if mission data exists for the next id.
			if(nextCommonMissionData != null) {
				UserMissionData tmpNextUserMissionData = new UserMissionData();	
				tmpNextUserMissionData.missionId = missionId + 1;
				tmpNextUserMissionData.playFlg = false;
				tmpNextUserMissionData.clearFlg = false;
				tmpNextUserMissionData.medalCount = 0;	// 未セットで動かすので0.
				cgdc.SetUserMissionData(missionId + 1, tmpNextUserMissionData);
			}
			
			// 報酬支給（20回ごと）
			if (missionId % 20 == 0) {
				// On first clear of a mission id divisible by 20, a popup shows and 50 power balls
				// and 20 energy are granted.
				GameObject clearStageRewardPopup = cpf.CreateStageRewardPopupView();
				clearStageRewardPopup.transform.parent = GameObject.Find("FixCamera").gameObject.transform;
				clearStageRewardPopup.transform.localScale = new Vector3(1, 1, 1);
				clearStageRewardPopup.transform.localPosition = new Vector3(0, 0, 0);
				clearStageRewardPopup.transform.FindChild ("DetailContents/ClearStageValue").gameObject.GetComponent<UILabel>().text = missionId.ToString();
				// The label shows 50, matching the power balls added below.
				clearStageRewardPopup.transform.FindChild ("DetailContents/GetValue").gameObject.GetComponent<UILabel>().text = 50.ToString();
				clearStageRewardPopup.transform.FindChild ("DetailContents/OkBtn").gameObject.GetComponent<CommonPopupDestroy>().Init(clearStageRewardPopup);
				
				// Mission 200 is a multiple of 20, so it also gets this popup, with its message
				// hidden.
				if (missionId == 200) {	// 200のみ特殊報酬.
					clearStageRewardPopup.transform.FindChild ("DetailContents/Message").gameObject.SetActive(false);
				}
				
				// 報酬を付与.
				cgdc.userData.PlusPowerBall (50u);
				// The reward is added to the user data.
				cgdc.userData.PlusEnergy (20u);
			}
		}
		
		// 200のみ、クリア報酬（総合）.
		if (missionId == 200 && !cgdc.userData.mClearFlg) {
			// Runs once per save. The image is "complete_1", or "complete_2" when total medals
			// reach 600.
			cgdc.userData.mClearFlg = true;
			int compImgFlg = 1;
			// With 600 or more total medals, compImgFlg becomes 2.
			if (600 <= cgdc.GetTotalGetMedalCount()) {
				compImgFlg = 2;
			}
			GameObject missionCompletePopup = cpf.CreateMissionCompletePopupView(compImgFlg);
			missionCompletePopup.transform.parent = GameObject.Find("FixCamera").gameObject.transform;
			missionCompletePopup.transform.localScale = new Vector3(1, 1, 1);
			missionCompletePopup.transform.localPosition = new Vector3(0, 0, 0);
			missionCompletePopup.transform.FindChild ("DetailContents/KeyVisual").gameObject.GetComponent<UISprite>().spriteName = "complete_" + compImgFlg.ToString();
			missionCompletePopup.transform.FindChild ("DetailContents/TextTotalDeathValue").gameObject.GetComponent<UILabel>().text = cgdc.userData.totalDeathCount.ToString();
			missionCompletePopup.transform.FindChild ("DetailContents/TextGetMedalValue").gameObject.GetComponent<UILabel>().text = cgdc.GetTotalGetMedalCount().ToString();
			missionCompletePopup.transform.FindChild ("GrayLayer").gameObject.GetComponent<CommonPopupDestroy>().Init(missionCompletePopup);
			// Depth 55 puts the completion popup above the reward popup on mission 200's first
			// clear.
			missionCompletePopup.GetComponent<UIPanel>().depth = 55;
		}
		
		// メダル情報の上書き.
		if (medalCount > nowUserMissionData.medalCount) {
			// Keeps the best medal count. A replay with fewer medals does not lower it.
			nowUserMissionData.medalCount = medalCount;
		}
		
		// 途中でクリアしたので「中断：0」に戻す.
		cgdc.etcData.interruptMid = 0;
		
		// Fades out after the save data is updated and before SaveAllData runs.
		sceneMng.BlackFadeOut(1);
		
		// セーブ.
		slMng.SaveAllData();
	}

	/// <summary>
	/// Returns set active items to the inventory, then drops selected passives the player no longer
	/// owns.
	/// </summary>
	public void ExecPreBackMypage() {
		Debug.Log ("PreBack");
		cgdc.AddHasItemForSetActItem ();
		// Keys are collected first, because removing from a Dictionary while enumerating it throws
		// InvalidOperationException.
		List<int> removeList = new List<int> ();
		foreach(KeyValuePair<int,CommonItemData> checkPasItem in cgdc.charaSetPasItem) {
			CommonHasItemData checkHasItemData = cgdc.GetHasItemDataByItemId (checkPasItem.Value.itemId);
			// A count of zero or less means the item is used up.
			if (0 >= checkHasItemData.hasCount) {
				removeList.Add(checkPasItem.Key);
			}
		}
		// 消し込み
		foreach (int removeKey in removeList) {
			// The collected keys are removed after the enumeration has finished.
			cgdc.charaSetPasItem.Remove (removeKey);
		}
	}
	
	// 結果表示.
	public void StartMissionResult(GameObject resultObj) {
		// Shows the result overlay, removes any retry popup, and gives the result view the session
		// medalCount.
		Debug.Log ("result:" + resultObj.name);
		resultObj.transform.FindChild ("BlackLayer").gameObject.SetActive (true);
		
		//リトライ枠削除
		if (null != missionUI.gameObject.transform.FindChild ("PopupRetry")) {
			Destroy( missionUI.gameObject.transform.FindChild("PopupRetry").gameObject);
		}

		// メダル取得枚数
		resultObj.transform.FindChild ("BlackLayer/ResultBg").gameObject.AddComponent<MissionResultPopupView> ();
		// The result view is initialised with the medal count.
		resultObj.transform.FindChild ("BlackLayer/ResultBg").gameObject.GetComponent<MissionResultPopupView> ().Init (0, 0, 0.3f, medalCount);
	}
	
	/// <summary>
	/// The coroutine is started by name, so the method name must stay SocialNetworkPost.
	/// </summary>
	public void ExecTwitterNotice() {
		// 引数は投稿するSNSの種別.
		StartCoroutine ("SocialNetworkPost", (int)Const.COMMON.TWITTER);
	}

	/// <summary>
	/// アクティブアイテム使用
	/// </summary>
	public void UseActiveItem(int iIdx) {
		// An empty or used slot does nothing.
		if (charaActItem [iIdx] == null) {
			return;
		}
		Debug.Log("ItemId:"+charaActItem [iIdx].itemId);
		GameObject itemEffectObj = null;										// アイテムエフェクト用
		// If the character is not active, the item is not consumed.
		if (rescuerObj.GetComponent<MissionCharacterView> ().charaActStatus != (int)Const.CHARACTER.ACTIVE) {	// アクティブ以外は使用はダメよ
			return;
		}
		// The effect type picks the action. An effect id with no case still marks the slot used
		// and clears it.
		switch (charaActItem [iIdx].effectId) {
		// 即効性のアイテム.
		case (int)Const.ACTITEM.OFFRUSH:
			// Applies a forward dash with the item's effectValue.
			rescuerObj.GetComponent<MissionCharacterView> ().DushBoostForward (charaActItem [iIdx].effectValue);
			SoundManager.Instance.PlaySE (SoundManager.SE.SE_GETITEM01);	// オフラッシュ
			break;
		// 写し用
		case (int)Const.ACTITEM.CUTOUT:
			rescuerObj.GetComponent<MissionCharacterView>().PauseCharaMove();
			rescuerObj.GetComponent<MissionCharacterSpriteStudioView> ().ChangeCharaAnimation ((int)Const.MISSIONSS.OFFSKILL, AppDefine.ANIME_LOOP_INFINITE, (int)Const.CHARAMOVESTATUS.AIR);
			rescuerObj.GetComponent<MissionCharacterView>().actItemStatus = (int)Const.PARTSSKILL.CUTOUTWAIT;
			// No gravity and a non-kinematic body, so the character floats while the item waits
			// for input.
			rescuerObj.GetComponent<Rigidbody2D> ().gravityScale = 0f;
			rescuerObj.GetComponent<Rigidbody2D> ().isKinematic = false;
			SoundManager.Instance.PlaySE (SoundManager.SE.SE_GETITEM11);	// 空中切り取り中
			break;
		// パレットの誘導
		case (int)Const.ACTITEM.PALETTE:
			rescuerObj.GetComponent<MissionCharacterView>().PauseCharaMove();
			rescuerObj.GetComponent<MissionCharacterSpriteStudioView>().PauseAnimation();
			itemEffectObj = msf.CreateMissionItemEffect(charaActItem [iIdx].effectId);
			itemEffectObj.transform.parent = charaView.transform.FindChild ("CharacterSsObj").gameObject.transform;
			itemEffectObj.transform.localScale = new Vector3(1, 1, 1);
			itemEffectObj.transform.localPosition = new Vector3(0, 0, 0);
			itemEffectObj.transform.FindChild (charaActItem [iIdx].effectId.ToString () + "_ItemEffect").gameObject.AddComponent<MissionItemEffectSsView> ();	
			itemEffectObj.transform.FindChild (charaActItem [iIdx].effectId.ToString () + "_ItemEffect").gameObject.GetComponent<MissionItemEffectSsView> ().Init (charaActItem [iIdx].effectId, charaActItem [iIdx].effectValue, 0, rescuerObj);
			
			GameObject whiteLayer = cf.CreateBlockLayerWhite ();
			whiteLayer.transform.parent = missionUI.transform;
			whiteLayer.transform.localScale = new Vector3(1, 1, 1);
			whiteLayer.transform.localPosition = new Vector3(0, 0, 0);
			// The white overlay removes itself after 4.5 seconds.
			Destroy (whiteLayer, 4.5f);
			break;
			
			// ダッシュボード
		case (int)Const.ACTITEM.DUSHBOARD:
			rescuerObj.GetComponent<MissionCharacterView> ().DushBoostDown (charaActItem [iIdx].effectValue);
			SoundManager.Instance.PlaySE (SoundManager.SE.SE_GETITEM01);	// オフラッシュ
			break;
		// 圧縮キャノン
		case (int)Const.ACTITEM.CONNON:
			itemEffectObj = msf.CreateMissionItemEffect(charaActItem [iIdx].effectId);
			itemEffectObj.transform.parent = charaView.transform.FindChild ("CharacterSsObj").gameObject.transform;
			itemEffectObj.transform.localScale = new Vector3(1, 1, 1);
			// The offset mirrors effectPosX and doubles both axes. effectPosX 30 and effectPosY 10
			// give (-60, 20).
			itemEffectObj.transform.localPosition = new Vector3((rescuerObj.GetComponent<MissionCharacterView> ().effectPosX*-1)*2, (rescuerObj.GetComponent<MissionCharacterView> ().effectPosY*1)*2, 0);
			itemEffectObj.transform.FindChild (charaActItem [iIdx].effectId.ToString () + "_ItemEffect").gameObject.AddComponent<MissionItemEffectSsView> ();	
			itemEffectObj.transform.FindChild (charaActItem [iIdx].effectId.ToString () + "_ItemEffect").gameObject.GetComponent<MissionItemEffectSsView> ().Init (charaActItem [iIdx].effectId, charaActItem [iIdx].effectValue, 10, rescuerObj);
			SoundManager.Instance.PlaySE (SoundManager.SE.SE_GETITEM_CANNON);	// 圧縮キャノン発射
			break;
			
			// マインの無敵プレゼント
		case (int)Const.ACTITEM.MINESTEAL:
			// アニメーションの直指定で変更.
			rescuerObj.GetComponent<MissionCharacterSpriteStudioView> ().ChangeCharaAnimation ((int)Const.MISSIONSS.STEAL, AppDefine.ANIME_LOOP_INFINITE, -1);
			// Invincibility lasts effectValue, and the countdown starts right away.
			rescuerObj.GetComponent<MissionCharacterView>().invicibleTime = charaActItem[iIdx].effectValue;
			rescuerObj.GetComponent<MissionCharacterView>().StartInvincibleCountDown();
			
			// 後続オブジェクトの作成.
			GameObject afterObj01 = MonoBehaviour.Instantiate (rescuerObj) as GameObject;
			// Instantiate copies the character with all its components. The copies trail at -50
			// and -100 on x.
			afterObj01.transform.parent = rescuerObj.transform.parent.transform;
			afterObj01.transform.localPosition = new Vector3 (rescuerObj.transform.localPosition.x - 50, rescuerObj.transform.localPosition.y );
			afterObj01.transform.localScale = new Vector3 (1f, 1f, 1f);
			afterObj01.name = "CopyChara_1";
			afterObj01.AddComponent<MissionCharacterAfterImageView>();
			afterObj01.GetComponent<MissionCharacterAfterImageView>().Init(1);
			afterObj01.GetComponent<MissionCharacterAfterImageView>().origChara = rescuerObj;
			// 座標変更と、本体との干渉があるので、物理演算、衝突判定は外す.
			Destroy (afterObj01.GetComponent<BoxCollider2D>());
			// Colliders and bodies are removed from the copies so they do not hit or push the
			// character.
			Destroy (afterObj01.GetComponent<Rigidbody2D>());

			// 後続オブジェクトの作成.
			GameObject afterObj02 = MonoBehaviour.Instantiate (rescuerObj) as GameObject;
			afterObj02.transform.parent = rescuerObj.transform.parent.transform;
			afterObj02.transform.localPosition = new Vector3 (rescuerObj.transform.localPosition.x - 100, rescuerObj.transform.localPosition.y );
			afterObj02.transform.localScale = new Vector3 (1f, 1f, 1f);
			afterObj02.name = "CopyChara_2";
			afterObj02.AddComponent<MissionCharacterAfterImageView>();
			afterObj02.GetComponent<MissionCharacterAfterImageView>().Init(2);
			afterObj02.GetComponent<MissionCharacterAfterImageView>().origChara = rescuerObj;
			// 座標変更と、本体との干渉があるので、物理演算、衝突判定は外す.
			Destroy (afterObj02.GetComponent<BoxCollider2D>());
			Destroy (afterObj02.GetComponent<Rigidbody2D>());
			break;
		}
		
		// The used slot's button switches to the used icon in ItemAtlas_01.
		GameObject menuSprite = missionUI.transform.FindChild ("MenuObject").gameObject;
		GameObject atlasObject = Resources.Load ("Atlas/ItemAtlas_01", typeof(GameObject)) as GameObject;
		
		// The menu must hold ItemButton_0(iIdx+1) for this lookup.
		menuSprite.transform.FindChild ("ItemButton_0" + (iIdx + 1).ToString ()).gameObject.GetComponent<UISprite> ().atlas = atlasObject.GetComponent<UIAtlas> ();
		menuSprite.transform.FindChild ("ItemButton_0" + (iIdx + 1).ToString ()).gameObject.GetComponent<UISprite> ().spriteName = "item_icon_used";
		
		// Both the session slot and the saved active-item set are cleared, so the item stays used
		// across retries.
		charaActItem [iIdx] = null;
		
		// セットアイテムからも削除.
		cgdc.charaSetActItem [iIdx] = null;
	}

	// 定期的にキャラの燃料量を監視
	private IEnumerator CoroutineMonitorCharaFuel(float t)
	{
		// Runs until the object is disabled or destroyed, setting the fuel slider each time.
		while (true)
		{
			// A 0.001-second wait resumes on a later frame, so in practice the slider updates
			// about once per frame.
			yield return new WaitForSeconds(t);
			
			// 最新の状態でゲージ設定
			float currFuel = charaView.transform.FindChild("CharacterSsObj").gameObject.GetComponent<MissionCharacterView>().charaFuel;
			float maxFuel = charaView.transform.FindChild("CharacterSsObj").gameObject.GetComponent<MissionCharacterView>().charaFuelMax;
			
			// A charaFuelMax of zero would make this ratio infinite or NaN.
			float fuelPercent = currFuel / maxFuel;
			
			// グラフメータ
			charaFuelMeter.GetComponent<UISlider> ().value = fuelPercent;
		}
	}

	/// <summary>
	/// Picks a message, captures a screenshot, waits, and then posts with the platform's path.
	/// </summary>
	private IEnumerator SocialNetworkPost(int snsType) {
		Debug.Log ("SNS screen shot");
		
		String path = String.Empty;
		String msgTxt = String.Empty;
		String urlTxt = String.Empty;

		// 投稿の
		urlTxt = "http://game-store.example/hp/store.php";
		
		// With at most one mission record, a fixed starting message is used. Otherwise the message
		// is the all-clear text or a stage-clear text with missionId.
		if (cgdc.userMissionData.Count <= 1) {
			// 全ステージ開始時は情報が取れないので、固定文章.
			msgTxt = "最新レトロゲーム「ワギャンってこんなに弱かったっけ」を開始！\n";
			msgTxt += "#カタログIP http://catalog-portal.example/\n";
		} else {
			// 全ステージクリアの場合は、クリア文章.
			if (cgdc.userData.mClearFlg) {
				msgTxt = "「ワギャンってこんなに弱かったっけ」全ステージクリア！\n";
				msgTxt += "#カタログIP http://catalog-portal.example/\n";
			} else {
				msgTxt = "「ワギャンってこんなに弱かったっけ」ステージ" + missionId.ToString () + "をクリア！\n";
				msgTxt += "#カタログIP http://catalog-portal.example/\n";
			}
		}
		
		SocialConnector.ServiceType serviceType = SocialConnector.ServiceType.SERVICE_TWITTER;
		// The service defaults to Twitter. A Twitter post also gets an extra hashtag line.
		if( snsType == (int)Const.COMMON.FACEBOOK ) {
			serviceType = SocialConnector.ServiceType.SERVICE_FACEBOOK;
		} else if( snsType == (int)Const.COMMON.TWITTER ) {
			serviceType = SocialConnector.ServiceType.SERVICE_TWITTER;
			msgTxt +=  "#ワギャ弱\n";
		}
		
		// Only Android and iOS post. On other platforms the coroutine ends without capturing.
		switch (Application.platform) {
		case RuntimePlatform.Android:
			// The Java handles are opened in using blocks, so they are released after the post.
			using( AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer") )
			using( AndroidJavaObject joActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity") )
				using( AndroidJavaObject joContext = joActivity.Call<AndroidJavaObject>("getApplicationContext")) {
				using( AndroidJavaClass jcMediaScannerConnection = new AndroidJavaClass("android.media.MediaScannerConnection") )
					using( AndroidJavaClass jcEnvironment = new AndroidJavaClass("android.os.Environment") )
						using( AndroidJavaObject joExDir = jcEnvironment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory")) {
						// 標準カメラフォルダを使おう。.
						path = "../../../../DCIM/Camera/";	// これがないと保存されない
						// Captures into the camera folder through a relative path.
						Application.CaptureScreenshot(path + "screenShot.png");
						
						// Waits 0.4 seconds before posting, because capture is not complete when
						// the call returns.
						yield return new WaitForSeconds(0.4f);
						
						// 外部ストレージ指定
						path = "../../../../../.." + joExDir.Call<String>("toString") + "/DCIM/Camera/";
						// Facebook gets text and link only. Twitter also gets the screenshot path.
						if( snsType == (int)Const.COMMON.FACEBOOK ) {
							SocialConnector.PostMessage( serviceType, msgTxt, urlTxt);
						} else if( snsType == (int)Const.COMMON.TWITTER ) {
							SocialConnector.PostMessage( serviceType, msgTxt, urlTxt, path + "screenShot.png");
						}
				}
			}
			break;
		case RuntimePlatform.IPhonePlayer:
			// On iOS, a relative capture name lands in persistentDataPath, which is where path
			// points below.
			Application.CaptureScreenshot("screenShot.png");
			
			// The same 0.4-second wait gives the capture time to complete.
			yield return new WaitForSeconds(0.4f);
			// On iOS the link is also appended to the message text.
			msgTxt = msgTxt + urlTxt;
			// This matches where the relative capture name above is written.
			path = Application.persistentDataPath + "/screenShot.png";
			
			if( snsType == (int)Const.COMMON.FACEBOOK ) {
				SocialConnector.PostMessage( serviceType, msgTxt, urlTxt);
			} else if( snsType == (int)Const.COMMON.TWITTER ) {
				SocialConnector.PostMessage( serviceType, msgTxt, urlTxt, path);
			}
			break;
		}
	}
	
	/// <summary>
	/// Shows two test buttons under FixCamera and binds them to pause and resume the character's
	/// movement.
	/// </summary>
	public void SetDebugFunction() {
		GameObject test01Obj = GameObject.Find ("FixCamera").gameObject.transform.FindChild ("TestButton1").gameObject;
		test01Obj.SetActive (true);
		EventDelegate.Set(test01Obj.GetComponent<UIButton>().onClick, CharaPauseDebug);
		
		GameObject test02Obj = GameObject.Find ("FixCamera").gameObject.transform.FindChild ("TestButton2").gameObject;
		test02Obj.SetActive (true);
		EventDelegate.Set(test02Obj.GetComponent<UIButton>().onClick, CharaResumeDebug);
	}
	
	/// <summary>
	/// Stops character movement only. The animation keeps playing, and mapPartsPause is left as it
	/// is.
	/// </summary>
	public void CharaPauseDebug() {
		charaView.transform.FindChild("CharacterSsObj").gameObject.GetComponent<MissionCharacterView>().PauseCharaMove();
	}
	
	public void CharaResumeDebug() {
		charaView.transform.FindChild("CharacterSsObj").gameObject.GetComponent<MissionCharacterView>().ResumeCharaMove(missionStatus);
	}
}
