/*
 * Keeps one persistent controller that swaps the game's top-level screens (title, mypage, mission)
 * as prefab objects under the FixCamera object instead of loading Unity scenes. A transition
 * starts with BlackFadeOut, which spawns a fade-out black screen and registers ChangeScene for
 * when its tween finishes. ChangeScene destroys the old screen objects, builds the new one through
 * CommonSceneFactory and logs the screen to analytics. It then calls BlackFadeIn, which spawns a
 * fade-in screen and commits the pending scene number. The current and pending numbers, the
 * mission ID and the default mypage page are shared with other controllers through public
 * properties.
 */
using UnityEngine;

public class SceneManageController : MonoBehaviour
{
	/// <summary>
	/// The first instance to wake sets this; a later instance sees true and destroys itself, so one
	/// controller survives scene loads.
	/// </summary>
	public static bool
		created = false;

	/// <summary>
	/// Parent for every screen root and black screen; it is assigned in Start, so BlackFadeOut and
	/// ChangeScene depend on Start having run.
	/// </summary>
	private GameObject fixCamera;
	private GoogleAnalyticsV3 analytics;

	/// <summary>
	/// Only the surviving first instance assigns cf and csf, in Awake.
	/// </summary>
	private CommonFactory cf;
	private CommonSceneFactory csf;

	// 1 mypage
	// 2 mission
	// 3 title
	int _currentNo = 0;
	/// <summary>
	/// Destination scene number: BlackFadeOut stores it, ChangeScene reads it to choose a branch,
	/// and BlackFadeIn copies it into _currentNo.
	/// </summary>
	int _nextNo = 0;

	/// <summary>
	/// Mission ID that other code sets before a transition; it is used in analytics screen names
	/// and to compute _defSelectPage.
	/// </summary>
	int _mIdPlan = 0;
	int _defSelectPage= 0;

	public int currentNo{
		set{ this._currentNo = value;}
		get { return this._currentNo; }
	}

	public int nextNo{
		set{ this._nextNo = value;}
		get { return this._nextNo; }
	}

	public int mIdPlan{
		set{ this._mIdPlan = value;}
		get { return this._mIdPlan; }
	}

	public int defSelectPage{
		set{ this._defSelectPage = value;}
		get { return this._defSelectPage; }
	}



