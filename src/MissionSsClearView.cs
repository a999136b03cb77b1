/*
 * Waits for its SpriteStudio clear animation, taken from the last child, to end. It then finds
 * MissionClearScene under FixCamera's MissionUIScene and has MissionManageController start the
 * result display with it.
 */
using UnityEngine;

public class MissionSsClearView : MonoBehaviour {

	public MissionManageController mmc;		//MissionManageControllerのインスタンス

	private int cbNo;	//コールバック用番号
	
	//SSUUID管理用
	private Script_SpriteStudio_PartsRoot ssroot = null;

	// Use this for initialization
	void Start () {
		//インスタンスの取得
		mmc = GameObject.Find ("MissionManageController").gameObject.GetComponent<MissionManageController>();

		GameObject ssObj = null; 

		foreach (Transform child in transform) 
		{
			ssObj = child.gameObject;
		}
		
		// With no child, no callback is registered and the result is never started from this view.
		if(null != ssObj)
		{
			ssroot = ssObj.GetComponent< Script_SpriteStudio_PartsRoot >();
			ssroot.FunctionPlayEnd = FinishAnimationCallBack;
		}
	}

	//アニメーションの終了時のコールバック
	public bool FinishAnimationCallBack(GameObject objCtl)
	{
		//ミッションクリア時の結果表示用インスタンス作成
		GameObject resultPopupGUI =  GameObject.Find("FixCamera").gameObject.transform.FindChild("MissionUIScene/MissionClearScene").gameObject;
		mmc.StartMissionResult(resultPopupGUI);

		return true;
	}
}
