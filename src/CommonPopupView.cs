using UnityEngine;
using System.Collections;

public class CommonPopupView : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	//共通の初期化
	public void Init(float pos_x,float pos_y,float tim,bool removeFlg){
		GameObject backObj = null;

		//Backgroundがあるならばそれを対象にする
		if(null != this.transform.FindChild("Background")){
			backObj = this.transform.FindChild("Background").gameObject;
		}else{
			backObj = this.gameObject;
		}

		//移動設定
		Hashtable h = new Hashtable();
		h.Add("islocal",true);
		h.Add("x",pos_x);
		h.Add("y",pos_y);
		h.Add("time",tim);

		//removeFlgが立っていたら削除する
		if(removeFlg){
			h.Add("oncomplete", "CompleteHandler");
			// The handler is this view's, also when Background is the one moved; the moved object is
			// passed back so the handler can remove its parent.
			h.Add("oncompletetarget",this.gameObject);
			h.Add("oncompleteparams",backObj);
		}

		//移動設定
		iTween.MoveTo(backObj,h);
	}
	
	//tween終了後 Handler
	private void CompleteHandler(GameObject obj){
		// Removing the parent takes the whole popup; when Background is missing the parent is the
		// popup's container.
		if(null != obj.transform.parent.gameObject){
			//親オブジェクトを消す
			Destroy(obj.transform.parent.gameObject);
		}
	}
	
}
