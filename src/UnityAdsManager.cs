/*
 * Shows Unity Ads rewarded videos from one zone and, when a video is watched to the end, grants
 * the matching reward through the mission or mypage controller found by name. Each Show method
 * checks that the zone is ready, turns on a Loading overlay under FixCamera, and registers a
 * result callback. That callback grants the reward only on ShowResult.Finished and hides the
 * overlay for every result. GetInstance returns the instance whose Awake ran last, creating a new
 * GameObject when none exists.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsManager : MonoBehaviour
{
	
	/// <summary>
	/// Both controller fields are looked up by name again inside each result callback, so they
	/// refer to whatever controller exists when the video ends.
	/// </summary>
	MissionManageController mmc;
	private MypageManageController mymc;

	[SerializeField]
	private string
		appId;
	private static UnityAdsManager _instance;
	
	/// UnityAdsManagerのインスタンスを返す
	public static UnityAdsManager GetInstance ()
	{
		if (null == _instance) {
			GameObject obj = new GameObject ("UnityAdsManager");
			_instance = obj.AddComponent<UnityAdsManager> ();
		}
		return _instance;
	}

	void Awake ()
	{
		_instance = this;
		// Assigned before initialising, which replaces any value set in the inspector.
		appId = "YOUR_UNITY_ADS_GAME_ID";
			
		if (Advertisement.isSupported) {
			// Initialisation runs only on platforms where ads are supported; false turns test mode
			// off.
			Advertisement.Initialize (appId, false);
		}
	}

	void Update ()
	{
	}
	
	public bool CheckAdReady ()
	{
		// Lets callers check the same zone the Show methods use before offering a reward.
		return Advertisement.IsReady ("rewardedVideoZone");
	}



	public void ShowRewardVideo ()
	{
		// Each method checks readiness of the zone that it shows.
		if (Advertisement.IsReady ("rewardedVideoZone")) {
			// The overlay goes on only once the zone is ready, so a call with an unready zone
			// changes nothing on screen.
			ControlBlockBackScreen (true);

			string zone = "rewardedVideoZone";
			ShowOptions options = new ShowOptions ();
			options.resultCallback = result => {
				if (result == ShowResult.Finished) {
					mmc = GameObject.Find ("MissionManageController").gameObject.GetComponent<MissionManageController> ();
					// A finished video retries the mission and removes the PopupRetry dialog under
					// MissionUIScene; skipped or failed videos grant nothing.
					mmc.RetryMission (2);

					Destroy (GameObject.Find ("FixCamera").gameObject.transform.FindChild ("MissionUIScene/PopupRetry").gameObject);
				} else if (result == ShowResult.Skipped) {
				} else if (result == ShowResult.Failed) {
				}
				Debug.Log ("re:" + result);
				// Runs for every result, so the overlay is hidden whether the video finished, was
				// skipped or failed.
				ControlBlockBackScreen (false);
			};
			Advertisement.Show (zone, options);
		}
	}


	public void ShowRewardVideoForPbFree (int plus)
	{
		if (Advertisement.IsReady ("rewardedVideoZone")) {
			ControlBlockBackScreen(true);
			
			string zone = "rewardedVideoZone";
			ShowOptions options = new ShowOptions ();
			options.resultCallback = result => {
				if (result == ShowResult.Finished) {
					mymc = GameObject.Find ("MypageManageController").gameObject.GetComponent<MypageManageController> ();
					// plus reaches the popup unchanged, captured by the lambda until the callback
					// fires.
					mymc.CreateGetFreePbPopup (plus);
				} else if (result == ShowResult.Skipped) {
				} else if (result == ShowResult.Failed) {
				}


				ControlBlockBackScreen(false);
			};
			Advertisement.Show (zone, options);
		}
	}

	public void ShowRewardVideoForEnergyFree (int plus)
	{
		if (Advertisement.IsReady ("rewardedVideoZone")) {
			ControlBlockBackScreen (true);

			string zone = "rewardedVideoZone";
			ShowOptions options = new ShowOptions ();

			options.resultCallback = result => {
				if (result == ShowResult.Finished) {
					mymc = GameObject.Find ("MypageManageController").gameObject.GetComponent<MypageManageController> ();
					mymc.CreateGetFreeEnergyPopup (plus);
				} else if (result == ShowResult.Skipped) {
				} else if (result == ShowResult.Failed) {
				}

				ControlBlockBackScreen (false);
			};
			Advertisement.Show (zone, options);
		}
	}


	//アイテムのフリープレイ
	public void ShowRewardVideoForItemFree (int itemId)
	{
		if (Advertisement.IsReady ("rewardedVideoZone")) {
			ControlBlockBackScreen (true);
			
			string zone = "rewardedVideoZone";
			ShowOptions options = new ShowOptions ();
				
			options.resultCallback = result => {
				if (result == ShowResult.Finished) {
					mymc = GameObject.Find ("MypageManageController").gameObject.GetComponent<MypageManageController> ();
					// itemId is captured by the lambda and used only when the video finishes.
					mymc.RewardItemFree (itemId);
				} else if (result == ShowResult.Skipped) {
				} else if (result == ShowResult.Failed) {
				}
					
				
				ControlBlockBackScreen (false);
			};
			Advertisement.Show (zone, options);
		}
	}

	/// <summary>
	/// キャラクターのフリープレイ
	/// </summary>
	/// <param name="heroId">Hero identifier.</param>
	public void ShowRewardVideoForCharaFree (int heroId)
	{
		if (Advertisement.IsReady ("rewardedVideoZone")) {
			ControlBlockBackScreen (true);
			
			string zone = "rewardedVideoZone";
			ShowOptions options = new ShowOptions ();
				
			options.resultCallback = result => {
				if (result == ShowResult.Finished) {
					mmc = GameObject.Find ("MissionManageController").gameObject.GetComponent<MissionManageController> ();
					// This reward goes to the mission controller, while the energy, free-play and
					// item rewards go to the mypage controller.
					mmc.RewardCharaFree (heroId);
				} else if (result == ShowResult.Skipped) {
				} else if (result == ShowResult.Failed) {
				}

				ControlBlockBackScreen (false);
			};
			Advertisement.Show (zone, options);
		}
	}

	private void ControlBlockBackScreen(bool active){
		// Toggles the Loading child of FixCamera; looking up a child by name also finds inactive
		// children, so the overlay can be turned back on.
		GameObject.Find ("FixCamera").gameObject.transform.FindChild ("Loading").gameObject.SetActive (active);
	}

}
