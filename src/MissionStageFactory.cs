/*
 * Builds mission objects by loading a prefab from Resources and instantiating it at (1,1,1) with
 * no rotation. Each Create method sets the folder in prePath, picks the prefab name and usually
 * renames the clone, so other code can find it by name. A few also set a tag, label text or sprite
 * size. prePath is overwritten on every call, so it carries nothing between calls.
 */
using UnityEngine;

public class MissionStageFactory : MonoBehaviour
{
	private string prePath;
	
	public MissionStageFactory()
	{
		
	}

	//UIのメニューオブジェクト作製
	public GameObject CreateMissionMenuView(string objName)
	{	
		prePath = "Prefabs/Mission/";
		
		string prefabName = "MenuObject";
		
		// The clone has Unity's default name ending in (Clone) until it is renamed to objName
		// below.
		GameObject tempObj = (GameObject)Instantiate(Resources.Load(prePath + prefabName),new Vector3(1.0f,1.0f,1.0f),Quaternion.identity);
		
		//ゲームオブジェクト名の変更
		tempObj.name = objName;
		
		return tempObj;
	}

	//UIのメーターオブジェクト作製
	public GameObject CreateMissionMeterView(string objName)
	{	
		prePath = "Prefabs/Mission/";
		
		string prefabName = "CharaStatusMeter";

		GameObject tempObj = (GameObject)Instantiate(Resources.Load(prePath + prefabName),new Vector3(1.0f,1.0f,1.0f),Quaternion.identity);
		
		//ゲームオブジェクト名の変更
		tempObj.name = objName;
		
		return tempObj;
	}

	//UIの一時停止メニューオブジェクト作製
	public GameObject CreateMissionPauseBtnView(string objName)
	{	
		prePath = "Prefabs/Mission/";
		
		string prefabName = "PauseObject";
		
		GameObject tempObj = (GameObject)Instantiate(Resources.Load(prePath + prefabName),new Vector3(1.0f,1.0f,1.0f),Quaternion.identity);
		
		//ゲームオブジェクト名の変更
		tempObj.name = objName;
		
		return tempObj;
	}

	//ミッションステージ作製
	public GameObject CreateMissionStageAllView(int missionId)
	{	
		// Stage prefabs come from the MissionStage folder; the other builders here use Mission or
		// ItemEffect.
		prePath = "Prefabs/MissionStage/";
		
		// For missionId = 12 this loads Prefabs/MissionStage/Mission_12.
		string prefabName = "Mission_"+missionId.ToString();
		
		// Unlike most objects here, the stage clone keeps its default clone name.
		GameObject tempObj = (GameObject)Instantiate(Resources.Load(prePath + prefabName),new Vector3(1.0f,1.0f,1.0f),Quaternion.identity);
		
		return tempObj;
	}

	//機能センサー作製
	public GameObject CreateMissionSencorView()
	{	
		prePath = "Prefabs/Mission/";
		
		string prefabName = "OrderSensor";

		GameObject tempObj = (GameObject)Instantiate(Resources.Load(prePath + prefabName),new Vector3(1.0f,1.0f,1.0f),Quaternion.identity);
		
		tempObj.name = "OrderSensor";
		
		return tempObj;
	}

	//大砲オブジェクト作製
	public GameObject CreateMissionCannonView(int charaId)
	{
		prePath = "Prefabs/Mission/";
		
		string prefabName = "CannonObject";
		
		// Each call returns a new clone; nothing here keeps or reuses earlier instances.
		GameObject tempObj = (GameObject)Instantiate(Resources.Load(prePath + prefabName),new Vector3(1.0f,1.0f,1.0f),Quaternion.identity);
		
		tempObj.name = "CannonObject";
		
		return tempObj;
	}
	
	//大砲のレティクルオブジェクト作製
	public GameObject CreateMissionReticleView()
	{
		prePath = "Prefabs/Mission/";
		
		string prefabName = "CannonReticle";
		
		GameObject tempObj = (GameObject)Instantiate(Resources.Load(prePath + prefabName),new Vector3(1.0f,1.0f,1.0f),Quaternion.identity);
		
		tempObj.name = "CannonReticle";
		
		return tempObj;
	}

