// Power-ball purchase, stage unlock, reward ads, energy recovery and its notification.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test boots a fresh process, builds only the prefab pieces that the screen under test looks
/// up, drives that screen with clicks and frames, and then checks the user data, the header labels,
/// the engine log and what was saved under the "ud" and "hi" keys.
/// </summary>
public class PurchaseTests
{
	/// <summary>
	/// The data controller that Boot fills and the assertions read. It is looked up again on each
	/// use because every test boots a new process.
	/// </summary>
	static CharacterGameDataController Data { get { return Play.Find<CharacterGameDataController>("CharacterGameDataController"); } }
	static GameObject FixCamera { get { return GameObject.Find("FixCamera"); } }
	/// <summary>
	/// The loading overlay under FixCamera. Several tests check that it is inactive again once a
	/// purchase or an ad has finished, paid or not.
	/// </summary>
	static GameObject Loading { get { return FixCamera.transform.FindChild("Loading").gameObject; } }
	/// <summary>
	/// This absolute path resolves only after Mypage has parented the scene copy under FixCamera.
	/// </summary>
	static GameObject Header { get { return GameObject.Find("FixCamera/MypageScene/Mypage/BackGround/Header/BackGround"); } }
	/// <summary>
	/// A missing child or label makes this throw, so a wrong path fails the test on the spot.
	/// </summary>
	static string Text(GameObject root, string path) { return root.transform.FindChild(path).GetComponent<UILabel>().text; }

	/// <summary>
	/// Makes the object along with its missing parents and switches it off, as a prefab holds parts
	/// that the game turns on itself. The object is returned so callers can add to it.
	/// </summary>
	static GameObject Inactive(GameObject root, string path)
	{
		GameObject g = Play.Child(root, path);
		g.SetActive(false);
		return g;
	}

	// A tween as a prefab holds it: idle until a click replays it.
	static T Tween<T>(GameObject g, float duration) where T : UITweener, new()
	{
		T t = g.AddComponent<T>();
		t.duration = duration;
		t.enabled = false;
		return t;
	}

	// Boots and signs in as the title leaves it: a user, the server's products, the survey and the
	// day's login bonus done.
	static void Boot(uint energy = 20, uint powerBall = 0)
	{
		Play.Boot();
		// Blocks until the client reports Success against the test server, failing after
		// Play.Until's default of 10 seconds.
		Play.Until(() => Client.GetInstance().IsReady() == ServerState.Success);
		CharacterGameDataController d = Data;
		d.userData.userId = 1;
		d.userData.energy = energy;
		d.userData.powerBall = powerBall;
		// With recvTime at now, no recovery period has passed yet, so energy keeps the given value
		// until a test moves the time back, as the recovery test does.
		d.userData.recvTime = DateTime.Now;
		d.etcData.analyzeFlg = true;
		d.etcData.loginFlg = true;
		// The 10-ball pack priced 120. The power-ball page shows "120", and a paid buy turns 5
		// balls into 15.
		d.pbData.Add(new CommonPowerBallData { shopId = 1, yen = 120, powerball = 10, productId = "pb_10" });
		// The stage-unlock product carries no balls. Its 360 is the price the unlock popup's
		// button shows.
		d.pbData.Add(new CommonPowerBallData { shopId = 8, yen = 360, powerball = 0, productId = "stage_unlock" });
	}

