// Test helper: the host's part of a mission: the prefabs the mission code loads (as small as the code
// reads them), the sound clips of the boot scene, and the way to mypage and into a mission.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class MissionFixture
{
	/// <summary>
	/// Looks the controller up by object name on every access instead of keeping it, so after a
	/// second Play.Boot it returns the new game's controller; Cgdc below works the same way.
	/// </summary>
	public static MissionManageController Mmc { get { return Play.Find<MissionManageController>("MissionManageController"); } }
	public static CharacterGameDataController Cgdc { get { return Play.Find<CharacterGameDataController>("CharacterGameDataController"); } }
	/// <summary>
	/// The character is the CharacterSsObj child of Mmc.charaView; Unity's FindChild gives null
	/// once that child is gone, so this getter then throws, and tests that expect the character
	/// destroyed keep a reference from before and compare it to null.
	/// </summary>
	public static GameObject Chara { get { return Mmc.charaView.transform.FindChild("CharacterSsObj").gameObject; } }
	public static MissionCharacterView View { get { return Chara.GetComponent<MissionCharacterView>(); } }
	/// <summary>
	/// Paths are relative to FixCamera/MissionUIScene, so UI("MenuObject/BoostButton") reaches
	/// FixCamera/MissionUIScene/MenuObject/BoostButton.
	/// </summary>
	public static GameObject UI(string path) { return GameObject.Find("FixCamera").transform.FindChild("MissionUIScene/" + path).gameObject; }
	/// <summary>
	/// Stage blocks are named "1_" plus their order under MissionStage: Block(2) is
	/// MissionStage/1_2, the block Build places at x 1136.
	/// </summary>
	public static GameObject Block(int order) { return Mmc.stageContents.transform.FindChild("MissionStage/1_" + order).gameObject; }
	public static GameObject Stage(int order, string path) { return Block(order).transform.FindChild(path).gameObject; }
	/// <summary>
	/// The character's box collider, which Trigger passes as the other collider so a gimmick sees
	/// the character touch it.
	/// </summary>
	public static Collider2D Hit { get { return Chara.GetComponent<BoxCollider2D>(); } }

	// Boots, gives the player the items, goes title -> mypage and starts the mission from mypage.
	public static string Start(int missionId, int[] act = null, int[] pas = null, string dataDir = null)
	{
		// Without a given folder, each call gets its own folder under the temp path, named by a
		// 32-digit hex GUID, so saved data never carries over between tests; passing the returned
		// path back lets a test boot again over what was saved.
		dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Play.Boot(dataDir);
		// Build runs before any frame is stepped, so the scene switch and ExecGoToMission below
		// find their prefabs in place.
		Build();
		LoadXmlData xml = Play.Find<LoadXmlData>("XmlDataController");
		CharacterGameDataController cgdc = Cgdc;
		// The starting funds the tests measure against: entering a mission leaves 19 energy, and a
		// continue after a crash leaves 2 power balls.
		cgdc.userData.energy = 20;
		cgdc.userData.powerBall = 3;
		int slot = 0;
		// Active ids come first, then passive ones. Every id gets a count of 2, so the one spent
		// at start leaves 1. Only itemType 1 goes to an active slot, numbered 0, 1, … in the order
		// given; any other type is set as passive under its own id.
		foreach (int id in (act ?? new int[0]).Concat(pas ?? new int[0]))
		{
			CommonItemData item = xml.GetCommonItemInfo(id);
			cgdc.SetHasItemData(id, new CommonHasItemData { itemId = id, itemType = item.itemType, hasCount = 2 });
			if (item.itemType == 1) cgdc.SetCharaActiveItem(slot++, item);
			else cgdc.SetCharaPassiveItem(id, item);
		}
		// Makes the mission's record only if none exists, which opens missions such as 20 for a
		// test and leaves a record read back from an earlier boot as it was.
		if (cgdc.GetUserMissionData(missionId) == null)
			cgdc.SetUserMissionData(missionId, new UserMissionData { missionId = missionId });
		// The server client must be ready before the title fades to mypage.
		Play.Until(() => Client.GetInstance().IsReady() == ServerState.Success);
		Play.Frames(1);
		SceneManageController scene = Play.Find<SceneManageController>("SceneManageController");
		// Fades to scene 1, the mypage scene that the give-up and clear tests also wait for on
		// their way back.
		scene.BlackFadeOut(1);
		Play.Until(() => scene.currentNo == 1);
		// The mypage controller that Build adds disabled is used only for this call.
		Play.Find<MypageManageController>("MypageManageController").ExecGoToMission(missionId);
		// BoostButton is looked up again on each check because it does not exist until the mission
		// scene is up; a valid button means the mission accepts the first press that Launch and
		// Press send.
		Play.Until(() => GameObject.Find("BoostButton") != null && GameObject.Find("BoostButton").GetComponent<MissionTouchBoostBtn>() != null
			&& GameObject.Find("BoostButton").GetComponent<MissionTouchBoostBtn>().validity);
		Play.Frames(2);
		// The data folder in use, for a later Play.Boot over the same saved data.
		return dataDir;
	}

	/// <summary>
	/// Sends the named message with the character's collider, so Trigger(g) stands for the
	/// character entering g's trigger, and OnTriggerStay2D or OnTriggerExit2D for staying in it or
	/// leaving it.
	/// </summary>
	public static void Trigger(GameObject g, string msg = "OnTriggerEnter2D") { g.SendMessage(msg, Hit); }

	/// <summary>
	/// A collision message whose other object is the character, as a wall would receive it.
	/// </summary>
	public static void Collide(GameObject g) { g.SendMessage("OnCollisionEnter2D", new Collision2D(Chara)); }

	/// <summary>
	/// Sends NGUI's OnPress to the boost button: true for touch down, false for touch up.
	/// </summary>
	public static void Press(bool down) { UI("MenuObject/BoostButton").SendMessage("OnPress", down); }

	// Launch from the catapult and let go.
	public static void Launch()
	{
		// The first press after start sets the mission status to 2 and frees the character's body.
		// No frames run between down and up, so this launch burns no fuel, which is why the fuel
		// tests count from a full tank.
		Press(true);
		Press(false);
		Play.Frames(2);
	}

	/// <summary>
	/// Gives each prefab the children, tags and components the tests reach. Tags written as digits
	/// number buttons and slots, such as the medal slots 0 to 2 and the retry popup's buttons 1 to
	/// 3.
	/// </summary>
	public static void Build()
	{
		Play.Prefab("Prefabs/Scenes/SceneTitle");
		GameObject mypage = Play.Prefab("Prefabs/Scenes/SceneMypage", "MypageManageController");
		// The mypage screen is not built here: its controller only starts the mission.
		Play.Child(mypage, "MypageManageController").AddComponent<MypageManageController>().enabled = false;
		// The black-out screen's gray layer is the one fade here that starts enabled; the other
		// tweens wait to be played.
		Alpha(Play.Prefab("Prefabs/Common/BlackOutScreen"), "GrayLayer", true);
		Play.Prefab("Prefabs/Common/BlackInScreen");
		Play.Prefab("Prefabs/Common/BlockLayerWhite");
		GameObject white = Play.Prefab("Prefabs/Button/ButtonLayerWhite");
		white.AddComponent<UISprite>();
		white.AddComponent<TweenAlpha>().enabled = false;

		// The controller is wired by hand to the scene's four children; Chara goes through
		// charaView and Block through stageContents.
		GameObject scene = Play.Prefab("Prefabs/Scenes/SceneMission", "CharaView", "MainCamera", "BackLayerCamera/Panel", "StageContents");
		MissionManageController mmc = Play.Child(scene, "MissionManageController").AddComponent<MissionManageController>();
		mmc.charaView = Play.Child(scene, "CharaView");
		mmc.mainCamera = Play.Child(scene, "MainCamera");
		mmc.backLayerCamera = Play.Child(scene, "BackLayerCamera");
		mmc.stageContents = Play.Child(scene, "StageContents");

		// The body and box collider are what the gravity asserts and Hit read; passive 103 is the
		// one case the tests expect to give this collider a shared material.
		GameObject chara = Play.Prefab("Prefabs/Character/Character_001/Character_001", "boostparticles_01");
		chara.AddComponent<Rigidbody2D>();
		chara.AddComponent<BoxCollider2D>();
		Play.Child(chara, "boostparticles_01").AddComponent<ParticleSystem>();
		Ss(chara, "ss").tag = "chara";

		GameObject menu = Play.Prefab("Prefabs/Mission/MenuObject", "TutoGrayOut", "BoostButton/TutoTouch", "BoostButton/Tuto_2", "ItemButton_01", "ItemButton_02");
		menu.AddComponent<UISprite>();
		Play.Child(menu, "TutoGrayOut").SetActive(false);
		GameObject meter = Play.Prefab("Prefabs/Mission/CharaStatusMeter", "FuelGauge/Slider", "PassiveIcon", "CharaPassiveWindow");
		Play.Add<UISprite>(meter, "CharaIcon");
		Play.Child(meter, "FuelGauge/Slider").AddComponent<UISlider>();
		// Three medal slots tagged "0" to "2"; tests read MedalObj/0 and MedalObj/1 to see each
		// medal taken.
		for (int i = 0; i < 3; i++) Play.Add<UISprite>(meter, "MedalObj/" + i).tag = i.ToString();
		GameObject pause = Play.Prefab("Prefabs/Mission/PauseObject", "Guard");
		Button(pause, "Sprite", "2");
		Play.Prefab("Prefabs/Mission/OrderSensor").AddComponent<MissionOrderSensorView>();
		Play.Prefab("Prefabs/Mission/CannonObject");
		Ss(Play.Prefab("Prefabs/Mission/MissionStartScene"), "StartSsObjectView/StartSsObject/ss");
		GameObject itemIcon = Play.Prefab("Prefabs/Mission/ItemObject");
		itemIcon.AddComponent<UISprite>();
		itemIcon.AddComponent<BoxCollider2D>();
		Play.Prefab("Prefabs/Mission/ItemMiniObject").AddComponent<UISprite>();
		GameObject medal = Play.Prefab("Prefabs/Mission/MedalObject", "MedalObject");
		Play.Child(medal, "MedalObject").AddComponent<BoxCollider2D>();
		Ss(medal, "MedalObject/ss", true);
		Play.Prefab("Prefabs/Mission/GimmickAirLight", "GimmickWind");
		GameObject people = Play.Prefab("Prefabs/MissionStage/People_1", "PeopleObject");
		Play.Child(people, "PeopleObject").AddComponent<BoxCollider2D>();
		Ss(people, "PeopleObject/ss", true);
		// Back layers 1_0, 1_1 and 1_2, three in all, the count StartFromMypage expects under the
		// back layer camera's panel; only 1_1 and 1_2 get Layer1 and Layer2 sprites.
		Play.Prefab("Prefabs/MissionBackLayer/1_0");
		foreach (string l in new[] { "1_1", "1_2" })
		{
			GameObject layer = Play.Prefab("Prefabs/MissionBackLayer/" + l);
			Play.Add<UISprite>(layer, "Layer1");
			Play.Add<UISprite>(layer, "Layer2");
		}
		// Item effects 3, 5, 8 and 11, each tagged with its number. Tests find 5_ItemEffect on the
		// character after active item 5, 8_ItemEffect after a guarded hit with passive 103, and
		// 11_ItemEffect with passive 107.
		foreach (int e in new[] { 3, 5, 8, 11 })
		{
			GameObject fx = Play.Prefab("Prefabs/ItemEffect/" + e + "_ItemEffect", e + "_ItemEffect");
			Play.Child(fx, e + "_ItemEffect").tag = e.ToString();
			Play.Child(fx, e + "_ItemEffect").AddComponent<BoxCollider2D>();
			Ss(fx, e + "_ItemEffect/ss");
		}

		// The result's black layer, stamp, share button and three stars all start hidden; the
		// stars are tagged 0 to 2, and the clear test counts the ones turned on.
		GameObject clear = Play.Prefab("Prefabs/Mission/MissionClearScene", "GrayLayer", "BlackLayer/ResultBg/Stamp");
		Play.Child(clear, "BlackLayer").SetActive(false);
		Play.Child(clear, "BlackLayer/ResultBg/Stamp").SetActive(false);
		Play.Add<UILabel>(clear, "BlackLayer/ResultBg/MissionNum");
		GameObject twitter = Play.Child(clear, "BlackLayer/ResultBg/Twitter");
		twitter.AddComponent<TweenScale>().duration = 0.1f;
		twitter.GetComponent<TweenScale>().enabled = false;
		twitter.AddComponent<MissionResultSnsBtnView>();
		twitter.SetActive(false);
		for (int i = 0; i < 3; i++) { GameObject s = Play.Child(clear, "BlackLayer/ResultBg/Stars/" + i); s.tag = i.ToString(); s.SetActive(false); }
		Ss(Play.Prefab("Prefabs/Mission/MissionRescueComplete"), "MissionClearObject/ss");

		// Cancel is tagged 3 and its button 4. Retry, GiveUp and Continue get tags 1, 2 and 3 from
		// i + 1, and each has an EnableLayer whose fade is on while the layer itself is hidden.
		GameObject retry = Play.Prefab("Prefabs/Popup/PopupRetry", "Background/TitleLabel", "Background/CancelBtn");
		retry.AddComponent<UIPanel>();
		GameObject cancel = Play.Child(retry, "Background/CancelBtn");
		cancel.tag = "3";
		Button(retry, "Background/CancelBtn/Btn", "4");
		Play.Add<CommonBtnView>(retry, "Background/CancelBtn/Btn");
		cancel.SetActive(false);
		foreach (string l in new[] { "MissionTitle", "EnergyInfo/Label", "PbInfo/Label" }) Play.Add<UILabel>(retry, "Background/" + l);
		Play.Child(retry, "Background/Tutorial").SetActive(false);
		string[] names = { "Retry", "GiveUp", "Continue" };
		for (int i = 0; i < 3; i++)
		{
			GameObject c = Play.Child(retry, "Background/" + names[i]);
			c.tag = (i + 1).ToString();
			Alpha(c, "EnableLayer", true).SetActive(false);
			foreach (string l in new[] { "GuardLayer", "Label", "LabelReduce", "LabelGreen", "LabelReduceGreen" }) Play.Child(c, l);
			Play.Child(c, "Btn").AddComponent<CommonContentsBtnView>();
		}
		GameObject pausePopup = Play.Prefab("Prefabs/Popup/PopupMissionPause");
		// The icon list is tagged 3, and its icons 1 to 4 in the order Bgm, Se, Retry, Resume.
		Play.Child(pausePopup, "Background/Background2/IconList").tag = "3";
		string[] icons = { "Bgm", "Se", "Retry", "Resume" };
		for (int i = 0; i < 4; i++) Button(pausePopup, "Background/Background2/IconList/" + icons[i], (i + 1).ToString());
		GameObject reward = Play.Prefab("Prefabs/Popup/PopupConfirmStageReward", "DetailContents/Message");
		Play.Add<UILabel>(reward, "DetailContents/ClearStageValue");
		Play.Add<UILabel>(reward, "DetailContents/GetValue");
		Play.Add<CommonPopupDestroy>(reward, "DetailContents/OkBtn");

		// One stage prefab serves missions 1, 3 and 20, the ids the tests start.
		GameObject stage = Play.Prefab("Prefabs/MissionStage/Mission_1");
		Engine.AddAsset("Prefabs/MissionStage/Mission_3", stage);
		Engine.AddAsset("Prefabs/MissionStage/Mission_20", stage);
		// Block 1: walls, a medal, winds, moving walls, a camera sensor.
		Tagged(stage, "1_1/Block", "BlockWall");
		Tagged(stage, "1_1/Allow", "AllowWall");
		Tagged(stage, "1_1/Death", "DeathWall");
		Tagged(Tagged(stage, "1_1/Medal", "Medal"), "Order", "1");
		// The tag on the GimmickAirDirect child carries the direction: "1" for the up and random
		// winds, "4" for the down wind. WindsPushByDirection sees gravity go from 0.8 to 0.64 and
		// to 0.96.
		Wind(stage, "1_1/WindUp", "Wind", "1");
		Wind(stage, "1_1/WindDown", "WindAlways", "4");
		Wind(stage, "1_1/WindRandom", "WindRandom", "1");
		Tagged(stage, "1_1/Move", "MoveWall").AddComponent<TweenPosition>();
		Tagged(stage, "1_1/Rotate", "RotateWall").AddComponent<TweenRotation>();
		Play.Child(stage, "1_1/Rotate/Arm");
		Tagged(stage, "1_1/Sensor", "Sensor");
		// lockAction 2 is the lock number the camera shows after the character enters this sensor.
		Play.Child(stage, "1_1/Sensor/Cam").AddComponent<MissionCameraSensorView>().lockAction = 2;
		// Block 2: a medal, the checkpoint and the warp; block 3: the warp's exit and the people.
		Tagged(Tagged(stage, "1_2/Medal", "Medal"), "Order", "2");
		Tagged(stage, "1_2/Block", "BlockWall");
		GameObject cp = Tagged(stage, "1_2/CheckPoint", "CheckPoint");
		Play.Child(cp, "CheckPointObject").AddComponent<BoxCollider2D>();
		Ss(cp, "CheckPointObject/ss");
		GameObject warp = Tagged(stage, "1_2/Warp", "Warp");
		warp.AddComponent<BoxCollider2D>();
		Ss(Tagged(warp, "Warp", "1"), "ItemEffect_3");
		GameObject exit = Tagged(stage, "1_3/Exit", "WarpExit");
		// The warp exit sits at x 300 inside block 3; the warp test expects the character to land
		// at its world x.
		exit.transform.localPosition = new Vector3(300, 40, 0);
		Ss(Tagged(exit, "Warp", "1"), "ItemEffect_3");
		Tagged(stage, "1_3/People", "People");
		// Blocks are 1136 apart: 1_1 at 0, 1_2 at 1136, 1_3 at 2272. The checkpoint restart x of
		// 936 in the tests is 1136 - 200, the same -200 offset the first block starts at.
		Play.Child(stage, "1_2").transform.localPosition = new Vector3(1136, 0, 0);
		Play.Child(stage, "1_3").transform.localPosition = new Vector3(2272, 0, 0);
	}

	/// <summary>
	/// Returns the tagged child so calls can chain: the medal lines tag 1_1/Medal as "Medal" and
	/// then its Order child as "1".
	/// </summary>
	static GameObject Tagged(GameObject root, string path, string tag) { GameObject g = Play.Child(root, path); g.tag = tag; return g; }

	// A SpriteStudio animation; a looping one plays endlessly from the start.
	static GameObject Ss(GameObject root, string path, bool loop = false)
	{
		GameObject g = Play.Child(root, path);
		// TimesPlayInitial 0 loops and 1 plays once; the medal and the people are the ones passed
		// loop true.
		g.AddComponent<Script_SpriteStudio_PartsRoot>().TimesPlayInitial = loop ? 0 : 1;
		return g;
	}

	static GameObject Alpha(GameObject root, string path, bool on)
	{
		GameObject g = Play.Child(root, path);
		TweenAlpha t = g.AddComponent<TweenAlpha>();
		// Every fade built here runs 0.1 seconds; on decides whether it starts playing.
		t.duration = 0.1f;
		t.enabled = on;
		return g;
	}

	/// <summary>
	/// A tappable button: a tagged sprite with a 0.1 second scale tween that starts off.
	/// </summary>
	static void Button(GameObject root, string path, string tag)
	{
		GameObject g = Tagged(root, path, tag);
		g.AddComponent<UISprite>();
		TweenScale t = g.AddComponent<TweenScale>();
		t.duration = 0.1f;
		t.enabled = false;
	}

	static void Wind(GameObject root, string path, string tag, string direct)
	{
		MissionWindModel w = Tagged(root, path, tag).AddComponent<MissionWindModel>();
		// Both icon animations start stopped.
		w.iconAnimLeft = w.iconAnimRight = AppDefine.MWIND_ANIM_STOP;
		// The wind's direction is carried by its GimmickAirDirect child's tag, not by the wind
		// object itself.
		Tagged(w.gameObject, "GimmickAirDirect", direct);
	}
}
