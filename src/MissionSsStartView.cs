/*
 * Waits for the mission start animation, taken from the last child's SpriteStudio root, to finish.
 * It then destroys MissionStartScene under mmc.missionUI and tells MissionManageController the
 * start animation is done.
 */
using UnityEngine;

public class MissionSsStartView : MonoBehaviour {

	public MissionManageController mmc;		//MissionManageControllerのインスタンス
	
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
		
		// Without a child, no callback is set, so the game start is never signalled from here.
		if(null != ssObj)
		{
			ssroot = ssObj.GetComponent< Script_SpriteStudio_PartsRoot >();
			ssroot.FunctionPlayEnd = FinishAnimationCallBack;
		}
	}
	
	//アニメーションの終了時のコールバック
	public bool FinishAnimationCallBack(GameObject objCtl)
	{
		GameObject missionStartScene = mmc.missionUI.transform.FindChild("MissionStartScene").gameObject;

		Destroy(missionStartScene);

		//ＰＮＤＯＲＯＴＥの表示開始してゲームスタート
		mmc.StartMissionAnimationFinished();

		return true;
	}
}
