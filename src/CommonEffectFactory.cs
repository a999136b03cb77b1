/*
 * Loads effect prefabs from Resources under Effects/ and parents each one under the EffectCamera
 * object found in Start, so these methods need Start to have run first.
 */
using UnityEngine;

//ゲーム画面に登場させるエフェクトを作成する
public class CommonEffectFactory : MonoBehaviour {
	private string prePath;
	private GameObject rootObj;

	// Use this for initialization
	void Start () {
		rootObj = GameObject.Find("EffectCamera").gameObject;
	}
	
	//ミッション終了星エフェクト
	public GameObject CreateMissionResultStar(int idxStar){
		prePath = "Effects/";
		string prefabName;
		GameObject obj;

		prefabName = "ResultStar";
		// Instantiated at world (1,1,1); assigning transform.parent keeps that world position, so
		// callers place the object afterwards.
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.transform.parent = rootObj.transform;
		// An idxStar of 2 gives ResultStar_2, so several stars can be told apart.
		obj.name = "ResultStar_" + idxStar;

		return obj;

	}
	
	//ミッション終了時花火
	public GameObject CreateMissionResultFireWorks(){
		prePath = "Effects/";
		string prefabName;
		GameObject obj;

		prefabName = "ResultFireworks";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.transform.parent = rootObj.transform;
		obj.name = "ResultFireworks";
		
		return obj;
		
	}

	//ギミック：風生成
	public GameObject CreateMissionWind(string tagNo){
		prePath = "Effects/";
		string prefabName;
		GameObject obj;
		
		prefabName = "GimmickAirLight";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;

		obj.transform.parent = rootObj.transform;
		obj.name = prefabName;
		// tagNo must be a tag defined in the project, or Unity throws on assignment.
		obj.tag = tagNo;


		return obj;
		
	}
}