	void Awake()
	{
		if (!created) {
			DontDestroyOnLoad (this.gameObject);
			created = true;

			//コンテキストの隠蔽
			cf = GameObject.Find("CommonFactory").gameObject.GetComponent<CommonFactory> ();
			csf = GameObject.Find("CommonSceneFactory").gameObject.GetComponent<CommonSceneFactory> ();
		} else {
			Destroy (this.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		// Starts on the title, so the title branch below runs and the first analytics hit is
		// "Title".
		_currentNo = (int)GlobalVars.SCENE_LIST.TITLE;
		_defSelectPage = 1;

		fixCamera = GameObject.Find ("FixCamera").gameObject;

		if(this._currentNo==1){
			GameObject mypageObj = this.csf.CreateMypageScene ();
			mypageObj.transform.parent = fixCamera.transform;
			// Scale and position are reset after reparenting so the screen sits at the camera's
			// origin at unit scale; every creation below repeats these three steps.
			mypageObj.transform.localScale = new Vector3(1,1,1);
			mypageObj.transform.localPosition = new Vector3(0,0,0);
		}else if(this._currentNo==(int)GlobalVars.SCENE_LIST.TITLE){
			GameObject titleObj = this.csf.CreateTitleScene ();
			titleObj.transform.parent = fixCamera.transform;
			titleObj.transform.localScale = new Vector3(1,1,1);
			titleObj.transform.localPosition = new Vector3(0,0,0);
		}

		//タイトル用のイベントトラック開始
		analytics = this.gameObject.GetComponent<GoogleAnalyticsV3> ();
		analytics.LogScreen(new AppViewHitBuilder().SetScreenName("Title"));
	}

	//引数のシーンへブラックアウト→フェードアウト
	public void BlackFadeOut(int nextNo){
		GameObject blackOutObj = this.cf.CreateBlackScreen ("out");
		blackOutObj.transform.parent = fixCamera.transform;
		blackOutObj.transform.localScale = new Vector3(1,1,1);
		blackOutObj.transform.localPosition = new Vector3(0,0,0);
		// ChangeScene reads _nextNo, so it must be stored before the tween can finish.
		_nextNo = nextNo;

		// ChangeScene runs only when the GrayLayer child's TweenAlpha finishes, not right away;
		// Set replaces any callbacks already on that list.
		EventDelegate.Set (blackOutObj.transform.FindChild("GrayLayer").gameObject.GetComponent<TweenAlpha> ().onFinished, new EventDelegate.Callback(ChangeScene));
	}

	//現在のシーンをフェードイン変更後のシーンへ
	public void BlackFadeIn(){
		GameObject blackOutObj = this.cf.CreateBlackScreen ("in");
		blackOutObj.transform.parent = fixCamera.transform;
		blackOutObj.transform.localScale = new Vector3(1,1,1);
		blackOutObj.transform.localPosition = new Vector3(0,0,0);

		// Reads the nextNo property, so _currentNo becomes the value BlackFadeOut stored, even
		// when no ChangeScene branch matched.
		_currentNo = nextNo;
		// The fade-in screen removes itself after one second.
		Destroy (blackOutObj, 1.0f );
	}


	//Destroy旧Sceneと新Scene生成
	public void ChangeScene(){

		// The branch is chosen by the (current, next) pair, and the literal 1 stands for the
		// mypage screen here; pairs not listed, such as mission to title, rebuild nothing but
		// still fade in.
		if ((this._currentNo == 1) & (this._nextNo == (int)GlobalVars.SCENE_LIST.MISSION)) {
			///////////////////
			//mypage -> mission
			///////////////////
			//mypageSceneの削除
			Destroy (fixCamera.transform.FindChild ("MypageScene").gameObject);
			Debug.Log("move mypage -> mission:"+this._mIdPlan);

			Resources.UnloadUnusedAssets();

			// Activated before Panel is looked up below, because GameObject.Find returns only
			// active objects.
			fixCamera.transform.FindChild("MissionUIScene").gameObject.SetActive(true);

			//新Missionシーンの作成
			GameObject missionObj = this.csf.CreateMissionScene ();
			missionObj.transform.parent = GameObject.Find("Panel").gameObject.transform;
			missionObj.transform.localScale = new Vector3(1,1,1);
			missionObj.transform.localPosition = new Vector3(0,0,0);

			//Mission用blackoutObjのdelete
			Destroy(fixCamera.transform.FindChild ("BlackOutScreen").gameObject);

			//画面解析
			analytics.LogScreen(new AppViewHitBuilder().SetScreenName("Mission_"+this._mIdPlan.ToString()));

		} else if ((this._currentNo == 1) & (this._nextNo == (int)GlobalVars.SCENE_LIST.TITLE)) {
			//title
			Destroy (fixCamera.transform.FindChild ("MypageScene").gameObject);

			Resources.UnloadUnusedAssets();

			GameObject titleObj = this.csf.CreateTitleScene ();
			titleObj.transform.parent = fixCamera.transform;
			titleObj.transform.localScale = new Vector3(1,1,1);
			titleObj.transform.localPosition = new Vector3(0,0,0);

			//Mission用blackoutObjのdelete
			Destroy(fixCamera.transform.FindChild ("BlackOutScreen").gameObject);

			//画面解析
			analytics.LogScreen(new AppViewHitBuilder().SetScreenName("Title"));
		} else if ((this._currentNo == (int)GlobalVars.SCENE_LIST.MISSION) & (this._nextNo == 1)) {
			MissionManageController mmc = GameObject.Find ("MissionManageController").gameObject.GetComponent<MissionManageController> ();
			// Called while the mission objects still exist, before they are destroyed below.
			mmc.ExecPreBackMypage ();

			//現在のミッションIDからデフォ表示ページを抽出
			this._defSelectPage = Mathf.CeilToInt (this._mIdPlan / 20.0f);

			///////////////////
			//mission -> mypage
			///////////////////
			//missionSceneの削除
			Destroy(UnityEngine.GameObject.Find("MissionMainScene").gameObject);

			//クリア報酬をもらったかどうか
			bool getRewardsFlg = false;
			//missionUISceneの削除
			GameObject misUIParentObj = fixCamera.transform.FindChild ("MissionUIScene").gameObject;
			// Every child of MissionUIScene is destroyed, but the container is kept and
			// deactivated for the next mission; a child named MissionClearScene marks that clear
			// rewards were shown.
			foreach (Transform child in misUIParentObj.transform) {
				//タイトルクリア報酬ポップアップを出してるかどうか
				if (child.gameObject.name == "MissionClearScene") {
					getRewardsFlg = true;
				}
				Destroy (child.gameObject);
			}
			fixCamera.transform.FindChild ("MissionUIScene").gameObject.SetActive (false);

			Resources.UnloadUnusedAssets();



			//新Mypageシーンの作成
			GameObject mypageObj = this.csf.CreateMypageScene ();
			mypageObj.transform.parent = fixCamera.transform;
			mypageObj.transform.localScale = new Vector3(1,1,1);
			mypageObj.transform.localPosition = new Vector3(0,0,0);

			//Mission用blackoutObjのdelete
			Destroy(fixCamera.transform.FindChild ("BlackOutScreen").gameObject);

			//画面解析
			analytics.LogScreen(new AppViewHitBuilder().SetScreenName("Mypage"));
		

			//ミッションクリア報酬出した場合はフラグ立てておく
			MypageManageController mmpc = GameObject.Find ("MypageManageController").gameObject.GetComponent<MypageManageController> ();
			if (getRewardsFlg) {
				// Tells the new mypage controller that mission clear rewards were shown.
				mmpc.noticeSts = 2;
			}
			//報酬期間チェック
			int bonusRoll = Common.getRandomValue (1, 100);
			if (bonusRoll <= 20) {
				mmpc.noticeSts = 3;
			}
		} else if ((this._currentNo == (int)GlobalVars.SCENE_LIST.TITLE)&(this._nextNo == 1)) {
			//現在のミッションIDからデフォ表示ページを抽出
			this._defSelectPage = Mathf.CeilToInt (this._mIdPlan / 20.0f);

			///////////////////
			//title -> mypage
			///////////////////
			//titleSceneの削除
			Destroy(GameObject.Find("TitleScene").gameObject);

			Resources.UnloadUnusedAssets();

			//新Mypageシーンの作成
			GameObject mypageObj = this.csf.CreateMypageScene ();
			mypageObj.transform.parent = fixCamera.transform;
			mypageObj.transform.localScale = new Vector3(1,1,1);
			mypageObj.transform.localPosition = new Vector3(0,0,0);

			//Mission用blackoutObjのdelete
			Destroy(fixCamera.transform.FindChild ("BlackOutScreen").gameObject);

			//画面解析
			analytics.LogScreen(new AppViewHitBuilder().SetScreenName("Mypage"));


			//Title->Mypage移動＋ログインチェック処理
			MypageManageController mmpc = GameObject.Find ("MypageManageController").gameObject.GetComponent<MypageManageController> ();
			// Only the title to mypage path sets noticeSts to 1.
			mmpc.noticeSts = 1;
		} else if ((this._currentNo == (int)GlobalVars.SCENE_LIST.TITLE) & (this._nextNo == (int)GlobalVars.SCENE_LIST.MISSION)) {
			///////////////////
			//Title -> mission
			///////////////////
			Debug.Log("move title -> mission:"+this._mIdPlan);
			Destroy(GameObject.Find("TitleScene").gameObject);

			Resources.UnloadUnusedAssets();

			fixCamera.transform.FindChild("MissionUIScene").gameObject.SetActive(true);
			//missionObjの作成
			GameObject missionObj = this.csf.CreateMissionScene ();
			missionObj.transform.parent = GameObject.Find("Panel").gameObject.transform;
			missionObj.transform.localScale = new Vector3(1,1,1);
			missionObj.transform.localPosition = new Vector3(0,0,0);

			//Mission用blackoutObjのdelete
			Destroy(fixCamera.transform.FindChild ("BlackOutScreen").gameObject);

			//画面解析
			analytics.LogScreen(new AppViewHitBuilder().SetScreenName("Mission_"+this._mIdPlan.ToString()));
		}

		// Destroy is deferred to the end of the frame, so a BlackOutScreen already destroyed in a
		// branch above is still found here; the check also covers pairs that matched no branch,
		// where the black screen would otherwise stay.
		if (null != fixCamera.transform.FindChild ("BlackOutScreen")) {
			Destroy (fixCamera.transform.FindChild ("BlackOutScreen").gameObject);
		}
		// The fade-in runs whichever branch ran, including none.
		BlackFadeIn ();
	}

}
