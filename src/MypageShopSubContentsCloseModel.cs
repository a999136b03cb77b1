using UnityEngine;
using System.Collections;

public class MypageShopSubContentsCloseModel : MonoBehaviour {
	private ShopManageController shmc;

	public MypageShopSubContentsCloseModel () {
	}

	/// <summary>
	/// Slides the parent panel down to y 960, then destroys it and rebuilds the shop top.
	/// </summary>
	void OnClick(){
		shmc = GameObject.Find("ShopManageController").gameObject.GetComponent<ShopManageController>();
		SoundManager.Instance.PlaySE(2);
		SoundManager.Instance.PlaySE(13);

		GameObject _delt = gameObject.transform.parent.gameObject;
		Hashtable hash = new Hashtable();
		hash.Add("islocal", true);
		hash.Add("y", 960);
		
		hash.Add("time", 0.2f);
		hash.Add("oncomplete", "CompleteMoveContents");
		hash.Add("oncompletetarget", gameObject);
		hash.Add("oncompleteparams", _delt);
		
		iTween.MoveTo(_delt, hash);
	}

#region callbacks
	/// <summary>
	/// Destroys the slid panel before RecreateShopTop is called.
	/// </summary>
	private void CompleteMoveContents(GameObject obj){
		Destroy(obj);
		shmc.RecreateShopTop();
	}
#endregion
}
