/*
 * Slides this button's parent off screen, then in the completion callback destroys it and asks the
 * shop controller to rebuild the shop top.
 */
using UnityEngine;
using System.Collections;

public class MypageShopSubContentsCloseModel : MonoBehaviour {
	private ShopManageController shmc;

	public MypageShopSubContentsCloseModel () {
	}

	void OnClick(){
		// shmc is fetched before the slide and kept in a field because CompleteMoveContents runs
		// later and uses it.
		shmc = GameObject.Find("ShopManageController").gameObject.GetComponent<ShopManageController>();
		SoundManager.Instance.PlaySE(AudioCommon.SE_TOUCH);
		SoundManager.Instance.PlaySE(SEConst.SEDEF_MY_SCENEBACK1);

		GameObject contents = gameObject.transform.parent.gameObject;
		Hashtable hash = new Hashtable();
		hash.Add("islocal", true);
		hash.Add("y", AppDefine.OUTSIDE_Y_PIXEL_POS);
		
		hash.Add("time", 0.2f);
		hash.Add("oncomplete", "CompleteMoveContents");
		hash.Add("oncompletetarget", gameObject);
		hash.Add("oncompleteparams", contents);
		
		iTween.MoveTo(contents, hash);
	}

#region callbacks
	private void CompleteMoveContents(GameObject obj){
		Destroy(obj);
		shmc.RecreateShopTop();
	}
#endregion
}
