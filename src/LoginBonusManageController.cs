/*
 * Runs the login bonus roulette on the my-page window. Start finds the window's parts, spawns two
 * character views and sets loginSts to 1. StartRoullete disables both OK buttons and starts a
 * coroutine that lights one random icon's cursor every _moveSpeed seconds. DecelerateRoullete
 * starts a second coroutine that raises the shared _moveSpeed until it calls StopRoullete.
 * StopRoullete reads the lit icon, grants the prize, saves, and logs the result to analytics and
 * the server. Start must run before StartRoullete, and StartRoullete before DecelerateRoullete, so
 * that the references exist and a cursor is lit when the roulette stops.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class LoginBonusManageController : CommonController {

	/// <summary>
	/// Assigned in Awake rather than Start, so it is already set before any Start method runs.
	/// </summary>
	public CharacterGameDataController  cgdc;

	private MypageManageController mymc;

	private GoogleAnalyticsV3 analytics;

	private GameObject iconsObj;
	private GameObject okBtn;
	private GameObject okBtn2;
	private GameObject charaViewLeft;
	private GameObject charaViewRight;
	private GameObject cursorObj;
	private GameObject msgBoxObj;

	/// <summary>
	/// Both coroutines share this value: the cursor loop reads it at each wait, and the
	/// deceleration loop adds to it, so each slowdown takes effect on the next wait.
	/// </summary>
	private float _moveSpeed;
	/// <summary>
	/// In the code shown, Start sets this to 1 and nothing else writes it; other components can
	/// change it through loginSts.
	/// </summary>
	private int _loginSts;
	public int loginSts{
		get {
			return _loginSts; 
		}
		set { 
			_loginSts = value;
		}
	}



	protected override void Awake () {

		base.Awake();
		cgdc = GameObject.Find ("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();
	}

	void Start () {
		mymc = GameObject.Find ("MypageManageController").gameObject.GetComponent<MypageManageController> ();

		rootView = GameObject.Find ("MypageScene").gameObject;

		// Every window part is found relative to this object's parent, so the prefab must keep
		// these paths under "Window".
		iconsObj = this.gameObject.transform.parent.gameObject.transform.FindChild ("Window/ItemList").gameObject;
		okBtn = this.gameObject.transform.parent.gameObject.transform.FindChild ("Window/OkBtn").gameObject;
		// The button view is added at runtime. Both buttons get the same 0.15 duration and the
		// icon list, and later calls drive them in step.
		okBtn.AddComponent<MypageLoginOkBtnView>();
		okBtn.GetComponent<MypageLoginOkBtnView> ().dur = 0.15f;
		okBtn.GetComponent<MypageLoginOkBtnView> ().Init (iconsObj);	
		okBtn2 = this.gameObject.transform.parent.gameObject.transform.FindChild ("Window/OkBtn2").gameObject;
		okBtn2.AddComponent<MypageLoginOkBtnView>();
		okBtn2.GetComponent<MypageLoginOkBtnView> ().dur = 0.15f;
		okBtn2.GetComponent<MypageLoginOkBtnView> ().Init (iconsObj);	


		msgBoxObj = this.gameObject.transform.parent.gameObject.transform.FindChild ("Window/MessageBox/TextContents").gameObject;
		charaViewLeft = this.gameObject.transform.parent.gameObject.transform.FindChild ("Window/CharaViewLeft").gameObject;
		charaViewRight = this.gameObject.transform.parent.gameObject.transform.FindChild ("Window/CharaViewRight").gameObject;

		var factory = GameObject.Find ("CommonCharaFactory").gameObject.GetComponent<CommonCharaFactory> ();


		GameObject leftCharaObj = factory.CreateCharacterView (1);
		leftCharaObj.transform.parent = charaViewLeft.transform;
		leftCharaObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		leftCharaObj.transform.localPosition = new Vector3 (0f, 0f, 0f);
		GameObject rightCharaObj = factory.CreateCharacterView (7);
		rightCharaObj.transform.parent = charaViewRight.transform;
		rightCharaObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		rightCharaObj.transform.localPosition = new Vector3 (0f, 0f, 0f);
		rightCharaObj.transform.localEulerAngles = new Vector3 (0f, 0f, 0f);

		// Sets AnimationNo 7 on the first child tagged "chara" in each spawned view; children with
		// other tags are skipped.
		GameObject chara = null;
		foreach (Transform chi  in leftCharaObj.transform) {
			if ("chara" == chi.gameObject.tag) {
				chara = chi.gameObject;
				chara.GetComponent<Script_SpriteStudio_PartsRoot> ().AnimationNo = 7;

				break;		
			}
		}

		foreach (Transform chi  in rightCharaObj.transform) {
			if ("chara" == chi.gameObject.tag) {
				chara = chi.gameObject;
				chara.GetComponent<Script_SpriteStudio_PartsRoot> ().AnimationNo = 7;
				break;			
			}
		}
		// Removes the 2D physics components from both spawned views. Destroy only takes effect at
		// the end of the frame.
		Destroy (leftCharaObj.GetComponent<BoxCollider2D> ());
		Destroy (leftCharaObj.GetComponent<Rigidbody2D> ());
		Destroy (rightCharaObj.GetComponent<BoxCollider2D> ());
		Destroy (rightCharaObj.GetComponent<Rigidbody2D> ());

		_loginSts = 1;

		analytics = GameObject.Find("SceneManageController").gameObject.GetComponent<GoogleAnalyticsV3>();
	}

	public void StartRoullete() {

		okBtn.GetComponent<MypageLoginOkBtnView> ().ControlCollider (false);	
		okBtn2.GetComponent<MypageLoginOkBtnView> ().ControlCollider (false);	

		// Started by name on purpose: StopCoroutine(string) in the deceleration loop only stops
		// coroutines that were started with the string overload.
		StartCoroutine ( "CoroutineMoveCursorRandom"  , 0.1f );
		// After one second, both buttons switch to their first login status. The colliders were
		// disabled just above.
		Invoke ("InvokeFirstStep", 1f);
		msgBoxObj.transform.FindChild ("Text").gameObject.GetComponent<UILabel> ().text = "ふふふ　おまえのじつりょくを\nみてやろう！\nSTOPボタンを　おすんだ！";

		GameObject chara = null;
		// Later animation changes search the child "CharacterSsObj" under each view, not the
		// object that Start created directly.
		foreach (Transform chi  in charaViewLeft.transform.FindChild ("CharacterSsObj")) {

			if ("chara" == chi.gameObject.tag) {
				chara = chi.gameObject;
				chara.GetComponent<Script_SpriteStudio_PartsRoot> ().AnimationNo = 4;
				chara.GetComponent<Script_SpriteStudio_PartsRoot> ().AnimationPlay (
					-1, 
					-1, 
					-1, 
					0, 
					Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE, 
					string.Empty, 
					System.Int32.MinValue, 
					string.Empty, 
					System.Int32.MaxValue
				);
				break;	
			}
		}

		foreach (Transform chi  in charaViewRight.transform.FindChild ("CharacterSsObj")) {

			if ("chara" == chi.gameObject.tag) {
				chara = chi.gameObject;
				chara.GetComponent<Script_SpriteStudio_PartsRoot> ().AnimationNo = 4;
				chara.GetComponent<Script_SpriteStudio_PartsRoot> ().AnimationPlay (
					-1, 
					-1, 
					-1, 
					0, 
					Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE, 
					string.Empty, 
					System.Int32.MinValue, 
					string.Empty, 
					System.Int32.MaxValue
				);
				break;	
			}
		}
	}

	public void InvokeFirstStep () {

		okBtn.GetComponent<MypageLoginOkBtnView> ().SetLoginStatusFirst ();	
		okBtn2.GetComponent<MypageLoginOkBtnView> ().SetLoginStatusFirst ();	

	}

	/// <summary>
	/// The colliders are disabled again so the stop cannot be triggered twice while the roulette
	/// slows down.
	/// </summary>
	public void DecelerateRoullete() {

		okBtn.GetComponent<MypageLoginOkBtnView> ().ControlCollider (false);	
		okBtn2.GetComponent<MypageLoginOkBtnView> ().ControlCollider (false);	

		SoundManager.Instance.StopSE ();
		// Uses a 0.2 second tick. Each tick also adds 0.2 seconds to the cursor loop's wait.
		StartCoroutine ( "CoroutineDecelerateRoullete" , 0.2f);

	}

	/////////////////////////////////////////////////////////////// ここからふつうに処理してけーす！！

	private void  StopRoullete () {
		
		// The prize is the first icon whose Cursor is active. Its TweenAlpha is turned on to
		// animate the chosen cursor.
		foreach (Transform obj  in iconsObj.transform) {

			if (obj.gameObject.transform.FindChild ("Cursor").gameObject.activeSelf) {

				obj.gameObject.transform.FindChild ("Cursor").gameObject.GetComponent<TweenAlpha> ().enabled = true;
				cursorObj = obj.gameObject;

				break;	
			}
		}
		okBtn.GetComponent<MypageLoginOkBtnView> ().SetLoginStatusSecond ();
		okBtn2.GetComponent<MypageLoginOkBtnView> ().SetLoginStatusSecond ();

		int id = cursorObj.GetComponent<MypageLoginIconView> ().itemId;
		int typeId = cursorObj.GetComponent<MypageLoginIconView> ().itemType;
		int itemCnt = cursorObj.GetComponent<MypageLoginIconView> ().getCount;

		Debug.Log( "id:" + id+ " type:" + typeId + "count:" + itemCnt );

		SoundManager.Instance.StopSE ();


		GameObject chara = null;
		foreach (Transform chi  in charaViewLeft.transform.FindChild ("CharacterSsObj")) {

			if ("chara" == chi.gameObject.tag) {
				chara = chi.gameObject;
				chara.GetComponent<Script_SpriteStudio_PartsRoot> ().AnimationNo = 13;
				chara.GetComponent<Script_SpriteStudio_PartsRoot> ().AnimationPlay (
					-1, 
					-1, 
					-1, 
					0, 
					Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE, 
					string.Empty, 
					System.Int32.MinValue, 
					string.Empty, 
					System.Int32.MaxValue
				);
				break;	
			}
		}

		foreach (Transform chi  in charaViewRight.transform.FindChild ("CharacterSsObj")) {

			if ("chara" == chi.gameObject.tag) {
				chara = chi.gameObject;
				chara.GetComponent<Script_SpriteStudio_PartsRoot> ().AnimationNo = 13;
				chara.GetComponent<Script_SpriteStudio_PartsRoot> ().AnimationPlay (
					-1, 
					-1, 
					-1, 
					0, 
					Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE, 
					string.Empty, 
					System.Int32.MinValue, 
					string.Empty, 
					System.Int32.MaxValue
				);
				break;	
			}
		}


		//////////////////LocalData直接書き込み処理//////////////////

		cgdc.userData.PlusPowerBall (20);
		mymc.InitHeader();

		//////////////////LocalData直接書き込み処理//////////////////



		if (typeId == 3) {
			msgBoxObj.transform.FindChild ("Text").gameObject.GetComponent<UILabel> ().text = "ログインボーナスが　ワギャナイトだとぉ！？\nワ　ワギャン　おそるべし・・\n\nまいにち　ワギャナイトを　" + 20 + "こプレゼントだ！";
			cgdc.userData.PlusPowerBall((uint)itemCnt);
			mymc.InitHeader();
			// For type 3, the count is passed on as the id, so SetLoginBonusReceived gets the
			// amount instead of an item id.
			id = itemCnt;
			analytics.LogEvent(new EventHitBuilder().SetEventCategory("Login").SetEventAction("LoginWagyanite_" + itemCnt.ToString()));
		}
		else {

			// This item info is only used for the analytics label at the end of this branch.
			var data = loadXmlObj.GetCommonItemInfo (id);

			// Creates a new owned-item record on the first win of an item. A repeat win adds to
			// the existing count.
			if (cgdc.GetHasItemDataByItemId(id) == null) {
				CommonHasItemData setHasData = new CommonHasItemData();
				setHasData.itemId = id;
				setHasData.itemType = typeId;
				setHasData.hasCount = itemCnt;
				cgdc.SetHasItemData(id, setHasData);
			}
			else {
				cgdc.IncreaseHasItemData(id, itemCnt);
			}

			msgBoxObj.transform.FindChild ("Text").gameObject.GetComponent<UILabel> ().text = "ログインボーナスが　" + itemCnt + "コあたっただと！？\nワ　ワギャン　おそるべし・・\n\nまいにち　ワギャナイトを　" + 20 + "こプレゼントだ！";

			analytics.LogEvent(new EventHitBuilder().SetEventCategory("Login").SetEventAction("LoginItem_" + data.itemId.ToString()));
		}

		// The flag is set before SaveAllData so that it is included in the saved data. The server
		// is told only after the local save.
		cgdc.etcData.loginFlg = true;

		slMng.SaveAllData ();

		Client.GetInstance ().SetLoginBonusReceived (typeId, id);
	}
		

	private IEnumerator  CoroutineMoveCursorRandom ( float t ) 
	{

		_moveSpeed = t;

		while (true) 
		{
			// The wait is read again on every pass, so changes to _moveSpeed slow the cursor down
			// gradually.
			yield return new WaitForSeconds ( _moveSpeed );

			// 再開後の処理
			foreach (Transform chi  in iconsObj.transform) {
				// Clears every cursor first so that at most one icon is lit, and StopRoullete can
				// find that one.
				chi.gameObject.transform.FindChild ("Cursor").gameObject.SetActive(false);
			}

			// Icons are named "Icon" plus an index, so this index has to name an existing child
			// under ItemList.
			int randIdx = Common.getRandomValue ( 0, 15 );
			GameObject targetObj = iconsObj.transform.FindChild ("Icon" + randIdx.ToString ()).gameObject;
			targetObj.transform.FindChild ("Cursor").gameObject.SetActive (true);
		}
	}

	private IEnumerator CoroutineDecelerateRoullete ( float t ) {


		// For example, with limitCnt 8 the check fails for nowCnt 0 to 8 and passes on the tenth
		// tick, about 2 seconds in. By then _moveSpeed has grown from 0.1 to 2.1.
		int limitCnt = Common.getRandomValue ( 8 , 15);

		int nowCnt = 0;

		while (true) 
		{

			yield return new WaitForSeconds ( t );
			_moveSpeed += 0.2f;

			if ( nowCnt > limitCnt ) {
				StopRoullete ();
				// Both loops are stopped by name. The deceleration loop is not resumed after the
				// current pass.
				StopCoroutine("CoroutineMoveCursorRandom");
				StopCoroutine("CoroutineDecelerateRoullete");
			}

			nowCnt ++;
		}

	}



}
