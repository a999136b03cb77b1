/*
 * On click, looks up MypageManageController, plays touch and back sounds, and passes the popup
 * root two levels above this button to CloseInterruptPopup.
 */
using UnityEngine;

public class MypageFreeItemCloseModel : MonoBehaviour
{
    private MypageManageController mymc;

    void OnClick()
    {
        mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
        SoundManager.Instance.PlaySE(AudioCommon.SE_TOUCH);
        SoundManager.Instance.PlaySE(SEConst.SEDEF_MY_SCENEBACK1);
        mymc.CloseInterruptPopup(this.gameObject.transform.parent.gameObject.transform.parent.gameObject);
    }
}
