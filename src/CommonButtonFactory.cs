/*
 * Loads the ButtonLayerWhite prefab from Resources and returns a new, renamed instance of it.
 */
using UnityEngine;

public class CommonButtonFactory : MonoBehaviour {

	private string prePath;
	//Create button layer white
	public GameObject CreateButtonLayerWhite()
	{
		prePath = "Prefabs/Button/";
		string resName = "ButtonLayerWhite";
		GameObject go = (GameObject)Instantiate(Resources.Load(prePath + resName), new Vector3(1.0f, 1.0f, 1), Quaternion.identity);
		go.name = "ButtonLayerWhite";
		return go;
	}
}
