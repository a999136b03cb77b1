/*
 * Controls the player character during a mission. InitCharacterSetting loads speed, fuel and
 * physics from the character data, then applies item and passive effects. CatapultChara starts
 * play by making the body dynamic and setting moveFlg, after which Update pushes the character
 * right by speed each frame. Hits and wall climbs share the guard counters, _freezeFlg and
 * _charaActStatus; status 2 marks a miss and blocks any later hit or climb. Fuel drains in a
 * coroutine between StartUseFuel and StopUseFuel. Timed effects use Invoke, coroutines and iTween,
 * and restore the base values afterwards.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class MissionCharacterView : MonoBehaviour {
	public MissionManageController mmc;
	MissionStageFactory msf;

	/*可変変数*/
	public bool moveFlg;
	public bool pauseFlg;
	public float speed;

	/// <summary>
	/// This mirrors the data value. Physics uses the Rigidbody2D gravityScale, and the timed boosts
	/// restore that from _baseGravity, not from this.
	/// </summary>
	[SerializeField] float _gravity;
	public float gravity {
		get {
			return _gravity;
		} set {
            _gravity = value;
		}
	}

	float _baseGravity;
	public float baseGravity {
		get {
			return _baseGravity;
		} set {
			_baseGravity = value;
		}
	}

	float _baseLinear;
	public float baseLinear {
		get {
			return _baseLinear;
		} set {
			_baseLinear = value;
		}
	}

	float _cannonSpeed; //キャラクターが作った発射台が落ちたあと
	public float cannonSpeed {
        get {
            return _cannonSpeed;
        } set {
            _cannonSpeed = value;
        }
    } 

    int _reticleSpeed; //未調整
    public int reticleSpeed {
        get {
            return _reticleSpeed;
        } set {
            _reticleSpeed = value;
        }
    }

    [SerializeField] float _rocketSpeed;
    public float rocketSpeed {
        get {
            return _rocketSpeed;
        } set {
            _rocketSpeed = value;
        }
    }
    
    int _charaId;
    public int charaId {
        get {
            return _charaId;
        } set {
            _charaId = value;
        }
    }
    
    /// <summary>
    /// currentPos follows the character only while it is neither moving nor paused, so it holds
    /// where the character sat before launch. CatapultChara places the launcher from it.
    /// </summary>
    [SerializeField] Vector3 currentPos;
    /// <summary>
    /// Update rebuilds x and y from the current position, so only z is taken from what SetNextPos
    /// stored.
    /// </summary>
    [SerializeField] Vector3 nextPos;

    [SerializeField] float _charaFuel;
    public float charaFuel {
        get {
            return _charaFuel;
        } set {
            _charaFuel = value;
        }
    }

    [SerializeField] float _charaFuelMax;
    public float charaFuelMax {
        get {
            return _charaFuelMax;
        } set {
            _charaFuelMax = value;
        }
    }

    int _passiveItem;
    public int passiveItem {
        get {
            return _passiveItem;
        } set {
            _passiveItem = value;
        }
    }

    /// <summary>
    /// Set to Const.CHARACTER.ACTIVE on init and to 2 on a miss. MountChara and CollisionChara do
    /// nothing once it is 2.
    /// </summary>
    int _charaActStatus;
    public int charaActStatus {
        get {
            return _charaActStatus;
        } set {
            _charaActStatus = value;
        }
    }

    int _actItemStatus;
	public int actItemStatus {
		get {
			return _actItemStatus;
		} set {
			_actItemStatus = value;
		}
	}

    /// <summary>
    /// MountChara sets this to 7 while climbing, and that makes ResumeCharaMove leave the character
    /// paused.
    /// </summary>
    int _pasItemStatus;
	public int pasItemStatus {
		get {
			return _pasItemStatus;
		} set {
			_pasItemStatus = value;
		}
	}

    /// <summary>
    /// Climbs left. While this is above zero, a wall contact climbs instead of counting as a hit.
    /// </summary>
    [SerializeField] int _mountAllowCount;
    public int mountAllowCount {
        get {
            return _mountAllowCount;
        } set {
            _mountAllowCount = value;
        }
    }

    /// <summary>
    /// Guarded hits left. At zero or below, the next counted hit is a miss.
    /// </summary>
    [SerializeField] int _colliAllowCount;
    public int colliAllowCount {
        get {
            return _colliAllowCount;
        } set {
            _colliAllowCount = value;
        }
    }

    bool _ignoreWind;
    public bool ignoreWind {
        get {
            return _ignoreWind;
        } set {
            _ignoreWind = value;
        }
    }

    /// <summary>
    /// Seconds of guard left. CoroutineSubInvincibleTimer counts it down by one each second.
    /// </summary>
    [SerializeField] float _invicibleTime;
    public float invicibleTime {
        get {
            return _invicibleTime;
        } set {
            _invicibleTime = value;
        }
    }

    float _charaBaseEmissionRate;
    public float charaBaseEmissionRate {
        get {
            return _charaBaseEmissionRate;
        } set {
            _charaBaseEmissionRate = value;
        }
    }

    /// <summary>
    /// Fuel taken on each CoroutineUseFuel tick: 1 by default, 0 with the NoConsume item or
    /// passive.
    /// </summary>
    float charaUseFuel;

	float _effectPosX;
	public float effectPosX {
		get {
			return _effectPosX;
		} set {
            _effectPosX = value;
		}
	}

	float _effectPosY;
	public float effectPosY {
		get {
			return _effectPosY;
		} set {
			_effectPosY = value;
		}
	}

	/// <summary>
	/// While true, CollisionChara ignores hits. It is set during a guard reaction and while
	/// climbing.
	/// </summary>
	bool _freezeFlg; //ガード中は操作不能というごまかし
    /*可変変数 おわり*/

	// Use this for initialization
	void Awake () {
        mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController>();
        msf = GameObject.Find("MissionStageFactory").gameObject.GetComponent<MissionStageFactory>();

        pauseFlg = false; 
	}
	
	// Use this for initialization
	void Start () {
	}

    public void Init(CommonCharacterData ccd, Dictionary<int, CommonItemData> cidDic) {
        InitCharacterSetting(ccd, cidDic);
    }
	
	// Update is called once per frame
	void Update () {
		// Vector3.Lerp clamps t to 1, so with t above 100 the position jumps to nextPos each
		// frame. The net step is speed times deltaTime on x; for example, speed 300 at 60 fps
		// moves 5 units.
		if (moveFlg) {
            //徐々に動く
            currentPos.y = transform.localPosition.y;
            nextPos.x = transform.localPosition.x + (Time.deltaTime * speed);
            nextPos.y = transform.localPosition.y;
            transform.localPosition = Vector3.Lerp(transform.localPosition, nextPos, 100 + Time.deltaTime);
		}else if(!pauseFlg){
			// This runs only while neither moving nor paused, so during a pause currentPos keeps
			// its last value.
			currentPos = transform.localPosition;
		}
	}

    /*パッシブSS*/
    public void SetPassiveSsCharacter(Dictionary<int, CommonItemData> cidDic) { //このキャラが使用できるバフを作る
        // Each item with id 107 adds one effect using that item's effectId and effectValue. The
        // effect is parented to the character with x mirrored to -effectPosX.
        foreach (KeyValuePair<int, CommonItemData> kvp in cidDic) {
            if (kvp.Value.itemId == 107) {
                GameObject fx = msf.CreateMissionItemEffect(kvp.Value.effectId);
                fx.transform.parent = this.gameObject.transform;
                fx.transform.localScale = new Vector3(1f, 1f, 1f);
                fx.transform.localPosition = new Vector3(_effectPosX * -1, _effectPosY, 0f);
                fx.transform.FindChild("11_ItemEffect").gameObject.AddComponent<MissionItemEffectSsView>();
                fx.transform.FindChild("11_ItemEffect").gameObject.GetComponent<MissionItemEffectSsView>().Init(kvp.Value.effectId, kvp.Value.effectValue, 0, this.gameObject);
            }
        }

        // The character's own passive 107 adds a fixed effect 11 with value 200. With a 107 item
        // as well, two effects are attached.
        if (_passiveItem == 107) {
            GameObject fx = msf.CreateMissionItemEffect(11);
            fx.transform.parent = this.gameObject.transform;
            fx.transform.localScale = new Vector3(1f, 1f, 1f);
            fx.transform.localPosition = new Vector3(_effectPosX * -1, _effectPosY, 0f);
            fx.transform.FindChild("11_ItemEffect").gameObject.AddComponent<MissionItemEffectSsView>();
            fx.transform.FindChild("11_ItemEffect").gameObject.GetComponent<MissionItemEffectSsView>().Init(11, 200, 0, this.gameObject);
        }
    }
    /*パッシブSS おわり*/

    /*パッシブアイテム*/
    void SetCharacterPassiveItem() {
        // This runs last in InitCharacterSetting, so the character's own passive overrides item
        // values. For example, passive 103 sets the guard count to 1 even if an item gave 3.
        if (_passiveItem == 101) { //Mount1 //マスターデータ変わったので使用しない　アイテム取得時のみ
            _mountAllowCount = 1;
        }else if (_passiveItem == 102){ //Mount3 //マスターデータ変わったので使用しない　アイテム取得時のみ
            _mountAllowCount = 3;
        }else if (_passiveItem == 103) { //HitBound
            _colliAllowCount = 1;
            PhysicsMaterial2D pm = Resources.Load("Materials/CharacterBoundMaterial") as PhysicsMaterial2D;
            this.gameObject.GetComponent<BoxCollider2D>().sharedMaterial = pm;
        }else if (_passiveItem == 104) { //Fuel1.5
            _charaFuelMax *= 1.5f;
        }else if (_passiveItem == 105) { //NoConsume
            charaUseFuel = 0;
        } else if (_passiveItem == 106) { //Resist
            _ignoreWind = true;
        }else if (_passiveItem == 107) { //バフ（上の関数）
        }
    }
    /*パッシブアイテム おわり*/

	public void InitCharacterSetting(CommonCharacterData ccData, Dictionary<int, CommonItemData> cidDic){
        // Order matters here. Defaults are reset first, then items adjust them, the tank is
        // filled, physics is set, and the character's own passive is applied last.
        Debug.Log("ex:" + ccData.explanation);
        _cannonSpeed = 3.0f; //canon落下までのスピード
        _charaActStatus = (int)Const.CHARACTER.ACTIVE; //キャラ状態
        charaUseFuel = 1; //燃料消費
		moveFlg = false; //画面に修正
        speed = ccData.rocketSpeed;
        _rocketSpeed = ccData.rocketSpeed;
        _mountAllowCount = 0; //よじのぼれる回数カウンタ
        _colliAllowCount = 0; //ぶつかれる回数カウンタ
        _ignoreWind = false; //追い風の影響反映フラグ
        _invicibleTime = 0; //無敵時間
        _charaFuelMax = ccData.fuelMax;
        _passiveItem = ccData.passive;
        _effectPosX = ccData.effectPosX;
        _effectPosY = ccData.effectPosY;

        _freezeFlg = false; //負荷時間フラグ

		// Several items combine. Two 104 items with value 1.5 turn a max of 100 into 225. For
		// 101/102 and for 103, the last matching item in the dictionary's order wins.
		foreach(KeyValuePair<int, CommonItemData> kvp in cidDic) { //アイテムが持っているパッシブデータを取得してキャラクター性能に反映
            if(kvp.Value.itemId == 103) { //HitBound
				_colliAllowCount = (int)kvp.Value.effectValue;
                PhysicsMaterial2D pm = Resources.Load("Materials/CharacterBoundMaterial") as PhysicsMaterial2D;
                this.gameObject.GetComponent<BoxCollider2D>().sharedMaterial = pm;
			}
			if(kvp.Value.itemId == 104) { //Fuel1.5
				_charaFuelMax *= kvp.Value.effectValue;
			}
			if(kvp.Value.itemId == 105) { //NoConsume
				charaUseFuel = 0;
			}
			if(kvp.Value.itemId == 106) { //Resist
				_ignoreWind = true;
			}
			if(kvp.Value.itemId == 101 || kvp.Value.itemId == 102){
				_mountAllowCount = (int)kvp.Value.effectValue;
			}
        }

		// The tank is filled from the max as adjusted by the items so far.
		_charaFuel = _charaFuelMax; //燃料を満タンで始める

		// Drag and gravityScale come straight from the data. _baseLinear and _baseGravity keep the
		// same values so the timed boosts can restore them.
		this.gameObject.GetComponent<Rigidbody2D>().drag = ccData.linear; //linearを設定
		this.gameObject.GetComponent<Rigidbody2D>().gravityScale = ccData.gravity; //gravityを設定
        _reticleSpeed = ccData.rSpeed;

		_actItemStatus = AppDefine.ITEM_EFFECT_01_TEMPORARY_RESET; //アイテム使用フラグ settingStatus/useStatus
		_pasItemStatus = AppDefine.ITEM_EFFECT_01_TEMPORARY_RESET; //パッシブアイテム状態フラグ

        _gravity = ccData.gravity;
        _baseGravity = ccData.gravity; //重力
        _baseLinear = ccData.linear; //空気抵抗
        SetCharacterPassiveItem();
    }



    public void SetCurrentPos(Vector3 xyz){
		currentPos = xyz;
	}


    public void SetNextPos(Vector3 xyz){
		nextPos = xyz;
	}

	/*キャラクターの動作を停止*/
	public void PauseCharaMove(){
		moveFlg = false;
		pauseFlg = true;
		// A kinematic body is not moved by gravity or collisions. ResumeCharaMove or CatapultChara
		// turns physics back on.
		this.GetComponent<Rigidbody2D> ().isKinematic = true;
	}

	/*キャラクターの動作を再開*/
	public void ResumeCharaMove(int missionStatus){
        // missionStatus 0 keeps the character frozen even though the pause is lifted. While the
        // action item is in status 2, or while climbing (status 7), the pause is left in place.
        if (missionStatus == AppDefine.MSTAT_WAIT_CATAPULT_BOOST) { //アイテムの制御を無効化
            pauseFlg = false;
            moveFlg = false;
            GetComponent<Rigidbody2D>().isKinematic = true;
        } else if (_actItemStatus == (int)Const.PARTSSKILL.CUTOUTWAIT) { //監視カメラの制御を有効化

        } else if (_pasItemStatus == 7) {
    
        } else { 
            // Only this branch restarts movement and physics. In the item and climb cases the
            // character stays paused until their status changes.
            pauseFlg = false;
            moveFlg = true;
            GetComponent<Rigidbody2D>().isKinematic = false;
        }
	}

    /*燃料消費*/
    public void StartUseFuel() { //吹き出し用エフェクト
        foreach (Transform child in this.gameObject.transform) {
            // Matches the child named boostparticles_ plus the two-digit id; for example, charaId
            // 4 gives boostparticles_04. Its emission is set to the full base rate.
            if (child.gameObject.name != "boostparticles_" + string.Format("{0:D2}", charaId)) {
                continue;
            }

            GameObject boostParticle = child.gameObject;
            boostParticle.GetComponent<ParticleSystem>().emissionRate = _charaBaseEmissionRate;
        }

        // WaitForSeconds resumes at most once per frame, so with 0.001 s the fuel drains by
        // charaUseFuel about once per frame.
        StartCoroutine("CoroutineUseFuel", 0.001f);
    }

    public void StopUseFuel() {
        foreach (Transform child in this.gameObject.transform) {
            if (child.gameObject.name != "boostparticles_" + string.Format("{0:D2}", charaId)) {
                continue;
            }

            GameObject boostParticle = child.gameObject;

            // When the boost stops, idle emission is 1% of the base rate for character 4 and 10%
            // for the others.
            if (_charaId == 4) { //ブテナガ
                boostParticle.GetComponent<ParticleSystem>().emissionRate = _charaBaseEmissionRate * 0.01f;
            } else {
                boostParticle.GetComponent<ParticleSystem>().emissionRate = _charaBaseEmissionRate * 0.1f;
            }
        }

        // Draining stops here. The fuel rises again only through RecoveryFuel.
        StopCoroutine("CoroutineUseFuel");
    }

    public void RecoveryFuel(float fPercent) {
        // Adds a share of the max, then caps it. For example, max 100, fuel 80 and fPercent 0.3
        // give 110, which is clamped to 100.
        _charaFuel += _charaFuelMax * fPercent;

        if(_charaFuelMax <= _charaFuel) {
          _charaFuel = _charaFuelMax;
        }
    }

    public void ChangeFreezeFlg(bool flg) {
        _freezeFlg = flg;
    }
    /*燃料消費 おわり*/

    public void MountChara(GameObject colliObj) { //のぼる
        Debug.Log("Mount");

        if (_charaActStatus == 2) { //ミスフラグ
            return;
        }

        // Walls whose colliFlg is false are ignored entirely.
        if (!colliObj.GetComponent<MissionBlockWallView>().colliFlg) {
            return;
        }


        // With no climbs left, the wall contact is handled as a hit.
        if (_mountAllowCount <= 0) {
            CollisionChara(colliObj);
        } else {
            // _freezeFlg blocks hits during the climb, and status 7 stops ResumeCharaMove from
            // restarting motion. PauseCharaMove then stops the body.
            _freezeFlg = true;
            _mountAllowCount--;
            _pasItemStatus = 7;
            GetComponent<MissionCharacterSpriteStudioView>().ChangeCharaAnimation(7, AppDefine.ANIME_LOOP_INFINITE, 0); //のぼるモーション開始
            PauseCharaMove();
        }
    }

    public void CollisionChara(GameObject cObj) { //ぶつかる
        // A global invincibility flag in CharacterGameDataController cancels every hit before
        // anything else runs.
        if (GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>().mutekiFlg) { //無敵フラグ
            return;
        }

        // Sound effects are stopped before the miss and freeze checks, so even an ignored hit
        // silences them.
        SoundManager.Instance.StopSE();

        if (_charaActStatus == 2) { //ミスフラグ
            return;
        }

        if (_freezeFlg) { //ガード成立中に再度判定
            return;
        }

        if("DeathWall" == cObj.tag) { //ぶつかっただけではミスにならない（画面右端に行った場合はミスになる）
            // Zeroing the count makes this contact a miss, however many guards were left.
            _colliAllowCount = 0;
        }


        if (0 >= _colliAllowCount) {
            // Miss path: the boost button is disabled, explosion motion 9 plays once, and status 2
            // blocks any later hit or climb.
            GameObject _boostBtnObj = mmc.missionUI.transform.FindChild("MenuObject/BoostButton").gameObject;
            _boostBtnObj.GetComponent<MissionTouchBoostBtn>().validity = false; //操作停止

            GetComponent<MissionCharacterSpriteStudioView>().ChangeCharaAnimation(9, AppDefine.ANIME_LOOP_ONCE, 0); //爆発して退場モーション開始。300f

            _charaActStatus = 2; //ミスフラグ

            StopCoroutine("CoroutineSubInvincibleTimer"); //ガード消滅に当たり判定に引っかかった時（無敵中は動かない）

            // The test also passes at exactly 0. So a miss with no guard time left still hides the
            // guard icon and destroys the copies CopyChara_1 and CopyChara_2 under the same
            // parent.
            if (0f <= _invicibleTime) {
                GameObject _pauseObj = mmc.missionUI.transform.FindChild("PauseObject").gameObject;
                _pauseObj.transform.FindChild("Guard").gameObject.SetActive(false);

                if (null != transform.parent.transform.FindChild("CopyChara_1")) {
                    Destroy(transform.parent.transform.FindChild("CopyChara_1").gameObject);
                }
                if (null != transform.parent.transform.FindChild("CopyChara_2")) {
                    Destroy(transform.parent.transform.FindChild("CopyChara_2").gameObject);
                }
            }

            // The voice depends on the character id. Ids 1 to 4 play SE 6; 5, 6 and 10 play 7; 7
            // to 9 play 8; any other id plays SE 0.
            int seNumber = 0;
            switch (_charaId) {
                case 1:
                case 2:
                case 3:
                case 4:
                    seNumber = 6; //エレファイドっぽい声
                    break;
                case 5:
                case 6:
                case 10:
                    seNumber = 7; //パニック声
                    break;
                case 7:
                case 8:
                case 9:
                    seNumber = 8; //ゴドーっぽい声
                    break;
            }
            SoundManager.Instance.PlaySE(seNumber);

            PauseCharaMove(); //キャラクターの制御を停止

            // After 0.5 s the controller is told the character crashed. The white flash below is
            // removed at the same time.
            Invoke("InvokeCrushChara", 0.5f); //壊れる演出が終わったら

            //ホワイトアウト演出
            GameObject whiteBlock = mmc.cf.CreateBlockLayerWhite();
            whiteBlock.transform.parent = mmc.missionUI.transform;
            whiteBlock.transform.localScale = new Vector3(1f, 1f, 1f);
            whiteBlock.transform.localPosition = new Vector3(0, 0, 0);
            Destroy(whiteBlock, 0.5f);
        } else { //ぶつかり許容回数があればガード演出
            // Guard path: knock-back motion 10 plays once, SE 10 sounds, and guard effect 8 is
            // placed at twice the usual effect offset.
            GetComponent<MissionCharacterSpriteStudioView>().ChangeCharaAnimation(10, AppDefine.ANIME_LOOP_ONCE, 0); //吹き飛ばされる
            SoundManager.Instance.PlaySE(10);

            GameObject _fx = msf.CreateMissionItemEffect(8);
            _fx.transform.parent = this.gameObject.transform;
            _fx.transform.localScale = new Vector3(1f, 1f, 1f);
            _fx.transform.localPosition = new Vector3(_effectPosX * -2, _effectPosY * 2, 0f);
            _fx.transform.FindChild("8_ItemEffect").gameObject.AddComponent<MissionItemEffectSsView>();
            _fx.transform.FindChild("8_ItemEffect").gameObject.GetComponent<MissionItemEffectSsView>().Init(8, 1f, 20, this.gameObject);

            // _freezeFlg is always false here, because a true value returned earlier, so the
            // decrease is scheduled once. Setting it true then ignores further hits until
            // InvokeDecreaseAllowCount clears it 0.5 s later.
            if (!_freezeFlg) { //一度で反応させる
                Invoke("InvokeDecreaseAllowCount", 0.5f);
            }
            _freezeFlg = true;

            // Only an obstacle to the right of the character pushes it 1 unit left over 1 s.
            if (cObj.transform.position.x > gameObject.transform.position.x) { //左から右の戻しは不要
                Hashtable hash = new Hashtable();
                hash.Add("x", -1);
                hash.Add("time", 1f);
                iTween.MoveBy(this.gameObject, hash);
            }

            // Gravity stays at zero here. It is not restored in this method.
            GetComponent<Rigidbody2D>().gravityScale = 0f; //一瞬止まってるように使用
            gameObject.GetComponent<BoxCollider2D>().sharedMaterial = null; //跳ね返らないように

            //ホワイトアウト演出
            GameObject whiteBlock = mmc.cf.CreateBlockLayerWhite();
            whiteBlock.transform.parent = mmc.missionUI.transform;
            whiteBlock.transform.localScale = new Vector3(1f, 1f, 1f);
            whiteBlock.transform.localPosition = new Vector3(0, 0, 0);
            Destroy(whiteBlock, 0.15f);
        }
    }

    public void InvokeDecreaseAllowCount() { //ぶつかり耐性を下げる
        Debug.Log("Decrease");
        // Each guarded hit uses one guard, so 2 becomes 1. Once the count reaches 0, the next
        // counted hit is a miss.
        _colliAllowCount--;
        _freezeFlg = false;
    }

    public void InvokeCrushChara() { //ミスとなってキャラクターが消えた
        Debug.Log("Crush");
        // This is reached by Invoke 0.5 s after a miss.
        mmc.CrushCharacter();
    }
    /*各挙動 おわり*/

    /*射出口*/
    public void CatapultChara() { //射出口のスプライトに発射時の処理を追加
		// The launcher is made for this character id under the stage contents. It is offset from
		// currentPos by (-27, -25) and destroyed after 2 s.
		GameObject cannonObj = msf.CreateMissionCannonView(charaId);
        cannonObj.transform.parent = mmc.stageContents.transform;
        cannonObj.transform.localPosition = new Vector3(currentPos.x - 27f, currentPos.y - 25f, 0f); //射出口の座標をオフセット
        cannonObj.transform.localScale = new Vector3(1f, 1f, 1f);
		Destroy (cannonObj, 2f); //壊れる

		//射出
		gameObject.GetComponent<MissionCharacterSpriteStudioView> ().ChangeCharaAnimation (3, AppDefine.ANIME_LOOP_INFINITE, 0); //ロケットを背負って発射

        // Turning off kinematic undoes the pre-launch pause, so physics moves the body again.
        GetComponent<Rigidbody2D>().isKinematic = false; //ブースト着火

		GameObject.Find ("MainCamera").gameObject.AddComponent<MissionMainCameraView>(); //カメラフォーカス開始を指示

		moveFlg = true;
		GameObject _menu = mmc.missionUI.transform.FindChild ("MenuObject").gameObject;
		// Only menu children tagged "0" or "1" get their touch colliders enabled.
		foreach(Transform child in _menu.transform){ //メニューボタンのタッチ判定を有効化
			if ("0" == child.gameObject.tag || "1" == child.gameObject.tag) {
				child.gameObject.GetComponent<BoxCollider2D>().enabled = true;
			}
		}
		mmc.mapPartsPause = true;
		mmc.missionStatus = AppDefine.MSTAT_UPPER_BOOST_BALLOON; //プレイ中に。発射して挙動開始

		// In mission 1, the tutorial prompts and the gray-out are removed at launch, each only if
		// it exists.
		if (mmc.missionId == 1) {
			if(null != mmc.tutoObj_1){
				mmc.tutoObj_1.SetActive (false);
			}
			if(null != mmc.tutoObj_2){
				mmc.tutoObj_2.SetActive (false);
			}
			if(null != GameObject.Find ("TutoGrayOut")){
				Destroy(GameObject.Find ("TutoGrayOut").gameObject);
			}
		}
	}
    

	/*クリア地点(模様替え)*/
	public void WarpChara(Vector3 nextPos){
		// The parameter hides the nextPos field, which stays unchanged. iTween moves the character
		// over 3 s, then sends WarpCharaCb to this object.
		Hashtable hash = new Hashtable();
		hash.Add("x", nextPos.x);
		hash.Add("y", nextPos.y);
		hash.Add("time", 3f);
		hash.Add("oncomplete", "WarpCharaCb");
		hash.Add("oncompleteparams", this.gameObject);
		iTween.MoveTo (gameObject, hash);
	}

	private void WarpCharaCb(GameObject obj){
		Debug.Log ("charaWarpCallback:");
		// This is reached only as the iTween completion callback. It reports the warp as finished
		// to the controller.
		mmc.WarpMissionFinished ();
	}
    

    /*ゴールタイプチェンジＳＳ*/
    public void ScaleOutCharacter(float tm) {
        Debug.Log("scaleOut");
        Hashtable hash = new Hashtable();
        hash.Add("isLocal", true); //ローカル空間で数値を適用する
        // x and y shrink to 0.0001 over tm seconds while z is left alone. ScaleInCharacter returns
        // them to 1.
        hash.Add("x", 0.0001f);
        hash.Add("y", 0.0001f);
        hash.Add("time", tm);
        iTween.ScaleTo(this.gameObject, hash);

        SoundManager.Instance.PlaySE(22);
    }

    /*ゴールタイプチェンジＳＳ*/
    public void ScaleInCharacter(float tm) {
        Debug.Log("scaleIn");
        Hashtable hash = new Hashtable();
        hash.Add("isLocal", true); //ローカル空間で数値を適用する
        hash.Add("x", 1);
        hash.Add("y", 1);
        hash.Add("time", tm);
        iTween.ScaleTo(this.gameObject, hash);

        SoundManager.Instance.PlaySE(23);
    }

    /*ゴールタイプチェンジＳＳ*/
    public void DushBoostDown(float speedRate) {
        Debug.Log("down:"+ speedRate);
        // speedRate is only logged here. The dive uses a fixed gravityScale of 3 and a -160 degree
        // turn, which InvokeBoostDown undoes after 0.2 s.
        gameObject.GetComponent<Rigidbody2D>().gravityScale = 3f; //下方向に加速
		gameObject.GetComponent<MissionCharacterSpriteStudioView> ().ChangeCharaAnimation (2, AppDefine.ANIME_LOOP_INFINITE, 0); //逆ロケットモーション
        transform.localEulerAngles = new Vector3(0, 0, -160); //回転してロケット吹いてると錯覚

		Invoke ("InvokeBoostDown", 0.2f); //時間経過ごとに反応
    }

    /*ゴールタイプチェンジＳＳ*/
    public void InvokeBoostDown() {
		// Restores gravity from _baseGravity, resets the rotation and switches to the looping
		// motion 6.
		gameObject.GetComponent<Rigidbody2D>().gravityScale = _baseGravity; 
        transform.localEulerAngles = new Vector3(0, 0, 0);
		gameObject.GetComponent<MissionCharacterSpriteStudioView> ().ChangeCharaAnimation (6, AppDefine.ANIME_LOOP_INFINITE, 0);
	}

    /*ゴールタイプチェンジＳＳ*/
    public void DushBoostForward(float speedRate) {
        // For example, rocketSpeed 300 with speedRate 2 makes speed 600, which doubles Update's x
        // step for 0.5 s.
        speed = _rocketSpeed*speedRate;
        gameObject.GetComponent<Rigidbody2D>().gravityScale = 0f; //しばらく前方へ加速
        gameObject.GetComponent<Rigidbody2D>().mass = 0.0001f; //突進中にぶつかっても移動は影響を受けない
        // Drag 30 with no gravity quickly damps the body's own velocity, so the forward step from
        // Update dominates.
        gameObject.GetComponent<Rigidbody2D>().drag = 30f;
		gameObject.GetComponent<MissionCharacterSpriteStudioView> ().ChangeCharaAnimation (2, AppDefine.ANIME_LOOP_INFINITE, 0); //逆ロケットモーション

		Invoke ("InvokeBoostForward", 0.5f); //時間経過ごとに反応
	}

    /*ゴールタイプチェンジＳＳ*/
    public void InvokeBoostForward() {
        speed = _rocketSpeed;
		gameObject.GetComponent<Rigidbody2D>().gravityScale = _baseGravity; 
        // Mass goes back to a fixed 1, while speed and drag return to the stored base values.
        gameObject.GetComponent<Rigidbody2D>().mass = 1;
		gameObject.GetComponent<Rigidbody2D>().drag = _baseLinear; //空気抵抗を元に戻す
        transform.localEulerAngles = new Vector3(0, 0, 0); //衝突で回転してるので元に戻す
		gameObject.GetComponent<MissionCharacterSpriteStudioView> ().ChangeCharaAnimation (6, AppDefine.ANIME_LOOP_INFINITE, 0); //衝突ガード～元に戻るモーション
	}


    /*ガード演出ＳＳ*/
    public void StartInvincibleCountDown() {
        GameObject _pauseObj = mmc.missionUI.transform.FindChild("PauseObject").gameObject;
        // Shows the guard icon and starts a countdown of _invicibleTime with one-second ticks.
        _pauseObj.transform.FindChild("Guard").gameObject.SetActive(true);
        StartCoroutine("CoroutineSubInvincibleTimer", 1f);
    }

    IEnumerator CoroutineSubInvincibleTimer(float t) {
        while (true) {
            yield return new WaitForSeconds(t);
            // With 5 seconds of guard, after five ticks the time reaches 0. The icon is then
            // hidden, sound effects stop and the copies are destroyed.
            _invicibleTime -= t;

            if(3 == _invicibleTime) {

            }else if (0f >= _invicibleTime) {
                StopCoroutine("CoroutineSubInvincibleTimer");

                // The coroutine stops itself by name, and the time is clamped to 0.
                _invicibleTime = 0f;
                GameObject _pauseObj = mmc.missionUI.transform.FindChild("PauseObject").gameObject;
                _pauseObj.transform.FindChild("Guard").gameObject.SetActive(false);

                SoundManager.Instance.StopSE(); //ほぼガード消滅に当たり判定に引っかかった時（無敵中は動かない）

                if(null != transform.parent.transform.FindChild("CopyChara_1")) {
                    Destroy(transform.parent.transform.FindChild("CopyChara_1").gameObject);
                }
                if(null != transform.parent.transform.FindChild("CopyChara_2")) {
                    Destroy(transform.parent.transform.FindChild("CopyChara_2").gameObject);
                }
            }
        }
    }

    IEnumerator CoroutineUseFuel(float t) {
        while (true) {
            yield return new WaitForSeconds(t);

            // Each tick subtracts charaUseFuel and clamps the result at 0. Nothing else happens
            // when the tank is empty.
            _charaFuel -= charaUseFuel; //燃料を消費

            if (0 > _charaFuel) {
                _charaFuel = 0;
            }
        }
    }
    /*ガード演出ＳＳ おわり*/
}
