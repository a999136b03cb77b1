using UnityEngine;

/// <summary>
/// Removes its own object liveTime seconds after Start; zero removes it at the end of the frame.
/// </summary>
public class CommonDestroy : MonoBehaviour {
	public float liveTime;

	void Start () {
		Destroy(this.gameObject,this.liveTime);
	}
	

}
