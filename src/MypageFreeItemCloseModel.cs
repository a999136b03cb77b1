using UnityEngine;

/// <summary>
/// Closes the interrupt popup two levels up through MypageManageController.
/// </summary>
public class MypageFreeItemCloseModel : MonoBehaviour
{
    private MypageManageController mymc;

    void OnClick()
    {
        mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
        SoundManager.Instance.PlaySE(2);
        SoundManager.Instance.PlaySE(13);
        mymc.CloseInterruptPopup(this.gameObject.transform.parent.gameObject.transform.parent.gameObject);
    }
}
