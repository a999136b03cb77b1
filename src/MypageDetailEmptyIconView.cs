/*
 * On click, finds MypageManageController by object name, asks it to build the item change
 * contents, then plays the decide sound.
 */
using UnityEngine;

public class MypageDetailEmptyIconView : MonoBehaviour
{
    public MypageManageController mymc;

	void OnClick ()
	{
        MypageManageController myc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
        myc.CreateChgItemContents();
        SoundManager.Instance.PlaySE(SEConst.SEDEF_COM_DECIDE1);
	}
}
