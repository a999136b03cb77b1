using UnityEngine;

public class ConnectNgCloseModel : MonoBehaviour {

	void OnClick()
	{
		SoundManager.Instance.PlaySE(2);
		// Hides the grandparent, meaning the popup root two levels above this button, rather than
		// destroying it.
		gameObject.transform.parent.parent.gameObject.SetActive(false);
	}
}
