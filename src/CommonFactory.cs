/*
 * Builds common and mission prefabs from Resources by folder path plus prefab name and places each
 * at world (1,1,1) with no parent; callers parent and position the result. The shared prePath
 * field is rewritten on each call. CreateMissionBackLayerView also resizes the background's two
 * sprite layers according to the layer id.
 */
using UnityEngine;

public class CommonFactory : MonoBehaviour {
	private string prePath;

	//白いブロックレイヤーを作成
	public GameObject CreateBlockLayerWhite(){
		prePath = "Prefabs/Common/";
		string prefabName;
		GameObject obj;
		
		prefabName = "BlockLayerWhite";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;

	}

	//BlackScreenを作成
	public GameObject CreateBlackScreen(string kindStr){
		prePath = "Prefabs/Common/";
		string prefabName = string.Empty;
		GameObject obj;

		// Only "in" and "out" pick a prefab name, and the comparison is case-sensitive.
		if("in" == kindStr){
			prefabName = "BlackInScreen";
		}else if("out" == kindStr){
			prefabName = "BlackOutScreen";
		}
		
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
	}

	//MissionでWindアイコンのパーツを作成
	public GameObject CreateMissionWindIcon(int gNo){
		prePath = "Prefabs/Mission/";
		string prefabName;
		GameObject obj;
		
		prefabName = "WindIconObject";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		// A gNo of 4 names the object GimmickWindIcon_4.
		obj.name = "GimmickWindIcon_" + gNo;
		
		return obj;

	}

	//Missionでメダルアイコンを作成
	public GameObject CreateMissionMedalIcon(){
		prePath = "Prefabs/Mission/";
		string prefabName;
		GameObject obj;
		
		prefabName = "MedalObject";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}
	
	//ミッションで人物を作成
	public GameObject CreateMissionPeople(int stageNo){
		prePath = "Prefabs/MissionStage/";
		string prefabName;
		GameObject obj;
		
		// Each stage has its own prefab, so stageNo 5 loads Prefabs/MissionStage/People_5.
		prefabName = "People_" + stageNo;
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}
	
	//各ミッションの背景を作成
	public GameObject CreateMissionBackLayerView(int stageId,int layerId){
		prePath = "Prefabs/MissionBackLayer/";
		string prefabName;
		GameObject obj;
		
		// A stageId of 3 and a layerId of 2 load the prefab 3_2 and give the object that name.
		prefabName = stageId.ToString() + "_" + layerId.ToString();
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = stageId.ToString() + "_" + layerId.ToString();
		
		// Layer id 0 keeps the prefab's sizes, 2 tiles both sprites to a fixed 1136 width, and 1
		// sizes each sprite to its atlas sprite; any other id is left as it is.
		if(layerId == 0){
			//空
		}else if(layerId == 2){
			//Width:1136 固定長
			//レイヤー１(背景)
			obj.transform.FindChild("Layer1").gameObject.GetComponent<UISprite>().type = UIBasicSprite.Type.Tiled;
			obj.transform.FindChild("Layer2").gameObject.GetComponent<UISprite>().type = UIBasicSprite.Type.Tiled;

			UISpriteData sp1 = obj.transform.FindChild("Layer1").gameObject.GetComponent<UISprite>().GetAtlasSprite();
			UIRect uir1 = obj.transform.FindChild("Layer1").gameObject.GetComponent<UIRect>();
			Vector3 tmpPos1 = uir1.transform.localPosition;
			// SetRect is given the origin 0,0, so the local position read before it is put back
			// afterwards and only the size changes; the height comes from the atlas sprite.
			uir1.SetRect(0,0,1136,sp1.height);
			uir1.transform.localPosition = tmpPos1;

			//レイヤー２(前)
			UISpriteData sp2 = obj.transform.FindChild("Layer2").gameObject.GetComponent<UISprite>().GetAtlasSprite();
			UIRect uir2 = obj.transform.FindChild("Layer2").gameObject.GetComponent<UIRect>();
			Vector3 tmpPos2 = uir2.transform.localPosition;
			uir2.SetRect(0,0,1136,sp2.height);
			uir2.transform.localPosition = tmpPos2;
			
		}else if(layerId == 1){
			UISpriteData sp1 = obj.transform.FindChild("Layer1").gameObject.GetComponent<UISprite>().GetAtlasSprite();
			UIRect uir1 = obj.transform.FindChild("Layer1").gameObject.GetComponent<UIRect>();
			Vector3 tmpPos1 = uir1.transform.localPosition;
			// Here the rect matches the sprite's own pixel size, so a 2048x640 sprite gets a
			// 2048x640 rect.
			uir1.SetRect(0,0,sp1.width,sp1.height);
			uir1.transform.localPosition = tmpPos1;
			

			UISpriteData sp2 = obj.transform.FindChild("Layer2").gameObject.GetComponent<UISprite>().GetAtlasSprite();
			UIRect uir2 = obj.transform.FindChild("Layer2").gameObject.GetComponent<UIRect>();
			Vector3 tmpPos2 = uir2.transform.localPosition;
			uir2.SetRect(0,0,sp2.width,sp2.height);
			uir2.transform.localPosition = tmpPos2;

		}
		
		return obj;

	}
	
	//ギミック：風を作成する
	public GameObject CreateMissionWind(string tagNo){
		prePath = "Prefabs/Mission/";
		string prefabName;
		GameObject obj;
		
		prefabName = "GimmickAirLight";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		obj.tag = tagNo;
		
		return obj;
		
	}


}
