/*
 * Closes the analyze popup after its confirm button is pressed. Start builds a white layer under
 * this button and ties its alpha tween's finish to FinishedCallback. OnClick resizes the layer and
 * replays that tween. The callback then marks the analysis answered and slides the parent group
 * off screen, after which CompleteMoveAnalyze hides it, destroys PopupAnalyze and opens the login
 * bonus popup.
 */
using UnityEngine;
using System.Collections;

public class MypageAnalyzeConfBtnView : MonoBehaviour {
	private MypageManageController mymc;
	private CommonButtonFactory cbf;
	private GameObject whiteLayer;

	public GameObject rootObj;
	private float _dur;
	
	public MypageAnalyzeConfBtnView () {
	}

	public float dur{
		get{return _dur;}
		set{_dur = value;}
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
		
		// rootObj is overwritten with the parent here, so any inspector value is discarded; the
		// slide and deactivation act on that parent.
		rootObj = gameObject.transform.parent.gameObject;
	}
		
	void OnClick(){
		Debug.Log("click");
		ResizeLayer();
		
		whiteLayer.GetComponent<TweenAlpha>().enabled = true;
		// dur stays 0 unless assigned before the click; the OK button sets it to 0.2 right after
		// adding this component.
		whiteLayer.GetComponent<TweenAlpha>().duration = _dur;
		whiteLayer.GetComponent<TweenAlpha>().ResetToBeginning();
	}
	
	public void ResizeLayer(){
		UIRect r = whiteLayer.GetComponent<UISprite>().GetComponent<UIRect>();
		r.SetRect(0.0f,0.0f,236.0f,60.0f);
		whiteLayer.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
	}

	public void FinishedCallback(){
		CharacterGameDataController cGameData = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();
		cGameData.etcData.analyzeFlg = true;

		Hashtable hash = new Hashtable();
		hash.Add("islocal", true);
		hash.Add("y", AppDefine.OUTSIDE_Y_PIXEL_POS);
		
		hash.Add("time", 0.2f);
		hash.Add("oncomplete", "CompleteMoveAnalyze");
		hash.Add("oncompletetarget", gameObject);
		hash.Add("oncompleteparams", rootObj);
		hash.Add("easetype", iTween.EaseType.easeInQuad);
		
		iTween.MoveTo(rootObj, hash);
	}

#region callbacks
	private void CompleteMoveAnalyze(GameObject obj){
		Debug.Log(" move complete:"+obj.name);
		rootObj.SetActive(false);
		Destroy(GameObject.Find("PopupAnalyze").gameObject);
		mymc.CreateLoginBonusPopup();
	}
#endregion
	
}
