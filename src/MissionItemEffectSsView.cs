/*
 * Plays an item effect's SpriteStudio animation under a parent object and reacts to each animation
 * end according to the effect id and a callback number. Init stores the effect id, value, callback
 * number and character. ChangeCharaAnimation restarts a motion and sets the next callback number.
 * FinishAnimationCallBack, registered in Start, chains the steps, sometimes after a delayed
 * Invoke, and destroys the parent when a sequence ends. For effect ids 5, 6 and 11, Update copies
 * the parent's local position every frame.
 */
using UnityEngine;

public class MissionItemEffectSsView : MonoBehaviour {

	public MissionManageController mmc;		//MissionManageControllerインスタンス
	private MissionStageFactory msf;		//MissionStageFactoryインスタンス

	private GameObject _charaObj;	//ＰＮＤＯＲＯＴＥの参照用インスタンス
	private bool _updateFlg;		//ＳＳ表示への反映
	[SerializeField]private int _cbNo;				//コールバック処理用は
	private int _invokeId;			//コールバック代わりのインボークＩＤ
	private int _effectId;			//エフェクトＩＤ
	private float _effectValue;		//エフェクトの数値

	//SSUUID管理用
	private Script_SpriteStudio_PartsRoot ssroot = null;

	// Use this for initialization
	void Start () {
		GameObject ssObj = null; 

		// The SpriteStudio root is taken from the last child, so it must be the final child
		// transform.
		foreach (Transform child in transform) 
		{
			ssObj = child.gameObject;
		}

		ssroot = ssObj.GetComponent< Script_SpriteStudio_PartsRoot >();
		ssroot.FunctionPlayEnd = FinishAnimationCallBack;

		//インスタンスの取得
		mmc = GameObject.Find ("MissionManageController").gameObject.GetComponent<MissionManageController>();
	}

	// Update is called once per frame
	void Update () {
		//座標の同期が必要な場合
		if(_updateFlg)
		{
			this.gameObject.transform.localPosition = gameObject.transform.parent.transform.localPosition;
		}
	}

	//引数の設定
	public void Init(int effectId,float effectValue,int cb,GameObject charaObj)
	{
		_effectId = effectId;
		_effectValue = effectValue;

		// Example: effectId 5 sets the flag so Update follows the parent; effectId 3 leaves it
		// false.
		if(5 == _effectId || 6 == _effectId || 11 == _effectId)
		{
			_updateFlg = true;
		}
		else
		{
			_updateFlg = false;
		}

		_cbNo = cb;
		_charaObj = charaObj;
	}

	//キャラクター側のアニメーション変更
	public void ChangeCharaAnimation(int aniNo,int loopCnt,int cb)
	{
		//モーション変更処理
		ssroot.AnimationNo = aniNo;
		ssroot.AnimationStop ();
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

		_cbNo = cb;
	}

	//アニメーションの終了時のコールバック
	public bool FinishAnimationCallBack(GameObject objCtl)
	{
		// Effect 3 runs a chain. cbNo 0 loops motion 1, scales the character out, and after 0.5 s
		// plays motion 2 once with cbNo 1; that step then retries the mission with the effect
		// value cast to int and destroys the parent. cbNo 2 does the same with a scale-in, ending
		// at cbNo 3, which only destroys the parent.
		if(3 == _effectId)
		{
			if(0 == _cbNo)
			{
				float time = 0.5f;

				ChangeCharaAnimation(1,AppDefine.ANIME_LOOP_INFINITE,0);
				_charaObj.GetComponent<MissionCharacterView>().ScaleOutCharacter(time);
				_invokeId = 0;
				Invoke("InvokeAnimationChange",time);
			}
			else if(1 == _cbNo)
			{
				mmc.RetryMission((int)(_effectValue));
				Destroy( gameObject.transform.parent.gameObject );
			}
			else if(2 == _cbNo)
			{
				float time = 0.5f;
				
				ChangeCharaAnimation(1,AppDefine.ANIME_LOOP_INFINITE,0);
				_charaObj.GetComponent<MissionCharacterView>().ScaleInCharacter(time);
				_invokeId = 1;
				Invoke("InvokeAnimationChange",time);
			}
			else if(3 == _cbNo)
			{
				Destroy( gameObject.transform.parent.gameObject );
			}
		}
		else if(5 == _effectId)
		{
			if(10 == _cbNo)
			{
				Destroy( gameObject.transform.parent.gameObject );
			}
		}
		else if(6 == _effectId)
		{

		}
		else if(8 == _effectId)
		{
			// Effect 8 with cbNo 20 makes the boost button usable again and restores the
			// character's base gravity before removing the effect.
			if(20 == _cbNo)
			{
				GameObject boostBtn = GameObject.Find("FixCamera").transform.FindChild("MissionUIScene/MenuObject/BoostButton").gameObject;
				boostBtn.GetComponent<MissionTouchBoostBtn>().validity = true;

				_charaObj.GetComponent<Rigidbody2D>().gravityScale = _charaObj.GetComponent<MissionCharacterView>().baseGravity;

				Destroy( gameObject.transform.parent.gameObject );
			}
		}
		else if(11 == _effectId)
		{

		}

		return true;
	}

	//引数の値でアニメーションを変える処理
	private void InvokeAnimationChange()
	{
		if(0 == _invokeId)
		{
			ChangeCharaAnimation(2,AppDefine.ANIME_LOOP_ONCE,1);
		}
		else if(1 == _invokeId)
		{
			ChangeCharaAnimation(2,AppDefine.ANIME_LOOP_ONCE,3);
		}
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
