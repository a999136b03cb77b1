/*
 * Closes the pre-registration confirmation. A click slides moveObj to
 * AppDefine.OUTSIDE_Y_PIXEL_POS over 0.2 seconds. iTween then calls CompleteMoveContents on this
 * object, which destroys rootObj and opens the login bonus popup.
 */
using UnityEngine;
using System.Collections;

public class MypagePreRegConfOkView : MonoBehaviour
{
    private MypageManageController mymc;
    public GameObject moveObj;
    public GameObject rootObj;

	void OnClick ()
	{
        // The controller is looked up on each click, so it must exist before the slide ends.
        mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
		Hashtable arg = new Hashtable();
		arg.Add("islocal", true );
		arg.Add("y", AppDefine.OUTSIDE_Y_PIXEL_POS );
		arg.Add("time", 0.2f );
		arg.Add("oncomplete", "CompleteMoveContents");
		arg.Add("oncompletetarget", this.gameObject );
		arg.Add("oncompleteparams", moveObj);
		iTween.MoveTo(moveObj, arg );
	}

    void CompleteMoveContents( GameObject obj )
    {

        Destroy(rootObj);
        mymc.CreateLoginBonusPopup();

    }
}
