/*
 * Keeps a background piece's mission, order and line-change direction, and builds that piece's
 * order-switch sensor. Init must run before SetOrderSensor, because the stored direction decides
 * how the factory-made sensor is sized, turned and placed. A direction that matches none of the
 * three cases leaves the sensor as the factory made it, apart from the final scale and parenting.
 */
using UnityEngine;

public class MissionBgView : MonoBehaviour
{
	public MissionManageController mmc;
	private MissionStageFactory msf;

	public int missionId;
	public int orderId;
	public int direction;

	void Awake(){
		mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController> ();
		msf = GameObject.Find ("MissionStageFactory").gameObject.GetComponent<MissionStageFactory> ();
	}

	// Use this for initialization
	void Start () {
		
	}

	public void Init(int missionId,int orderId,int direction){
		this.missionId = missionId;
		this.orderId = orderId;
		this.direction = direction;
	}

	//順番切り替え設置センサーの設定
	public void SetOrderSensor(){
		GameObject orderSensor = msf.CreateMissionSencorView ();

		// For direction 04 the sprite becomes 640 by 20 and the collider 1280 by 60, turned 90
		// degrees about z and centred at x = 640.
		if (direction == AppDefine.MSTAGE_LINE_CHANGE_DIRECTION_04) {
			orderSensor.GetComponent<UISprite> ().height = 20;
			orderSensor.GetComponent<UISprite> ().width = 640;

			orderSensor.transform.eulerAngles = new Vector3 (0, 0, 90);
			orderSensor.GetComponent<BoxCollider2D> ().size = new Vector2 (1280, 60);
			orderSensor.transform.localPosition = new Vector3 (640, 0, 0);

		} else if (direction == AppDefine.MSTAGE_LINE_CHANGE_DIRECTION_H) {

			orderSensor.transform.eulerAngles = new Vector3 (0, 0, 90);

			orderSensor.transform.localPosition = new Vector3 (0, AppDefine.MSTAGE_LINE_CHANGE_DIRECTION_H_Y, 0);
		} else if (direction == AppDefine.MSTAGE_LINE_CHANGE_DIRECTION_T) {
			//今回は発生しない
			orderSensor.transform.eulerAngles = new Vector3 (0, 0, 90);

			orderSensor.transform.localPosition = new Vector3 (0, AppDefine.MSTAGE_LINE_CHANGE_DIRECTION_T_Y, 0);
		}

		orderSensor.transform.localScale = new Vector3 (1, 1, 1);
		// Passing false keeps the local position, rotation and scale set above, so they become
		// relative to this background instead of the world.
		orderSensor.transform.SetParent (gameObject.transform, false);
	}
}
