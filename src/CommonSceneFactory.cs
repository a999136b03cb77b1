/*
 * Instantiates the mission, my-page and title scene prefabs from Resources under Prefabs/Scenes/,
 * each at world (1,1,1) with no parent, and returns it to the caller.
 */
using UnityEngine;

public class CommonSceneFactory : MonoBehaviour {
	private string prePath;

	public GameObject CreateMissionScene(){
		prePath = "Prefabs/Scenes/";
		string prefabName;
		GameObject obj;
		
		prefabName = "SceneMission";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		// The object name differs from the prefab name: SceneMission becomes MissionMainScene, so
		// code that looks it up by name must use the new one.
		obj.name = "MissionMainScene";
		
		return obj;
		
	}

	public GameObject CreateMypageScene(){
		prePath = "Prefabs/Scenes/";
		string prefabName;
		GameObject obj;
		
		prefabName = "SceneMypage";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = "MypageScene";
		
		return obj;
		
	}

	public GameObject CreateTitleScene(){
		prePath = "Prefabs/Scenes/";
		string prefabName;
		GameObject obj;
		
		prefabName = "SceneTitle";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = "TitleScene";
		
		return obj;
		
	}



}
