// Mypage jobs: the shop, the login bonus roulette, the survey, pre-registration,
// the review request, help and config. The prefab assets hold only what each job looks up.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MypageShopTests
{
	/// <summary>
	/// Every At path starts here, so paths in the tests are relative to the mypage background.
	/// </summary>
	const string Bg = "FixCamera/MypageScene/Mypage/BackGround";

	/// <summary>
	/// Found by name on each access, so it reads the booted game's controller.
	/// </summary>
	static CharacterGameDataController Cgdc { get { return Play.Find<CharacterGameDataController>("CharacterGameDataController"); } }

	// A tween as a prefab holds it: off until the game plays it.
	static T Tween<T>(T t, float duration) where T : UITweener
	{
		// Returns the same tween so it can wrap AddComponent in one expression.
		t.enabled = false;
		t.duration = duration;
		return t;
	}

	/// <summary>
	/// Unity's FindChild gives null for a missing path, so this throws instead of returning null;
	/// tests that expect an object gone use GameObject.Find.
	/// </summary>
	static GameObject At(string path) { return GameObject.Find(Bg).transform.FindChild(path).gameObject; }

	static void Click(string path, int frames = 10)
	{
		// Ten frames by default let button tweens and popups finish; callers pass 1 to see the
		// state right after the click, or 15 and 60 for the roulette.
		Play.Click(At(path));
		Play.Frames(frames);
	}

	// Boots and adds the mypage screen: its header, main contents and background layers.
	static void Boot()
	{
		// Boots with the default data folder and waits for the server client before building
		// mypage.
		Play.Boot();
		Play.Until(() => Client.GetInstance().IsReady() == ServerState.Success);
		GameObject scene = Play.Prefab("Prefabs/Scenes/SceneMypage", "Mypage/BackGround/Header/BackGround/JuelAds", "Mypage/BackGround/Header/BackGround/EneAds");
		GameObject header = Play.Child(scene, "Mypage/BackGround/Header/BackGround");
		// The controller's header and back layer fields are set by hand to the scene's objects.
		MypageManageController mmc = Play.Add<MypageManageController>(scene, "MypageManageController");
		mmc.headerContents = header;
		mmc.backLayerContents = Play.Child(scene, "Mypage/BackGround/BackgroundLayer");
		foreach (string l in new[] { "PbLabel", "EneCountLabel", "EneTimeLabel" }) Play.Add<UILabel>(header, l);
		// Header buttons tagged 4, 5 and 6. Each has a collider, which the shop and config tests
		// see turned off while their screen is open.
		foreach (var (name, tag) in new[] { ("ShopButton", "4"), ("TopBackButton", "5"), ("ConfigButton", "6") })
		{
			GameObject b = Play.Child(header, name);
			b.tag = tag;
			b.AddComponent<BoxCollider2D>();
			b.AddComponent<CommonBtnView>();
			Tween(b.AddComponent<TweenScale>(), 0.1f);
		}
		Play.Add<UIPanel>(scene, "Mypage/BackGround/MainContents/Scroll View");
		// Both rail arrows carry tag 1.
		foreach (string b in new[] { "LeftBtn", "RightBtn" }) Play.Add<BoxCollider2D>(scene, "Mypage/BackGround/MainContents/RailContents/" + b).tag = "1";
		foreach (string l in new[] { "Current", "Max" }) Play.Add<UILabel>(scene, "Mypage/BackGround/MainContents/RailContents/MissionPager/" + l);
		Play.Add<UISprite>(scene, "Mypage/BackGround/BackgroundLayer/BlackFade");
		// The black fade runs 0.5 seconds and starts off.
		Tween(Play.Child(scene, "Mypage/BackGround/BackgroundLayer/BlackFade").AddComponent<TweenAlpha>(), 0.5f);
		Play.Prefab("Prefabs/Mypage/SelectMissionContents");
		// Back layers 1_0 to 1_2; 1_0 gets no sprites.
		for (int i = 0; i < 3; i++)
		{
			GameObject layer = Play.Prefab("Prefabs/MissionBackLayer/1_" + i);
			if (i == 0) continue;
			Play.Add<UISprite>(layer, "Layer1");
			Play.Add<UISprite>(layer, "Layer2");
		}
		GameObject white = Play.Prefab("Prefabs/Button/ButtonLayerWhite");
		white.AddComponent<UISprite>();
		Tween(white.AddComponent<TweenAlpha>(), 0.3f);
		// {0:D3} pads the id to three digits: hero 7 gives
		// Prefabs/Character/Character_007/Character_007.
		foreach (int hero in new[] { 1, 2, 7 }) Play.Prefab(string.Format("Prefabs/Character/Character_{0:D3}/Character_{0:D3}", hero));
	}

	// Opens mypage as the scene switch does, with the survey and the day's bonus done or not.
	static MypageManageController Open(uint pb, bool analyzed = true, bool bonusTaken = true)
	{
		// The flags and power balls are set before the scene is made, so mypage opens with them:
		// analyzed false brings up the survey, and bonusTaken false the login bonus.
		Cgdc.etcData.analyzeFlg = analyzed;
		Cgdc.etcData.loginFlg = bonusTaken;
		Cgdc.userData.powerBall = pb;
		GameObject scene = Play.Find<CommonSceneFactory>("CommonSceneFactory").CreateMypageScene();
		// Parented under FixCamera so the Bg path finds it.
		scene.transform.parent = GameObject.Find("FixCamera").transform;
		Play.Frames(10);
		return Play.Find<MypageManageController>("MypageManageController");
	}

	// An account on the server, kept in PlayerPrefs as the title keeps it.
	static void Account()
	{
		// The callback sets done; the wait holds the test until the account exists and both
		// PlayerPrefs keys are written.
		bool done = false;
		Client.GetInstance().CreateAccount(r => {
			PlayerPrefs.SetString("login_hash", r["login_hash"].ToString());
			PlayerPrefs.SetString("user_id", r["user_id"].ToString());
			done = true;
		});
		Play.Until(() => done);
	}

	// What the server says of the account (account/getInitUser), once the requests sent have been answered.
	static IDictionary InitUser()
	{
		Play.Until(() => !GameObject.Find("FixCamera").transform.FindChild("Loading").gameObject.activeSelf);
		// reply stays null until the callback runs, which the wait polls for.
		IDictionary reply = null;
		Client.GetInstance().GetUserInitInfo(r => reply = r);
		Play.Until(() => reply != null);
		return reply;
	}

	// What the game saved under a key: a JSON object, its records keyed by name.
	static Dictionary<string, object> Saved(string key)
	{
		return (Dictionary<string, object>)MiniJSON.Json.Deserialize(EncryptedPlayerPrefs.GetString(key, "default"));
	}

	static string SavedField(string key, string idField, int id, string field)
	{
		// Scans every record and compares ids as strings, so a number MiniJSON read as a long
		// still matches an int id; returns null when none matches. SavedField("hi", "item_id", 1,
		// "has_count") gives item 1's count.
		foreach (object r in Saved(key).Values)
		{
			Dictionary<string, object> d = (Dictionary<string, object>)r;
			if (d[idField].ToString() == id.ToString()) return d[field].ToString();
		}
		return null;
	}

	// The shop: its top page with a hero and an item tile, the two pages, their confirm popups.
	static void ShopAssets()
	{
		// The cancel button sits on the top page; the Chara and Item pages are tagged 2 and 3,
		// each with a tappable tile.
		GameObject shop = Play.Prefab("Prefabs/Mypage/ShopContents", "TopContents/CancelBtn");
		Play.Add<ShopManageController>(shop, "ShopManageController");
		foreach (var (name, tag) in new[] { ("Chara", "2"), ("Item", "3") })
		{
			GameObject page = Play.Child(shop, "TopContents/" + name);
			page.tag = tag;
			Play.Add<MypageShopTopContentsView>(page, "Frame/Tile");
			Tween(Play.Add<TweenScale>(page, "Frame/Tile"), 0.1f);
		}
		GameObject charas = Play.Prefab("Prefabs/Mypage/ShopCharacterContents");
		Play.Add<MypageShopSubContentsCloseModel>(charas, "CloseBtn");
		// Hero cells 1, 2 and 7, tagged with their ids; each has a Join mark, a power ball symbol
		// and a price label.
		foreach (string id in new[] { "1", "2", "7" })
		{
			GameObject cell = Play.Child(charas, "CharaList/IconList/" + id);
			cell.tag = id;
			Play.Child(cell, "Join");
			Play.Child(cell, "PbSymbol");
			Play.Add<UILabel>(cell, "TextPrice");
		}
		// The item page has active and passive lists; the list cell prefab holds the icon and four
		// labels, such as TextHasCount.
		Play.Add<MypageShopSubContentsCloseModel>(Play.Prefab("Prefabs/Mypage/ShopItemContents", "ActiveList/IconList", "PassiveList/IconList"), "CloseBtn");
		GameObject icon = Play.Prefab("Prefabs/Mypage/ShopItemListObj");
		Play.Add<UISprite>(icon, "Icon");
		foreach (string l in new[] { "ItemName", "ItemSetCount", "TextPrice", "TextHasCount" }) Play.Add<UILabel>(icon, l);
		// Both confirm popups, hero and item, get the same detail layout: an OK button with its
		// Gray cover, labels, and five stars for each of three parameters.
		foreach (string path in new[] { "Prefabs/Mypage/ShopConfirmContentsChara", "Prefabs/Mypage/ShopConfirmContents" })
		{
			GameObject c = Play.Prefab(path, "DetailContents/OkBtn/Gray", "DetailContents/CharaView");
			Play.Add<TweenScale>(c, "DetailContents");
			Play.Add<UISprite>(c, "DetailContents/TitleIcon");
			foreach (string l in new[] { "CharaTitle", "TextDetail", "TextPlace", "TextHasCount", "TextConfirm" }) Play.Add<UILabel>(c, "DetailContents/" + l);
			foreach (string p in new[] { "Forwards", "Fuels", "UpDowns" })
				for (int i = 0; i < 5; i++) Play.Child(c, "DetailContents/Params/" + p + "/Stars/" + i);
		}
	}

	/// <summary>
	/// Any page other than "Chara" maps to the item page's active list; Detail chooses the same
	/// way.
	/// </summary>
	static string List(string page) { return page == "Chara" ? "ShopContents/ShopCharacterContents/CharaList/IconList/" : "ShopContents/ShopItemContents/ActiveList/IconList/"; }

	static string Detail(string page) { return page == "Chara" ? "ShopContents/ShopCharacterContents/ShopConfirmContentsChara/DetailContents/" : "ShopContents/ShopItemContents/ShopConfirmContents/DetailContents/"; }

	[Fact]
	public void ShopBuysAHeroAndAnItemWithPowerBallsAndSaves()
	{
		// With 510 power balls, hero 7 costs 500 and leaves 10, and item 1 then costs the last 10.
		Boot();
		ShopAssets();
		Open(510);
		Click("Header/BackGround/ShopButton");
		// The shop button's collider is off while the shop is open and back on after it closes.
		Assert.False(At("Header/BackGround/ShopButton").GetComponent<BoxCollider2D>().enabled);

		Click("ShopContents/TopContents/Chara/Frame/Tile");
		Assert.False(At("ShopContents/TopContents").activeSelf);
		// Hero 1 is already owned, so its Join mark shows.
		Assert.True(At(List("Chara") + "1/Join").activeSelf);
		Assert.Equal("500", At(List("Chara") + "7/TextPrice").GetComponent<UILabel>().text);
		Click(List("Chara") + "7");
		Assert.Equal("このキャラクターを　かいますか？", At(Detail("Chara") + "TextConfirm").GetComponent<UILabel>().text);
		// Buying hero 7 records it as not active, saves the hero under "hc" and the user data
		// under "ud", and logs the analytics event.
		Click(Detail("Chara") + "OkBtn");
		Assert.False(Cgdc.GetHasCharaData(7).active);
		Assert.Equal(10u, Cgdc.userData.powerBall);
		Assert.Equal("10", At("Header/BackGround/PbLabel").GetComponent<UILabel>().text);
		Assert.True(At(List("Chara") + "7/Join").activeSelf);
		Assert.Null(GameObject.Find("ShopConfirmContentsChara"));
		Assert.Equal("False", SavedField("hc", "hero_id", 7, "active"));
		Assert.Equal("10", Saved("ud")["powerball"]);
		Assert.Contains("GoogleAnalytics event: Buy/BuyChara_7", Engine.Log);

		Click("ShopContents/ShopCharacterContents/CloseBtn");
		Assert.True(At("ShopContents/TopContents").activeSelf);
		Click("ShopContents/TopContents/Item/Frame/Tile");
		// Item 1 starts at a count of 0 and goes to 1 after buying; the new count is saved under
		// "hi".
		Assert.Equal("0", At(List("Item") + "ShopItemListObj_1/TextHasCount").GetComponent<UILabel>().text);
		Click(List("Item") + "ShopItemListObj_1");
		Click(Detail("Item") + "OkBtn");
		Assert.Equal(1, Cgdc.GetHasItemDataByItemId(1).hasCount);
		Assert.Equal(0u, Cgdc.userData.powerBall);
		Assert.Equal("1", At(List("Item") + "ShopItemListObj_1/TextHasCount").GetComponent<UILabel>().text);
		Assert.Equal("1", SavedField("hi", "item_id", 1, "has_count"));
		Assert.Equal("0", Saved("ud")["powerball"]);

		Click("ShopContents/ShopItemContents/CloseBtn");
		Click("ShopContents/TopContents/CancelBtn");
		Assert.Null(GameObject.Find("ShopContents"));
		Assert.True(At("Header/BackGround/ShopButton").GetComponent<BoxCollider2D>().enabled);
	}

	[Theory]
	[InlineData("Item", "ShopItemListObj_1", 9u, 0, "が　たりません", 9u, 0)]
	[InlineData("Item", "ShopItemListObj_1", 600u, 99, "これいじょう　もてません", 600u, 99)]
	[InlineData("Item", "ShopItemListObj_1", 600u, 98, "このアイテムを　かいますか？", 590u, 99)]
	[InlineData("Chara", "7", 499u, 0, "が　たりません", 499u, 0)]
	[InlineData("Chara", "1", 600u, 0, "すでに　もっています", 600u, 0)]
	public void ShopGatesOnFundsOwnershipAndTheCap(string page, string cell, uint pb, int owned, string text, uint pbAfter, int ownedAfter)
	{
		// Each row sets power balls and item 1's count, opens one cell and reads the end of the
		// confirm text: too few balls (9 for the 10 of item 1, 499 for the 500 of hero 7), the cap
		// (99 of item 1 owned), a buy (98 owned, 600 to 590 and 99), or a hero already owned (1).
		Boot();
		ShopAssets();
		if (owned > 0) Cgdc.SetHasItemData(1, new CommonHasItemData { itemId = 1, itemType = 1, hasCount = owned });
		Open(pb);
		Click("Header/BackGround/ShopButton");
		Click("ShopContents/TopContents/" + page + "/Frame/Tile");
		Click(List(page) + cell);
		Assert.EndsWith(text, At(Detail(page) + "TextConfirm").GetComponent<UILabel>().text);
		// Only an open gate greys nothing and lets OK buy.
		bool open = pb != pbAfter;
		// The Gray cover shows exactly on a closed gate. OK is pressed in every row, so on a
		// closed gate both power balls and the count must stay as they were.
		Assert.Equal(!open, At(Detail(page) + "OkBtn/Gray").activeSelf);
		Click(Detail(page) + "OkBtn");
		Assert.Equal(pbAfter, Cgdc.userData.powerBall);
		Assert.Equal(ownedAfter, Cgdc.GetHasItemDataByItemId(1)?.hasCount ?? 0);
		// No row ends up owning hero 7.
		Assert.Null(Cgdc.GetHasCharaData(7));
	}

	// The roulette popup: 15 icons with their prizes and cursors, the button that starts, stops and closes.
	static void LoginBonusAssets(Func<int, (int, int, int)> prize)
	{
		// Fifteen icons, each given the item id, type and count that prize(i) returns; every
		// cursor starts hidden with a 0.5 second fade.
		GameObject p = Play.Prefab("Prefabs/Popup/PopupLoginBonus", "Window/CharaViewLeft", "Window/CharaViewRight");
		Play.Add<LoginBonusManageController>(p, "LoginBonusManageController");
		Play.Add<UILabel>(p, "Window/MessageBox/TextContents/Text");
		foreach (string b in new[] { "Window/OkBtn", "Window/OkBtn2" })
		{
			Play.Add<BoxCollider2D>(p, b);
			Play.Add<UILabel>(p, b + "/Text");
		}
		for (int i = 0; i < 15; i++)
		{
			MypageLoginIconView icon = Play.Add<MypageLoginIconView>(p, "Window/ItemList/Icon" + i);
			(icon.itemId, icon.itemType, icon.getCount) = prize(i);
			GameObject cursor = Play.Child(icon.gameObject, "Cursor");
			Tween(cursor.AddComponent<TweenAlpha>(), 0.5f);
			cursor.SetActive(false);
		}
	}

	// Start, then stop: returns the icon the roulette came to rest on (the first with its cursor on, as
	// the roulette reads it).
	static MypageLoginIconView Spin()
	{
		LoginBonusManageController lb = Play.Find<LoginBonusManageController>("LoginBonusManageController");
		// The first click starts the spin and turns the label to STOP. The second stops it, and
		// after 60 frames loginSts is 3 and the label reads NEXT. Returns null if no cursor is on.
		Click("PopupLoginBonus/Window/OkBtn", 15);
		Assert.Equal("STOP", At("PopupLoginBonus/Window/OkBtn/Text").GetComponent<UILabel>().text);
		Click("PopupLoginBonus/Window/OkBtn", 60);
		Assert.Equal(3, lb.loginSts);
		Assert.Equal("NEXT", At("PopupLoginBonus/Window/OkBtn/Text").GetComponent<UILabel>().text);
		foreach (Transform icon in At("PopupLoginBonus/Window/ItemList").transform)
			if (icon.FindChild("Cursor").gameObject.activeSelf) return icon.GetComponent<MypageLoginIconView>();
		return null;
	}

	[Fact]
	public void LoginBonusRouletteGrantsWhereItStopsSavesTellsTheServerAndCloses()
	{
		Boot();
		Account();
		// Even icons pay 5 power balls (type 3) and odd ones two of item 104, so the result
		// depends on where the roulette stops, and the asserts branch on it.
		LoginBonusAssets(i => i % 2 == 0 ? (0, 3, 5) : (104, 2, 2));
		Open(0, true, false);
		// Before the spin, the server reports the day's bonus as not yet taken.
		Assert.Equal("False", InitUser()["login"].ToString());

		MypageLoginIconView won = Spin();
		// 20 power balls for the day, plus 5 from a type 3 prize.
		uint pb = won.itemType == 3 ? 25u : 20u;
		Assert.Equal(pb, Cgdc.userData.powerBall);
		Assert.Equal(pb.ToString(), At("Header/BackGround/PbLabel").GetComponent<UILabel>().text);
		Assert.Equal(won.itemType == 3 ? 0 : 2, Cgdc.GetHasItemDataByItemId(104)?.hasCount ?? 0);
		Assert.True(Cgdc.etcData.loginFlg);
		Assert.Equal(pb.ToString(), Saved("ud")["powerball"]);
		// The login flag is saved under "etc", and the server then reports the bonus taken.
		Assert.Equal("True", Saved("etc")["login_flg"]);
		Assert.Equal("True", InitUser()["login"].ToString());

		// The third click, on NEXT, closes the popup.
		Click("PopupLoginBonus/Window/OkBtn");
		Assert.Null(GameObject.Find("PopupLoginBonus"));
	}

	[Theory]
	[InlineData(0, 3, 30, 0, 50u, 0)]   // power balls: the day's 20 and the prize
	[InlineData(104, 2, 3, 0, 20u, 3)]  // an item not owned: a record of the prize count
	[InlineData(1, 1, 2, 5, 20u, 7)]    // an item owned: the prize added
	public void RouletteGrantsThePrizeOfTheIconItStopsOn(int id, int type, int count, int owned, uint pb, int has)
	{
		Boot();
		// Every icon holds the same prize, so the result does not depend on where the roulette
		// stops.
		LoginBonusAssets(i => (id, type, count));
		if (owned > 0) Cgdc.SetHasItemData(id, new CommonHasItemData { itemId = id, itemType = type, hasCount = owned });
		Open(0, true, false);
		Spin();
		Assert.Equal(pb, Cgdc.userData.powerBall);
		Assert.Equal(has, Cgdc.GetHasItemDataByItemId(id)?.hasCount ?? 0);
		// A power ball prize logs its count after an underscore; an item prize logs Item_ and its
		// id.
		Assert.Contains(Engine.Log, l => l.StartsWith("GoogleAnalytics event: Login/Login") && l.EndsWith(type == 3 ? "_" + count : "Item_" + id));
	}

	[Fact]
	public void SurveyGrantsTheItemsSendsSexAndAgeAndOpensTheLoginBonus()
	{
		Boot();
		Account();
		// The survey popup: confirm group hidden, two sex buttons and three age buttons, each
		// button knowing its group root, and an OK that reads both groups.
		GameObject p = Play.Prefab("Prefabs/Popup/PopupAnalyze", "Background/OkBtn", "Background/GroupConfirm/OkBtn");
		Play.Child(p, "Background/GroupConfirm").SetActive(false);
		GameObject sex = Play.Child(p, "Background/GroupInput/Sex"), age = Play.Child(p, "Background/GroupInput/Age");
		for (int i = 0; i < 2; i++) Play.Add<MypageAnalyzeSexBtnView>(sex, "S" + i).rootObj = sex;
		for (int i = 0; i < 3; i++) Play.Add<MypageAnalyzeAgeBtnView>(age, "A" + i).rootObj = age;
		foreach (GameObject g in new[] { sex, age })
			foreach (Transform b in g.transform) Play.Add<UISprite>(b.gameObject, "Background");
		MypageAnalyzeOkBtnView ok = Play.Add<MypageAnalyzeOkBtnView>(p, "Background/GroupInput/OkBtn");
		ok.sexObj = sex;
		ok.ageObj = age;
		LoginBonusAssets(i => (1, 1, 1));
		// With registPreCnt 1 and the survey unanswered, opening mypage gives item 1 and saves
		// item 107 with a count of 1 before any answer is given.
		Cgdc.etcData.registPreCnt = 1;
		Open(0, false, false);
		Assert.Equal(1, Cgdc.GetHasItemDataByItemId(1).hasCount);
		Assert.Equal("1", SavedField("hi", "item_id", 107, "has_count"));

		// OK with only a sex chosen leaves the confirm group hidden.
		Click("PopupAnalyze/Background/GroupInput/Sex/S1", 1);
		Click("PopupAnalyze/Background/GroupInput/OkBtn", 1);
		Assert.False(At("PopupAnalyze/Background/GroupConfirm").activeSelf);
		Click("PopupAnalyze/Background/GroupInput/Age/A2", 1);
		// The chosen sex button shows button_on and the other button_off; only the chosen age is
		// set.
		Assert.Equal(new[] { "button_off", "button_on" }, new[] { "S0", "S1" }.Select(s => At("PopupAnalyze/Background/GroupInput/Sex/" + s + "/Background").GetComponent<UISprite>().spriteName));
		Assert.Equal(new[] { false, false, true }, new[] { "A0", "A1", "A2" }.Select(s => At("PopupAnalyze/Background/GroupInput/Age/" + s).GetComponent<MypageAnalyzeAgeBtnView>().setFlg));
		Click("PopupAnalyze/Background/GroupInput/OkBtn", 1);
		Assert.True(At("PopupAnalyze/Background/GroupConfirm").activeSelf);
		// Confirming saves the survey flag, closes the survey, opens the login bonus and tells the
		// server.
		Click("PopupAnalyze/Background/GroupConfirm/OkBtn");
		Assert.True(Cgdc.etcData.analyzeFlg);
		Assert.Null(GameObject.Find("PopupAnalyze"));
		Assert.NotNull(GameObject.Find("PopupLoginBonus"));
		Assert.Equal("True", InitUser()["analyze"].ToString());
	}

	// Opens mypage with the survey unanswered and skips it, which shows the pre-registration popup.
	static void OpenPreRegistration()
	{
		Boot();
		// Only the survey's skip button is built. Skipping closes the survey and brings in the
		// pre-registration popup, whose background ends at y 320.
		GameObject analyze = Play.Prefab("Prefabs/Popup/PopupAnalyze", "Background/OkBtn");
		Play.Add<MypageAnalyzeWhiteBtnView>(analyze, "Background/Skip").rootObj = analyze;
		GameObject pre = Play.Prefab("Prefabs/Popup/PopupPreReg");
		// Three answer buttons; the input group starts hidden.
		for (int i = 1; i <= 3; i++) Play.Add<MypagePreRegWhiteBtnView>(pre, "Background/Contents" + i + "/Background");
		Play.Child(pre, "BackgroundInput/GroupInput/OkBtn");
		Play.Add<UIButton>(pre, "BackgroundInput/GroupInput/InputBox/Button");
		Play.Add<UILabel>(pre, "BackgroundInput/GroupInput/InputBox/Input/Label");
		Play.Child(pre, "BackgroundInput").SetActive(false);
		LoginBonusAssets(i => (1, 1, 1));
		Open(0, false, false);
		Click("PopupAnalyze/Background/Skip");
		Assert.Null(GameObject.Find("PopupAnalyze"));
		Assert.Equal(320f, At("PopupPreReg/Background").transform.localPosition.y);
	}

	[Fact]
	public void PreRegistrationAnswerSetsSerialAndOpensTheLoginBonus()
	{
		OpenPreRegistration();
		// The third answer sets serialFlg and goes straight to the login bonus.
		Click("PopupPreReg/Background/Contents3/Background");
		Assert.True(Cgdc.etcData.serialFlg);
		Assert.Null(GameObject.Find("PopupPreReg"));
		Assert.NotNull(GameObject.Find("PopupLoginBonus"));
	}

	[Fact]
	public void PreRegistrationInputSendsTheAnswerAndOpensTheLoginBonus()
	{
		OpenPreRegistration();
		// The first answer opens the input group; its clear button empties the typed label.
		Click("PopupPreReg/Background/Contents1/Background");
		Assert.True(At("PopupPreReg/BackgroundInput").activeSelf);
		UILabel typed = At("PopupPreReg/BackgroundInput/GroupInput/InputBox/Input/Label").GetComponent<UILabel>();
		typed.text = "typed";
		Click("PopupPreReg/BackgroundInput/GroupInput/InputBox/Button", 1);
		Assert.Equal(string.Empty, typed.text);

		// OK sends the answer to setAnswerPreReg, read under the server calls' lock, then closes
		// the popup and opens the login bonus.
		Click("PopupPreReg/BackgroundInput/GroupInput/OkBtn");
		Play.Until(() => { lock (Play.Server.Calls) return Play.Server.Calls.Contains("/public/account/setAnswerPreReg"); });
		Assert.Null(GameObject.Find("PopupPreReg"));
		Assert.NotNull(GameObject.Find("PopupLoginBonus"));
	}

	[Fact]
	public void ReviewRequestNeedsMission20AndStopsOnceAnswered()
	{
		Boot();
		// The review popup with its three buttons.
		GameObject review = Play.Prefab("Prefabs/Popup/PopupConfirmReview");
		for (int i = 1; i <= 3; i++) Play.Child(review, "DetailContents/Button" + i);
		MypageManageController mmc = Open(0);
		// One roll in eleven shows it: tried as often as 300 mypage entries would.
		Func<bool> shown = () => {
			// Stops as soon as the popup exists. If each call shows it one time in eleven, 300
			// misses in a row have a chance of (10/11)^300, about 4 in 10^13, so false means it
			// could not show.
			for (int i = 0; i < 300 && GameObject.Find("PopupConfirmReview") == null; i++) mmc.CreateReviewPopup();
			return GameObject.Find("PopupConfirmReview") != null;
		};
		// Without a mission 20 record it never shows.
		Assert.False(shown());
		Cgdc.SetUserMissionData(20, new UserMissionData { missionId = 20 });
		Assert.True(shown());
		// Button2 closes it without setting reviewFlg, so it can come again; Button1 sets the flag
		// and opens the store page, and the popup never shows after.
		Play.Click(GameObject.Find("FixCamera/PopupConfirmReview/DetailContents/Button2"));
		Play.Frames(1);
		Assert.False(Cgdc.etcData.reviewFlg);
		Assert.True(shown());
		Play.Click(GameObject.Find("FixCamera/PopupConfirmReview/DetailContents/Button1"));
		Play.Frames(1);
		Assert.True(Cgdc.etcData.reviewFlg);
		Assert.Contains(Engine.Log, l => l.StartsWith("Application.OpenURL: market://details?id="));
		Assert.False(shown());
	}

	[Fact]
	public void ConfigMutesSwitchesHandSavesAndOpensHelp()
	{
		Boot();
		GameObject config = Play.Prefab("Prefabs/Popup/PopupMypageConfig", "GrayLayer");
		// Config icons tagged Bgm 1, Sound 2, Hand 3, Help 5, Review 6.
		foreach (var (name, tag) in new[] { ("Bgm", "1"), ("Sound", "2"), ("Hand", "3"), ("Help", "5"), ("Review", "6") })
		{
			GameObject icon = Play.Child(config, "Background/Background2/IconList/" + name);
			icon.tag = tag;
			icon.AddComponent<UISprite>();
			Tween(icon.AddComponent<TweenScale>(), 0.1f);
		}
		Play.Add<MypageHelpCloseModel>(Play.Prefab("Prefabs/Mypage/HelpContents"), "CloseBtn");
		Open(0);
		// The config popup opens under MainContents.
		string icons = "MainContents/PopupMypageConfig/Background/Background2/IconList/";
		Click("Header/BackGround/ConfigButton");
		Assert.False(At("Header/BackGround/ConfigButton").GetComponent<BoxCollider2D>().enabled);
		// One click each mutes both sounds and silences the audio source, switches the bgm icon to
		// its cut sprite, saves bgm_flg and se_flg as True and hand_mode as 2, and sets reviewFlg.
		foreach (string n in new[] { "Bgm", "Sound", "Hand", "Review" }) Click(icons + n, 3);
		Assert.True(SoundManager.Instance.volume.bgmMute && SoundManager.Instance.volume.seMute);
		Assert.True(SoundManager.Instance.GetComponent<AudioSource>().mute);
		Assert.Equal("config_icon_bgm_cut", At(icons + "Bgm").GetComponent<UISprite>().spriteName);
		Dictionary<string, object> etc = Saved("etc");
		Assert.Equal(new object[] { "True", "True", "2" }, new[] { etc["bgm_flg"], etc["se_flg"], etc["hand_mode"] });
		Assert.True(Cgdc.etcData.reviewFlg);

		// Help closes config, turns the config button's collider back on and opens help, whose
		// close button removes it.
		Click(icons + "Help");
		Assert.Null(GameObject.Find("PopupMypageConfig"));
		Assert.True(At("Header/BackGround/ConfigButton").GetComponent<BoxCollider2D>().enabled);
		Click("HelpContents/CloseBtn", 1);
		Assert.Null(GameObject.Find("HelpContents"));

		Click("Header/BackGround/ConfigButton");
		// A tap on the gray layer also closes config and turns the header buttons back on.
		Click("MainContents/PopupMypageConfig/GrayLayer");
		Assert.Null(GameObject.Find("PopupMypageConfig"));
		Assert.True(At("Header/BackGround/ShopButton").GetComponent<BoxCollider2D>().enabled);
	}
}
