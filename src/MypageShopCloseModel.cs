/*
 * Closes the shop by sliding this button's parent off screen, then destroys that parent's parent
 * and turns the header's ShopButton collider back on.
 */
using UnityEngine;
using System.Collections;

public class MypageShopCloseModel : MonoBehaviour {
	private GameObject header;
	
	public MypageShopCloseModel () {
	}
	
	void OnClick(){
		// The header is kept in a field because CompleteMoveContents, run by iTween after the
		// slide, needs it to re-enable the ShopButton collider.
		header = GameObject.Find("MypageScene").gameObject.transform.FindChild("Mypage/BackGround/Header/BackGround").gameObject;
		GameObject contents = gameObject.transform.parent.gameObject;
		Hashtable hash = new Hashtable();
		hash.Add("islocal", true);
		hash.Add("y", AppDefine.OUTSIDE_Y_PIXEL_POS);
		
		hash.Add("time", 0.2f);
		hash.Add("oncomplete", "CompleteMoveContents");
		hash.Add("oncompletetarget", gameObject);
		hash.Add("oncompleteparams", contents);
		
		SoundManager.Instance.PlaySE(AudioCommon.SE_TOUCH);
		SoundManager.Instance.PlaySE(SEConst.SEDEF_MY_SCENEBACK1);
		
		iTween.MoveTo(contents, hash);
	}

#region callbacks
	private void CompleteMoveContents(GameObject obj){
		header.transform.FindChild("ShopButton").gameObject.GetComponent<BoxCollider2D>().enabled=true;
		Destroy(obj.transform.parent.gameObject);
	}
#endregion
}
