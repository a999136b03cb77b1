/*
 * Handles the person to be rescued. When the object named CharacterSsObj enters the trigger, the
 * collider is disabled so the clear starts only once, motion 1 loops without end, and
 * MissionManageController starts the mission clear with the parent object. Pause and resume
 * forward to the SpriteStudio root.
 */
using UnityEngine;

public class MissionPeopleView : MonoBehaviour {

	public MissionManageController mmc;		//MissionManageControllerインスタンス
	
	//SSUUID管理用
	private Script_SpriteStudio_PartsRoot ssroot = null;

	// Use this for initialization
	void Start () {
		//インスタンスの取得
		mmc = GameObject.Find ("MissionManageController").gameObject.GetComponent<MissionManageController>();

		GameObject sObj = null; 

		// The SpriteStudio root comes from the last child; without children ssroot stays null.
		foreach (Transform child in transform) 
		{
			sObj = child.gameObject;
		}

		if(null != sObj)
		{
			ssroot = sObj.GetComponent< Script_SpriteStudio_PartsRoot >();
			ssroot.FunctionPlayEnd = FinishAnimationCallBack;
		}
	}

	//コリジョン判定
	void OnTriggerEnter2D(Collider2D c)
	{
		// Only the character object's name is checked; other colliders are ignored.
		if("CharacterSsObj" == c.gameObject.name)
		{
			Debug.Log("people collision");
			
			GetComponent<BoxCollider2D>().enabled = false;

			ChangeCharaAnimation(1,AppDefine.ANIME_LOOP_INFINITE,0);

			mmc.StartMissionClear(this.gameObject.transform.parent.gameObject);
		}
	}

	//キャラクター側のアニメーション変更
	public void ChangeCharaAnimation(int aniNo,int loopCnt,int cb)
	{
		//モーション変更処理
		ssroot.AnimationNo = aniNo;
		ssroot.AnimationPlay (
			-1,										//再生開始フレーム
			-1,										//再生終了フレーム
			-1,										//ループ回数
			0.0f,									//慣性補間フレーム数
			Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE,	//再生スタイル
			string.Empty,							//モーション終了で実行する関数名
			int.MinValue,							//モーション終了で実行する関数プライオリティ
			string.Empty,							//ユーザーデータ通過で実行する関数名
			int.MaxValue);							//ユーザーデータ通過で実行する関数プライオリティ
		ssroot.CountLoopRemain = loopCnt;				//残りループカウンタ
	}

	//アニメーションの終了時のコールバック
	public bool FinishAnimationCallBack(GameObject objCtl)
	{
		// An animation end triggers no action for this view.
		return false;
	}

	//アニメ停止
	public void PauseAnimation()
	{
		ssroot.AnimationPause(true);
	}
	
	//アニメ再開
	public void ResumeAnimation()
	{
		ssroot.AnimationPause(false);		
	}
}
