/*
 * Makes one sex choice exclusive within its group: a click walks every child of rootObj, switching
 * the matching button on and all others off.
 */
using UnityEngine;

public class MypageAnalyzeSexBtnView : MonoBehaviour {
	public GameObject rootObj;
	private int _targetId;
	private bool _setFlg;
	
	public MypageAnalyzeSexBtnView () {
	}
	
	public int targetId{
		get{return _targetId;}
		set{_targetId = value;}
	}

	public bool setFlg{
		get{return _setFlg;}
		set{_setFlg = value;}
	}
	
	// Use this for initialization
	void Start () {
	}
	
	void OnClick(){
		foreach (Transform child in rootObj.transform) {
			// Buttons match by targetId rather than by reference, so children sharing an id would
			// all be switched on together.
			if(child.gameObject.GetComponent<MypageAnalyzeSexBtnView>().targetId == _targetId){
				child.gameObject.GetComponent<MypageAnalyzeSexBtnView>().setFlg = true;
				child.gameObject.transform.FindChild("Background").gameObject.GetComponent<UISprite>().spriteName = "button_on";
			}else{
				child.gameObject.GetComponent<MypageAnalyzeSexBtnView>().setFlg = false;
				child.gameObject.transform.FindChild("Background").gameObject.GetComponent<UISprite>().spriteName = "button_off";
			}
		}
	}
}
