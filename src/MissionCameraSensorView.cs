using UnityEngine;

public class MissionCameraSensorView : MonoBehaviour
{
	public MissionManageController mmc;
	private MissionMainCameraView mmcv;

	//lockAction = 00 : 探知カメラロックしない
	//lockAction = 01 : 探知カメラの移動を制限する 実行したセンサー絶対座標のx幅を先までしか動かせなくなる
	//lockAction = 02 : 探知カメラをロックする 実行したセンサー絶対座標の位置でカメラの移動を完全に制限する
	//lockAction = 03 : 縦方向にだけロックをかける 上と同じだが、横移動はタッチ可能
	//lockAction = 04 : 探知カメラのロックを解除する 完全にロックを外す（探知カメラが横に飛ぶ度に実行）
	//lockAction = 05 : 横エリアを上移動し続ける
	//lockAction = 06 : 縦エリアを右移動し続ける
	//lockAction = 07 : 横エリアを下移動し続ける
	//lockAction = 08 : 縦エリアを左移動し続ける
	//lockAction = 09 : 横エリアを上移動し続けたのち真ん中に移動し位置を固定する（ラスボス戦）
	//lockAction = 10 : 指定した座標から1巡させ元の位置へ戻れるかを判定する
	//lockAction = 11 : 横方向にだけロックをかける 上と同じだが、縦移動はタッチ可能
	//lockAction = 12 : 指定した座標から1巡させ元の位置へ戻れるかを判定する（横斜め対応）
	//lockAction = 13 : 指定した座標から1巡させ元の位置へ戻れるかを判定する（縦斜め対応）
	public int lockAction;


	// Use this for initialization
	void Awake () {
		if (null != GameObject.Find ("MissionManageController")) {
			mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController> ();
		}
	}

	//衝突した際に呼ばれる
	void OnTriggerEnter2D(Collider2D c){
		//n架目にさしかかった瞬間にそのごのマップ移動可能領域をセットする

		//書いたセンサーの座標取得
		Vector3 tmpSensorPos = gameObject.transform.parent.gameObject.transform.localPosition;

		//Missionマップの制限がかけられたカメラを取得
		mmcv = mmc.mainCamera.gameObject.GetComponent<MissionMainCameraView>();

		// Any collider sets off the lock, not only the character.
		mmcv.ChangeCameraLock (lockAction,tmpSensorPos);
	}
}
