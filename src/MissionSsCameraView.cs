using UnityEngine;

public class MissionSsCameraView : MonoBehaviour {
	
	public MissionManageController mmc;			//MissionManageController
	private GameObject targetCharaObj;			//ＰＮＤＯＲＯＴＥのインスタンス

	// Use this for initialization
	void Awake () {
		// The camera copies the child's local position every frame.
		targetCharaObj = transform.FindChild("View/CharacterSsObj").gameObject;
	}
	
	// Update is called once per frame
	void Update () {

		//レスキュアーを追跡する
		gameObject.transform.localPosition = targetCharaObj.transform.localPosition;
	}



}