	// Prefabs/Scenes/SceneMypage with what its start, header and mission list look up, made as the
	// scene switch makes it (under FixCamera); page and missions give the list's first slots.
	static MypageManageController Mypage(int page = 1, int noticeSts = 0, params int[] missions)
	{
		// This is the asset that CreateMypageScene copies, so everything below is set on it before
		// the copy exists.
		GameObject scene = Play.Prefab("Prefabs/Scenes/SceneMypage");
		GameObject header = Play.Child(scene, "Mypage/BackGround/Header/BackGround");
		// The header's labels for power balls, energy count and the time until energy is full.
		foreach (string l in new[] { "PbLabel", "EneCountLabel", "EneTimeLabel" }) Play.Add<UILabel>(header, l);
		// Both ad buttons start hidden. The header turns each on only when the tests' conditions
		// hold: an ad must be ready, and the energy ad stays off at 20 energy.
		Inactive(header, "JuelAds");
		Inactive(header, "EneAds");
		GameObject shop = Play.Child(header, "ShopButton");
		// OpenPowerBallPage's first click depends on this CommonBtnView carrying tag "4".
		shop.tag = "4";
		shop.AddComponent<CommonBtnView>();
		shop.AddComponent<BoxCollider2D>();
		// The click replays this 0.1 s tween, and OpenPowerBallPage then steps 3 frames of 0.1 s.
		Tween<TweenScale>(shop, 0.1f);
		// Mission icons are placed under this "Scroll View", as the path in OpenUnlockPopup shows.
		Play.Add<UIPanel>(scene, "Mypage/BackGround/MainContents/Scroll View");
		Play.Child(scene, "Mypage/BackGround/MainContents/RailContents/LeftBtn");
		Play.Child(scene, "Mypage/BackGround/MainContents/RailContents/RightBtn");
		Play.Add<UILabel>(scene, "Mypage/BackGround/MainContents/RailContents/MissionPager/Current");
		Play.Add<UILabel>(scene, "Mypage/BackGround/MainContents/RailContents/MissionPager/Max");
		GameObject layers = Play.Child(scene, "Mypage/BackGround/BackgroundLayer");
		Play.Add<UISprite>(layers, "BlackFade");
		MypageManageController mc = Play.Add<MypageManageController>(scene, "MypageManageController");
		// The header and background layer are given as Inspector references, set on the asset like
		// everything else.
		mc.headerContents = header;
		mc.backLayerContents = layers;
		// Background layer prefabs 1_0 to 1_2. Mission() builds the same three.
		for (int i = 0; i < 3; i++)
		{
			GameObject layer = Play.Prefab("Prefabs/MissionBackLayer/1_" + i);
			Play.Add<UISprite>(layer, "Layer1");
			Play.Add<UISprite>(layer, "Layer2");
		}
		GameObject list = Play.Prefab("Prefabs/Mypage/SelectMissionContents");
		// For each mission id this makes a slot named Icon{id} with its label, new mark and stars,
		// and gives the user mission data for that id. Mypage(6, 0, 101) therefore gives Icon101.
		foreach (int m in missions)
		{
			GameObject slot = Play.Child(list, "Icon" + m);
			slot.AddComponent<UISprite>();
			Play.Add<UILabel>(slot, "LabelShadow");
			Play.Add<UISprite>(slot, "NewOrder");
			Play.Child(slot, "Stars");
			Data.SetUserMissionData(m, new UserMissionData { missionId = m });
		}
		// The white button layer with its idle 0.1 s alpha tween.
		GameObject white = Play.Prefab("Prefabs/Button/ButtonLayerWhite");
		white.AddComponent<UISprite>();
		Tween<TweenAlpha>(white, 0.1f);

		// What the scene switch does: the scene under FixCamera, its page and notice set before its Start.
		Play.Find<SceneManageController>("SceneManageController").defSelectPage = page;
		// defSelectPage was set just before this, so the copy opens on that page. Page 6 is where
		// mission 101 sits at 20 missions a page (1–20 is page 1, 101–120 is page 6).
		GameObject made = Play.Find<CommonSceneFactory>("CommonSceneFactory").CreateMypageScene();
		// The copy goes under FixCamera, the parent that the Header path and the icon path start
		// from.
		made.transform.SetParent(FixCamera.transform, false);
		MypageManageController mypage = Play.Find<MypageManageController>("MypageManageController");
		// noticeSts is set after creation but before any frame, so the scene's Start already sees
		// it. Notice 3 opens the free-item popup in its test.
		mypage.noticeSts = noticeSts;
		// Eight frames of 0.1 s let the start and the header's first refresh run.
		Play.Frames(8);
		return mypage;
	}

