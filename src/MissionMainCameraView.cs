/*
 * Makes the camera follow the rescuer object held by MissionManageController, leading it by 200
 * units on x, while lockNum decides how y follows. After InitCameraSetting, cannonFlg first pans
 * the camera right at 700 units per second until it passes the follow point; after that it tracks
 * directly. ChangeCameraLock sets the lock mode and reference position, and CoroutineCameraLock
 * steps y back to mmc.camHeightFix and resets lockNum to 0.
 */
using UnityEngine;
using System.Collections;

public class MissionMainCameraView : MonoBehaviour {
	
	public MissionManageController mmc;		//インスタンス
	public int lockNum;						//カメラロックフラグ(ステージの端へ来た判定)
	[SerializeField]private Vector3 _lockStartPos;	//ロックした開始の座標

	public bool	cannonFlg;					//大砲判定
	
	// Use this for initialization
	void Awake () {
		//ＭｉｓｓｉｏｎＭａｎａｇｅＣｏｎｔｒｏｌｌｅｒの取得
		mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController>();
	}

	//Use this for initialization after awake
	void Start()
	{
		//初期化
		InitCameraSetting();
	}

	//フレーム毎の動作
	void Update()
	{
		Vector3 camPos = mmc.rescuerObj.transform.localPosition;
		camPos.x += 200.0f;

		// Mode 0 keeps the current y. Mode 2 follows y only while the rescuer is at or above the
		// lock start y, and mode 8 only while at or below it. Mode 4 and any other value follow
		// freely.
		if(0 == lockNum)
		{
			camPos.y = this.transform.localPosition.y;
		}
		else if(2 == lockNum)
		{
			//固定した座標より上にいったら
			if(_lockStartPos.y > camPos.y)
			{
				camPos.y = this.transform.localPosition.y;
			}
		}
		else if(8 == lockNum)
		{
			//固定した座標より下にいったら
			if(_lockStartPos.y < camPos.y)
			{
				camPos.y = this.transform.localPosition.y;
			}
		}
		else if(4 == lockNum)
		{
		}

		if(cannonFlg)
		{
			this.transform.localPosition += Vector3.right * 700.0f * Time.deltaTime;
			if(camPos.x < this.transform.localPosition.x)
			{
				cannonFlg = false;
			}
		}
		else
		{
			this.transform.localPosition = camPos;
		}
	}

	//カメラ関連の初期化
	public void InitCameraSetting()
	{
		cannonFlg = true;
		lockNum = 0;
	}

	//カメラ座標のリセット
	public void InitCameraPosition(Vector3 initPos)
	{
		gameObject.transform.localPosition = initPos;
	}

	//ロックフラグの変更
	public void ChangeCameraLock(int lockAction,Vector3 pos)
	{
		lockNum = lockAction;

		_lockStartPos = pos;

		if(0 == lockNum)
		{
			this.transform.localPosition = new Vector3(this.transform.localPosition.x,mmc.camHeightFix,0);
		}
	}

	//カメラのアニメを伴ったロックフラグの変更
	public void ChangeCameraLockTween(Vector3 pos,float moveSec)
	{
		// moveSec becomes the wait between each 10 unit y step of the coroutine.
		StartCoroutine("CoroutineCameraLock",moveSec);
	}


	//カメラを水平に戻すコルーチン
	private IEnumerator CoroutineCameraLock(float t)
	{
		float currentY = this.transform.localPosition.y;

		// Example: from y 130 with camHeightFix 100, successive waits place y at 130, 120 and 110,
		// then set 100 and lockNum 0.
		if(currentY < mmc.camHeightFix)
		{
			while(true)
			{
				yield return new WaitForSeconds(t);
				this.transform.localPosition = new Vector3(this.transform.localPosition.x,currentY,0);
				currentY += 10;
				if(currentY >= mmc.camHeightFix)
				{
					lockNum = 0;
					this.transform.localPosition = new Vector3(this.transform.localPosition.x,mmc.camHeightFix,0);
					StopCoroutine("CoroutineCameraLock");
				}
			}
		}
		else
		{
			while(true)
			{
				yield return new WaitForSeconds(t);
				this.transform.localPosition = new Vector3(this.transform.localPosition.x,currentY,0);
				currentY -= 10;
				if(currentY <= mmc.camHeightFix)
				{
					lockNum = 0;
					this.transform.localPosition = new Vector3(this.transform.localPosition.x,mmc.camHeightFix,0);
					StopCoroutine("CoroutineCameraLock");
				}
			}
		}
	}
}
