/*
 * Animates the mission result popup. Init finds the child objects and moves the popup with iTween
 * to a local position; on arrival, stars appear one every 0.5 seconds, up to the medal count.
 * After the last star, the stamp and the Twitter object appear, and a MissionResultLayerView is
 * added to the GrayLayer found two levels up, so a click then ends the result.
 */
using UnityEngine;
using System.Collections;

public class MissionResultPopupView : MonoBehaviour {

	private GameObject skipBtn;
	private GameObject stampObj;
	private GameObject starsObj;
	private GameObject twitterObj;

	private int getMedal;
	
	public void Init(float pos_x,float pos_y,float tim,int gMedal)
	{
		GameObject ResultPopupObj = gameObject;

		twitterObj = ResultPopupObj.transform.FindChild("Twitter").gameObject;
		stampObj = ResultPopupObj.transform.FindChild("Stamp").gameObject;
		starsObj = ResultPopupObj.transform.FindChild("Stars").gameObject;

		getMedal = gMedal;

		//大きくなりながら移動
		Hashtable arg = new Hashtable();
		
		arg.Add("islocal", true);
		arg.Add("x", pos_x);			//X座標
		arg.Add("y", pos_y);			//Y座標
		arg.Add("time", tim);
		arg.Add("oncomplete", "CompleteHandler");
		arg.Add("oncompleteparams", ResultPopupObj);
		
		iTween.MoveTo(ResultPopupObj, arg);

		Debug.Log("gMedal:"+gMedal);
	}

	//移動完了時の処理
	void CompleteHandler(GameObject obj){
		Debug.Log("itween complete");

		StartCoroutine("CoroutineDispStars",0.5f);
	}

	//スタンプ表示及びスキップボタンの非表示
	public void InvokeDispStamp()
	{
		stampObj.SetActive(true);
		twitterObj.SetActive(true);

		GameObject grayLayer = gameObject.transform.parent.gameObject.transform.parent.gameObject.transform.FindChild("GrayLayer").gameObject;
		grayLayer.AddComponent<MissionResultLayerView>();
	}

	//星表示のコルーチン
	private IEnumerator CoroutineDispStars(float t)
	{
		int progStar = 0;
		while(true)
		{			
			yield return new WaitForSeconds(t);

			// Example: gMedal 2 shows the stars tagged 0 and 1, then on the third wait stops and
			// schedules the stamp 0.5 s later; gMedal 0 shows no star.
			if(getMedal == progStar)
			{
				StopCoroutine("CoroutineDispStars");
				Invoke("InvokeDispStamp",0.5f);
				break;
			}
			else
			{
				foreach (Transform child in starsObj.transform) 
				{
					if(int.Parse(child.gameObject.tag)  == progStar)
					{
						child.gameObject.SetActive(true);

						SoundManager.Instance.PlaySE(11);	//星表示のＳＥ

						break;
					}
				}
			}

			progStar += 1;
		}
	}
}