	// Prefabs/Mypage/ShopContents with the power-ball tile (tag 1), and the power-ball page with pack 1.
	static void Shop()
	{
		// The shop page that the header's shop button copies.
		GameObject contents = Play.Prefab("Prefabs/Mypage/ShopContents");
		Play.Add<ShopManageController>(contents, "ShopManageController");
		Play.Child(contents, "TopContents/CancelBtn");
		// Tag "1" marks this entry as the power-ball tile.
		Play.Child(contents, "TopContents/PowerBall").tag = "1";
		GameObject tile = Play.Child(contents, "TopContents/PowerBall/Frame/Tile");
		tile.AddComponent<MypageShopTopContentsView>();
		Tween<TweenScale>(tile, 0.1f);
		GameObject page = Play.Prefab("Prefabs/Mypage/ShopPowerBallContents");
		Inactive(page, "ShopFreeObj");
		// Pack slot 1 starts inactive. The paid test checks that opening the page switches it on
		// and writes the price "120" into TextPrice.
		GameObject pack = Inactive(page, "PbList/IconList/ShopPbListObj_1");
		Play.Add<UILabel>(pack, "TextPrice");
		Play.Add<UILabel>(pack, "ItemName");
		// The purchase confirmation popup. The paid test waits for it by name.
		Play.Add<UILabel>(Play.Prefab("Prefabs/Popup/PopupConfirmPurchase"), "DetailContents/TextConfirm");
	}

	// The shop's header button, then the power-ball tile: the page with its packs.
	static GameObject OpenPowerBallPage()
	{
		Play.Click(Header.transform.FindChild("ShopButton").gameObject);
		// Three 0.1 s frames cover the button's 0.1 s tween before the tile is looked up by its
		// path.
		Play.Frames(3);
		Play.Click(GameObject.Find("FixCamera/MypageScene/Mypage/BackGround/ShopContents/TopContents/PowerBall/Frame/Tile"));
		Play.Frames(6);
		// Found by name, this returns null if the page did not open.
		return GameObject.Find("ShopPowerBallContents");
	}

	// Prefabs/Popup/PopupUnlockStage: the unlock button and the controller that sets its product.
	static void UnlockPopup()
	{
		GameObject popup = Play.Prefab("Prefabs/Popup/PopupUnlockStage");
		GameObject button = Play.Child(popup, "DetailContents/Button1");
		// Button1 carries the purchase model. Its Value label receives the unlock price, which is
		// 360 in the paid test.
		button.AddComponent<MypageUnlockPurchaseModel>();
		Play.Add<UILabel>(button, "Value");
		Play.Add<UILabel>(button, "Text");
		Play.Add<ShopUnlockManageController>(popup, "Controller");
		// The confirmation popup of a stage unlock, which the paid unlock test waits on by name.
		Play.Prefab("Prefabs/Popup/PopupConfirmPurchaseStage");
	}

	// The locked stage's icon on page 6 (mission 101): its tap opens the unlock popup.
	static GameObject OpenUnlockPopup()
	{
		// This path exists only after Mypage(6, 0, 101) has built Icon101.
		Play.Click(GameObject.Find("FixCamera/MypageScene/Mypage/BackGround/MainContents/Scroll View/SelectMissionContents/Icon101"));
		Play.Frames(5);
		return GameObject.Find("PopupUnlockStage");
	}

	/// <summary>
	/// Rounds up to whole 0.1 s frames, so a fractional tail still gets a frame: 0.25 s gives 3
	/// frames.
	/// </summary>
	static void Wait(float seconds) { Play.Frames((int)Math.Ceiling(seconds / 0.1f)); }

