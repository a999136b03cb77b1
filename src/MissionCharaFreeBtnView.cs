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
		// The button hides before the ad check, so it stays hidden even when no ad is ready.
		gameObject.SetActive (false);

		UnityAdsManager uam = GameObject.Find ("UnityAdsManager").gameObject.GetComponent<UnityAdsManager> ();

		//広告の準備ができていればリワード広告を表示
		if (uam.CheckAddReady ()) {
			// The sibling "CancelBtn" is hidden only when the ad is actually shown.
			gameObject.transform.parent.gameObject.transform.FindChild ("CancelBtn").gameObject.SetActive (false);
			uam.ShowRewardVideoForCharaFree (_heroId);
		}
	}
}
