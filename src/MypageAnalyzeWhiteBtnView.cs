/*
 * Drives a button that flashes a white layer and then slides its popup's Background off screen.
 * Start creates the layer and ties the alpha tween's finish to FinishedCallback. OnClick resizes
 * the layer, replays the tween for dur seconds and plays a sound. After the slide,
 * CompleteMoveAnalyze hides Background and, unless targetId is 1, destroys rootObj and asks the
 * manage controller for the pre-register popup.
 */
using UnityEngine;
using System.Collections;

public class MypageAnalyzeWhiteBtnView : MonoBehaviour {
	private MypageManageController mymc;
	private CommonButtonFactory cbf;
	private GameObject whiteLayer;

	public GameObject rootObj;
	private float _dur;
	private int _targetId;
	
	public MypageAnalyzeWhiteBtnView () {
	}

	public float dur{
		get{return _dur;}
		set{_dur = value;}
	}
	
	public int targetId{
		get{return _targetId;}
		set{_targetId = value;}
	}

	// Use this for initialization
	void Start () {
		mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
		cbf = GameObject.Find("CommonButtonFactory").gameObject.GetComponent<CommonButtonFactory>();

		whiteLayer = cbf.CreateButtonLayerWhite();
		whiteLayer.transform.SetParent(transform);
		
		whiteLayer.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		whiteLayer.transform.localPosition = new Vector3(0.0f,-44.0f,0.0f);

		
		EventDelegate.Set(whiteLayer.GetComponent<TweenAlpha>().onFinished, FinishedCallback);
	}
		
	void OnClick(){
		Debug.Log("click");
		ResizeLayer();
		
		whiteLayer.GetComponent<TweenAlpha>().enabled = true;
		whiteLayer.GetComponent<TweenAlpha>().duration = _dur;
		whiteLayer.GetComponent<TweenAlpha>().ResetToBeginning();
		SoundManager.Instance.PlaySE(SoundManager.SE.SE_DECIDE1);
	}
	
	public void ResizeLayer(){
		UIRect r = whiteLayer.GetComponent<UISprite>().GetComponent<UIRect>();
		// The layer is stretched to 938 by 68 and kept at y -44, the same offset Start gives it.
		r.SetRect(0.0f,0.0f,938.0f,68.0f);
		whiteLayer.transform.localPosition = new Vector3(0.0f, -44.0f, 0.0f);
	}
		
	public void FinishedCallback(){

		CharacterGameDataController cGameData = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();

		SoundManager.Instance.PlaySE(SEConst.SEDEF_MY_SCENEBACK1);

		// Only targetId 3 sets analyzeFlg; ids 1 and 2 change no data here, yet all three still
		// play the sound and slide.
		if(_targetId == 1){
		}else if(_targetId == 2){
		}else if(_targetId == 3){
			cGameData.etcData.analyzeFlg = true;
		}
		Hashtable hash = new Hashtable();
		hash.Add("islocal", true);
		hash.Add("y", AppDefine.OUTSIDE_Y_PIXEL_POS);
		
		hash.Add("time", 0.2f);
		hash.Add("oncomplete", "CompleteMoveAnalyze");
		hash.Add("oncompletetarget", gameObject);
		hash.Add("oncompleteparams", rootObj);
		hash.Add("easetype", iTween.EaseType.easeInQuad);
		
		// Only the Background child is moved; rootObj travels through oncompleteparams to
		// CompleteMoveAnalyze.
		iTween.MoveTo(rootObj.transform.FindChild("Background").gameObject, hash);
	}

#region callbacks
	private void CompleteMoveAnalyze(GameObject obj){
		rootObj.gameObject.transform.FindChild("Background").gameObject.SetActive(false);
		if(_targetId == 1){
		}else{
			Destroy(rootObj);
			mymc.CreatePreRegistPopup();
		}
	}
#endregion
	
}