	[Fact]
	public void PaidPowerBallPackAddsItsBallsAndSaves()
	{
		Boot(powerBall: 5);
		Mypage();
		Shop();
		GameObject page = OpenPowerBallPage();
		GameObject pack = page.transform.FindChild("PbList/IconList/ShopPbListObj_1").gameObject;
		// The slot was inactive in the prefab, so being active shows that the page matched it to
		// shop entry 1.
		Assert.True(pack.activeSelf);
		Assert.Equal("120", Text(pack, "TextPrice"));

		// Every NewProcess resets AnswerPaid to false, so the store answers paid only from here on
		// in this test.
		AndroidInAppPurchaseManager.AnswerPaid = true;
		Play.Click(pack);
		// The purchase goes through the server, so the popup is awaited in real time rather than
		// over a fixed number of frames.
		Play.Until(() => GameObject.Find("PopupConfirmPurchase") != null);
		Wait(1.1f);

		// The 5 balls from Boot plus the pack's 10.
		Assert.Equal(15u, Data.userData.powerBall);
		Assert.Equal("15", Text(Header, "PbLabel"));
		Assert.False(Loading.activeSelf);
		// A consume line without "not owned" shows that the store still held the bought pack when
		// it was consumed.
		Assert.Contains(Engine.Log, l => l.Contains("Billing: consume pb_10") && !l.Contains("not owned"));
		// The saved user data keeps its numbers as strings. A fresh data folder per process means
		// only this test wrote "ud".
		Assert.Contains("\"powerball\":\"15\"", EncryptedPlayerPrefs.GetString("ud", ""));
	}

	[Fact]
	public void PaidUnlockSetsTheFlagAndClosesTheUnlockPopup()
	{
		Boot();
		// Page 6 with mission 101's slot, the locked stage this test taps.
		Mypage(6, 0, 101);
		UnlockPopup();
		Wait(0.6f);
		GameObject popup = OpenUnlockPopup();
		Assert.Equal("360", Text(popup, "DetailContents/Button1/Value"));

		// Set only after the popup has shown its price, so just the unlock purchase is answered
		// paid.
		AndroidInAppPurchaseManager.AnswerPaid = true;
		Play.Click(popup.transform.FindChild("DetailContents/Button1").gameObject);
		Play.Until(() => GameObject.Find("PopupConfirmPurchaseStage") != null);
		Wait(0.6f);

		Assert.True(Data.etcData.unlockFlg);
		Assert.Null(GameObject.Find("PopupUnlockStage"));
		Assert.False(Loading.activeSelf);
		Assert.Contains("Billing: purchase stage_unlock (paid)", Engine.Log);
	}

	[Fact]
	public void UnpaidPurchasesGrantNothingAndHideLoading()
	{
		Boot(powerBall: 5);
		Mypage(6, 0, 101);
		Shop();
		UnlockPopup();
		GameObject pack = OpenPowerBallPage().transform.FindChild("PbList/IconList/ShopPbListObj_1").gameObject;

		// AnswerPaid is still false from NewProcess, so both purchases in this test come back
		// unpaid.
		Play.Click(pack);
		// Waiting for Loading to turn on proves the purchase started before the test checks that
		// Loading is hidden again.
		Play.Until(() => Loading.activeSelf);
		Wait(1f);
		Assert.False(Loading.activeSelf);
		Assert.Equal(5u, Data.userData.powerBall);
		Assert.Null(GameObject.Find("PopupConfirmPurchase"));

		GameObject popup = OpenUnlockPopup();
		Play.Click(popup.transform.FindChild("DetailContents/Button1").gameObject);
		Wait(1f);
		Assert.False(Loading.activeSelf);
		Assert.False(Data.etcData.unlockFlg);
		// An unpaid unlock leaves the popup open, unlike the paid one.
		Assert.NotNull(GameObject.Find("PopupUnlockStage"));
		Assert.Contains("Billing: purchase stage_unlock (unpaid)", Engine.Log);
		// Neither failed purchase saved the user data.
		Assert.Equal("", EncryptedPlayerPrefs.GetString("ud", ""));
	}

