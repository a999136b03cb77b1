/*
 * Builds popup prefabs from Resources under Prefabs/Popup/, each at world (1,1,1) with no parent,
 * and returns it for the caller to attach, scale and fill, as the complete-button view does. Most
 * methods only pick a prefab and name the object after it. The pause and config popups take their
 * name from the caller, the retry popup can be adjusted by its id, and the purchase popup picks
 * one of two prefabs by type.
 */
using UnityEngine;

public class CommonPopupFactory : MonoBehaviour {
	private string prePath;
	
	//リトライ依頼ポップアップ
	public GameObject CreateRetryView(int rId){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupRetry";
		// Each prefab name must match an asset under a Resources folder, because Resources.Load
		// returns null when none does. The object is named PopupRetry whatever rId is.
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = "PopupRetry";

		if(rId == 1){
			//各種修正
			obj.GetComponent<UIPanel>().depth = 3;
			obj.transform.FindChild("Background/TitleLabel").gameObject.SetActive(false);
			obj.transform.FindChild("Background/CancelBtn").gameObject.SetActive(true);
			// The close behaviour is added at run time, so only popups made with rId 1 get it.
			obj.transform.FindChild("Background/CancelBtn").gameObject.AddComponent<MissionRetryCloseModel>();
		}

		return obj;

	}

	//MissionPause
	public GameObject CreateMissionPausePopupView(string objName){
		
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupMissionPause";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		// Named by the caller instead of after the prefab, unlike most methods here.
		obj.name = objName;
		
		return obj;
		
	}

	//Config
	public GameObject CreateConfigPopupView(string objName){
		
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupMypageConfig";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		// Likewise named by the caller.
		obj.name = objName;
		
		return obj;
		
	}

	//Other
	public GameObject CreateTitleOtherPopupView(){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupTitleOthers";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}

	//Analyze
	public GameObject CreateAnalyzePopupView(){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupAnalyze";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}

	//ChgCharaNotice
	public GameObject CreateChgCharaNoticePopupView(){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupChgCharaNotice";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}

	//LoginBonus
	public GameObject CreateLoginBonusPopupView(){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupLoginBonus";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}


	//PreReg
	public GameObject CreatePreRegPopupView(){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupPreReg";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}

	//BlockPopup
	public GameObject CreateBlockPopupView(){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		// The block popup uses the PopupGuardScreen prefab, and the object takes that prefab's
		// name.
		prefabName = "PopupGuardScreen";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}

	//Present
	public GameObject CreatePresentPopupView(){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupConfirmPresent";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}

	//ConfirmPurchase
	public GameObject CreatePurchasePopupView(int ty){
		prePath = "Prefabs/Popup/";
		string prefabName = string.Empty;
		GameObject obj;
		
		// A ty of 1 loads PopupConfirmPurchase and a ty of 2 loads PopupConfirmPurchaseStage; no
		// other value sets a name.
		if(ty == 1){
			prefabName = "PopupConfirmPurchase";
		}else if(ty == 2){
			prefabName = "PopupConfirmPurchaseStage";
		}
		
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		// The object name follows the prefab chosen, so it differs between the two types.
		obj.name = prefabName;
		
		return obj;
		
	}

	//FreePb
	public GameObject CreateFreePbPopupView(){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupConfirmFreePb";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}

	//FreeEnergy
	public GameObject CreateFreeEnergyPopupView(){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupConfirmFreeEnergy";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}

	//FreeItem
	public GameObject CreateFreeItemPopupView(){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupFreeItem";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}

	//Review
	public GameObject CreateReviewPopupView(){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupConfirmReview";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}

	//UnlockStage
	public GameObject CreateUnlockStagePopupView(){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupUnlockStage";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}

	//FreeCharacterPopup
	public GameObject CreateFreeCharacterPopupView(){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupFreeCharacter";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}

	//FreeContinuePopup
	public GameObject CreateFreeContinuePopupView(){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupFreeContinue";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}

	//CompletePopup
	public GameObject CreateMissionCompletePopupView(int edType){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupMissionComplete";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}

	//ConfirStageReward
	public GameObject CreateStageRewardPopupView(){
		prePath = "Prefabs/Popup/";
		string prefabName;
		GameObject obj;
		
		prefabName = "PopupConfirmStageReward";
		obj = Instantiate(Resources.Load(prePath + prefabName),new Vector3(1,1,1),Quaternion.identity) as GameObject;
		obj.name = prefabName;
		
		return obj;
		
	}
	
}
