using UnityEngine;

public class MissionContinueFreeBtnView : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	private void OnClick()
	{
		UnityAdsManager unityAM = GameObject.Find("UnityAdsManager").gameObject.GetComponent<UnityAdsManager>();
		if(unityAM.CheckAdReady())
		{
			// The button and its sibling cancel button are hidden only when the reward video is
			// actually shown.
			gameObject.SetActive(false);
			gameObject.transform.parent.gameObject.transform.FindChild("CancelBtn").gameObject.SetActive(false);
			unityAM.ShowRewardVideo();
		}

	}
}