	[Fact]
	public void FreePowerBallAdAddsOneAndSaves()
	{
		Boot(powerBall: 5);
		// The popup shown after the power-ball ad; only its confirm label is built.
		Play.Add<UILabel>(Play.Prefab("Prefabs/Popup/PopupConfirmFreePb"), "DetailContents/TextConfirm");
		Mypage();
		GameObject ad = Header.transform.FindChild("JuelAds").gameObject;
		// With Boot's default of 20 energy the energy ad stays hidden while the power-ball ad
		// shows.
		Assert.True(ad.activeSelf);
		Assert.False(Header.transform.FindChild("EneAds").gameObject.activeSelf);

		Play.Click(ad);
		// A single frame suffices here, unlike the paid purchases, which wait on the server.
		Play.Frames(1);

		Assert.Equal(6u, Data.userData.powerBall);
		Assert.Equal("6", Text(Header, "PbLabel"));
		Assert.False(ad.activeSelf);
		Assert.False(Loading.activeSelf);
		// The reward's confirm popup is placed under the mypage BackGround.
		Assert.NotNull(GameObject.Find("FixCamera/MypageScene/Mypage/BackGround/PopupConfirmFreePb"));
		Assert.Contains("\"powerball\":\"6\"", EncryptedPlayerPrefs.GetString("ud", ""));
	}

	[Fact]
	public void AdButtonsStayHiddenWhileNoAdIsReady()
	{
		Boot(energy: 10);
		// NewProcess during Boot set Ready to true, so it is cleared here. Energy 10 leaves room,
		// so only the missing ad keeps the energy button hidden.
		UnityEngine.Advertisements.Advertisement.Ready = false;
		Mypage();
		Assert.False(Header.transform.FindChild("JuelAds").gameObject.activeSelf);
		Assert.False(Header.transform.FindChild("EneAds").gameObject.activeSelf);
	}

	[Fact]
	public void FreeEnergyAdAddsFiveAndSaves()
	{
		Boot(energy: 10);
		Play.Add<UILabel>(Play.Prefab("Prefabs/Popup/PopupConfirmFreeEnergy"), "DetailContents/TextConfirm");
		Mypage();
		GameObject ad = Header.transform.FindChild("EneAds").gameObject;
		Assert.True(ad.activeSelf);

		Play.Click(ad);
		Play.Frames(1);

		// 10 energy plus the ad's 5.
		Assert.Equal(15u, Data.userData.energy);
		Assert.Equal("15", Text(Header, "EneCountLabel"));
		Assert.False(ad.activeSelf);
		Assert.NotNull(GameObject.Find("FixCamera/MypageScene/Mypage/BackGround/PopupConfirmFreeEnergy"));
		Assert.Contains("\"energy\":\"15\"", EncryptedPlayerPrefs.GetString("ud", ""));
	}

	[Fact]
	public void FreeItemAdAfterAMissionAddsTheOfferedItemAndSaves()
	{
		Boot();
		// The free-item popup: the offered item's icon, its text, the movie button and a cancel
		// button.
		GameObject popup = Play.Prefab("Prefabs/Popup/PopupFreeItem");
		Play.Add<UISprite>(popup, "DetailContents/TextTitle/ItemIcon");
		Play.Add<UILabel>(popup, "DetailContents/Explanation");
		Play.Add<MypageItemFreeBtnView>(popup, "DetailContents/ButtonMovie");
		Play.Child(popup, "DetailContents/CancelBtn");
		Play.Add<UILabel>(popup, "DetailContents/MsgWindow/TextConfirm");
		Mypage(noticeSts: 3);
		GameObject shown = GameObject.Find("FixCamera/MypageScene/Mypage/BackGround/PopupFreeItem");
		// The popup picks the item, so the test reads its id back from the icon's sprite name
		// after the first ten characters.
		int item = int.Parse(shown.transform.FindChild("DetailContents/TextTitle/ItemIcon").GetComponent<UISprite>().spriteName.Substring(10));
		// The user owns no items before the ad, so the single entry afterwards is the reward.
		Assert.Empty(Data.hasItemData);

		Play.Click(shown.transform.FindChild("DetailContents/ButtonMovie").gameObject);
		Play.Frames(1);

		Assert.Equal(1, Data.GetHasItemDataByItemId(item).hasCount);
		Assert.Single(Data.hasItemData);
		// After the reward the cancel button is shown so the popup can be closed.
		Assert.True(shown.transform.FindChild("DetailContents/CancelBtn").gameObject.activeSelf);
		Assert.Contains("\"item_id\":\"" + item + "\"", EncryptedPlayerPrefs.GetString("hi", ""));
	}