	//ミッションクリア成功画面
	public GameObject CreateMissionClearSuccess(int mId)
	{	
		prePath = "Prefabs/Mission/";
		
		string prefabName = "MissionClearScene";
		
		GameObject tempObj = (GameObject)Instantiate(Resources.Load(prePath + prefabName),new Vector3(1.0f,1.0f,1.0f),Quaternion.identity);
		
		//ゲームオブジェクト名の変更
		tempObj.name = "MissionClearScene";

		// Example: mId 7 gives "STAGE 007"; D3 pads to at least three digits, so 1234 stays "STAGE
		// 1234".
		tempObj.transform.FindChild("BlackLayer/ResultBg/MissionNum").gameObject.GetComponent<UILabel>().text = "STAGE "+string.Format("{0:D3}", mId);

		return tempObj;
	}

	//ミッション救出完了
	public GameObject CreateMissionRescueComplete()
	{	
		prePath = "Prefabs/Mission/";
		
		string prefabName = "MissionRescueComplete";
		
		GameObject tempObj = (GameObject)Instantiate(Resources.Load(prePath + prefabName),new Vector3(1.0f,1.0f,1.0f),Quaternion.identity);
		
		//ゲームオブジェクト名の変更
		tempObj.name = "MissionRescueComplete";
		
		return tempObj;
	}

	//ミッションタイルマップ用の開始アニメーション
	public GameObject CreateMissionStartAnimation()
	{	
		prePath = "Prefabs/Mission/";
		
		string prefabName = "MissionStartScene";
		
		GameObject tempObj = (GameObject)Instantiate(Resources.Load(prePath + prefabName),new Vector3(1.0f,1.0f,1.0f),Quaternion.identity);
		
		//ゲームオブジェクト名の変更
		tempObj.name = "MissionStartScene";
		
		return tempObj;
	}

	//アイテムの効果用のスプライトスタジオプレハブ
	public GameObject CreateMissionItemEffect(int effectId)
	{	
		// Effect prefabs have their own folder and are keyed by effect id rather than a fixed
		// name.
		prePath = "Prefabs/ItemEffect/";

		// Example: effectId 8 loads Prefabs/ItemEffect/8_ItemEffect and names the clone
		// 8_ItemEffect.
		string prefabName = effectId.ToString()+"_ItemEffect";

		GameObject tempObj = (GameObject)Instantiate(Resources.Load(prePath + prefabName),new Vector3(1.0f,1.0f,1.0f),Quaternion.identity);

		//ゲームオブジェクト名の変更
		tempObj.name = prefabName;

		return tempObj;
	}

	//アイテムアイコン作製
	public GameObject CreateMissionItemIcon(int idx)
	{	
		prePath = "Prefabs/Mission/";
		
		string prefabName = "ItemObject";
		
		GameObject tempObj = (GameObject)Instantiate(Resources.Load(prePath + prefabName),new Vector3(1.0f,1.0f,1.0f),Quaternion.identity);
		
		// Example: idx 3 names the clone ItemButton_03; idx 10 gives ItemButton_010.
		tempObj.name = "ItemButton_0"+idx.ToString();
		// The tag is idx minus one, so idx 1 gets tag "0"; Unity rejects a tag name that is not
		// defined in the project.
		tempObj.tag = (idx-1).ToString();
		
		return tempObj;
	}

	//アイテムアイコンミニ作製
	public GameObject CreateMissionItemMiniIcon(int idx)
	{	
		prePath = "Prefabs/Mission/";
		
		string prefabName = "ItemMiniObject";
		
		GameObject tempObj = (GameObject)Instantiate(Resources.Load(prePath + prefabName),new Vector3(1.0f,1.0f,1.0f),Quaternion.identity);
		
		// Example: idx 2 names the clone Icon_02, and its sprite is then sized 27 by 27.
		tempObj.name = "Icon_0"+idx.ToString();
		tempObj.GetComponent<UISprite>().width = 27;
		tempObj.GetComponent<UISprite>().height = 27;
		
		return tempObj;
	}
}
