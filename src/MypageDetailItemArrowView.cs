/*
 * Scrolls the passive icon strip by MOVE_VALUE each time its arrow button reports a hold, and the
 * GameObject's tag picks the direction. Each step moves the strip's local x one way and its
 * UIPanel clipOffset x the other way by the same amount, so the clipped window follows the
 * content.
 */
using UnityEngine;

public class MypageDetailItemArrowView : MonoBehaviour
{
    public MypageManageController mymc;
    private GameObject passiveScroll;
    private const float MOVE_VALUE = 5f;

	// Use this for initialization
	void Awake ()
    {
        mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
	}

    void Start()
    {
        // CommonHoldPressBtn calls OnHoldPress back while the button is held, so registration must
        // happen before the first hold.
        gameObject.GetComponent<CommonHoldPressBtn>().SetActionHoldPress(OnHoldPress);
        // PassiveIcon must be a sibling of this arrow.
        passiveScroll = gameObject.transform.parent.gameObject.transform.FindChild("PassiveIcon").gameObject;
    }

    void OnHoldPress()
    {
        Debug.Log("nagaosi:");

        float move = MOVE_VALUE;

        // The tag must be an integer string, because int.Parse throws otherwise. Tag 0 steps
        // toward x = 0, tag 1 toward x = -110, and any other number does nothing.
        if (int.Parse(gameObject.tag) == 0)
        {
            if (passiveScroll.transform.localPosition.x == 0f)
            {
                return;
            }
            else if (0f < passiveScroll.transform.localPosition.x)
            {
                // An overshoot snaps to the limit. For example, x = -3 steps to 2, and the next
                // call resets the strip to (0, 80) with clipOffset (0, 0).
                passiveScroll.transform.localPosition = new Vector3(0f,80f);
                passiveScroll.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
                return;
            }
            else
            {
                passiveScroll.transform.localPosition = 
                new Vector3(passiveScroll.transform.localPosition.x + move, passiveScroll.transform.localPosition.y);
                passiveScroll.GetComponent<UIPanel>().clipOffset = 
                new Vector2(passiveScroll.GetComponent<UIPanel>().clipOffset.x - move, 0f);
            }
        }
        else if (int.Parse(gameObject.tag) == 1)
        {
            if (passiveScroll.transform.localPosition.x == -110f)
            {
                return;
            }
            else if (-110f > passiveScroll.transform.localPosition.x)
            {
                // Mirror of the other limit: past -110 the strip is pinned at -110 with clipOffset
                // 110.
                passiveScroll.transform.localPosition = new Vector3(-110f, 80f);
                passiveScroll.GetComponent<UIPanel>().clipOffset = new Vector2(110f, 0f);
                return;
            }
            else
            {
                passiveScroll.transform.localPosition = new Vector3(passiveScroll.transform.localPosition.x - move, passiveScroll.transform.localPosition.y);
                passiveScroll.GetComponent<UIPanel>().clipOffset = new Vector2(passiveScroll.GetComponent<UIPanel>().clipOffset.x + move, 0f);
            }
        }
    }
}
