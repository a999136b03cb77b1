using UnityEngine;

public class MissionCharaFreeBtnView : MonoBehaviour
{
	//開くリワード広告のヒーローID
	[SerializeField] private int _heroId;

	public void Init(int hId){
		//初期化
		_heroId = hId;
	}

	// Use this for initialization
	void Start () {
	}

	//ボタンを押した際に呼ばれる
	void OnClick(){
		UnityAdsManager uam = GameObject.Find ("UnityAdsManager").gameObject.GetComponent<UnityAdsManager> ();

		//広告の準備ができていればリワード広告を表示
		if (uam.CheckAdReady ()) {
			// The button and the sibling "CancelBtn" are hidden only when the ad is actually shown.
			gameObject.SetActive (false);
			gameObject.transform.parent.gameObject.transform.FindChild ("CancelBtn").gameObject.SetActive (false);
			uam.ShowRewardVideoForCharaFree (_heroId);
		}
	}
}
