/*
 * On click, if UnityAdsManager reports an ad is ready, shows the energy reward video with argument
 * 5 and hides the header's EneAds object. Init must run first so that header is set.
 */
using UnityEngine;


public class MypageEnergyFreeBtnView : MonoBehaviour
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
            unityads.ShowRewardVideoForEnergyFree(5);
            header.transform.FindChild("EneAds").gameObject.SetActive(false);
        }
    }
}