	[Fact]
	public void PauseSchedulesTheFullEnergyNotificationAndResumeCancelsIt()
	{
		Boot(energy: 15);
		GameObject saver = GameObject.Find("SaveLoadManageController");

		// Pausing at 15 energy schedules a notice for when energy reaches 20: 5 points × 120 s =
		// 600 s, or 599 once a second has passed since Boot set recvTime.
		saver.SendMessage("OnApplicationPause", true);
		string line = Engine.Log.Last(l => l.StartsWith("Notification "));
		Assert.Matches(@"^Notification \d+ in (599|600) s: エネルギーが全回復したよ！", line);
		// The notification id is the log line's second word.
		string id = line.Split(' ')[1];
		saver.SendMessage("OnApplicationPause", false);
		Assert.Equal("Notification " + id + " cancelled", Engine.Log.Last());

		// At full energy a pause schedules nothing, and only lines logged after count are checked.
		Data.userData.energy = 20;
		int count = Engine.Log.Count;
		saver.SendMessage("OnApplicationPause", true);
		Assert.DoesNotContain(Engine.Log.Skip(count), l => l.StartsWith("Notification "));
	}

	[Fact]
	public void EnergyRecoversOnePerWhole120SecondsUpTo20OnTheMypageHeader()
	{
		Boot(energy: 15);
		// 250.5 s ago covers two whole 120 s periods (240 s) and is 10.5 s into the third.
		DateTime since = DateTime.Now.AddSeconds(-250.5);
		Data.userData.recvTime = since;
		Mypage();
		Wait(1.2f);

		Assert.Equal(17u, Data.userData.energy);
		// recvTime moves by exactly the 240 s used up, which keeps the 10.5 s remainder.
		Assert.Equal(since.AddSeconds(240), Data.userData.recvTime);
		Assert.Equal("17", Text(Header, "EneCountLabel"));
		// Three points are missing: 120 − 10.5 = 109.5 s on the current point plus 240 s gives
		// 349.5 s, less the real time since then, so 05:49 or 05:48.
		Assert.Matches(@"^05:4[89]:\d{3}$", Text(Header, "EneTimeLabel"));
		// Below 20 the energy ad is shown.
		Assert.True(Header.transform.FindChild("EneAds").gameObject.activeSelf);

		Data.userData.energy = 19;
		// 1000 s would be worth 8 points, but energy stops at 20.
		Data.userData.recvTime = DateTime.Now.AddSeconds(-1000);
		Wait(1.2f);

		Assert.Equal(20u, Data.userData.energy);
		// At the cap recvTime is reset to about now instead of being moved on by whole periods.
		Assert.True(DateTime.Now - Data.userData.recvTime < TimeSpan.FromSeconds(2));
		Assert.Equal("20", Text(Header, "EneCountLabel"));
		Assert.Equal("00:00:000", Text(Header, "EneTimeLabel"));
		Assert.False(Header.transform.FindChild("EneAds").gameObject.activeSelf);
	}

