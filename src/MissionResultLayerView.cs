/*
 * A click removes this component, so it acts only once, then asks MissionManageController to
 * finish the cleared mission.
 */
using UnityEngine;

public class MissionResultLayerView : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

	void OnClick()
	{
		//このクラスをデストロイ
		Destroy(gameObject.GetComponent<MissionResultLayerView>());

		//ＭｉｓｓｉｏｎＭａｎａｇｅＣｏｎｔｒｏｌｌｅｒのインスタンス取得
		MissionManageController mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController>();
		//リザルト画面のフェードアウト
		mmc.FinishClearMission();
	}


}
