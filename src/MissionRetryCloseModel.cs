/*
 * Slides the parent dialog to the off-screen y, keeping its x, over 0.3 s with iTween, then
 * destroys the dialog's own parent after 0.5 s, once the slide has ended.
 */
using UnityEngine;
using System.Collections;

public class MissionRetryCloseModel : MonoBehaviour
{
	private GameObject parentObj;

	// Use this for initialization
	void Start () {
		parentObj = gameObject.transform.parent.gameObject;
	}

	//ボタンを押した際に呼ばれる
	void OnClick(){
		//もう一度遊ぶ際のダイアログを戻す
		Hashtable args = new Hashtable ();
		args.Add ("islocal", true);
		args.Add ("x", parentObj.transform.localPosition.x);
		args.Add ("y", AppDefine.OUTSIDE_Y_PIXEL_POS);
		args.Add ("time", 0.3f);

		iTween.MoveTo (parentObj, args);

		Destroy (parentObj.transform.parent.gameObject, 0.5f);
	}
}
