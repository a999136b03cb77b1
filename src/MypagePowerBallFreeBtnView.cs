/*
 * On click, if UnityAdsManager reports an ad is ready, shows the power ball reward video with
 * argument 1 and hides the header's JuelAds object. Init must run first so that header is set.
 */
using UnityEngine;


public class MypagePowerBallFreeBtnView : MonoBehaviour
{
    private int _cbNo;
    private GameObject header;

	void Start ()
	{	
	}

    public void Init()
    {
        header = GameObject.Find("FixCamera/MypageScene/Mypage/BackGround/Header/BackGround").gameObject;
    }

    void OnClick()
    {
        UnityAdsManager unityads = GameObject.Find("UnityAdsManager").gameObject.GetComponent<UnityAdsManager>();
        if (unityads.CheckAdReady())
        {
            unityads.ShowRewardVideoForPbFree(1);
            header.transform.FindChild("JuelAds").gameObject.SetActive(false);
        }
    }
}
