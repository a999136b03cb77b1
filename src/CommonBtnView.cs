/*
 * A UI button that plays a scale tween on click and, once that tween finishes, runs an action
 * chosen by a tag number. Start caches the popup factory, the character data controller and the
 * parent object. It reads the tag number from the parent's tag, or from the button's own tag when
 * the parent is untagged. It then hooks FinishedCallback to the TweenScale on the parent, or else
 * on the button. OnClick only restarts the tween and plays a sound; the chosen action runs later,
 * from FinishedCallback.
 */
using UnityEngine;

/// <summary>
/// Both the button and its parent are read by name and tag, so the scene layout around this
/// component is part of its contract.
/// </summary>
public class CommonBtnView : MonoBehaviour {

	private CharacterGameDataController 	cgdc;
	private CommonPopupFactory 				cpf;
	private GameObject 						rootObj;
	/// <summary>
	/// Start always overwrites this from a tag, so a value set in the inspector does not carry into
	/// play.
	/// </summary>
	[SerializeField]
	private int tagNo;	// start()でも使ってるのでフィールドで定義

	void Start()
	{
		cpf = GameObject.Find("CommonPopupFactory").gameObject.GetComponent<CommonPopupFactory>();
		cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();
		rootObj = gameObject.transform.parent.gameObject;

		// A parent tagged "Untagged" means the button carries its own number; otherwise the
		// parent's tag wins. Whichever tag is used must parse as an integer, such as "3", or
		// int.Parse throws.
		if (rootObj.gameObject.tag == "Untagged") {
			tagNo = int.Parse (gameObject.tag);
		}
		else {
			tagNo = int.Parse (rootObj.gameObject.tag);
		}

		// ★TweenScaleがnull対策で親か子かによって取得先を変更する
		if (rootObj.GetComponent<TweenScale> () != null) 
		{
			// EventDelegate.Set replaces the delegates already on onFinished, so this button's
			// callback is the only one the tween fires.
			EventDelegate.Set(rootObj.GetComponent<TweenScale>().onFinished, new EventDelegate.Callback(this.FinishedCallback));
		}
		else
		{
			// When the parent has no TweenScale, the button itself must carry one, or GetComponent
			// returns null and the call throws.
			EventDelegate.Set(this.gameObject.GetComponent<TweenScale>().onFinished, new EventDelegate.Callback(this.FinishedCallback));		
		}
	}
	void OnClick()
	{
		Debug.Log ("click");
		// Same lookup order as in Start, so the tween restarted here is the one whose finish was
		// hooked.
		if (rootObj.GetComponent<TweenScale> () != null) 
		{
			// TweenScaleを再開させてからリセットさせる
			rootObj.GetComponent<TweenScale>().enabled = true;
			// Rewinding makes every click replay the tween from its start and fire onFinished
			// again.
			rootObj.GetComponent<TweenScale>().ResetToBeginning();
		}
		else
		{
			// TweenScaleを再開させてからリセットさせる
			this.gameObject.GetComponent<TweenScale>().enabled = true;
			this.gameObject.GetComponent<TweenScale>().ResetToBeginning();			
		}
		// The sound plays at the click itself, while the action below waits for the tween to end.
		SoundManager.Instance.PlaySE(SoundManager.SE.SE_DECIDE1);
	}
	public void FinishedCallback()
	{
		// Each branch handles one tag number; any other number does nothing.
		if (tagNo == 1) 
		{
			MissionManageController mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController>();
			mmc.RetryMission(0);
			// Destroys the object two levels above rootObj, together with everything beneath it,
			// including this button.
			Destroy (rootObj.transform.parent.gameObject.transform.parent.gameObject);
		}
		else if(tagNo == 2)
		{
			MissionManageController mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController>();
			mmc.CreatePausePopup();
		}
		else if(tagNo == 3)
		{
			// The button's own tag picks the sub-action. If the parent is untagged, tagNo came
			// from this same tag, so a button tagged "3" lands in the retry-view branch below.
			var goId = int.Parse(gameObject.tag);
			Debug.Log("finish:"+goId);
			if (goId == (int)Const.CONFIG.BGM) {
				// The mute flag, the icon and the saved bgmFlg are flipped together, so they stay
				// in step; bgmFlg true means muted.
				if (SoundManager.Instance.volume.bgmMute) {
					SoundManager.Instance.volume.bgmMute = false;
					gameObject.GetComponent<UISprite>().spriteName="config_icon_bgm";
					cgdc.etcData.bgmFlg = false;
				} else {
					SoundManager.Instance.volume.bgmMute = true;
					gameObject.GetComponent<UISprite>().spriteName="config_icon_bgm_cut";
					cgdc.etcData.bgmFlg = true;
				}
			}
			else if (goId == (int)Const.CONFIG.SE) {
				// Same three-way toggle for sound effects, with seFlg true meaning muted.
				if (SoundManager.Instance.volume.seMute) {
					SoundManager.Instance.volume.seMute = false;
					gameObject.GetComponent<UISprite>().spriteName="config_icon_sound";
					cgdc.etcData.seFlg = false;
				} else {
					SoundManager.Instance.volume.seMute = true;
					gameObject.GetComponent<UISprite>().spriteName="config_icon_sound_cut";
					cgdc.etcData.seFlg = true;
				}
			}
			else if (goId == 3) {
				var go = cpf.CreateRetryView(1);
				// Setting transform.parent keeps the world transform, so scale and local position
				// are reset right after.
				go.transform.parent = GameObject.Find ("FixCamera").gameObject.transform;
				go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f) ;
				go.transform.localPosition = new Vector3(0, 0, 0) ;
				//ベースにプッシュ制御を追加
				go.AddComponent<CommonPopupView>();
				go.GetComponent<CommonPopupView>().Init(0, 320, 0.5f, false);

				//アイテム数
				go.transform.FindChild("Background/EnergyInfo/Label").gameObject.GetComponent<UILabel>().text = cgdc.userData.energy.ToString();
				go.transform.FindChild("Background/PbInfo/Label").gameObject.GetComponent<UILabel>().text = cgdc.userData.powerBall.ToString();
				//ステージ
				var mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController>();
				// The mission id is zero-padded to three digits, so 7 shows as "STAGE 007".
				go.transform.FindChild("Background/MissionTitle").gameObject.GetComponent<UILabel>().text = "STAGE " + string.Format("{0:D3}", mmc.missionId);
			}
			else if (goId == 4) {
				// This is the same object two levels above rootObj that tag 1 destroys. Here it is
				// re-initialised at its current x before the mission resumes.
				var target = rootObj.transform.parent.gameObject.transform.parent.gameObject;
				target.GetComponent<CommonPopupView>().Init(target.transform.localPosition.x, 320, 0.3f, true);
				var mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController>();
				mmc.ResumeMission();
			}
		}
		else if(tagNo == 4)
		{
			var mmc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
			mmc.CreateShopContents();
		}
		else if(tagNo == 5)
		{
			var mmc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
			mmc.ExecGoToTitle();
		}
		else if(tagNo == 6)
		{
			// Builds the config popup and sets its BGM and sound icons from the current mute state
			// before attaching their handlers.
			var go = cpf.CreateConfigPopupView("PopupMypageConfig");
			go.transform.parent = GameObject.Find ("FixCamera/MypageScene/Mypage/BackGround/MainContents").gameObject.transform;
			go.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f) ;
			go.transform.localPosition = new Vector3(0, 0, 0) ;

