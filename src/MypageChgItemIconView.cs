/*
 * Drives one item icon in an item-change list. The icon's GrayOut child shows whether it is
 * unequipped (visible) or equipped (hidden). Init copies the item's data and stock and marks the
 * icon equipped when setData is given. A click toggles equip state. Equipping passes through
 * type-specific limits first. Sibling icons coordinate through each other's isSet and effectId,
 * and all of them share one running total: the integer text of the "Title/Count" label under the
 * root object, which each click reads and rewrites.
 */
using UnityEngine;

public class MypageChgItemIconView : MonoBehaviour
{
	public MypageManageController mymc = null;
	public CharacterGameDataController cgdc = null;
	public LoadXmlData loadXmlObj = null;

	private GameObject _chgItemObj = null;
	private int _itemId = 0;
	private int _itemType = 0;
	private int _effectId = 0;
	private string _name = null;
	private string _explanation = null;
	private int _hasCount = 0;
	[SerializeField]
	private bool _isSet;

	public int itemId
	{
		set{_itemId = value;}
		get{return _itemId;}
	}

	public int effectId
	{
		set{_effectId = value;}
		get{return _effectId;}
	}

	public bool isSet
	{
		set{this._isSet = value;}
		get{return this._isSet;}
	}

	void Awake()
	{
		this.mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
		this.cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();
		this.loadXmlObj = GameObject.Find("XmlDataController").gameObject.GetComponent<LoadXmlData>();
	}

	// Use this for initialization
	void Start ()
	{
	}

	/// <summary>
	/// rootObj is the item-change window, which holds the shared counter and detail text. When
	/// hasData is null, the method returns early. _hasCount stays 0 and the Count label stays
	/// untouched, so a click on a greyed icon only says the item is not owned.
	/// </summary>
	public void Init(CommonItemData ciData, CommonHasItemData hasData, CommonItemData setData, GameObject rootObj)
	{
		this.isSet = false;
		this._itemId = ciData.itemId;
		this._explanation = ciData.explanation;
		this._name = ciData.itemName;
		this._itemType = ciData.itemType;
		this._effectId = ciData.effectId;
		this._chgItemObj = rootObj;

		if(null == hasData){
			return;
		}

		this._hasCount = hasData.hasCount;
		if(null != setData){
			this.isSet = true;
			this.gameObject.transform.FindChild("GrayOut").gameObject.SetActive(false);
		}
		this.gameObject.transform.FindChild("Count").gameObject.GetComponent<UILabel>().text = this._hasCount.ToString();
	}

	void OnClick()
	{
		GameObject exContents = this._chgItemObj.transform.FindChild("BgWindow/DetailTextWindow").gameObject;
		GameObject counter = this._chgItemObj.transform.FindChild("Title/Count").gameObject;
		exContents.transform.FindChild("Name").gameObject.GetComponent<UILabel>().text = this._name;

		// The branch is chosen by whether GrayOut is visible, not by _isSet. _isSet is kept in
		// step with GrayOut so that siblings checking isSet see the same state.
		if(true == this.gameObject.transform.FindChild("GrayOut").gameObject.activeSelf){
			if(0 >= this._hasCount){
				exContents.transform.FindChild("Message").gameObject.GetComponent<UILabel>().text = "このアイテムをもっていません。";
				SoundManager.Instance.PlaySE(SoundManager.SE.SE_CURSOR02);
				return;
			}

			//もてるか判定
			if((int)Common.ITEM_TYPE.PASSIVE == this._itemType){
				bool canSet = true;
				GameObject parentObj = this.gameObject.transform.parent.gameObject;
				// Stops at the first set sibling that shares this effectId.
				foreach(Transform item in parentObj.transform){
					// The icon's own entry is skipped by itemId, so it never blocks itself.
					if(this._itemId == item.gameObject.GetComponent<MypageChgItemIconView>().itemId){
						continue;
					} else if(this._effectId == item.gameObject.GetComponent<MypageChgItemIconView>().effectId){
						if(true == item.gameObject.GetComponent<MypageChgItemIconView>().isSet){
							canSet = false;
							break;
						}
					}
				}
				if(false == canSet){
					exContents.transform.FindChild("Message").gameObject.GetComponent<UILabel>().text = "おなじタイプのアイテムを\nもっているようです！";
					SoundManager.Instance.PlaySE(SoundManager.SE.SE_CURSOR99);
					return;
				}
				int nowHasCnt = int.Parse(counter.GetComponent<UILabel>().text);
				CommonHasCharacterData chcData = this.cgdc.GetHasCharaDataActive();
				CommonCharacterData ccData = this.loadXmlObj.GetCommonCharacterDataFromHeroId(chcData.heroId);
				CommonItemData ciDataPassive = this.loadXmlObj.GetCommonItemInfo(ccData.passive);
				if(null != ciDataPassive && ciDataPassive.effectId == this._effectId){
					exContents.transform.FindChild("Message").gameObject.GetComponent<UILabel>().text = "このキャラクターは　おなじタイプの\nアイテムを　もっています。";
					SoundManager.Instance.PlaySE(SoundManager.SE.SE_CURSOR99);
					return;
				}
				if(5 <= nowHasCnt){
					exContents.transform.FindChild("Message").gameObject.GetComponent<UILabel>().text = "これいじょう　アイテムをもてません。\nとべなくなって　しまいます。";
					SoundManager.Instance.PlaySE(SoundManager.SE.SE_CURSOR99);
					return;
				}
				this._isSet = true;
				this.gameObject.transform.FindChild("GrayOut").gameObject.SetActive(false);
				int tmpCounter = int.Parse(counter.GetComponent<UILabel>().text);
				counter.GetComponent<UILabel>().text = (++tmpCounter).ToString();
				exContents.transform.FindChild("Message").gameObject.GetComponent<UILabel>().text = this._explanation;
			}else if((int)Common.ITEM_TYPE.ACTIVE == this._itemType){
				int nowHasCnt = int.Parse(counter.GetComponent<UILabel>().text);
				if(2 <= nowHasCnt){
					exContents.transform.FindChild("Message").gameObject.GetComponent<UILabel>().text = "これいじょう　アイテムをもてません。\nとべなくなって　しまいます。";
					SoundManager.Instance.PlaySE(SoundManager.SE.SE_CURSOR99);
					return;
				}
				this._isSet = true;
				this.gameObject.transform.FindChild("GrayOut").gameObject.SetActive(false);
				int tmpCounter = int.Parse(counter.GetComponent<UILabel>().text);
				counter.GetComponent<UILabel>().text = (++tmpCounter).ToString();
				exContents.transform.FindChild("Message").gameObject.GetComponent<UILabel>().text = this._explanation;
			}
			// An item type other than passive or active reaches this line unchanged but still
			// plays the decide sound.
			SoundManager.Instance.PlaySE(SoundManager.SE.SE_DECIDE1);
		} else {
			// Unequipping always succeeds and decrements the shared counter by one.
			this._isSet = false;
			this.gameObject.transform.FindChild("GrayOut").gameObject.SetActive(true);
			int tmpCounter = int.Parse(counter.GetComponent<UILabel>().text);
			counter.GetComponent<UILabel>().text = (--tmpCounter).ToString();
			exContents.transform.FindChild("Message").gameObject.GetComponent<UILabel>().text = this._explanation;
			SoundManager.Instance.PlaySE(SoundManager.SE.SE_DECIDE1);
		}
	}
}
