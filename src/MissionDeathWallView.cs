/*
 * Passes any collision with the object named CharacterSsObj to that object's MissionCharacterView,
 * handing over this wall; the stay and exit handlers do nothing.
 */
using UnityEngine;

public class MissionDeathWallView : MonoBehaviour {

	public bool	colliFlg;

	// Use this for initialization
	void Awake () {
		colliFlg = true;
	}

	//コリジョン判定
	void OnCollisionEnter2D(Collision2D c)
	{
		Debug.Log("collision:"+c.gameObject.name);
		if("CharacterSsObj" == c.gameObject.name)
		{
			c.gameObject.GetComponent<MissionCharacterView>().CollisionChara(this.gameObject);
		}
	}

	//コリジョン判定
	void OnCollisionStay2D(Collision2D c)
	{

	}
	
	//コリジョン判定
	void OnCollisionExit2D(Collision2D c)
	{
	}

}
