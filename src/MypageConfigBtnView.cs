/*
 * Handles the buttons of the settings popup. Init sets which button this is and caches the page
 * header. A click plays a scale tween, and when it finishes FinishedCallback acts on the button
 * number. BGM and SE toggle their mute, icon and saved flag. Number 3 toggles hand mode, 4 does
 * nothing, 5 closes the popup, and 6 opens the review popup.
 */
using UnityEngine;
using System.Collections;

public class MypageConfigBtnView : MonoBehaviour
{
	private int _cbNo;
	private SaveLoadManageController slmng = null;
	private GameObject header = null;

	// Use this for initialization
	void Start ()
	{
		// The tween's finish, not the click itself, runs the action, so the press animation
		// completes first.
		EventDelegate.Set(this.gameObject.GetComponent<TweenScale>().onFinished,FinishedCallback);
		this.slmng = GameObject.Find("SaveLoadManageController").gameObject.GetComponent<SaveLoadManageController>();
	}

	void OnClick()
	{
		this.gameObject.GetComponent<TweenScale>().enabled = true;
		this.gameObject.GetComponent<TweenScale>().ResetToBeginning();
	}

	public void Init(int cb)
	{
		// Init must run before a close (number 5) finishes, because InvokeDestroyConfig uses the
		// cached header.
		this._cbNo = cb;
		this.header = GameObject.Find("FixCamera/MypageScene/Mypage/BackGround/Header/BackGround").gameObject;
	}

	public void FinishedCallback()
	{
		MypageManageController mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
		CharacterGameDataController cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();
		Debug.Log("cbNo:"+this._cbNo);
		if((int)Const.CONFIG.BGM == this._cbNo){
			//bgm
			if(true == SoundManager.Instance.volume.bgmMute){
				SoundManager.Instance.volume.bgmMute = false;
				this.gameObject.GetComponent<UISprite>().spriteName = "config_icon_bgm";
				// The saved flag mirrors the mute state: true means muted. Each toggle is written
				// out at once through SaveEtcData.
				cgdc.etcData.bgmFlg = false;
			} else {
				SoundManager.Instance.volume.bgmMute = true;
				this.gameObject.GetComponent<UISprite>().spriteName = "config_icon_bgm_cut";
				cgdc.etcData.bgmFlg = true;
			}
			this.slmng.SaveEtcData();
		} else if ( (int)Const.CONFIG.SE == this._cbNo){
			if(true == SoundManager.Instance.volume.seMute){
				SoundManager.Instance.volume.seMute = false;
				this.gameObject.GetComponent<UISprite>().spriteName = "config_icon_sound";
				cgdc.etcData.seFlg = false;
			} else {
				SoundManager.Instance.volume.seMute = true;
				this.gameObject.GetComponent<UISprite>().spriteName = "config_icon_sound_cut";
				cgdc.etcData.seFlg = true;
			}
			this.slmng.SaveEtcData();
		} else if ( 3 == this._cbNo){
			// Left switches to right, and any other value switches to left.
			if((int)Const.HANDED.LEFT == cgdc.etcData.handMode){
				cgdc.etcData.handMode = (int)Const.HANDED.RIGHT;
				this.gameObject.GetComponent<UISprite>().spriteName = "config_icon_bgm_lefthand_cut";
			}else{
				cgdc.etcData.handMode = (int)Const.HANDED.LEFT;
				this.gameObject.GetComponent<UISprite>().spriteName = "config_icon_bgm_lefthand";
			}
			this.slmng.SaveEtcData();
		} else if ( 4 == this._cbNo) {
		} else if ( 5 == this._cbNo){
			GameObject popup = GameObject.Find("PopupMypageConfig").gameObject.transform.FindChild("Background").gameObject;
			Hashtable ht = new Hashtable();
			ht.Add("islocal",true);
			ht.Add("x",0);
			// The popup slides offscreen in local space over 0.2 s. The Invoke below uses the same
			// delay, so the popup is destroyed only after it has left the screen.
			ht.Add("y",AppDefine.OUTSIDE_Y_PIXEL_POS);
			ht.Add("time",0.2f);
			iTween.MoveTo(popup, ht);
			this.Invoke("InvokeDestroyConfig",0.2f);
		} else if ( 6 == this._cbNo){
			mymc.ActionReviewPopup(0);
			Debug.Log("Start Review");
		}
	}

	private void InvokeDestroyConfig()
	{
		// The shop button is re-enabled only when no shop screen is open. The back and config
		// buttons are always re-enabled.
		if(null == GameObject.Find("ShopContents")){
			this.header.transform.FindChild("ShopButton").gameObject.GetComponent<BoxCollider2D>().enabled = true;
		}
		this.header.transform.FindChild("TopBackButton").gameObject.GetComponent<BoxCollider2D>().enabled = true;
		this.header.transform.FindChild("ConfigButton").gameObject.GetComponent<BoxCollider2D>().enabled = true;
		Destroy( GameObject.Find("PopupMypageConfig").gameObject );
		MypageManageController mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
		// The help popup is created after the settings popup has been destroyed.
		mymc.CreateHelpPopup();
	}
}
