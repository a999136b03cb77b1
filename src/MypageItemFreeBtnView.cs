/*
 * Offers an item for free through a reward video. Init stores the item id. On click, if an ad is
 * ready, the button hides itself and the sibling CancelBtn, then asks UnityAdsManager to show the
 * video for that item.
 */
using UnityEngine;

public class MypageItemFreeBtnView : MonoBehaviour
{
    private int _itemId;

    // Use this for initialization
	public void Init(int iId)
    {
        _itemId = iId;
	}
	
	void Start () {	
	}

    void OnClick()
    {
        Debug.Log("item:" + _itemId);

        UnityAdsManager unityads = GameObject.Find("UnityAdsManager").gameObject.GetComponent<UnityAdsManager>();

        if (unityads.CheckAdReady())
        {
            // ボタンが連続で押せないように。伝播防止
            this.gameObject.SetActive(false);
            gameObject.transform.parent.gameObject.transform.FindChild("CancelBtn").gameObject.SetActive(false);
            unityads.ShowRewardVideoForItemFree(_itemId);
        }
    }
}
