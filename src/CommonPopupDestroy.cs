using UnityEngine;

/// <summary>
/// Destroys the object passed to Init when clicked; until Init runs, clicks do nothing.
/// </summary>
public class CommonPopupDestroy : MonoBehaviour {
	private GameObject _targetObj;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void OnClick(){
		if( null != _targetObj){
			Destroy(_targetObj);
		}
	}

	//初期化メソッド
	public void Init(GameObject tarObj){
		this._targetObj = tarObj;
	}
}
