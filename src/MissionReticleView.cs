/*
 * While moveFlg is true, swings the reticle around originalObj's position at the character's
 * reticleSpeed in degrees per second, reversing direction at the ends of a range.
 */
using UnityEngine;

public class MissionReticleView : MonoBehaviour {

	public GameObject originalObj;
	public int speed;

	public bool		moveFlg;	//再生開閉フラグ(false ... 停止 / true  ... 再生)
	private int		rotateDirect;		//自転の方向(1 ... 右回り / -1  ... 左回り)

	void Awake()
	{
		rotateDirect = 1;
		moveFlg = true;
	}

	// Use this for initialization
	void Start () 
	{
		speed = originalObj.GetComponent<MissionCharacterView>().reticleSpeed;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(moveFlg)
		{
			if(1 == rotateDirect)
			{
				transform.RotateAround (originalObj.transform.position, Vector3.forward, speed * Time.deltaTime);
			}
			else if(-1 == rotateDirect)
			{
				transform.RotateAround (originalObj.transform.position, Vector3.back, speed * Time.deltaTime);
			}

			// Rotation starts toward rising z. A z angle of 30 to 170 switches it back, and 210 to
			// 330 switches it forward again.
			if(30 <= Mathf.CeilToInt(transform.eulerAngles.z) &&
			   170 >= Mathf.CeilToInt(transform.eulerAngles.z))
			{
				rotateDirect = -1;
			}
			else if(330 >= Mathf.CeilToInt(transform.eulerAngles.z) &&
			        210 <= Mathf.CeilToInt(transform.eulerAngles.z))
			{
				rotateDirect = 1;
			}
		}
	}
}
