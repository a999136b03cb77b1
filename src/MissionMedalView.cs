/*
 * Handles a collectible medal. Touching the character collects it at once. Touching an object
 * tagged 5 or 11 moves the medal's parent to the character over 0.8 seconds and collects it on
 * arrival. Collecting plays a sound, disables the collider, plays motion 1 once and reports the
 * medal index to MissionManageController; the end of that animation destroys the parent.
 */
using UnityEngine;

public class MissionMedalView : MonoBehaviour {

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

		if(null != ssObj)
		{
			ssroot = ssObj.GetComponent< Script_SpriteStudio_PartsRoot >();
			ssroot.FunctionPlayEnd = FinishAnimationCallBack;
		}
	}

	//コリジョン判定
	void OnTriggerEnter2D(Collider2D c)
	{
		if("CharacterSsObj" == c.gameObject.name)
		{
			Debug.Log("medal collision");
			ExecGetMedal();
		}
		else
		{
			// Any other colliding object must have a tag that parses as an integer.
			if(5 == int.Parse(c.gameObject.tag) || 11 ==  int.Parse(c.gameObject.tag))
			{
				Debug.Log("medal gather trigger");
				// After the collider is disabled, the parent is moved under the character object,
				// so the tween target (0,0,0) is the character's own position.
				GetComponent<BoxCollider2D>().enabled = false;

				//親から見つけて取ってもらうために親を変更
				this.gameObject.transform.parent.gameObject.transform.SetParent(mmc.charaView.transform.FindChild("CharacterSsObj").gameObject.transform);

				TweenPosition tweenPos = this.gameObject.transform.parent.gameObject.AddComponent<TweenPosition>();
				tweenPos.from = this.gameObject.transform.parent.gameObject.transform.localPosition;
				tweenPos.to = new Vector3(0,0,0);
				tweenPos.duration = 0.8f;

				EventDelegate.Set (tweenPos.onFinished, ExecGetMedal);
			}
		}
	}
	
	//メダル取得処理
	public void ExecGetMedal()
	{
		SoundManager.Instance.PlaySE(4);	//メダル取得SE

		GetComponent<BoxCollider2D>().enabled = false;
		ChangeCharaAnimation(1,AppDefine.ANIME_LOOP_ONCE,1);
		// Medal tags count from 1, so a tag of 2 reports index 1.
		mmc.GetMedal(int.Parse(this.gameObject.tag)-1);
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
		// Any animation end, including the collect motion, destroys the whole parent.
		Destroy(gameObject.transform.parent.gameObject);

		return true;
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
