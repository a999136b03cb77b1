/*
 * Tracks three medal slots and shows them on child icons whose tags hold the slot index 0 to 2.
 * InitMedalMeter clears every slot to the empty sprite. Each UpdateMedalMeter call fills only the
 * first unfilled slot, so slots fill in order and a fourth call changes nothing.
 */
using UnityEngine;

public class MissionMedalMeterView : MonoBehaviour {

	public MissionManageController mmc;		//MissionManageController
	private bool[] medalInfo;				//メダルの取得状態

	// Use this for initialization
	void Awake () {
		//インスタンスを取得
		mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController>();

		//今現在のメダル取得情報
		medalInfo = new bool[3];
	}
	
	//Use this for initialization
	void Start () {
	
	}
	
	//メダルメーターの初期化
	public void InitMedalMeter()
	{
		for(int j = 0; j < 3;j++)
		{			
			medalInfo[j] = false;
			
			GameObject medalIcon = null;
			foreach (Transform child in transform) 
			{
				// Every child's tag must parse as an integer; a slot with no matching child still
				// changes state, but no sprite changes.
				if(j == int.Parse(child.gameObject.tag))
				{
					medalIcon = child.gameObject;
					break;
				}
			}

			if(null != medalIcon)
			{
				medalIcon.GetComponent<UISprite>().spriteName = "mission_fuelgage_medal_null";
			}
		}
	}

	//メダルメーターの更新
	public void UpdateMedalMeter()
	{
		for(int j = 0; j < 3;j++)
		{			
			if(!medalInfo[j])
			{
				medalInfo[j] = true;
				
				GameObject medalIcon = null;
				foreach (Transform child in transform) 
				{
					if(j == int.Parse(child.gameObject.tag))
					{
						medalIcon = child.gameObject;
						break;
					}
				}

				if(null != medalIcon)
				{
					medalIcon.GetComponent<UISprite>().spriteName = "mission_fuelgage_medal";
				}

				break;
			}
		}
	}
}
