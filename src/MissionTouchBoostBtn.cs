/*
 * Turns boost button presses into character actions according to the mission status. While waiting
 * for the catapult, a press launches the character and flips gravity. During the balloon ascent,
 * pressing boosts while fuel lasts and releasing restores gravity and stops fuel use. On the
 * result screen, or while validity is false, a press only stops fuel use. Start binds the button
 * to CharacterSsObj through InitBoostBtn.
 */
using UnityEngine;

public class MissionTouchBoostBtn : MonoBehaviour
{
	//ブースト中自機ゲームオブジェクト
	public GameObject rescuerObj;

	private MissionManageController mmc;
	private MissionCharacterView mcv;

	private Rigidbody2D rescuerRigid;

	[SerializeField] private bool _validity;
	public bool validity
	{
		set{ _validity = value; }
		get{ return _validity; }
	}

	private float _baseGravity;
	public float baseGravity
	{
		set{ _baseGravity = value; }
		get{ return _baseGravity; }
	}

	private int _boostSoundIdx;
	public int boostSoundIdx
	{
		set{ _boostSoundIdx = value; }
		get{ return _boostSoundIdx; }
	}

	void Awake(){
		mmc = GameObject.Find ("MissionManageController").gameObject.GetComponent<MissionManageController>();
	}

	// Use this for initialization
	void Start () {
		//画面下のブーストボタン初期化
		InitBoostBtn(GameObject.Find("CharacterSsObj").gameObject);
	}
		
	//ボタンを押した際に押していれば呼ばれる
	void OnPress(bool isDown){
		//ブーストボタンの押しフラグが有効な場合
		if (_validity) {
			//カタパルトボタン画面
			if (mmc.missionStatus == AppDefine.MSTAT_WAIT_CATAPULT_BOOST) {
				//カタパルトボタンを押した時
				if (isDown) {
					mcv.CatapultChara ();
					// Negating the base gravity makes the body fall upward, so a base of 1 becomes
					// -1.
					rescuerRigid.gravityScale = baseGravity * -1;
				} 

			//打ち上げ中画面
			} else if (mmc.missionStatus == AppDefine.MSTAT_UPPER_BOOST_BALLOON) {
				//ブーストボタンを押している間
				if (isDown) {
					//アイテム効果リセット
					mcv.actItemStatus = AppDefine.ITEM_EFFECT_01_TEMPORARY_RESET;
					mcv.pasItemStatus = AppDefine.ITEM_EFFECT_01_TEMPORARY_RESET;

					mcv.ResumeCharaMove (mmc.missionStatus);

					//空になっていればブーストしない
					if (mcv.charaFuel <= 0) {
						// With no fuel, only the no-fuel animation plays and gravity is left
						// unchanged; animations are skipped while invincibleTime is positive.
						if(0f >= rescuerObj.gameObject.GetComponent<MissionCharacterView>().invicibleTime)rescuerObj.GetComponent<MissionCharacterSpriteStudioView>().ChangeCharaAnimation(AppDefine.MCHARA_ANIME_BOOST_NO_FUEL,AppDefine.ANIME_LOOP_INFINITE,0);
					} else {
						rescuerRigid.gravityScale = baseGravity * -1;
						if(0f >= rescuerObj.gameObject.GetComponent<MissionCharacterView>().invicibleTime)rescuerObj.GetComponent<MissionCharacterSpriteStudioView>().ChangeCharaAnimation(AppDefine.MCHARA_ANIME_BASE_BOOST,AppDefine.ANIME_LOOP_ONCE,AppDefine.MCHARA_ANIME_CB_BOOST_LOOP);
						mcv.StartUseFuel ();

						//千枚通しはアニメ無し
						switch (rescuerObj.GetComponent<MissionCharacterView> ().charaId) {
						case AppDefine.RESCUER_ID_SENBAN_TOSHI:
							break;
						case AppDefine.RESCUER_ID_OOKAMI_NENE:
							break;
						case AppDefine.RESCUER_ID_FENRIR:
							break;
						default:
							break;
						}
					}
				} else {
					// Releasing the button restores the base gravity, plays the boost-end
					// animation, stops fuel use and stops the sound at boostSoundIdx.
					rescuerRigid.gravityScale = baseGravity;
					if(0f >= rescuerObj.gameObject.GetComponent<MissionCharacterView>().invicibleTime)rescuerObj.GetComponent<MissionCharacterSpriteStudioView>().ChangeCharaAnimation(AppDefine.MCHARA_ANIME_BOOST_END,AppDefine.ANIME_LOOP_ONCE,AppDefine.MCHARA_ANIME_CB_BOOST_END);
					mcv.StopUseFuel ();
					SoundManager.Instance.StopSETarget (boostSoundIdx);
				}

			//結果画面
			} else if (mmc.missionStatus == AppDefine.MSTAT_RESULT) {
				//ブーストしない
				mcv.StopUseFuel ();
			}
		//タップ無効中
		} else {
			//ブーストしない
			mcv.StopUseFuel ();
		}

	}

	//ブーストボタンの初期化処理
	public void InitBoostBtn(GameObject charaObj){
		//ブースト中自機ゲームオブジェクト初期化
		rescuerObj = charaObj;

		rescuerRigid = rescuerObj.GetComponent<Rigidbody2D>();
		mcv = rescuerObj.GetComponent<MissionCharacterView>();
		// Enables presses, then copies the character's baseGravity. Being a float, it is a
		// snapshot, so later changes to the character's value do not reach this button.
		validity = true;

		//基礎重力設定
		baseGravity = mcv.baseGravity;
	}
}
