/*
 * Closes the detail view. A click plays two sound effects and slides the left and right detail
 * panels out to opposite sides with iTween. When the right panel's move ends, the object above the
 * gray layer is destroyed, which takes the whole view with it. Awake takes the panel references
 * from the hierarchy, so this button must sit two levels below the gray layer, and that layer's
 * children must be named LeftDetail and RightDetail.
 */
using UnityEngine;
using System.Collections;

public class MypageDetailBackBtnView : MonoBehaviour
{
    public MypageManageController mymc;
    private GameObject grayLayer;
    private GameObject leftDetail;
    private GameObject rightDetail;

    // Use this for initialization
    void Awake()
    {
        mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
        // The gray layer is the grandparent of this button.
        grayLayer = gameObject.transform.parent.gameObject.transform.parent.gameObject;
        leftDetail = grayLayer.transform.FindChild("LeftDetail").gameObject;
        rightDetail = grayLayer.transform.FindChild("RightDetail").gameObject;
    }

	void OnClick ()
	{
        SoundManager.Instance.PlaySE(AudioCommon.SE_TOUCH);
        SoundManager.Instance.PlaySE(SEConst.SEDEF_MY_SCENEBACK1);
	    Hashtable arg1 = new Hashtable();
		arg1.Add("islocal", true);
		// The two panels get local x targets of -568 and 568, so they leave in opposite
		// directions.
		arg1.Add("x", -568);
		arg1.Add("time", 0.2f);
		arg1.Add("easetype", iTween.EaseType.easeInQuad);
		iTween.MoveTo(this.leftDetail, arg1);
        Hashtable arg2 = new Hashtable();		
		arg2.Add("islocal", true);
		arg2.Add("x", 568);
		arg2.Add("time", 0.3f);
		arg2.Add("easetype", iTween.EaseType.easeInQuad);
		// Only the right panel's tween, the longer one at 0.3 seconds, has a completion callback,
		// so destruction waits until both panels are off screen.
		arg2.Add("oncomplete", "CompleteExecDetailMove");
		arg2.Add("oncompletetarget", this.gameObject);
        arg2.Add("oncompleteparams", this.gameObject);
		iTween.MoveTo(this.rightDetail, arg2);
	}

    void CompleteExecDetailMove( GameObject obj )
    {
        Destroy(grayLayer.transform.parent.gameObject);
    }
}
