/*
 * Repeats a registered action while an NGUI press is held, at most once per frame, timed in real
 * time that ignores the time scale.
 */
using UnityEngine;

//押し続けて起動するボタン
public class CommonHoldPressBtn : MonoBehaviour {

	[SerializeField]
	private float intervalAction = 0.001f;		//motionの更新間隔

	[SerializeField]
	private bool callActionFirstPress;			//ボタンを押したときに最初だけMotionを起動させる


	private float nextTime;		//次にmotionを起動する時間
	private System.Action actionHoldPress;

	public bool pressed{get; private set;}

	// Update is called once per frame
	void Update () {

		//押されている間、一定間隔で実行
		if(pressed && nextTime < Time.realtimeSinceStartup){
			//次のmotion起動時間を設定
			nextTime = Time.realtimeSinceStartup + intervalAction;
			//設定されていたら実行
			if(actionHoldPress != null)	actionHoldPress();
		}

	}

	private void OnPress(bool pressed){
		this.pressed = pressed;

		//秒数を初期化
		nextTime = Time.realtimeSinceStartup + intervalAction;

		//ボタンを押したと一緒に実行するならば実行
		if(pressed && callActionFirstPress){
			if(actionHoldPress != null) 	actionHoldPress();
		}
	}

	//モーションを起動するメソッドを登録
	public void SetActionHoldPress(System.Action action){
		this.actionHoldPress = action;
	}


}
