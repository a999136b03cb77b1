// The mypage jobs: entering, the mission list and its pages, mission detail, character change, item set.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MypageTests
{
	/// <summary>
	/// BG is the path prefix for every lookup made after Enter, because Enter parents the created
	/// mypage scene under FixCamera, where it is found as MypageScene.
	/// </summary>
	const string BG = "FixCamera/MypageScene/Mypage/BackGround/";
	/// <summary>
	/// H and R are appended after the ChgCharaContents and DetailContents roots, so each full path
	/// is the window root plus one of these prefixes plus the child name.
	/// </summary>
	const string H = "GrayLayer/HorizontalLine/";
	const string R = "GrayLayer/RightDetail/";

	/// <summary>
	/// Sprite and Label add an NGUI widget to the object Play.Child gives for the path and return
	/// that object, so callers can chain tags, colliders or more components onto it.
	/// </summary>
	static GameObject Sprite(GameObject root, string path) { GameObject g = Play.Child(root, path); g.AddComponent<UISprite>(); return g; }
	static GameObject Label(GameObject root, string path) { GameObject g = Play.Child(root, path); g.AddComponent<UILabel>(); return g; }
	/// <summary>
	/// Tween adds the tweener disabled with a 0.1 second duration, so it plays only when the code
	/// under test enables it; the character test reads that enabled flag on the thumbnail's
	/// TweenPosition.
	/// </summary>
	static T Tween<T>(GameObject g) where T : UITweener, new() { T t = g.AddComponent<T>(); t.enabled = false; t.duration = 0.1f; return t; }
	/// <summary>
	/// GameObject.Find returns null for missing or inactive objects, and several asserts rely on
	/// that null, for example LeftBtn on the first page and closed windows.
	/// </summary>
	static GameObject Obj(string path) { return GameObject.Find(path); }
	/// <summary>
	/// Text and SpriteName throw when the object or its widget is absent, so each read also checks
	/// that the object exists.
	/// </summary>
	static string Text(string path) { return Obj(path).GetComponent<UILabel>().text; }
	static string SpriteName(string path) { return Obj(path).GetComponent<UISprite>().spriteName; }
	/// <summary>
	/// The empty-string fallback means a key that was never saved makes the Assert.Contains calls
	/// fail instead of throwing.
	/// </summary>
	static string Saved(string key) { return EncryptedPlayerPrefs.GetString(key, ""); }

	// What the prefabs hold that the mypage jobs look up.
	static void Assets()
	{
		// The extra paths give the scene prefab its header buttons, and the controller's header
		// and back-layer fields are then wired by hand to children of that same prefab.
		GameObject scene = Play.Prefab("Prefabs/Scenes/SceneMypage", "Mypage/BackGround/Header/BackGround/JuelAds",
			"Mypage/BackGround/Header/BackGround/EneAds", "Mypage/BackGround/Header/BackGround/ShopButton");
		MypageManageController mmc = Play.Child(scene, "MypageManageController").AddComponent<MypageManageController>();
		mmc.headerContents = Play.Child(scene, "Mypage/BackGround/Header/BackGround");
		foreach (string l in new[] { "PbLabel", "EneCountLabel", "EneTimeLabel" }) Label(mmc.headerContents, l);
		mmc.backLayerContents = Play.Child(scene, "Mypage/BackGround/BackgroundLayer");
		Tween<TweenAlpha>(Sprite(mmc.backLayerContents, "BlackFade"));
		Play.Child(scene, "Mypage/BackGround/MainContents/Scroll View").AddComponent<UIPanel>();
		string rail = "Mypage/BackGround/MainContents/RailContents/";
		// Each rail button gets its index as its tag, 0 for left and 1 for right, plus a
		// BoxCollider2D.
		for (int i = 0; i < 2; i++)
		{
			GameObject b = Play.Child(scene, rail + (i == 0 ? "LeftBtn" : "RightBtn"));
			b.tag = i.ToString();
			b.AddComponent<BoxCollider2D>();
		}
		Label(scene, rail + "MissionPager/Current");
		Label(scene, rail + "MissionPager/Max");

		GameObject sel = Play.Prefab("Prefabs/Mypage/SelectMissionContents");
		// Twenty icon slots match the page size the pager test expects, where page 2 starts at
		// 021. The stars and their parent start hidden, so any star showing after Enter was turned
		// on by the code under test.
		for (int i = 0; i < 20; i++)
		{
			GameObject icon = Sprite(sel, "Icon" + i);
			Label(icon, "LabelShadow");
			Sprite(icon, "NewOrder");
			for (int s = 0; s < 3; s++) Play.Child(icon, "Stars/Star" + s).SetActive(false);
			Play.Child(icon, "Stars").SetActive(false);
		}
		GameObject white = Play.Prefab("Prefabs/Button/ButtonLayerWhite");
		white.AddComponent<UISprite>();
		Tween<TweenAlpha>(white);
		// Back-layer prefabs 1_0 to 1_2 each get two sprite layers; the entering test looks for
		// 1_2 under BackgroundLayer.
		for (int l = 0; l < 3; l++)
		{
			GameObject layer = Play.Prefab("Prefabs/MissionBackLayer/1_" + l);
			Sprite(layer, "Layer1"); Sprite(layer, "Layer2");
		}
		// The energy test expects a BlackOutScreen under FixCamera once a mission is started.
		Tween<TweenAlpha>(Play.Prefab("Prefabs/Common/BlackOutScreen", "GrayLayer").transform.FindChild("GrayLayer").gameObject);
		Play.Prefab("Prefabs/Mypage/GimmickIcon").AddComponent<UISprite>();
		Play.Prefab("Prefabs/Mypage/ItemIconCursor");
		Play.Prefab("Prefabs/Popup/PopupChgCharaNotice");
		// The free-item popup needs an icon, an explanation label and a movie button; the entering
		// test reads the first line of Explanation as an item name.
		GameObject free = Play.Prefab("Prefabs/Popup/PopupFreeItem", "DetailContents/CancelBtn");
		Sprite(free, "DetailContents/TextTitle/ItemIcon");
		Label(free, "DetailContents/Explanation");
		Play.Child(free, "DetailContents/ButtonMovie").AddComponent<MypageItemFreeBtnView>();
		// The Value label is where the unlock test expects the price from the stage_unlock
		// power-ball entry.
		GameObject unlock = Play.Prefab("Prefabs/Popup/PopupUnlockStage");
		Label(unlock, "DetailContents/Button1/Value");
		Label(unlock, "DetailContents/Button1/Text");

		// Detail: the hero window and stage thumbnail on the left, items and buttons on the right.
		GameObject d = Play.Prefab("Prefabs/Mypage/DetailContents");
		string cw = "GrayLayer/LeftDetail/CharacterSelectWindow/";
		Sprite(d, cw + "CharaIcon");
		foreach (string l in new[] { "Name", "Explanation", "Passive" }) Label(d, cw + "CharacterTextWindow/TextContents/" + l);
		Sprite(d, cw + "CharacterTextWindow/TextContents/Passive/Sprite");
		foreach (string b in new[] { "Bg1", "Bg2", "Bg3", "GimmickIcons" }) Sprite(d, "GrayLayer/LeftDetail/Thumbnail/ScreenShot/" + b);
		// Two active slots and five passive slots are tagged with their index, and these counts
		// equal the limits EquipRules expects, 2 actives and 5 passives.
		for (int i = 0; i < 2; i++) Sprite(d, R + "ItemWindow/ActiveIcon/A" + i).tag = i.ToString();
		for (int i = 0; i < 5; i++) Sprite(d, R + "ItemWindow/PassiveIcon/P" + i).tag = i.ToString();
		Play.Child(d, R + "ItemWindow/PassiveIcon").AddComponent<UIPanel>();
		for (int i = 0; i < 2; i++)
		{
			GameObject arrow = Play.Child(d, R + "ItemWindow/ItemArrow" + (i == 0 ? "Left" : "Right"));
			arrow.tag = i.ToString();
			arrow.AddComponent<CommonHoldPressBtn>();
		}
		// infoLabel points at the label's own object, and scrollView points at its parent, which
		// gets a UIPanel.
		MypageItemExplanationScrollView ex = Label(d, R + "ItemWindow/ItemText/Scroll View/Text").AddComponent<MypageItemExplanationScrollView>();
		ex.infoLabel = ex.gameObject;
		(ex.scrollView = Play.Child(d, R + "ItemWindow/ItemText/Scroll View")).AddComponent<UIPanel>();
		Play.Child(d, R + "ItemWindow/ChangeEquipBtn");
		Play.Child(d, R + "BackBtn");
		GameObject start = Play.Child(d, R + "StartBtn");
		start.AddComponent<BoxCollider2D>();
		Tween<TweenScale>(start);
		// EnergyGateOnStart expects StartBtn's collider to be enabled and NotEnough hidden exactly
		// when energy is above zero, and the reverse at zero.
		Play.Child(start, "NotEnough").SetActive(false);

		// Character change: the scroll view of owned heroes, the cursor, the text window, the set button.
		GameObject c = Play.Prefab("Prefabs/Mypage/ChgCharaContents", H + "CharaCursor");
		string tc = H + "CharacterTextWindow/TextContents/";
		foreach (string l in new[] { "Name", "Explanation", "Passive" }) Label(c, tc + l);
		Sprite(c, tc + "Passive/Sprite");
		// Three parameter rows of five star objects each are created under Params.
		foreach (string p in new[] { "Forwards", "Fuels", "UpDowns" })
			for (int s = 0; s < 5; s++) Play.Child(c, tc + "Params/" + p + "/Stars/S" + s);
		Label(c, H + "CharacterTextWindow/TextContentsYet/Explanation");
		Tween<TweenPosition>(Sprite(c, H + "CharaThumbnail"));
		GameObject set = Sprite(c, H + "SetBtnBg/Sprite");
		set.AddComponent<BoxCollider2D>();
		Tween<TweenScale>(set);
		set.AddComponent<MypageCharaSetBtnView>();
		Play.Child(c, "GrayLayer/VerticalLine/CharaScrollView").AddComponent<UIScrollView>();
		// Windows 1 to 3 are tagged with their number and get a collidable Sprite; the cursor test
		// passes these colliders in its trigger messages.
		for (int i = 1; i <= 3; i++)
		{
			Play.Child(c, "GrayLayer/VerticalLine/CharaScrollView/WrapContents/CharaWindow_" + i).tag = i.ToString();
			Sprite(c, "GrayLayer/VerticalLine/CharaScrollView/WrapContents/CharaWindow_" + i + "/Sprite").AddComponent<BoxCollider2D>();
		}

		// Item set: the passive and active lists (icon tag = item id) and the set button.
		GameObject it = Play.Prefab("Prefabs/Mypage/ChgItemContents");
		foreach (var list in new[] { ("PassiveList", new[] { 101, 102, 103, 104, 105, 106, 107 }), ("ActiveList", new[] { 1, 2, 3, 4, 5, 6 }) })
		{
			string p = "GrayLayer/" + list.Item1 + "/";
			Label(it, p + "Title/Count");
			Label(it, p + "BgWindow/DetailTextWindow/Name");
			Label(it, p + "BgWindow/DetailTextWindow/Message");
			foreach (int id in list.Item2)
			{
				GameObject icon = Play.Child(it, p + "BgWindow/IconList/I" + id);
				icon.tag = id.ToString();
				Play.Child(icon, "GrayOut");
				Label(icon, "Count");
			}
		}
		GameObject setItem = Play.Child(it, "GrayLayer/SetBtn");
		Tween<TweenScale>(setItem);
		setItem.AddComponent<MypageItemSetBtnView>();
	}

	/// <summary>
	/// A mission prefab has two wall objects under id_1 and id_2; the detail test expects copies of
	/// them, such as 4_1 and 4_2, under the thumbnail's ScreenShot.
	/// </summary>
	static void Mission(int id) { Play.Prefab("Prefabs/MissionStage/Mission_" + id, id + "_1/Wall", id + "_2/Wall"); }

	// A player back from the title with the survey and today's login bonus done, missions 1..count open.
	static CharacterGameDataController Player(int missions, uint energy = 17)
	{
		Play.Boot();
		// Game data is touched only after the client reports Success.
		Play.Until(() => Client.GetInstance().IsReady() == ServerState.Success);
		CharacterGameDataController cgdc = Play.Find<CharacterGameDataController>("CharacterGameDataController");
		cgdc.etcData.analyzeFlg = true;
		cgdc.etcData.loginFlg = true;
		cgdc.userData.powerBall = 30;
		cgdc.userData.energy = energy;
		// recvTime set to now starts the energy timer at the test's start; the entering test
		// accepts only 05 or 06 as the timer label's leading field.
		cgdc.userData.recvTime = DateTime.Now;
		// Only missionId is set, so a mission counts as open but unplayed unless a test sets
		// playFlg and medalCount itself.
		for (int i = 1; i <= missions; i++) cgdc.SetUserMissionData(i, new UserMissionData { missionId = i });
		Assets();
		return cgdc;
	}

	static void Own(CharacterGameDataController cgdc, int itemId, int count)
	{
		// Ids above 100 become type 2 and the rest type 1, so 104 is owned as type 2 and 3 as type
		// 1.
		cgdc.SetHasItemData(itemId, new CommonHasItemData { itemId = itemId, itemType = itemId > 100 ? 2 : 1, hasCount = count });
	}

	// The scene switch: the mypage prefab under FixCamera as "MypageScene", noticeSts set before its Start.
	static MypageManageController Enter(int noticeSts = 1, int page = 1)
	{
		// The page is set before the scene is created. With twenty missions per page, mission 101
		// is on page 6, because 101 = 5 × 20 + 1; the unlock test passes 6 for that reason.
		Play.Find<SceneManageController>("SceneManageController").defSelectPage = page;
		GameObject scene = Play.Find<CommonSceneFactory>("CommonSceneFactory").CreateMypageScene();
		scene.transform.parent = GameObject.Find("FixCamera").transform;
		MypageManageController mmc = Play.Find<MypageManageController>("MypageManageController");
		// noticeSts is written after creation but before any frame runs; the entering test expects
		// it back at 1 afterwards.
		mmc.noticeSts = noticeSts;
		Play.Frames(8);
		return mmc;
	}

	static string Slot(int i) { return BG + "MainContents/Scroll View/SelectMissionContents/Icon" + i; }

	// A CommonBtnWhiteView flashes, then acts.
	static void Tap(string path) { Play.Click(Obj(path)); Play.Frames(5); }

	/// <summary>
	/// The returned value is null when no detail window opened, which the unlock test uses to tell
	/// the popup case from the open case.
	/// </summary>
	static GameObject OpenDetail(int slot)
	{
		Tap(Slot(slot));
		Play.Frames(3);
		return Obj(BG + "DetailContents");
	}

	[Theory]
	[InlineData(1, false)]
	[InlineData(3, true)]
	public void EnteringShowsHeaderFirstPageAndTheNoticeOfNoticeSts(int noticeSts, bool freeItem)
	{
		CharacterGameDataController cgdc = Player(3);
		// userMissionData is indexed by mission id, so this marks mission 1 as played with two
		// medals; slot 0 must then show two stars and no NewOrder, while unplayed mission 3 shows
		// NewOrder.
		cgdc.userMissionData[1].playFlg = true;
		cgdc.userMissionData[1].medalCount = 2;
		MypageManageController mmc = Enter(noticeSts);

		string hd = BG + "Header/BackGround/";
		Assert.Equal("30", Text(hd + "PbLabel"));
		SoundManager sound = SoundManager.Instance;
		Assert.Same(sound.bgmClips[Common.BGM_TYPE.MYPAGE], sound.GetComponent<AudioSource>().clip);
		Assert.Equal("17", Text(hd + "EneCountLabel"));
		// Leading field 05 or 06, a 00 to 59 field, then three digits.
		Assert.Matches("^0[56]:[0-5][0-9]:[0-9]{3}$", Text(hd + "EneTimeLabel"));
		Assert.NotNull(Obj(hd + "EneAds").GetComponent<MypageEnergyFreeBtnView>());
		Assert.Equal("001", Text(Slot(0) + "/LabelShadow"));
		Assert.False(Obj(Slot(0)).transform.FindChild("NewOrder").gameObject.activeSelf);
		Assert.Equal(2, Obj(Slot(0) + "/Stars").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
		Assert.Equal("003", Text(Slot(2) + "/LabelShadow"));
		Assert.True(Obj(Slot(2) + "/NewOrder").activeSelf);
		// cbNo is the zero-based slot, so mission 003 in slot 2 has cbNo 2.
		Assert.Equal(2, Obj(Slot(2)).GetComponent<CommonBtnWhiteView>().cbNo);
		// With three missions, slot 3 is present but gets no mission icon view.
		Assert.Null(Obj(Slot(3)).GetComponent<MypageSelectMissionIconView>());
		Assert.Equal("01", Text(BG + "MainContents/RailContents/MissionPager/Current"));
		// On page 1 the left rail button is expected to be inactive or gone, so Obj returns null.
		Assert.Null(Obj(BG + "MainContents/RailContents/LeftBtn"));
		Assert.NotNull(Obj(BG + "BackgroundLayer/1_2").GetComponent<MypageBackLayerView>());
		GameObject popup = Obj(BG + "PopupFreeItem");
		// noticeSts 3 is expected to open the free-item popup, and noticeSts 1 opens none.
		Assert.Equal(freeItem, popup != null);
		if (freeItem)
		{
			string name = Text(BG + "PopupFreeItem/DetailContents/Explanation").Split('\n')[0];
			LoadXmlData xml = Play.Find<LoadXmlData>("XmlDataController");
			// The name may be either an active or a passive item, so both info lists are searched.
			Assert.Contains(name, xml.GetCommonItemInfoList(1).Values.Concat(xml.GetCommonItemInfoList(2).Values).Select(i => i.itemName));
		}
		Assert.Equal(1, mmc.noticeSts);
	}

	[Fact]
	public void PagerAndSwipeTurnPagesOfTwentyMissions()
	{
		Player(25);
		Enter();
		// 25 missions make two pages: 001 to 020 and 021 to 025, with slots 5 and up left without
		// a view.
		Play.Click(Obj(BG + "MainContents/RailContents/RightBtn"));
		Play.Frames(12);
		Assert.Equal("021", Text(Slot(0) + "/LabelShadow"));
		Assert.Equal("025", Text(Slot(4) + "/LabelShadow"));
		Assert.Null(Obj(Slot(5)).GetComponent<MypageSelectMissionIconView>());
		Assert.Equal("02", Text(BG + "MainContents/RailContents/MissionPager/Current"));
		Assert.NotNull(Obj(BG + "MainContents/RailContents/LeftBtn"));

		// A swipe of the list to the right past 518 turns back a page.
		Obj(BG + "MainContents/Scroll View").transform.localPosition = new Vector3(600f, 0f, 0f);
		Play.Frames(14);
		Assert.Equal("001", Text(Slot(0) + "/LabelShadow"));
		Assert.Equal("020", Text(Slot(19) + "/LabelShadow"));
		Assert.Equal("01", Text(BG + "MainContents/RailContents/MissionPager/Current"));
		Assert.Equal(0f, Obj(BG + "MainContents/Scroll View").transform.localPosition.x);
	}

	[Fact]
	public void DetailShowsItemsHeroThumbnailGimmicksAndBackCloses()
	{
		CharacterGameDataController cgdc = Player(4);
		Own(cgdc, 1, 3);
		// Item 1 goes in active slot 0, so A0 shows item_icon_1 and A1 is expected to hold the
		// empty-icon view.
		cgdc.SetCharaActiveItem(0, Play.Find<LoadXmlData>("XmlDataController").GetCommonItemInfo(1));
		Mission(4);
		Enter();
		GameObject d = OpenDetail(3);

		Assert.Equal("item_icon_1", SpriteName(BG + "DetailContents/" + R + "ItemWindow/ActiveIcon/A0"));
		Assert.NotNull(Obj(BG + "DetailContents/" + R + "ItemWindow/ActiveIcon/A0").GetComponent<MypageItemDispExplanationView>());
		Assert.NotNull(Obj(BG + "DetailContents/" + R + "ItemWindow/ActiveIcon/A1").GetComponent<MypageDetailEmptyIconView>());
		// Clicking an equipped icon is expected to put the cursor under it and show that item's
		// text in the explanation view.
		Play.Click(Obj(BG + "DetailContents/" + R + "ItemWindow/ActiveIcon/A0"));
		Assert.NotNull(Obj(BG + "DetailContents/" + R + "ItemWindow/ActiveIcon/A0/ItemIconCursor"));
		Assert.Equal("まえに　ダッシュ", Text(BG + "DetailContents/" + R + "ItemWindow/ItemText/Scroll View/Text"));
		Assert.Equal("item_icon_noset", SpriteName(BG + "DetailContents/" + R + "ItemWindow/PassiveIcon/P0"));
		string cw = BG + "DetailContents/GrayLayer/LeftDetail/CharacterSelectWindow/";
		Assert.Equal("charaicon_01", SpriteName(cw + "CharaIcon"));
		Assert.Equal("キャラクター1", Text(cw + "CharacterTextWindow/TextContents/Name"));
		string ss = BG + "DetailContents/GrayLayer/LeftDetail/Thumbnail/ScreenShot/";
		Assert.Equal("1_0", SpriteName(ss + "Bg1"));
		Assert.NotNull(Obj(ss + "4_1"));
		Assert.NotNull(Obj(ss + "4_2"));
		// The wall copies in the thumbnail are expected on layer 5.
		Assert.Equal(5, Obj(ss + "4_1/Wall").layer);
		Assert.Equal(new[] { "GimmickIcon1", "GimmickIcon2" }, Obj(ss + "GimmickIcons").transform.Cast<Transform>().Select(t => t.name));
		// The second gimmick icon is expected at x = -147.
		Assert.Equal(-147f, Obj(ss + "GimmickIcons/GimmickIcon2").transform.localPosition.x);
		Assert.NotNull(Obj(BG + "DetailContents/" + R + "StartBtn").GetComponent<MypageGoToMissionBtnView>());

		Play.Click(Obj(BG + "DetailContents/" + R + "BackBtn"));
		Play.Frames(4);
		// d == null uses Unity's overloaded equality, which is true for a destroyed object;
		// Assert.Null would see the reference as non-null.
		Assert.True(d == null);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void MissionOver100OpensTheUnlockPopupUntilUnlocked(bool unlocked)
	{
		CharacterGameDataController cgdc = Player(0);
		cgdc.SetUserMissionData(101, new UserMissionData { missionId = 101 });
		// The unlock popup is expected to show this entry's yen, 360, in its Value label.
		cgdc.pbData.Add(new CommonPowerBallData { shopId = 8, yen = 360, productId = "stage_unlock" });
		cgdc.etcData.unlockFlg = unlocked;
		Mission(101);
		Enter(1, 6);
		Assert.Equal("101", Text(Slot(0) + "/LabelShadow"));
		GameObject d = OpenDetail(0);

		// Without unlockFlg the detail window stays shut and the popup opens; with it, the detail
		// opens and no popup appears.
		Assert.Equal(unlocked, d != null);
		Assert.Equal(!unlocked, Obj(BG + "PopupUnlockStage") != null);
		if (!unlocked) Assert.Equal("360", Text(BG + "PopupUnlockStage/DetailContents/Button1/Value"));
	}

	[Fact]
	public void CharacterChangeByCursorAndSetClearsClashingPassivesWithANotice()
	{
		CharacterGameDataController cgdc = Player(1);
		// Hero 7 is owned, and passive 104 sits in slot 0 for the current hero, so setting hero 7
		// must clear it; EquipRules states that hero 7 carries 104.
		cgdc.SetHasCharaData(7, new CommonHasCharacterData { heroId = 7 });
		Own(cgdc, 104, 1);
		cgdc.SetCharaPassiveItem(0, Play.Find<LoadXmlData>("XmlDataController").GetCommonItemInfo(104));
		Mission(1);
		Enter();
		OpenDetail(0);
		Tap(BG + "DetailContents/GrayLayer/LeftDetail/CharacterSelectWindow/CharaIcon");
		Play.Frames(6);

		string cc = BG + "ChgCharaContents/";
		string wrap = cc + "GrayLayer/VerticalLine/CharaScrollView/WrapContents/";
		Assert.Equal("charaicon_07", SpriteName(wrap + "CharaWindow_2/Sprite"));
		// Window 3 has no hero, and its tag is expected to become "0".
		Assert.Equal("0", Obj(wrap + "CharaWindow_3/Sprite").tag);
		Assert.Equal("キャラクター1", Text(cc + H + "CharacterTextWindow/TextContents/Name"));

		// The cursor alone on the empty slot, then on hero 7's icon and at once, the thumbnail still
		// sliding in, on hero 1's.
		GameObject cursor = Obj(cc + H + "CharaCursor");
		// touch calls the cursor's trigger handlers directly, passing the given window's collider,
		// so no physics step is needed.
		Action<string, int> touch = (message, slot) => cursor.SendMessage(message, Obj(wrap + "CharaWindow_" + slot + "/Sprite").GetComponent<BoxCollider2D>());
		touch("OnTriggerEnter2D", 3);
		Assert.True(Obj(cc + H + "CharacterTextWindow/TextContentsYet").activeSelf);
		// On the empty slot, the "yet" text shows and the set button's collider is disabled.
		Assert.False(Obj(cc + H + "SetBtnBg/Sprite").GetComponent<BoxCollider2D>().enabled);
		touch("OnTriggerExit2D", 3);
		touch("OnTriggerEnter2D", 2);
		touch("OnTriggerExit2D", 2);
		// Entering hero 1's icon while the thumbnail tween still runs keeps hero 1's name and
		// enables the set button.
		touch("OnTriggerEnter2D", 1);
		Assert.True(Obj(cc + H + "CharaThumbnail").GetComponent<TweenPosition>().enabled);
		Assert.Equal("キャラクター1", Text(cc + H + "CharacterTextWindow/TextContents/Name"));
		Assert.True(Obj(cc + H + "SetBtnBg/Sprite").GetComponent<BoxCollider2D>().enabled);

		// The cursor passes from hero 1's icon onto hero 7's.
		touch("OnTriggerEnter2D", 2);
		touch("OnTriggerExit2D", 1);
		// Enter 2, exit 1, then stay on 2 leaves hero 7 selected, so the text window switches to
		// its name and passive.
		touch("OnTriggerStay2D", 2);
		Assert.Equal("キャラクター7", Text(cc + H + "CharacterTextWindow/TextContents/Name"));
		Assert.Equal("のうりょく：      ねんりょう", Text(cc + H + "CharacterTextWindow/TextContents/Passive"));

		Play.Click(Obj(cc + H + "SetBtnBg/Sprite"));
		Play.Frames(3);
		Assert.Equal(7, cgdc.GetHasCharaDataActive().heroId);
		// hc is expected to hold the active hero as JSON with hero_id 7 and active True.
		Assert.Contains("{\"hero_id\":\"7\",\"active\":\"True\"}", Saved("hc"));
		Assert.Equal("charaicon_07", SpriteName(BG + "DetailContents/GrayLayer/LeftDetail/CharacterSelectWindow/CharaIcon"));
		// After the set, the clashing passive is dropped from charaSetPasItem and P0 shows noset,
		// with the notice popup open until the window closes a few frames later.
		Assert.Empty(cgdc.charaSetPasItem);
		Assert.Equal("item_icon_noset", SpriteName(BG + "DetailContents/" + R + "ItemWindow/PassiveIcon/P0"));
		Assert.NotNull(Obj(BG + "PopupChgCharaNotice"));
		Play.Frames(5);
		Assert.Null(Obj(BG + "ChgCharaContents"));
	}

	static string Item(bool passive, int id) { return BG + "ChgItemContents/GrayLayer/" + (passive ? "PassiveList" : "ActiveList") + "/BgWindow/IconList/I" + id; }
	static bool Grayed(bool passive, int id) { return Obj(Item(passive, id)).transform.FindChild("GrayOut").gameObject.activeSelf; }
	static string Count(bool passive) { return Text(BG + "ChgItemContents/GrayLayer/" + (passive ? "PassiveList" : "ActiveList") + "/Title/Count"); }
	static string Message(bool passive) { return Text(BG + "ChgItemContents/GrayLayer/" + (passive ? "PassiveList" : "ActiveList") + "/BgWindow/DetailTextWindow/Message"); }

	static CharacterGameDataController OpenItemSet()
	{
		CharacterGameDataController cgdc = Player(1);
		// Two of each listed item are owned; actives 4 to 6 are not, so EquipRules can try an
		// unowned item.
		foreach (int id in new[] { 1, 2, 3, 101, 102, 103, 104, 105, 106, 107 }) Own(cgdc, id, 2);
		Mission(1);
		Enter();
		OpenDetail(0);
		Tap(BG + "DetailContents/" + R + "ItemWindow/ChangeEquipBtn");
		return cgdc;
	}

	[Fact]
	public void ItemSetEquipsActivesAndPassivesThenSetsAndSaves()
	{
		CharacterGameDataController cgdc = OpenItemSet();
		// Clicks: active 2, active 1, passive 103 on, 106 on, 103 off. The result is 2 actives and
		// 1 passive, and charaSetActItem is expected in id order 1, 2, not in click order.
		Play.Click(Obj(Item(false, 2)));
		Play.Click(Obj(Item(false, 1)));
		Play.Click(Obj(Item(true, 103)));
		Play.Click(Obj(Item(true, 106)));
		Play.Click(Obj(Item(true, 103)));
		Assert.Equal("2", Count(false));
		Assert.Equal("1", Count(true));
		Assert.False(Grayed(true, 106));

		Play.Click(Obj(BG + "ChgItemContents/GrayLayer/SetBtn"));
		Play.Frames(3);
		Assert.Equal(new[] { 1, 2 }, cgdc.charaSetActItem.Select(i => i.itemId));
		Assert.Equal(new[] { 106 }, cgdc.charaSetPasItem.Values.Select(i => i.itemId));
		// sai and spi are the saved active and passive sets.
		Assert.Contains("\"item_id\":\"2\"", Saved("sai"));
		Assert.Contains("\"item_id\":\"106\"", Saved("spi"));
		Assert.Equal("item_icon_2", SpriteName(BG + "DetailContents/" + R + "ItemWindow/ActiveIcon/A1"));
		Assert.Equal("item_icon_106", SpriteName(BG + "DetailContents/" + R + "ItemWindow/PassiveIcon/P0"));
		Play.Frames(5);
		Assert.Null(Obj(BG + "ChgItemContents"));
	}

	[Fact]
	public void EquipRules()
	{
		CharacterGameDataController cgdc = OpenItemSet();
		const string full = "これいじょう　アイテムをもてません。\nとべなくなって　しまいます。";
		// Actives: at most 2; an item not owned is refused.
		foreach (int id in new[] { 1, 2, 3 }) Play.Click(Obj(Item(false, id)));
		Assert.Equal("2", Count(false));
		Assert.Equal(full, Message(false));
		Play.Click(Obj(Item(false, 4)));
		Assert.Equal("このアイテムをもっていません。", Message(false));
		Assert.True(Grayed(false, 4));

		// Passives: no two of one effect (101 and 102 both climb), at most 5.
		Play.Click(Obj(Item(true, 101)));
		Play.Click(Obj(Item(true, 102)));
		Assert.Equal("おなじタイプのアイテムを\nもっているようです！", Message(true));
		Assert.True(Grayed(true, 102));
		// 101 plus 103, 105, 106 and 107 make five, so 104 as a sixth is refused.
		foreach (int id in new[] { 103, 105, 106, 107, 104 }) Play.Click(Obj(Item(true, id)));
		Assert.Equal("5", Count(true));
		Assert.Equal(full, Message(true));

		// Not the hero's own: hero 7 carries 104 (fuel).
		Play.Click(Obj(Item(true, 107)));
		cgdc.SetHasCharaData(7, new CommonHasCharacterData { heroId = 7 });
		cgdc.SetHasCharaDataActive(7);
		Play.Click(Obj(Item(true, 104)));
		Assert.Equal("このキャラクターは　おなじタイプの\nアイテムを　もっています。", Message(true));
		Assert.Equal("4", Count(true));
	}

	[Theory]
	[InlineData(0u)]
	[InlineData(1u)]
	public void EnergyGateOnStart(uint energy)
	{
		CharacterGameDataController cgdc = Player(1, energy);
		Mission(1);
		Enter();
		OpenDetail(0);
		GameObject start = Obj(BG + "DetailContents/" + R + "StartBtn");
		// At zero energy, the start button's collider is off and NotEnough shows, so the test
		// stops there.
		Assert.Equal(energy > 0, start.GetComponent<BoxCollider2D>().enabled);
		Assert.Equal(energy == 0, start.transform.FindChild("NotEnough").gameObject.activeSelf);
		if (energy == 0) return;

		Play.Click(start);
		Play.Frames(2);
		// Starting with 1 energy spends it to 0, sets interruptMid to 1 and saves the energy in
		// ud.
		Assert.Equal(0u, cgdc.userData.energy);
		Assert.Equal(1, cgdc.etcData.interruptMid);
		Assert.Contains("\"energy\":\"0\"", Saved("ud"));
		Assert.NotNull(Obj("FixCamera/BlackOutScreen"));
	}
}