	// Prefabs/Character/Character_NNN/Character_NNN: a body and its SpriteStudio part tagged "chara".
	static void Character(int id)
	{
		// Id 7 gives "Character_007".
		string name = "Character_" + id.ToString("D3");
		GameObject c = Play.Prefab("Prefabs/Character/" + name + "/" + name);
		c.AddComponent<Rigidbody2D>();
		c.AddComponent<BoxCollider2D>();
		GameObject ss = Play.Child(c, "Ss");
		ss.tag = "chara";
		ss.AddComponent<Script_SpriteStudio_PartsRoot>();
	}

	// Mission 20 started with hero 1 as the scene switch starts it: Prefabs/Scenes/SceneMission with
	// MissionManageController and its Inspector fields, and the prefabs its start builds (an empty stage).
	static MissionManageController Mission()
	{
		GameObject scene = Play.Prefab("Prefabs/Scenes/SceneMission");
		MissionManageController mc = Play.Add<MissionManageController>(scene, "MissionManageController");
		// The Inspector fields the mission's start uses: where the hero, the stage and the two
		// cameras go.
		mc.charaView = Play.Child(scene, "CharaView");
		mc.stageContents = Play.Child(scene, "Stage");
		mc.mainCamera = Play.Child(scene, "MainCamera");
		mc.backLayerCamera = Play.Child(scene, "BackLayerCamera");
		Play.Child(mc.backLayerCamera, "Panel");
		// Hero 1 starts the mission. Heroes 2 and 7 are the ones the free-character offer is
		// expected to choose from.
		foreach (int hero in new[] { 1, 2, 7 }) Character(hero);
		GameObject menu = Play.Prefab("Prefabs/Mission/MenuObject", "BoostButton");
		menu.AddComponent<UISprite>();
		GameObject meter = Play.Prefab("Prefabs/Mission/CharaStatusMeter", "PassiveIcon", "CharaPassiveWindow", "MedalObj");
		Play.Add<UISprite>(meter, "CharaIcon");
		Play.Add<UISlider>(meter, "FuelGauge/Slider");
		// The pause button sprite, tag "2", with an idle 0.1 s tween.
		GameObject pause = Play.Child(Play.Prefab("Prefabs/Mission/PauseObject"), "Sprite");
		pause.tag = "2";
		Tween<TweenScale>(pause, 0.1f);
		Play.Prefab("Prefabs/Mission/ItemMiniObject").AddComponent<UISprite>();
		// An empty stage for mission 20, the mission mIdPlan selects below.
		Play.Prefab("Prefabs/MissionStage/Mission_20");
		Play.Prefab("Prefabs/Mission/MissionStartScene", "StartSsObjectView/StartSsObject");
		for (int i = 0; i < 3; i++)
		{
			GameObject layer = Play.Prefab("Prefabs/MissionBackLayer/1_" + i);
			Play.Add<UISprite>(layer, "Layer1");
			Play.Add<UISprite>(layer, "Layer2");
		}
		Play.Find<SceneManageController>("SceneManageController").mIdPlan = 20;
		// MissionUIScene is switched on before creation, as SceneTests shows the scene switch
		// does.
		FixCamera.transform.FindChild("MissionUIScene").gameObject.SetActive(true);
		GameObject made = Play.Find<CommonSceneFactory>("CommonSceneFactory").CreateMissionScene();
		// The scene goes under the back-layer camera's Panel, the same place SceneTests finds
		// Panel/MissionMainScene.
		made.transform.SetParent(GameObject.Find("Panel").transform, false);
		Play.Frames(3);
		return Play.Find<MissionManageController>("MissionManageController");
	}

