/*
 * Runs one map gimmick whose type Init sets: air currents, a warp hole, a destroy zone, or moving
 * and rotating parts. Init builds the wind effect for air currents, or hooks
 * FinishAnimationCallBack to the end of the animation for warp and destroy zones. Trigger events
 * from CharacterSsObj then drive each type. Air currents bend gravity or speed while the character
 * is inside and destroy themselves when it leaves. The warp pulls the character in and later calls
 * WarpMission. _cbNo and _isValid carry state between ChangeSsAnimation, the callback, the
 * coroutines and the trigger handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionGimmickModel : MonoBehaviour
{
	/// <summary>
	/// Found in Start, then read by Update for mapPartsPause and used by the warp callback.
	/// </summary>
	public MissionManageController mmc;
	public CommonFactory cf;
	public CommonEffectFactory cef;

	[SerializeField] private int _gimmickType;
	public int gimmickType
	{
		set { _gimmickType = value; }
		get { return _gimmickType; }
	}

	[SerializeField] private int _gimmickValue;
	public int gimmickValue
	{
		set { _gimmickValue = value; }
		get { return _gimmickValue; }
	}

	/// <summary>
	/// Gate for air currents: while it is false, an up current only resets speed in
	/// OnTriggerStay2D. Start sets it true, and the interval coroutine and the animation callbacks
	/// toggle it.
	/// </summary>
	private bool _isValid;

	/// <summary>
	/// Selects the branch that FinishAnimationCallBack takes; every ChangeSsAnimation call
	/// overwrites it.
	/// </summary>
	private int _cbNo;//コールバック機能番号

	//ワープ中のキャラクターオブジェクト
	private GameObject _warpCharaObj;

	//ギミックアイコンのアニメーション
	private Script_SpriteStudio_PartsRoot _ssrootIcon1;


	// Use this for initialization
	void Awake()
	{
		// The factories are set in Awake, so Init, which uses cf, works straight after
		// instantiation; mmc is only found later, in Start.
		cef = GameObject.Find ("CommonEffectFactory").gameObject.GetComponent<CommonEffectFactory>();
		cf = GameObject.Find ("CommonFactory").gameObject.GetComponent<CommonFactory> ();
	}

	void Start () {
		mmc = GameObject.Find ("MissionManageController").gameObject.GetComponent<MissionManageController> ();

		_isValid = true;
	}

	//初期化
	public void Init(int gType, int gValue){
		_gimmickType = gType;

		_gimmickValue = gValue;

		//ギミック種別上昇気流・下降気流・ランダム
		if (_gimmickType == AppDefine.MS_GIMMICK_UP_AIR_CURRENT || _gimmickType == AppDefine.MS_GIMMICK_DOWN_AIR_CURRENT || _gimmickType == AppDefine.MS_GIMMICK_RANDOM_AIR_CURRENT) {
			//気流エフェクトの初期生成
			GameObject windObj = cf.CreateMissionWind (gValue.ToString ());
			// The effect is looked up by gValue as a string, then parented and reset to scale 1 at
			// the gimmick's origin.
			windObj.transform.parent = gameObject.transform;
			windObj.transform.localScale = new Vector3 (1, 1, 1);
			windObj.transform.localPosition = new Vector3 (0, 0, 0);

			//風方向によってオブジェクトを回転させる
			GameObject windObjChild = windObj.transform.FindChild ("GimmickWind").gameObject;
			// Only the GimmickWind child turns: up 0, left 90, right -90 and down 180 degrees
			// about z; any other value keeps the prefab's rotation.
			switch (gValue) {
			//上向き
			case AppDefine.MS_AIR_CURRENT_DIRECT_VALUE_UP:
				windObjChild.transform.localEulerAngles = new Vector3 (0, 0, 0);
				break;
			//左向き
			case AppDefine.MS_AIR_CURRENT_DIRECT_VALUE_LEFT:
				windObjChild.transform.localEulerAngles = new Vector3 (0, 0, 90);
				break;
			//右向き
			case AppDefine.MS_AIR_CURRENT_DIRECT_VALUE_RIGHT:
				windObjChild.transform.localEulerAngles = new Vector3 (0, 0, -90);
				break;
			//下向き
			case AppDefine.MS_AIR_CURRENT_DIRECT_VALUE_DOWN:
				windObjChild.transform.localEulerAngles = new Vector3 (0, 0, 180);
				break;
			default:
				break;
			}

			//UI用表示オブジェクトを作成 （ GimmickWindIcon_1には「上昇気流・下降気流・ランダム」、GimmickWindIcon_2には「上昇気流・下降気流」のみ生成 目的：ランダム時のアイコン被りを防止するため ）
			if (null != gameObject.transform.FindChild ("GimmickWindIcon_1")) {
				//GimmickWindIcon_1
				_ssrootIcon1 = gameObject.transform.FindChild ("GimmickWindIcon_1/GimmickWindIcon/Gimmick_GaleCaution").gameObject.GetComponent<Script_SpriteStudio_PartsRoot> ();
			}

			if (null != gameObject.transform.FindChild ("GimmickWindIcon_2")) {
				//GimmickWindIcon_2
			}

			_cbNo = 0;

			if (_gimmickType == AppDefine.MS_GIMMICK_UP_AIR_CURRENT) {
			} else if (_gimmickType == AppDefine.MS_GIMMICK_DOWN_AIR_CURRENT) {
			} else if (_gimmickType == AppDefine.MS_GIMMICK_RANDOM_AIR_CURRENT) {
			}
		} else if (_gimmickType == AppDefine.MS_GIMMICK_TYPE_WARP){
			// Warp and destroy zones share the Warp/ItemEffect_3 animation and hook
			// FinishAnimationCallBack to its end, so each later ChangeSsAnimation on them ends in
			// that callback with the current _cbNo.
			_ssrootIcon1 = gameObject.transform.FindChild ("Warp/ItemEffect_3").gameObject.GetComponent<Script_SpriteStudio_PartsRoot> ();
			//コールバックの登録
			_ssrootIcon1.FunctionPlayEnd = FinishAnimationCallBack;

			_cbNo = AppDefine.MGI_PAT_CB_FOR_WARP;
		} else if (_gimmickType == AppDefine.MS_GIMMICK_TYPE_DESTROY){
			_ssrootIcon1 = gameObject.transform.FindChild ("Warp/ItemEffect_3").gameObject.GetComponent<Script_SpriteStudio_PartsRoot> ();
			//コールバックの登録
			_ssrootIcon1.FunctionPlayEnd = FinishAnimationCallBack;

			_cbNo = AppDefine.MGI_PAT_CB_FOR_DESTROY;
		}

	}

	void OnTriggerEnter2D(Collider2D c) {
		//気球と判定された場合
		if ("CharacterSsObj" == c.gameObject.name) {
			//上昇気流のみ
			if (_gimmickType == AppDefine.MS_GIMMICK_UP_AIR_CURRENT) {
				//ギミックを生成
				gameObject.transform.FindChild ("GimmickAirLight").gameObject.SetActive (true);

				//指定秒数おきにギミックをon/offする
				StartCoroutine("CoroutineStartIntervalWind",1.0f);

			//下降気流のみ
			} else if (_gimmickType == AppDefine.MS_GIMMICK_DOWN_AIR_CURRENT) {
				//ギミックを生成
				gameObject.transform.FindChild ("GimmickAirLight").gameObject.SetActive (true);
			} else if (_gimmickType == AppDefine.MS_GIMMICK_RANDOM_AIR_CURRENT) {
				//指定秒数おきにランダムにon/offする
				StartCoroutine("CoroutineStartRandomWind",2.0f);
			//ワープゾーン
			} else if (_gimmickType == AppDefine.MS_GIMMICK_TYPE_WARP){
				Debug.Log("warp enter");
				// Disabling the collider keeps the warp from firing again while the character is
				// being pulled in.
				gameObject.GetComponent<BoxCollider2D>().enabled=false;

				c.gameObject.GetComponent<MissionCharacterView>().PauseCharaMove();
				c.gameObject.GetComponent<MissionCharacterSpriteStudioView>().PauseAnimation();

				//boost off
				foreach(Transform child in c.gameObject.transform){
					// Finds the boost particle child by the character id padded to two digits, so
					// charaId 3 gives boostparticles_03, and hides only that child.
					string boostParticles = "boostparticles_" + string.Format("{0:D2}",c.gameObject.GetComponent<MissionCharacterView>().charaId);
					if(child.gameObject.name != boostParticles)continue;

					GameObject tmpBoost = child.gameObject;
					Debug.Log("boost:"+tmpBoost.name);
					tmpBoost.SetActive(false);
				}

				// A white block layer is placed under FixCamera at its origin and destroyed 5.5 s
				// later by the delayed Destroy.
				GameObject whiteBlock = cf.CreateBlockLayerWhite();
				whiteBlock.transform.parent = GameObject.Find("FixCamera").gameObject.transform;
				whiteBlock.transform.localScale = new Vector3(1,1,1);
				whiteBlock.transform.localPosition = new Vector3(0,0,0);

				Destroy(whiteBlock,5.5f);

				Debug.Log("chara distance:" + c.transform.position);
				Debug.Log("warp distance:" + this.transform.position);


				//splash to warp hole
				Hashtable args = new Hashtable();

				// MoveBy takes an offset, so the gap between the gimmick's and the character's
				// world positions is used; with the hole at x 5 and the character at x 2, the
				// character moves by 3 over 1 s.
				args.Add("x", this.transform.position.x - c.transform.position.x);
				args.Add("y", this.transform.position.y - c.transform.position.y);
				args.Add("time", 1f);

				iTween.MoveBy(c.gameObject,args);

				// The character is kept for InvokeWarpHole, whose 1 s delay matches the tween
				// time, so it runs when the pull ends.
				_warpCharaObj = c.gameObject;

				Invoke("InvokeWarpHole",1.0f);
			//粉砕ゾーン
			} else if (_gimmickType == AppDefine.MS_GIMMICK_TYPE_DESTROY){
				// A destroy zone shows its Warp child and switches the character's matching boost
				// particles on, the reverse of the warp's switch-off.
				gameObject.transform.FindChild ("Warp").gameObject.SetActive (true);

				//boost on
				foreach(Transform child in c.gameObject.transform){

					string boostParticles = "boostparticles_" + string.Format("{0:D2}",c.gameObject.GetComponent<MissionCharacterView>().charaId);
					if(child.gameObject.name != boostParticles)continue;

					GameObject tmpBoost = child.gameObject;
					tmpBoost.SetActive(true);
				}
			}
				
		}
	}
	void CompleteHandler(GameObject obj) {
		Debug.Log("itween complete");
	}

	/// <summary>
	/// Runs 1 s after entering a warp: it scales the character out with argument 0.5 and plays the
	/// warp animation once, and that animation's end callback warps the mission and destroys this
	/// gimmick.
	/// </summary>
	void InvokeWarpHole(){
		_warpCharaObj.GetComponent<MissionCharacterView>().ScaleOutCharacter(0.5f);
		ChangeSsAnimation(AppDefine.MGI_WIND_ICON_ANIME_WARP,AppDefine.ANIME_LOOP_ONCE,AppDefine.MGI_ANIME_CB_NO_WARP);
	}

	/// <summary>
	/// Runs every physics step while the character stays inside, so each value is rebuilt from base
	/// values instead of being multiplied onto the current one.
	/// </summary>
	void OnTriggerStay2D(Collider2D c) {
		if ("CharacterSsObj" == c.gameObject.name) {
			if (_gimmickType == AppDefine.MS_GIMMICK_UP_AIR_CURRENT || _gimmickType == AppDefine.MS_GIMMICK_DOWN_AIR_CURRENT || _gimmickType == AppDefine.MS_GIMMICK_RANDOM_AIR_CURRENT) {
				//風攻撃の無効化フラグがたっていればreturn
				if (c.gameObject.GetComponent<MissionCharacterView> ().ignoreWind) {
					// ignoreWind skips every air effect, including the speed reset below.
					return;
				}
				
				float cGrav = c.gameObject.GetComponent<MissionCharacterView> ().baseGravity;

				if (!_isValid && _gimmickType == AppDefine.MS_GIMMICK_UP_AIR_CURRENT) {
					c.gameObject.GetComponent<MissionCharacterView> ().speed = c.gameObject.GetComponent<MissionCharacterView> ().rocketSpeed;
					return;
				}

				switch (_gimmickValue) {
				//上方向 重力の80、120%→重力を負数にする
				case AppDefine.MS_AIR_CURRENT_DIRECT_VALUE_UP:
					// Up current, with base gravity 1: a non-negative scale becomes 0.8 and a
					// negative one becomes -1.2, so falling slows and rising speeds up.
					if (0f <= c.gameObject.GetComponent<Rigidbody2D> ().gravityScale)
						c.gameObject.GetComponent<Rigidbody2D> ().gravityScale = cGrav * 0.8f;
					else
						c.gameObject.GetComponent<Rigidbody2D> ().gravityScale = cGrav * 1.2f * -1;
					break;

				//左方向 速度を65%
				case AppDefine.MS_AIR_CURRENT_DIRECT_VALUE_LEFT:
					// Side currents scale rocketSpeed, not the current speed, so repeating this
					// every step gives the same value instead of compounding.
					c.gameObject.GetComponent<MissionCharacterView> ().speed = c.gameObject.GetComponent<MissionCharacterView> ().rocketSpeed * 0.65f;
					break;

				//右方向 速度を135%
				case AppDefine.MS_AIR_CURRENT_DIRECT_VALUE_RIGHT:
					c.gameObject.GetComponent<MissionCharacterView> ().speed = c.gameObject.GetComponent<MissionCharacterView> ().rocketSpeed * 1.35f;
					break;

				//下方向 重力の120%、80%→重力が負ならそのままでOK(上方向にこの乗算値で引っ張られる) 重力が正なら負数ににしてやる
				case AppDefine.MS_AIR_CURRENT_DIRECT_VALUE_DOWN:
					// The down current mirrors the up case: with base gravity 1, a non-negative
					// scale becomes 1.2 and a negative one becomes -0.8.
					if (0f <= c.gameObject.GetComponent<Rigidbody2D> ().gravityScale)
						c.gameObject.GetComponent<Rigidbody2D> ().gravityScale = cGrav * 1.2f;
					else
						c.gameObject.GetComponent<Rigidbody2D> ().gravityScale = cGrav * 0.8f * -1;
					break;

				default:
					break;
				}
			}
		}
	}

	//trigger終了時
	void OnTriggerExit2D(Collider2D c) {
		// Air currents act for only one pass, because leaving resets speed to rocketSpeed and
		// destroys the gimmick. A destroy zone instead plays its end animation once, and its
		// callback destroys it.
		if ("CharacterSsObj" == c.gameObject.name) {
			
			//上昇気流・下降気流・ランダム気流の場合は抜けた際に自身を消す
			if (_gimmickType == AppDefine.MS_GIMMICK_UP_AIR_CURRENT || _gimmickType == AppDefine.MS_GIMMICK_DOWN_AIR_CURRENT || _gimmickType == AppDefine.MS_GIMMICK_RANDOM_AIR_CURRENT) {
				c.gameObject.GetComponent<MissionCharacterView> ().speed = c.gameObject.GetComponent<MissionCharacterView> ().rocketSpeed;

				Destroy (gameObject);
			} else if (_gimmickType == AppDefine.MS_GIMMICK_TYPE_DESTROY){
				//粉砕ゾーンならアニメーションが終わったら消す
				ChangeSsAnimation (AppDefine.MGI_WIND_ICON_ANIME_DESTROY_END, AppDefine.ANIME_LOOP_ONCE, AppDefine.MGI_ANIME_CB_NO_DESTROY_END);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		//移動ギミックのみ、動いている事を確認
		if (_gimmickType == AppDefine.MS_GIMMICK_TYPE_MOVE) {
			// Each frame, the tweens are enabled only while mmc.mapPartsPause is true and disabled
			// otherwise; the hit-move type first checks that a TweenPosition exists.
			if (mmc.mapPartsPause) {
				gameObject.GetComponent<TweenPosition> ().enabled = true;
			} else {
				gameObject.GetComponent<TweenPosition> ().enabled = false;
			}
		} else if (_gimmickType == AppDefine.MS_GIMMICK_TYPE_ROTATE) {
			if (mmc.mapPartsPause) {
				gameObject.GetComponent<TweenRotation> ().enabled = true;
			} else {
				gameObject.GetComponent<TweenRotation> ().enabled = false;
			}
		} else if (_gimmickType == AppDefine.MS_GIMMICK_TYPE_HIT_MOVE) {
			//ぶつかると戻るやうごきエリア
			if (null != gameObject.GetComponent<TweenPosition> ()) {
				if (mmc.mapPartsPause) {				
					gameObject.GetComponent<TweenPosition> ().enabled = true;
				} else {
					gameObject.GetComponent<TweenPosition> ().enabled = false;
				}
			}

		}
	}

	/// <summary>
	/// Plays animation aniNo on _ssrootIcon1 with loopCnt loops left and stores cb, which
	/// FinishAnimationCallBack reads when playback ends. _ssrootIcon1 is set only in Init, for the
	/// GimmickWindIcon_1 case and for warp and destroy zones.
	/// </summary>
	public void ChangeSsAnimation(int aniNo,int loopCnt,int cb){
		_ssrootIcon1.AnimationNo = aniNo;
		_ssrootIcon1.AnimationPlay (-1, -1, -1, 0F, Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
		_ssrootIcon1.CountLoopRemain = loopCnt;//ループ回数
		_cbNo = cb;//コールバック機能番号指定
	}

	//アニメーション終了時のコールバック
	public bool FinishAnimationCallBack(GameObject objCtl)
	{
		//アニメーション更新順番に
		//開始
		if (_cbNo == AppDefine.MGI_ANIME_CB_NO_UP_GIMMICK) {
			// UP_GIMMICK plays the directional animation and activates the current. UP_GIMMICK_ADD
			// plays the empty animation and deactivates it. EFFECT_END matches no branch, so the
			// chain stops there. Left and right reuse the down and up numbers plus 3.
			GameObject tmpAir =gameObject.transform.FindChild ("GimmickAirLight").gameObject;

			//上昇気流
			switch (_gimmickValue) {
			case AppDefine.MS_AIR_CURRENT_DIRECT_VALUE_UP:
				ChangeSsAnimation (AppDefine.MGI_WIND_ICON_ANIME_UP, AppDefine.ANIME_LOOP_ONCE, AppDefine.MGI_ANIME_CB_NO_UP_GIMMICK_ADD);
				break;
			//左向き
			case AppDefine.MS_AIR_CURRENT_DIRECT_VALUE_LEFT:	//左向き(横方向)
				ChangeSsAnimation (AppDefine.MGI_WIND_ICON_ANIME_DOWN+3, AppDefine.ANIME_LOOP_ONCE, AppDefine.MGI_ANIME_CB_NO_UP_GIMMICK_ADD);
				break;
			//右向き
			case AppDefine.MS_AIR_CURRENT_DIRECT_VALUE_RIGHT:	//右向き(横方向)
				ChangeSsAnimation (AppDefine.MGI_WIND_ICON_ANIME_UP+3, AppDefine.ANIME_LOOP_ONCE, AppDefine.MGI_ANIME_CB_NO_UP_GIMMICK_ADD);
				break;
			//下向き
			case AppDefine.MS_AIR_CURRENT_DIRECT_VALUE_DOWN:
				ChangeSsAnimation (AppDefine.MGI_WIND_ICON_ANIME_DOWN, AppDefine.ANIME_LOOP_ONCE, AppDefine.MGI_ANIME_CB_NO_UP_GIMMICK_ADD);
				break;
			default:
				break;
			}
				
			//気球に影響する処理をし出す
			_isValid = true;

			tmpAir.SetActive (true);
		}

		//終了
		else if (_cbNo == AppDefine.MGI_ANIME_CB_NO_UP_GIMMICK_ADD) {
			GameObject tmpAir =gameObject.transform.FindChild ("GimmickAirLight").gameObject;

			//消去アニメに
			ChangeSsAnimation (AppDefine.MGI_WIND_ICON_ANIME_NONE, AppDefine.ANIME_LOOP_ONCE, AppDefine.MGI_ANIME_CB_NO_EFFECT_END);

			tmpAir.SetActive (false);

			//気球に影響する処理をストップ
			_isValid = false;
		}
		//ワープ時
		else if (_cbNo == AppDefine.MGI_ANIME_CB_NO_WARP) {
			// The warp target is the Warp child's tag parsed as an int, so that tag must be
			// numeric or int.Parse throws.
			mmc.WarpMission(int.Parse(gameObject.transform.FindChild ("Warp").gameObject.tag));
			Destroy(gameObject);
		}
		//粉砕時
		else if (_cbNo == AppDefine.MGI_PAT_CB_FOR_DESTROY) {
			//アニメをループしだす
			ChangeSsAnimation(AppDefine.MGI_WIND_ICON_ANIME_DESTROY,AppDefine.ANIME_LOOP_INFINITE,AppDefine.MGI_PAT_CB_FOR_DESTROY_POINTED);
		}
		//粉砕エリアから抜けた時
		else if (_cbNo == AppDefine.MGI_ANIME_CB_NO_DESTROY_END) {
			//自身を消す
			Destroy(gameObject);
		}

		// True is returned whichever branch ran; the looping destroy animation's DESTROY_POINTED
		// number matches none of them.
		return true;
	}

	/// <summary>
	/// Toggles the up current. The first wait is 0 s, so with _isValid true it switches off almost
	/// at once, then flips every t seconds; with t = 1 it is off at 0, on at 1 and off at 2.
	/// </summary>
	IEnumerator CoroutineStartIntervalWind(float t) {
		GameObject airObj =gameObject.transform.FindChild ("GimmickAirLight").gameObject;
		float tmpSec = 0.0f;

		while(true) {
			yield return new WaitForSeconds(tmpSec);
			if (_isValid) {
				airObj.SetActive (false);

				_isValid = false;
			} else {
				airObj.SetActive (true);

				_isValid = true;
			}

			tmpSec = t;
		}
	}

	//ランダム気流専用
	IEnumerator CoroutineStartRandomWind(float t) {
		// Alternates strictly instead of at random. After a 0 s wait the first pass makes a down
		// current turned 180 degrees, the next pass an up current at 0, and so on every t seconds
		// (2 s from the caller).
		GameObject airObj =gameObject.transform.FindChild ("GimmickAirLight").gameObject;
		airObj.SetActive (true);
		float tmpSec = 0.0f;
		bool upFlg = true;

		while(true) {
			yield return new WaitForSeconds(tmpSec);

			//上昇
			if (upFlg) {
				airObj.transform.localEulerAngles = new Vector3 (0, 0, 180);
				_gimmickValue = AppDefine.MS_AIR_CURRENT_DIRECT_VALUE_DOWN;
				upFlg = false;
			} else {
				airObj.transform.localEulerAngles = new Vector3 (0, 0, 0);
				_gimmickValue = AppDefine.MS_AIR_CURRENT_DIRECT_VALUE_UP;
				upFlg = true;
			}

			tmpSec = t;
		}
	}
}
