/*
 * Closes a popup in two stages: a click slides this button's grandparent off screen, then the
 * completion callback hides it and slides its sibling Background in to local y 320.
 */
using UnityEngine;
using System.Collections;

public class MypagePreRegCloseModel : MonoBehaviour {
	public MypagePreRegCloseModel () {
	}

	void OnClick(){
		GameObject obj = gameObject.transform.parent.gameObject.transform.parent.gameObject;
		Hashtable hash = new Hashtable();
		hash.Add("islocal", true);
		hash.Add("y", AppDefine.OUTSIDE_Y_PIXEL_POS);
		
		hash.Add("time", 0.2f);
		hash.Add("oncomplete", "CompleteMoveContents");
		hash.Add("oncompletetarget", gameObject);
		hash.Add("oncompleteparams", obj);
		
		iTween.MoveTo(obj, hash);
	}

#region callbacks
	private void CompleteMoveContents(GameObject obj){
		obj.SetActive(false);

		// Background is found under the slid object's parent, making it a sibling of that object.
		GameObject back = obj.transform.parent.gameObject.transform.FindChild("Background").gameObject;
				
		back.SetActive(true);
		Hashtable hash = new Hashtable();
		hash.Add("islocal", true);
		hash.Add("y", 320);
		hash.Add("time", 0.2f);
		hash.Add("easetype", iTween.EaseType.easeInQuad);
		
		iTween.MoveTo(back, hash);
	}
#endregion
}
