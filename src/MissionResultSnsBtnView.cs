/*
 * A click only enables this object's TweenScale.
 */
using UnityEngine;

public class MissionResultSnsBtnView : MonoBehaviour {

	void OnClick()
	{
		GetComponent<TweenScale>().enabled = true;
	}
}
