using UnityEngine;

public class MissionContinueFreeBtnView : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	private void OnClick()
	{
		// The button hides itself before the ad check, so it stays hidden even when no ad is
		// ready.
		gameObject.SetActive(false);
		UnityAdsManager unityAM = GameObject.Find("UnityAdsManager").gameObject.GetComponent<UnityAdsManager>();
		if(unityAM.CheckAddReady())
		{
			// The sibling cancel button is hidden only when the reward video is actually shown.
			gameObject.transform.parent.gameObject.transform.FindChild("CancelBtn").gameObject.SetActive(false);
			unityAM.ShowRewardVideo();
		}

	}
}
