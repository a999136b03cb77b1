/*
 * Manages a vertical character-select list and the detail panel beside it, showing the owned
 * characters and the stats of whichever one is chosen. Start fills the list icons from the
 * owned-character dictionary, then shows the active character's details, then scrolls the list so
 * that character's window is in view. The scroll step depends on the first step, because it finds
 * the window by the hero id that step wrote into each icon sprite's tag. Afterwards, cursor
 * changes arrive through ChangedCursoringChara, which redraws the same panel parts for the new id.
 * selectCid remembers the id currently shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class MypageCharaSelectScrollView : MonoBehaviour
{
	private MypageManageController mymc = null;
	private UIScrollView sView = null;
	private LoadXmlData xmlData = null;
	/// <summary>
	/// Starting panel y and clip offset y when window 1 is in view. Each further window moves the
	/// panel by iconHeight and the clip offset by the same amount the other way, so the two always
	/// add up to -60.
	/// </summary>
	private const float fstPositionY = -270f;
	private const float fstOffsetY = 210f;
	private const float iconHeight = 171f;

	/// <summary>
	/// Hero id currently shown in the detail panel. 0 means an empty slot. It is set from the
	/// active character in InitCharaExplanation, so a cursor report for that same character does
	/// not redraw anything.
	/// </summary>
	public int selectCid;

	void Awake()
	{
		mymc = GameObject.Find("MypageManageController").gameObject.GetComponent<MypageManageController>();
		xmlData = GameObject.Find("XmlDataController").gameObject.GetComponent<LoadXmlData>();
	}

	void Start ()
	{
		sView = this.gameObject.GetComponent<UIScrollView>();
		// The panel is located by climbing two parents from this object, then searching under
		// "HorizontalLine". The other methods use the same path, so they all depend on this
		// layout.
		sView.onDragFinished = DragFinishedCallBack;

		// Must run before InitScrollPosition, which parses the sprite tags written here to find
		// the active character's window.
		this.InitDispCharaInfo();
		this.InitCharaExplanation();
		this.InitScrollPosition();
	}

	private void InitDispCharaInfo()
	{
		GameObject cwContents = this.gameObject.transform.FindChild("WrapContents").gameObject;
		foreach(Transform cw in cwContents.transform){
			// Every window is first cleared to tag "0" and the empty icon. Slots past the number
			// of owned characters then read as empty (cId 0). Each tag string assigned here must
			// exist in the project's tag list.
			cw.transform.FindChild("Sprite").gameObject.tag = "0";
			cw.transform.FindChild("Sprite").gameObject.GetComponent<UISprite>().spriteName = "charaicon_00";
		}
		// Windows are named from CharaWindow_1 upward and are filled in the dictionary's
		// enumeration order. There must be at least as many windows as owned characters, or the
		// child lookup fails.
		int idx = 1;
		foreach(KeyValuePair<int, CommonHasCharacterData> item in this.mymc.cgdc.hasCharaData){
			GameObject cwIcon = cwContents.transform.FindChild("CharaWindow_"+idx+"/Sprite").gameObject;
			cwIcon.tag = item.Value.heroId.ToString();
			// Formats the hero id with two digits, e.g. heroId 3 gives "charaicon_03" and heroId
			// 12 gives "charaicon_12".
			cwIcon.GetComponent<UISprite>().spriteName = "charaicon_" + string.Format( "{0:D2}" , item.Value.heroId);
			idx++;
		}
	}

	private void InitCharaExplanation()
	{
		Debug.Log("Init chara explanation");
		GameObject textContents = this.transform.parent.gameObject.transform.parent.gameObject.
			transform.FindChild("HorizontalLine/CharacterTextWindow").gameObject;
		GameObject setButtonBg = this.gameObject.transform.parent.gameObject.
			transform.parent.gameObject.transform.FindChild("HorizontalLine/SetBtnBg/Sprite").gameObject;

		CommonHasCharacterData chcData = this.mymc.cgdc.GetHasCharaDataActive();
		// Seeds selectCid so that ChangedCursoringChara skips a redundant redraw for the active
		// character.
		this.selectCid = chcData.heroId;
		setButtonBg.GetComponent<UISprite>().color = Color.white;
		setButtonBg.GetComponent<BoxCollider2D>().enabled = true;

		textContents.transform.FindChild("TextContents").gameObject.SetActive(true);
		textContents.transform.FindChild("TextContentsYet").gameObject.SetActive(false);
		CommonCharacterData ccData = this.xmlData.GetCommonCharacterDataFromHeroId(chcData.heroId);
		textContents.transform.FindChild("TextContents/Name").gameObject.GetComponent<UILabel>().text = ccData.heroName;
		textContents.transform.FindChild("TextContents/Explanation").gameObject.GetComponent<UILabel>().text = ccData.explanation;

		GameObject thumb = textContents.transform.parent.gameObject.transform.FindChild("CharaThumbnail").gameObject;
		thumb.GetComponent<UISprite>().spriteName = "charathumbnail_" + string.Format( "{0:D2}" , ccData.heroId);
		// Enabling the tween and resetting it replays the thumbnail slide-in from its start.
		thumb.GetComponent<TweenPosition>().enabled = true;
		thumb.GetComponent<TweenPosition>().ResetToBeginning();

		// A passive of 0 means none. Otherwise the item's name and icon are shown, with the icon's
		// atlas loaded from Resources under "Atlas/" plus the item's atlas name.
		if(0 != ccData.passive){
			CommonItemData ciData = xmlData.GetCommonItemInfo(ccData.passive);
			textContents.transform.FindChild("TextContents/Passive").gameObject.GetComponent<UILabel>().text = "のうりょく：      " + ciData.itemName;
			textContents.transform.FindChild("TextContents/Passive/Sprite").gameObject.SetActive(true);
			GameObject baseObj = Resources.Load("Atlas/" + ciData.atlasName,typeof(GameObject)) as GameObject;
			textContents.transform.FindChild("TextContents/Passive/Sprite").gameObject.GetComponent<UISprite>().atlas = baseObj.GetComponent<UIAtlas>();
			textContents.transform.FindChild("TextContents/Passive/Sprite").gameObject.GetComponent<UISprite>().spriteName = "item_icon_" + ciData.itemId;
			this.SetParamStar(textContents, ccData);
		} else {
			textContents.transform.FindChild("TextContents/Passive").gameObject.GetComponent<UILabel>().text = "のうりょく：    なし";
			textContents.transform.FindChild("TextContents/Passive/Sprite").gameObject.SetActive(false);
			this.SetParamStar(textContents, ccData);
		}
	}

	private void InitScrollPosition()
	{
		GameObject cwContents = this.gameObject.transform.FindChild("WrapContents").gameObject;
		CommonHasCharacterData chcData = this.mymc.cgdc.GetHasCharaDataActive();
		// "1" is used when no window's sprite holds the active hero id, so the list then scrolls
		// to the first window.
		string tag = "1";
		foreach(Transform cw in cwContents.transform){
			// Each window's own tag holds its slot number. Its child sprite's tag holds the hero
			// id written by InitDispCharaInfo, so both must parse as integers.
			if(chcData.heroId == int.Parse(cw.gameObject.transform.FindChild("Sprite").gameObject.tag)){
				tag = cw.gameObject.tag;
				break;
			}
		}
		Debug.Log("target tag:"+tag);
		// Slots 1–6 scroll down by (slot-1) steps. Slots 7–10 scroll up by (11-slot) steps. Any
		// other slot number leaves the panel where it is.
		switch(int.Parse(tag))
		{
		case 1:
			this.sView.transform.localPosition = new Vector3(-440f, fstPositionY);
			this.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0f, fstOffsetY);
			break;
		case 2:
			// Example for slot 2: y = -270 + 171 = -99, and clip offset = 210 - 171 = 39.
			this.sView.transform.localPosition = new Vector3(-440f, fstPositionY+iconHeight);
			this.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0f, fstOffsetY-iconHeight);
			break;
		case 3:
			this.sView.transform.localPosition = new Vector3(-440f, fstPositionY+iconHeight*2);
			this.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0f, fstOffsetY+iconHeight*(-2));
			break;
		case 4:
			this.sView.transform.localPosition = new Vector3(-440f, fstPositionY+iconHeight*3);
			this.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0f, fstOffsetY+iconHeight*(-3));
			break;
		case 5:
			this.sView.transform.localPosition = new Vector3(-440f, fstPositionY+iconHeight*4);
			this.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0f, fstOffsetY+iconHeight*(-4));
			break;
		case 6:
			this.sView.transform.localPosition = new Vector3(-440f, fstPositionY+iconHeight*5);
			this.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0f, fstOffsetY+iconHeight*(-5));
			break;
		case 7:
			// Example for slot 7: y = -270 - 684 = -954, and clip offset = 210 + 684 = 894.
			this.sView.transform.localPosition = new Vector3(-440f, fstPositionY-iconHeight*4);
			this.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0f, fstOffsetY-iconHeight*(-4));
			break;
		case 8:
			this.sView.transform.localPosition = new Vector3(-440f, fstPositionY-iconHeight*3);
			this.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0f, fstOffsetY-iconHeight*(-3));
			break;
		case 9:
			this.sView.transform.localPosition = new Vector3(-440f, fstPositionY-iconHeight*2);
			this.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0f, fstOffsetY-iconHeight*(-2));
			break;
		case 10:
			this.sView.transform.localPosition = new Vector3(-440f, fstPositionY-iconHeight*1);
			this.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0f, fstOffsetY-iconHeight*(-1));
			break;
		}
	}

	private void AdjustCharaIcon()
	{
	}

	/// <summary>
	/// Maps one stat to a star count from 1 to 5 using inclusive upper bounds: kind 1 is
	/// rocketSpeed, kind 2 is fuelMax, kind 3 is gravity. Any other kind returns 1.
	/// </summary>
	private int CalculateParamStar(int kind, CommonCharacterData ccData)
	{
		int result = 1;
		switch(kind)
		{
			// speed
			case 1:
				// Example: a rocketSpeed of 300 exceeds 290 but not 310, so it gets 3 stars.
				// Anything above 340 gets 5.
				if(280f >= ccData.rocketSpeed){
					result = 1;
				} else if (290f >= ccData.rocketSpeed){
					result = 2;
				} else if (310f >= ccData.rocketSpeed){
					result = 3;
				} else if (340f >= ccData.rocketSpeed){
					result = 4;
				} else if (355f >= ccData.rocketSpeed){
					result = 5;
				} else {
					result = 5;
				}
				break;
			// fuel
			case 2:
				// Example: a fuelMax of 560 lies in (550, 600], so it gets 3 stars. A value of
				// exactly 500 gets 1.
				if(500f >= ccData.fuelMax){
					result = 1;
				} else if (550f >= ccData.fuelMax){
					result = 2;
				} else if (600f >= ccData.fuelMax){
					result = 3;
				} else if (650f >= ccData.fuelMax){
					result = 4;
				} else if (750f >= ccData.fuelMax){
					result = 5;
				} else {
					result = 5;
				}
				break;
			// gravity
			case 3:
				// Example: a gravity of 0.5 lies in (0.4, 0.6], so it gets 2 stars. Anything above
				// 1.15 gets 5.
				if(0.4f >= ccData.gravity){
					result = 1;
				} else if (0.6f >= ccData.gravity){
					result = 2;
				} else if (0.85f >= ccData.gravity){
					result = 3;
				} else if (1.15f >= ccData.gravity){
					result = 4;
				} else if (1.25f >= ccData.gravity){
					result = 5;
				} else {
					result = 5;
				}
				break;
			case 4:
				break;
		}
		return result;
	}

	/// <summary>
	/// Shows each stat as the first N star children of its row, in transform order.
	/// </summary>
	private void SetParamStar(GameObject exContents, CommonCharacterData ccData)
	{
		GameObject speedStars = exContents.transform.FindChild("TextContents/Params/Forwards/Stars").gameObject;
		GameObject fuelStars = exContents.transform.FindChild("TextContents/Params/Fuels/Stars").gameObject;
		GameObject gStars = exContents.transform.FindChild("TextContents/Params/UpDowns/Stars").gameObject;

		int star_speed = this.CalculateParamStar(1, ccData);
		int star_fuel = this.CalculateParamStar(2, ccData);
		int star_g = this.CalculateParamStar(3, ccData);
		// All stars are hidden first, so a character with fewer stars than the previous one leaves
		// no leftovers lit.
		foreach(Transform item in speedStars.transform){
			item.gameObject.SetActive(false);
		}
		foreach(Transform item in fuelStars.transform){
			item.gameObject.SetActive(false);
		}
		foreach(Transform item in gStars.transform){
			item.gameObject.SetActive(false);
		}
		int cnt = 0;
		foreach(Transform item in speedStars.transform){
			// cnt counts the stars already lit. For 3 stars in a row of 5 children, the loop
			// lights children 0–2 and stops at the fourth. A row with fewer children than N lights
			// them all.
			if(star_speed <= cnt){break;}
			cnt++;
			item.gameObject.SetActive(true);
		}
		cnt = 0;
		foreach(Transform item in fuelStars.transform){
			if(star_fuel <= cnt){break;}
			cnt++;
			item.gameObject.SetActive(true);
		}
		cnt = 0;
		foreach(Transform item in gStars.transform){
			if(star_g <= cnt){break;}
			cnt++;
			item.gameObject.SetActive(true);
		}

	}

	/// <summary>
	/// Called whenever the cursor lands on a character. It redraws the thumbnail and detail panel
	/// only when the id differs from selectCid.
	/// </summary>
	public void ChangedCursoringChara(int cId)
	{
		if(cId == this.selectCid){return;}

		this.selectCid = cId;

		GameObject thumb = this.gameObject.transform.parent.gameObject.
			transform.parent.gameObject.transform.FindChild("HorizontalLine/CharaThumbnail").gameObject;
		thumb.GetComponent<UISprite>().spriteName = "charathumbnail_" + string.Format( "{0:D2}" , cId);
		// A thumbnail tween that is still running is not restarted; the text window is updated
		// either way.
		if(false == thumb.GetComponent<TweenPosition>().enabled){
			thumb.GetComponent<TweenPosition>().enabled = true;
			thumb.GetComponent<TweenPosition>().ResetToBeginning();
		}


		GameObject textContents = this.transform.parent.gameObject.transform.parent.gameObject.
			transform.FindChild("HorizontalLine/CharacterTextWindow").gameObject;
		GameObject setButtonBg = this.gameObject.transform.parent.gameObject.
			transform.parent.gameObject.transform.FindChild("HorizontalLine/SetBtnBg/Sprite").gameObject;

		// An empty slot (id 0) greys out the set button and disables its collider so it cannot be
		// pressed. It then swaps in the "TextContentsYet" panel with a random message.
		if (0 == cId) {
			setButtonBg.GetComponent<UISprite>().color = Color.gray;
			setButtonBg.GetComponent<BoxCollider2D>().enabled = false;
			textContents.transform.FindChild("TextContents").gameObject.SetActive(false);
			textContents.transform.FindChild("TextContentsYet").gameObject.SetActive(true);
			// The integer overload excludes the upper bound, so message ids run from 1 to 13.
			int rndMsgId = Random.Range(1,14);
			string msg = "";
			msg = xmlData.GetRandomCharaMsg(rndMsgId);
			// When no message is found, the "Yet" panel is already shown but keeps whatever
			// explanation text it had before.
			if (null == msg){
				return;
			}
			textContents.transform.FindChild("TextContentsYet/Explanation").gameObject.GetComponent<UILabel>().text = msg;
		} else {
			setButtonBg.GetComponent<UISprite>().color = Color.white;
			setButtonBg.GetComponent<BoxCollider2D>().enabled = true;
			textContents.transform.FindChild("TextContents").gameObject.SetActive(true);
			textContents.transform.FindChild("TextContentsYet").gameObject.SetActive(false);
			CommonCharacterData ccData = this.xmlData.GetCommonCharacterDataFromHeroId(cId);
			textContents.transform.FindChild("TextContents/Name").gameObject.GetComponent<UILabel>().text = ccData.heroName;
			textContents.transform.FindChild("TextContents/Explanation").gameObject.GetComponent<UILabel>().text = ccData.explanation;

			if(0 != ccData.passive){
				CommonItemData ciData = xmlData.GetCommonItemInfo(ccData.passive);
				textContents.transform.FindChild("TextContents/Passive").gameObject.GetComponent<UILabel>().text = "のうりょく：      " + ciData.itemName;
				textContents.transform.FindChild("TextContents/Passive/Sprite").gameObject.SetActive(true);
				GameObject baseObj = Resources.Load("Atlas/" + ciData.atlasName,typeof(GameObject)) as GameObject;
				textContents.transform.FindChild("TextContents/Passive/Sprite").gameObject.GetComponent<UISprite>().atlas = baseObj.GetComponent<UIAtlas>();
				textContents.transform.FindChild("TextContents/Passive/Sprite").gameObject.GetComponent<UISprite>().spriteName = "item_icon_" + ciData.itemId;
			} else {
				textContents.transform.FindChild("TextContents/Passive").gameObject.GetComponent<UILabel>().text = "のうりょく：    なし";
				textContents.transform.FindChild("TextContents/Passive/Sprite").gameObject.SetActive(false);
			}
			// Star rows are refreshed for both the passive and no-passive cases, just as in
			// InitCharaExplanation.
			this.SetParamStar(textContents, ccData);

		}
	}

	public void DragStartedCallBack()
	{
		GameObject cursor = this.gameObject.transform.parent.gameObject.
			transform.parent.gameObject.transform.FindChild("HorizontalLine/CharaCursor").gameObject;
		// Turns the cursor's collider back on when a drag begins, if something had disabled it.
		if(false == cursor.GetComponent<BoxCollider2D>().enabled){
			cursor.GetComponent<BoxCollider2D>().enabled = true;
		}
	}

	public void DragFinishedCallBack()
	{
	}

	public void DragStoppedMoveCallBack()
	{
		Debug.Log("ccccc");
	}

	public void DragMomentMoveCallBack()
	{
		Debug.Log("ddddd");
	}

}
