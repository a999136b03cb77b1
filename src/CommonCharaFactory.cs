/*
 * Instantiates a character prefab from a folder and file named with the zero-padded id, so id 5
 * loads Prefabs/Character/Character_005/Character_005.
 */
using UnityEngine;

public class CommonCharaFactory : MonoBehaviour {

	private string prePath;
	//Create object character
	public GameObject CreateCharacterView(int charaId)
	{
		prePath = "Prefabs/Character/Character_"+ string.Format ("{0:D3}", charaId) +"/";
		string resName = "Character_"+string.Format ("{0:D3}", charaId);
		GameObject go = (GameObject)Instantiate(Resources.Load(prePath + resName), new Vector3(1.0f, 1.0f, 1), Quaternion.identity);
		go.name = "CharacterSsObj";
		return go;
	}
}