			var iconList = go.transform.FindChild("Background/Background2/IconList").gameObject;

			// 状態に応じて切替
			SoundManager.Instance.PlaySE(Common.SE_TYPE.POP_IN);
			if (SoundManager.Instance.volume.bgmMute) {
				iconList.transform.FindChild("Bgm").gameObject.GetComponent<UISprite> ().spriteName = "config_icon_bgm_cut";
			} else {
				iconList.transform.FindChild("Bgm").gameObject.GetComponent<UISprite> ().spriteName = "config_icon_bgm";
			}
			if (SoundManager.Instance.volume.seMute) {
				iconList.transform.FindChild("Sound").gameObject.GetComponent<UISprite> ().spriteName = "config_icon_sound_cut";
			} else {
				iconList.transform.FindChild("Sound").gameObject.GetComponent<UISprite> ().spriteName = "config_icon_sound";
			}

			// ここからが置き換え処理
			foreach(Transform child in iconList.transform) {
				child.gameObject.AddComponent<MypageConfigBtnView>();
				child.gameObject.GetComponent<MypageConfigBtnView>().Init(int.Parse(child.gameObject.tag));
			}
			//ベースにプッシュ制御を追加
			go.AddComponent<CommonPopupView>();
			go.GetComponent<CommonPopupView>().Init(568, -100, 0.3f, false);
			// The gray layer gets a close handler, so the popup can be dismissed through it.
			go.transform.FindChild("GrayLayer").gameObject.AddComponent<MypagePopupCloseModel>();
			go.transform.FindChild("GrayLayer").gameObject.GetComponent<MypagePopupCloseModel>().Init(568, 200, 0.3f, 1);

			// Only this branch rewinds the button's own TweenScale, whether or not the tween
			// hooked in Start sits on the parent.
			gameObject.GetComponent<TweenScale>().ResetToBeginning();
		}
		else if(tagNo == 7)
		{
		}
	}
}
