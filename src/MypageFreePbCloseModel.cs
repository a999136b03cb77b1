/*
 * Closes the free power-ball popup on click by playing a back sound, destroying the object two
 * levels above this button, and showing the header's JuelAds element again.
 */
using UnityEngine;

public class MypageFreePbCloseModel : MonoBehaviour
{
    void OnClick()
    {
        SoundManager.Instance.PlaySE(SEConst.SEDEF_MY_SCENEBACK1);

        Destroy(this.gameObject.transform.parent.gameObject.transform.parent.gameObject);

        GameObject header = GameObject.Find("FixCamera/MypageScene/Mypage/BackGround/Header/BackGround").gameObject;
        header.transform.FindChild("JuelAds").gameObject.SetActive(true);
    }
}
