/*
 * Acts as a trigger on a stage piece: any object entering asks MissionManageController to build
 * the stage whose order id is one above the parent's MissionBgView.orderId.
 */
using UnityEngine;

public class MissionOrderSensorView : MonoBehaviour {
	
	private MissionManageController mmc;	//MissionManageControllerのインスタンス

	private Vector3	currentPos;				//自分のステージ座標
	private Vector3	nextPos;				//次のステージ座標
	
	// Use this for initialization
	void Awake () {
		//MissionManageControllerのインスタンスを取得
		mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController>();
	}
	
	// Use this for initialization
	void Start () {
	}
	
	//コリジョン判定
	void OnTriggerEnter2D(Collider2D c)
	{
		//コリジョンを検知したのが自分自身なので、次のステージIDを渡し、次のミッションステージを作成してもらう
		Debug.Log("collider:"+gameObject.transform.parent.gameObject.name);
		// Example: a parent with orderId 3 requests stage 4.
		int nextId = gameObject.transform.parent.gameObject.GetComponent<MissionBgView>().orderId + 1;
		mmc.CreateNextMissionStage(nextId);
	}
	
}
