/*
 * Loads five XML tables from Resources at startup into lists of string dictionaries and answers
 * lookups from them. The first instance to wake is kept across scene loads and parses every file,
 * while any later instance destroys itself. Each loader keeps only the child elements it names,
 * building one dictionary per record element. The getters compare ids as strings and parse the
 * fields into new typed objects on each call. They index every key they read, so a record missing
 * one of those elements makes the getter throw KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class LoadXmlData : MonoBehaviour {
	/// <summary>
	/// Static, so the flag outlives scene loads and is shared by every instance of this component.
	/// </summary>
	public static bool created = false;
	public XmlDocument xmlDoc;
	private Dictionary<string, string> obj;
	private TextAsset textXml;

	// 演出用オブジェクトの配置データ
	public List<Dictionary<string, string>> missionObjects = new List<Dictionary<string, string>>();

	// キャラクタの情報データ
	public List<Dictionary<string, string>> characterInfo = new List<Dictionary<string, string>>();

	// アイテムの情報データ
	public List<Dictionary<string, string>> itemData = new List<Dictionary<string, string>>();

	// ミッション情報データ
	public List<Dictionary<string, string>> missionListData = new List<Dictionary<string, string>>();

	// ランダム表示メッセージデータ
	public List<Dictionary<string, string>> charaRandomMsg = new List<Dictionary<string, string>> ();


	void Awake()
	{
		if (!created) {
			// このオブジェクトを破棄しないようにする
			DontDestroyOnLoad (this.gameObject);
			created = true;

			// The loaders share textXml, xmlDoc and obj, so after Awake xmlDoc holds the last file
			// read, RndMsgList. Each loader fills only its own list.
			LoadXmlMissionStageObject ();
			LoadXmlCharacterInfo ();
			LoadXmlItemInfo ();
			LoadXmlMissionData ();
			LoadXmlRandomMsgData ();
		} else {
			// A later duplicate removes its whole game object, so the kept instance's lists are
			// the only copy.
			Destroy (this.gameObject);
		}
	}
	void Start()
	{
	}
	public void LoadXmlMissionStageObject() 
	{
		// The resource must exist as a text asset. Otherwise the cast yields null and reading text
		// throws.
		textXml = Resources.Load ("Xml/MissionStageObjectList") as TextAsset;
		xmlDoc = new XmlDocument ();
		// With no resolver, the parser fetches no external DTDs or entities.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml (textXml.text);
		// GetElementsByTagName matches mission elements at any depth in the file.
		XmlNodeList nodes = xmlDoc.GetElementsByTagName("mission");
		foreach (XmlNode node in nodes) {
			XmlNodeList nodelist = node.ChildNodes;
			obj = new Dictionary<string, string>();
			foreach(XmlNode data in nodelist) {
				// A record that repeats one of these child elements throws on the second Add,
				// since each key can be added only once.
				if(data.Name == "m_id") {
					obj.Add("m_id", data.InnerText);
				}else if(data.Name == "order_id") {
					obj.Add("order_id", data.InnerText);
				}else if(data.Name == "n_direct") {
					obj.Add("n_direct", data.InnerText);
				}else if(data.Name == "cam_height") {
					obj.Add("cam_height", data.InnerText);
				}
			}
			missionObjects.Add(obj);
		}
	}

	/***** 外部から利用するメソッド *****/
	//
	// 渡されたミッションIDに紐づくデータを返す
	//
	public List<MissionStageData> GetMissionStatusData(int mId)
	{
		List<MissionStageData> msList = new List<MissionStageData>();
		foreach (var dic in missionObjects) {
			// Ids compare as strings, so a stored "007" does not match 7. All rows for the mission
			// come back in file order, or an empty list when none match.
			if (mId.ToString () == dic ["m_id"]) {
				MissionStageData ms = new MissionStageData ();
				ms.missionId = int.Parse (dic ["m_id"]);
				ms.orderId = int.Parse (dic ["order_id"]);
				ms.nDirect = int.Parse (dic ["n_direct"]);
				ms.cam_height = float.Parse (dic ["cam_height"]);
				msList.Add (ms);
			}
		}
		return msList;
	}

	//
	// 渡されたミッションID＆オーダーIDに紐づくデータを返す
	//
	public MissionStageData GetMissionStatusDataFromOrderId(int mId, int order)
	{
		foreach (var dic in missionObjects) {
			MissionStageData ms = new MissionStageData ();
			// Returns the first row matching both the mission and the order, or null when none
			// does.
			if (mId.ToString () == dic ["m_id"] && order.ToString() == dic ["order_id"]) {
				ms.missionId = int.Parse (dic ["m_id"]);
				ms.orderId = int.Parse (dic ["order_id"]);
				ms.nDirect = int.Parse (dic ["n_direct"]);
				ms.cam_height = float.Parse (dic ["cam_height"]);
				return ms;
			}
		}
		return null;
	}
	// キャラ情報XMLデータ読み込み
	public void LoadXmlCharacterInfo()
	{
		textXml = Resources.Load ("Xml/CharacterList") as TextAsset;
		xmlDoc = new XmlDocument ();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml (textXml.text);
		XmlNodeList nodes = xmlDoc.GetElementsByTagName("chara");
		foreach (XmlNode node in nodes) {
			XmlNodeList nodelist = node.ChildNodes;
			obj = new Dictionary<string, string>();
			foreach(XmlNode data in nodelist) {
				if(data.Name == "id") {
					obj.Add("id", data.InnerText);
				}else if(data.Name == "name") {
					obj.Add("name", data.InnerText);
				}else if(data.Name == "fuel_max") {
					obj.Add("fuel_max", data.InnerText);
				}else if(data.Name == "gravity") {
					obj.Add("gravity", data.InnerText);
				}else if(data.Name == "linear") {
					obj.Add("linear", data.InnerText);
				}else if(data.Name == "reticle_speed") {
					obj.Add("reticle_speed", data.InnerText);
				}else if(data.Name == "rocket_speed") {
					obj.Add("rocket_speed", data.InnerText);
				}else if(data.Name == "passive_item") {
					obj.Add("passive_item", data.InnerText);
				}else if(data.Name == "item_effect_x") {
					obj.Add("item_effect_x", data.InnerText);
				}else if(data.Name == "item_effect_y") {
					obj.Add("item_effect_y", data.InnerText);
				}else if(data.Name == "price") {
					obj.Add("price", data.InnerText);
				}else if(data.Name == "explanation") {
					obj.Add("explanation", data.InnerText);
				}else if(data.Name == "shop_text") {
					obj.Add("shop_text", data.InnerText);
				}
			}
			characterInfo.Add(obj);
		}
	}
	/***** 外部から利用するメソッド *****/
	//
	// 渡されたヒロインIDに紐づくデータを返す
	//
	public CommonCharacterData GetCommonCharacterDataFromHeroId(int hId)
	{
		foreach (var dic in characterInfo) 
		{
			CommonCharacterData comData = new CommonCharacterData ();
			// The first character whose id matches is returned; null means no match.
			if (hId.ToString () == dic ["id"]) 
			{
				comData.heroId 		= int.Parse (dic ["id"]);
				comData.heroName	= dic ["name"];
				comData.fuelMax 	= int.Parse (dic ["fuel_max"]);
				comData.gravity 	= float.Parse (dic ["gravity"]);
				comData.linear 		= float.Parse (dic ["linear"]);
				comData.rSpeed 		= int.Parse (dic ["reticle_speed"]);
				comData.rocketSpeed = float.Parse (dic ["rocket_speed"]);
				comData.passive 	= int.Parse (dic ["passive_item"]);
				comData.effectPosX 	= float.Parse (dic ["item_effect_x"]);
				comData.effectPosY 	= float.Parse (dic ["item_effect_y"]);
				comData.price 		= uint.Parse (dic ["price"]);
				comData.explanation = dic ["explanation"];
				comData.shopText 	= dic ["shop_text"];
				return comData;
			}
		}
		return null;
	}
	//
	// ヒロイン情報のリストを返却
	//
	public Dictionary<int, CommonCharacterData> GetCommonCharacterInfoList()
	{
		Dictionary<int, CommonCharacterData> comDataList = new Dictionary<int, CommonCharacterData>();

		foreach (var dic in characterInfo) 
		{
			CommonCharacterData comData = new CommonCharacterData ();
			comData.heroId 		= int.Parse (dic ["id"]);
			comData.heroName	= dic ["name"];
			comData.fuelMax 	= int.Parse (dic ["fuel_max"]);
			comData.gravity 	= float.Parse (dic ["gravity"]);
			comData.linear 		= float.Parse (dic ["linear"]);
			comData.rSpeed 		= int.Parse (dic ["reticle_speed"]);
			comData.rocketSpeed = float.Parse (dic ["rocket_speed"]);
			comData.passive 	= int.Parse (dic ["passive_item"]);
			comData.effectPosX 	= float.Parse (dic ["item_effect_x"]);
			comData.effectPosY 	= float.Parse (dic ["item_effect_y"]);
			comData.price 		= uint.Parse (dic ["price"]);
			comData.explanation = dic ["explanation"];
			comData.shopText 	= dic ["shop_text"];

			// Two characters with the same id make Add throw, since the dictionary is keyed by id.
			comDataList.Add (comData.heroId, comData);
		}
		return comDataList;
	}
	public void LoadXmlItemInfo()
	{
		textXml = Resources.Load ("Xml/ItemList") as TextAsset;
		xmlDoc = new XmlDocument ();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml (textXml.text);
		XmlNodeList nodes = xmlDoc.GetElementsByTagName("item");
		foreach (XmlNode node in nodes) {
			XmlNodeList nodelist = node.ChildNodes;
			obj = new Dictionary<string, string>();
			foreach(XmlNode data in nodelist) {
				if(data.Name == "item_id") {
					obj.Add("item_id", data.InnerText);
				}else if(data.Name == "name") {
					obj.Add("name", data.InnerText);
				}else if(data.Name == "type") {
					obj.Add("type", data.InnerText);
				}else if(data.Name == "effect_id") {
					obj.Add("effect_id", data.InnerText);
				}else if(data.Name == "effect_value") {
					obj.Add("effect_value", data.InnerText);
				}else if(data.Name == "price") {
					obj.Add("price", data.InnerText);
				}else if(data.Name == "explanation") {
					obj.Add("explanation", data.InnerText);
				}else if(data.Name == "atlas_name") {
					obj.Add("atlas_name", data.InnerText);
				}else if(data.Name == "simple_ex") {
					obj.Add("simple_ex", data.InnerText);
				}
			}
			itemData.Add(obj);
		}
	}
	//
	// 渡されたアイテムIDに紐づくデータを返す
	//
	public CommonItemData GetCommonItemInfo(int iId)
	{
		foreach (var dic in itemData) {
			CommonItemData commonData = new CommonItemData ();
			// Returns the first item with this id, or null if none has it.
			if (iId.ToString () == dic ["item_id"]) {
				commonData.itemId 		= int.Parse (dic ["item_id"]);
				commonData.itemName 	= dic ["name"];
				commonData.itemType 	= int.Parse (dic ["type"]);
				commonData.effectId 	= int.Parse (dic ["effect_id"]);
				commonData.effectValue 	= float.Parse (dic ["effect_value"]);
				commonData.price 		= uint.Parse (dic ["price"]);
				commonData.explanation 	= dic ["explanation"];
				commonData.atlasName 	= dic ["atlas_name"];
				commonData.simple 		= dic ["simple_ex"];
				return commonData;
			}
		}
		return null;
	}
	//
	// アイテムの情報を返却
	//
	public Dictionary<int, CommonItemData> GetCommonItemInfoList(int iType)
	{
		Dictionary<int, CommonItemData> comDataList = new Dictionary<int, CommonItemData>();

		foreach (var dic in itemData) 
		{
			CommonItemData comData = new CommonItemData ();
			// Only items whose type text equals iType are kept. A repeated item_id within that
			// type makes Add throw.
			if (iType.ToString () == dic ["type"]) 
			{
				comData.itemId 		= int.Parse (dic ["item_id"]);
				comData.itemName 	= dic ["name"];
				comData.itemType 	= int.Parse (dic ["type"]);
				comData.effectId 	= int.Parse (dic ["effect_id"]);
				comData.effectValue = float.Parse (dic ["effect_value"]);
				comData.price 		= uint.Parse (dic ["price"]);
				comData.explanation = dic ["explanation"];
				comData.atlasName 	= dic ["atlas_name"];
				comData.simple 		= dic ["simple_ex"];

				comDataList.Add (comData.itemId, comData);
			}
		}
		return comDataList;
	}
	// ミッションXMLデータ読み込み
	public void LoadXmlMissionData()
	{
		textXml = Resources.Load ("Xml/MissionList") as TextAsset;
		xmlDoc = new XmlDocument ();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml (textXml.text);
		XmlNodeList nodes = xmlDoc.GetElementsByTagName("mission");
		foreach (XmlNode node in nodes) {
			XmlNodeList nodelist = node.ChildNodes;
			obj = new Dictionary<string, string>();
			foreach(XmlNode data in nodelist) {
				if(data.Name == "stage_id") {
					obj.Add("stage_id", data.InnerText);
				}else if(data.Name == "mission_id") {
					obj.Add("mission_id", data.InnerText);
				}else if(data.Name == "name") {
					obj.Add("name", data.InnerText);
				}else if(data.Name == "gimmick_type") {
					obj.Add("gimmick_type", data.InnerText);
				}else if(data.Name == "layer_name") {
					obj.Add("layer_name", data.InnerText);
				}else if(data.Name == "atlas_name") {
					obj.Add("atlas_name", data.InnerText);
				}
			}
			missionListData.Add(obj);
		}
	}
	//
	// 渡されたミッションIDに紐づくデータを返す
	//
	public CommonMissionData GetCommonMissionData(int mId)
	{
		foreach (var dic in missionListData) {
			CommonMissionData commonData = new CommonMissionData ();
			if (mId.ToString () == dic ["mission_id"]) {
				commonData.stageId 		= int.Parse (dic ["stage_id"]);
				commonData.missionId 	= int.Parse (dic ["mission_id"]);
				commonData.mName 		= dic ["name"];
				commonData.layerName 	= dic ["layer_name"];
				commonData.atlasName 	= dic ["atlas_name"];
				// The gimmick list is comma-separated, so "1,3" adds 1 and then 3. An empty entry,
				// as in "1,", makes int.Parse throw.
				string[] strs = dic ["gimmick_type"].Split(',');
				foreach(var str in strs) {
					commonData.gimmickType.Add(int.Parse(str));
				}
				return commonData;
			}
		}
		return null;
	}
	//
	// ★ランダム表示メッセージ読み込み処理
	//
	public void LoadXmlRandomMsgData()
	{
		textXml = Resources.Load ("Xml/RndMsgList") as TextAsset;
		xmlDoc = new XmlDocument ();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml (textXml.text);
		// Each r_msg element becomes one dictionary of rnd_id and msg.
		XmlNodeList nodes = xmlDoc.GetElementsByTagName("r_msg");
		foreach (XmlNode node in nodes) {
			XmlNodeList nodelist = node.ChildNodes;
			obj = new Dictionary<string, string>();
			foreach(XmlNode data in nodelist) {
				if(data.Name == "rnd_id") {
					obj.Add("rnd_id", data.InnerText);
				}else if(data.Name == "msg") {
					obj.Add("msg", data.InnerText);
				}
			}
			charaRandomMsg.Add(obj);
		}
	}
	//
	// ★　渡されたIDに紐づくキャラのランダムメッセージを返す
	//
	public string GetRandomCharaMsg(int rId)
	{
		foreach (var dic in charaRandomMsg) {
			// When several messages share an id, only the first in file order is ever returned;
			// null means the id is absent.
			if (rId.ToString () == dic ["rnd_id"]) {
				return dic ["msg"];
			}
		}
		return null;
	}
}