	[Fact]
	public void FreeCharacterAdInAMissionPlaysItWithTheOfferedHero()
	{
		Boot();
		GameObject popup = Play.Prefab("Prefabs/Popup/PopupFreeCharacter");
		Play.Add<UISprite>(popup, "DetailContents/TextTitle/CharaIcon");
		Play.Add<UILabel>(popup, "DetailContents/CharaName");
		Play.Add<UILabel>(popup, "DetailContents/Explanation");
		Play.Add<MissionCharaFreeBtnView>(popup, "DetailContents/ButtonMovie");
		Play.Child(popup, "DetailContents/CancelBtn");
		// Passive item 105 in slot 0. The test expects the free hero's play to empty the passive
		// slots.
		Data.SetCharaPassiveItem(0, Play.Find<LoadXmlData>("XmlDataController").GetCommonItemInfo(105));
		MissionManageController mission = Mission();
		mission.CreateUseFreeCharacterPopup();   // what its start does on a 10 % roll
		GameObject shown = mission.rootView.transform.FindChild("PopupFreeCharacter").gameObject;
		string icon = shown.transform.FindChild("DetailContents/TextTitle/CharaIcon").GetComponent<UISprite>().spriteName;
		// The offered hero's id follows the icon sprite name's first ten characters.
		int hero = int.Parse(icon.Substring(10));
		// The offer is never the starting hero 1.
		Assert.Contains(hero, new[] { 2, 7 });

		Play.Click(shown.transform.FindChild("DetailContents/ButtonMovie").gameObject);
		Play.Frames(2);

		Assert.Equal(hero, mission.charaView.transform.FindChild("CharacterSsObj").GetComponent<MissionCharacterView>().charaId);
		Assert.Equal("mission_chara_icon_0" + hero, GameObject.Find("FixCamera/MissionUIScene/CharaStatusMeter/CharaIcon").GetComponent<UISprite>().spriteName);
		Assert.Empty(Data.charaSetPasItem);
		// The hero is used for this play only and is not added to the owned characters.
		Assert.Null(Data.GetHasCharaData(hero));
		Assert.False(Loading.activeSelf);

		// a retry (what the retry popup's button runs) keeps the offered hero
		mission.RetryMission(0);
		// Two frames let the retry rebuild the character before its id is read again.
		Play.Frames(2);
		Assert.Equal(hero, mission.charaView.transform.FindChild("CharacterSsObj").GetComponent<MissionCharacterView>().charaId);
	}

	[Fact]
	public void FreeContinueAdAfterACrashRetriesFromTheCheckpointForFree()
	{
		Boot(energy: 12);
		GameObject retry = Play.Prefab("Prefabs/Popup/PopupRetry");
		foreach (string l in new[] { "MissionTitle", "EnergyInfo/Label", "PbInfo/Label" }) Play.Add<UILabel>(retry, "Background/" + l);
		GameObject free = Play.Prefab("Prefabs/Popup/PopupFreeContinue");
		Play.Add<CommonPopupDestroy>(free, "DetailContents/CancelBtn");
		Play.Add<MissionContinueFreeBtnView>(free, "DetailContents/ButtonMovie");
		MissionManageController mission = Mission();
		// The checkpoint the continue is expected to restart from.
		mission.cpOrder = 2;
		// The crash opens the retry popup under MissionUIScene.
		mission.CrushCharacter();
		GameObject shown = GameObject.Find("FixCamera/MissionUIScene/PopupRetry");
		if (shown.transform.FindChild("PopupFreeContinue") == null)   // what the crash adds on its 15 % roll
			Play.Find<CommonPopupFactory>("CommonPopupFactory").CreateFreeContinuePopupView().transform.SetParent(shown.transform, false);

		Play.Click(shown.transform.FindChild("PopupFreeContinue/DetailContents/ButtonMovie").gameObject);
		Play.Frames(2);

		Assert.Null(GameObject.Find("FixCamera/MissionUIScene/PopupRetry"));
		// The retry restarts at checkpoint 2 with the mission status back at 0.
		Assert.Equal(2, mission.orderId);
		Assert.Equal(0, mission.missionStatus);
		// The continue is free, so energy stays at 12, while the crash still counts one death.
		Assert.Equal(12u, Data.userData.energy);
		Assert.Equal(1u, Data.userData.totalDeathCount);
		Assert.False(Loading.activeSelf);
	}
}
