/*
 * A content button whose parent's tag gives a mode number (1, 2 or 3). Start reads that number,
 * hooks the fade on the parent's EnableLayer to FinishedCallback and decides whether to hide the
 * GuardLayer. A click only starts that fade and plays a sound. The real work happens in
 * FinishedCallback once the tween ends: it spends energy or a power ball and retries the mission,
 * or clears the interrupt mark and fades out, and then destroys the popup tree.
 */
using UnityEngine;

public class CommonContentsBtnView : MonoBehaviour {

	/// <summary>
	/// The button's parent; it carries the mode tag, EnableLayer, GuardLayer and the labels.
	/// </summary>
	private GameObject rootObj;
	private int _contentsNo;
	// Use this for initialization
	void Start () {
		//どのコンテンツか判定する
		rootObj = this.gameObject.transform.parent.gameObject;
		// int.Parse throws if the tag is not a whole number; a tag of "3" gives mode 3.
		_contentsNo = int.Parse(rootObj.tag);

		//終了時のコールバック
		EventDelegate.Set(rootObj.transform.FindChild("EnableLayer").gameObject.GetComponent<TweenAlpha>().onFinished,FinishedCallback);

		//使用可能判定
		JudgeTouchContents();
	
	}

	void OnClick(){
		Debug.Log("click");

		//演出開始
		rootObj.transform.FindChild("EnableLayer").gameObject.SetActive(true);

		//SEを鳴らす
		SoundManager.Instance.PlaySE(SoundManager.SE.SE_DECIDE1);

	}


	//押せる状態かを確認
	private void JudgeTouchContents(){

		//操作不能レイヤの初期化
		if( _contentsNo == 1){

			CharacterGameDataController cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();
			// Energy must be at least 1, which matches the one unit FinishedCallback subtracts.
			if(0 < cgdc.userData.energy){
				rootObj.transform.FindChild("GuardLayer").gameObject.SetActive(false);
			}

		}else if(_contentsNo == 3){

			MissionManageController mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController>();
			CharacterGameDataController cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();

			// Both conditions must hold, so 2 balls with cpOrder 1 keeps the guard on; mode 2
			// never changes its guard here.
			if( 0 < cgdc.userData.powerBall && 1 < mmc.cpOrder){
				//パワーボール切り替え(黄色い文字と、パワーボール数の点滅
				rootObj.transform.FindChild("GuardLayer").gameObject.SetActive(false);
				
				rootObj.transform.FindChild("Label").gameObject.SetActive(false);
				rootObj.transform.FindChild("LabelReduce").gameObject.SetActive(false);

				rootObj.transform.FindChild("LabelGreen").gameObject.SetActive(true);
				rootObj.transform.FindChild("LabelReduceGreen").gameObject.SetActive(true);
			}

		}
		
	}

	//フェードイン終了後に親の親オブジェクトを消す
	public void FinishedCallback(){

		//挑戦する場合
		if(_contentsNo == 1){

			//事前にリトライ処理を追加
			MissionManageController mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController>();
			CharacterGameDataController cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();
			cgdc.userData.SubEnergy(1);
			mmc.RetryMission(0);

		//ブロック獲得へ
		}else if(_contentsNo == 2){

			//ミッション中断を初期化
			CharacterGameDataController cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();
			cgdc.etcData.interruptMid = 0;

			SceneManageController scm = GameObject.Find("SceneManageController").gameObject.GetComponent<SceneManageController>();
			scm.BlackFadeOut(1);

		}else if(_contentsNo == 3){

			//パワーボールを消費して、挑戦する
			MissionManageController mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController>();
			// One power ball is spent per retry; the balance is not checked again here, it relies
			// on the guard set in Start.
			CharacterGameDataController cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();
			cgdc.userData.SubPowerBall(1);
			mmc.RetryMission(2);

		}


		//自身を削除
		Destroy(rootObj.transform.parent.gameObject.transform.parent.gameObject);


	}

}
