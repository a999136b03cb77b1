/*
 * Each test drives a mission through MissionFixture: Start boots into its own data folder, gives
 * the chosen active and passive items and enters the mission from mypage, then the test sends
 * presses, trigger and collision messages and steps frames, checking the controller, the character
 * view, the UI and the saved data. Block 3 exists only after the first order sensor is entered, so
 * tests that need it trigger that sensor first. The frame counts after an action are the waits the
 * game's timed steps need before an assert. Destroyed objects are checked with Unity's ==, which
 * makes a held reference equal null.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MissionFixture;

public class MissionTests
{
	[Fact]
	public void StartFromMypageSpendsAndBuildsTheMission()
	{
		// Entering spends one of the 20 energy Start set and one of each item's two, hence 19 and
		// 1; passive 104 raises the fuel maximum to 900 from the 600 the passive test expects
		// without it.
		Start(1, act: new[] { 1 }, pas: new[] { 104 });

		CharacterGameDataController cgdc = Cgdc;
		Assert.Equal(19u, cgdc.userData.energy);
		Assert.Equal(1, cgdc.GetHasItemDataByItemId(1).hasCount);
		Assert.Equal(1, cgdc.GetHasItemDataByItemId(104).hasCount);
		Assert.Equal(1, cgdc.etcData.interruptMid);
		Assert.True(cgdc.GetUserMissionData(1).playFlg);
		Assert.Equal(900f, View.charaFuelMax);
		Assert.Equal("item_icon_1", UI("MenuObject/ItemButton_01").GetComponent<UISprite>().spriteName);
		Assert.Equal("mission_chara_icon_01", UI("CharaStatusMeter/CharaIcon").GetComponent<UISprite>().spriteName);
		// On entry only the first two blocks are active.
		Assert.True(Block(1).activeSelf && Block(2).activeSelf && !Block(3).activeSelf);
		Assert.NotNull(Stage(1, "Block").GetComponent<MissionBlockWallView>());
		Assert.NotNull(Stage(1, "MedalObject/MedalObject").GetComponent<MissionMedalView>());
		// The three back layers Build adds.
		Assert.Equal(3, Mmc.backLayerCamera.transform.FindChild("Panel").childCount);
		SoundManager sound = Play.Find<SoundManager>("SoundManager");
		// The main BGM clip is the one loaded into the sound manager's audio source.
		Assert.Same(sound.bgmClips[SoundManager.BGM.BGM_MAIN01], sound.GetComponent<AudioSource>().clip);
		Assert.Null(GameObject.Find("MissionStartScene"));
		// The server's call list is read under its lock because requests come in while the test
		// runs; the wait ends once setUserInfo has been sent.
		Play.Until(() => { lock (Play.Server.Calls) return Play.Server.Calls.Contains("/public/account/setUserInfo"); });
	}

	[Fact]
	public void BoostLaunchesThenBurnsFuelWhileHeld()
	{
		Start(1);
		Rigidbody2D body = Chara.GetComponent<Rigidbody2D>();
		// The first press is the launch: status 2, the body no longer kinematic and gravity -0.8,
		// which turns back to 0.8 on release.
		Press(true);
		Assert.Equal(2, Mmc.missionStatus);
		Assert.False(body.isKinematic);
		Assert.Equal(-0.8f, body.gravityScale, 3);
		Assert.NotNull(Mmc.mainCamera.GetComponent<MissionMainCameraView>());
		Press(false);
		Assert.Equal(0.8f, body.gravityScale, 3);

		// Holding boost burns one unit a frame: ten frames from 600 leave 590, and the three
		// frames after release burn nothing, so the gauge reads 590/600.
		Press(true);
		Play.Frames(10);
		Assert.Equal(-0.8f, body.gravityScale, 3);
		// TutoGrayOut is gone once boost has been held.
		Assert.Null(GameObject.Find("TutoGrayOut"));
		Press(false);
		Play.Frames(3);
		Assert.Equal(590f, View.charaFuel);
		Assert.Equal(590f / 600f, UI("CharaStatusMeter/FuelGauge/Slider").GetComponent<UISlider>().value, 4);
		// The character is moving and has left its start x of -200.
		Assert.True(View.moveFlg && Chara.transform.localPosition.x > -200f);
	}

	[Fact]
	public void SensorsStreamBlocksAndLockTheCamera()
	{
		Start(1);
		Launch();
		// Entering the camera sensor locks the camera with the sensor's lockAction, 2.
		Trigger(Stage(1, "Sensor/Cam"));
		Assert.Equal(2, Mmc.mainCamera.GetComponent<MissionMainCameraView>().lockNum);

		// The first order sensor moves orderId to 2 and wakes block 3. The second moves it to 3
		// and removes block 1, which Unity's Destroy does at frame end, hence the frame before the
		// assert.
		Trigger(Stage(1, "OrderSensor"));
		Assert.Equal(2, Mmc.orderId);
		Assert.True(Block(3).activeSelf);
		Trigger(Stage(2, "OrderSensor"));
		Play.Frames(1);
		Assert.Equal(3, Mmc.orderId);
		Assert.Null(Mmc.stageContents.transform.FindChild("MissionStage/1_1"));
	}

	[Fact]
	public void WallsCrashOrClimbAndMovingWallsFollowTheMap()
	{
		// Passive 101 gives one climb (mountAllowCount 1); the moving and rotating walls stay
		// still until launch.
		Start(1, pas: new[] { 101 });
		Assert.False(Stage(1, "Move").GetComponent<TweenPosition>().enabled);
		Launch();
		Assert.True(Stage(1, "Move").GetComponent<TweenPosition>().enabled);
		Assert.True(Stage(1, "Rotate").GetComponent<TweenRotation>().enabled);
		Assert.NotNull(Stage(1, "Rotate/Arm").GetComponent<MissionBlockWallView>());

		// Touching the climbable wall uses up the climb, sets passive status 7 and pauses the
		// character; the test leaves that wall before hitting the death wall.
		Collide(Stage(1, "Allow"));
		Assert.Equal(0, View.mountAllowCount);
		Assert.Equal(7, View.pasItemStatus);
		Assert.True(View.pauseFlg);
		Stage(1, "Allow").SendMessage("OnCollisionExit2D", new Collision2D(Chara));
		// The death wall crashes at once (status 2) and disables boost; the retry popup follows
		// six frames later.
		Collide(Stage(1, "Death"));
		Assert.Equal(2, View.charaActStatus);
		Assert.False(UI("MenuObject/BoostButton").GetComponent<MissionTouchBoostBtn>().validity);
		Play.Frames(6);
		Assert.NotNull(UI("PopupRetry"));
	}

	[Theory]
	[InlineData("Block", false)]
	[InlineData("Death", true)]
	public void GuardTakesOneWallHitButNotTheDeathWall(string wall, bool crashes)
	{
		// Passive 103 gives one guarded hit. A block wall hit does not crash and shows
		// 8_ItemEffect. After the second hit and six frames, the guard count is 0 and the
		// character is back to status 1 with boost valid and gravity 0.8; the next hit crashes.
		// The death wall crashes even with the guard.
		Start(1, pas: new[] { 103 });
		Launch();
		Collide(Stage(1, wall));
		Assert.Equal(crashes, View.charaActStatus == 2);
		if (crashes) return;
		Assert.NotNull(Chara.transform.FindChild("8_ItemEffect"));
		Collide(Stage(1, wall));
		Play.Frames(6);
		Assert.Equal(0, View.colliAllowCount);
		Assert.Equal(1, View.charaActStatus);
		Assert.True(UI("MenuObject/BoostButton").GetComponent<MissionTouchBoostBtn>().validity);
		Assert.Equal(0.8f, Chara.GetComponent<Rigidbody2D>().gravityScale, 3);
		Collide(Stage(1, wall));
		Assert.Equal(2, View.charaActStatus);
	}

	[Fact]
	public void WindsPushByDirection()
	{
		Start(1);
		Launch();
		Rigidbody2D body = Chara.GetComponent<Rigidbody2D>();
		GameObject up = Stage(1, "WindUp");
		Trigger(up);
		// Enter, then stay. After the stay, the up wind has lowered gravity from 0.8 to 0.64 (0.8
		// × 0.8) and lit its air effect; leaving destroys the wind after a frame.
		Trigger(up, "OnTriggerStay2D");
		Assert.Equal(0.64f, body.gravityScale, 3);
		Assert.True(up.transform.FindChild("GimmickAirLight").gameObject.activeSelf);
		Trigger(up, "OnTriggerExit2D");
		Play.Frames(1);
		Assert.True(up == null);

		GameObject down = Stage(1, "WindDown");
		Trigger(down);
		Trigger(down, "OnTriggerStay2D");
		// The down wind raises gravity to 0.96 (0.8 × 1.2); with boost held, the lift of -0.8 is
		// cut to -0.64.
		Assert.Equal(0.96f, body.gravityScale, 3);
		Press(true);
		Trigger(down, "OnTriggerStay2D");
		Assert.Equal(-0.64f, body.gravityScale, 3);
		Press(false);

		GameObject random = Stage(1, "WindRandom");
		// The random wind needs a frame between enter and stay; here it pushes as the down wind
		// did, to 0.96.
		Trigger(random);
		Play.Frames(1);
		Trigger(random, "OnTriggerStay2D");
		Assert.Equal(0.96f, body.gravityScale, 3);
	}

	[Fact]
	public void WarpCarriesToItsExitAndResumes()
	{
		Start(1);
		Launch();
		// Wakes block 3 so the warp has its exit.
		Trigger(Stage(1, "OrderSensor"));
		GameObject warp = Stage(2, "Warp");
		// The warp turns its collider off and pauses the character. The game then moves to order 3
		// with camera lock 4 and resumes with the character at the exit's x, to one decimal place;
		// the warp itself is destroyed.
		Trigger(warp);
		Assert.False(warp.GetComponent<BoxCollider2D>().enabled);
		Assert.True(View.pauseFlg);
		Play.Until(() => Mmc.orderId == 3);
		Assert.Equal(4, Mmc.mainCamera.GetComponent<MissionMainCameraView>().lockNum);
		Play.Until(() => !View.pauseFlg);
		Assert.True(View.moveFlg);
		Assert.Equal(Stage(3, "Exit").transform.position.x, Chara.transform.position.x, 1);
		Assert.True(warp == null);

		GameObject exit = Stage(3, "Exit");
		// Entering the exit shows its Warp child; leaving it destroys the exit two frames later.
		Trigger(exit);
		Assert.True(exit.transform.FindChild("Warp").gameObject.activeSelf);
		Trigger(exit, "OnTriggerExit2D");
		Play.Frames(2);
		Assert.True(exit == null);
	}

	[Fact]
	public void MedalsAndCheckpointAreTakenAndTheAuraDrawsMedalsIn()
	{
		// Passive 107 gives the 11_ItemEffect aura. A medal taken directly is destroyed within two
		// frames and fills slot 0. A medal the aura's collider touches is moved under the
		// character (its grandparent becomes the character's transform) and fills slot 1 within
		// ten frames.
		Start(1, pas: new[] { 107 });
		Launch();
		GameObject medal = Stage(1, "MedalObject");
		Trigger(medal.transform.FindChild("MedalObject").gameObject);
		Play.Frames(2);
		Assert.True(medal == null);
		Assert.Equal("mission_fuelgage_medal", UI("CharaStatusMeter/MedalObj/0").GetComponent<UISprite>().spriteName);

		Trigger(Stage(1, "OrderSensor"));
		GameObject drawn = Stage(2, "MedalObject/MedalObject");
		drawn.SendMessage("OnTriggerEnter2D", Chara.transform.FindChild("11_ItemEffect/11_ItemEffect").GetComponent<BoxCollider2D>());
		Assert.Same(Chara.transform, drawn.transform.parent.parent);
		Play.Frames(10);
		Assert.Equal("mission_fuelgage_medal", UI("CharaStatusMeter/MedalObj/1").GetComponent<UISprite>().spriteName);

		// The checkpoint sets cpOrder to 2 and removes its own collider.
		GameObject cp = Stage(2, "CheckPoint/CheckPointObject");
		Trigger(cp);
		Play.Frames(6);
		Assert.Equal(2, Mmc.cpOrder);
		Assert.Null(cp.GetComponent<BoxCollider2D>());
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	[InlineData(6)]
	public void ActiveItemTakesEffectAndIsUsedUp(int itemId)
	{
		// Each active item is clicked from slot 0, which is emptied and its icon set to the used
		// sprite, then checked case by case.
		Start(1, act: new[] { itemId });
		Launch();
		GameObject chara = Chara;
		Rigidbody2D body = chara.GetComponent<Rigidbody2D>();
		Play.Click(UI("MenuObject/ItemButton_01"));
		Play.Frames(1);
		Assert.Equal("item_icon_used", UI("MenuObject/ItemButton_01").GetComponent<UISprite>().spriteName);
		Assert.Null(Cgdc.charaSetActItem[0]);
		switch (itemId)
		{
		// Item 1: speed 600, back to 300 six frames later.
		case 1:
			Assert.Equal(600f, View.speed);
			Play.Frames(6);
			Assert.Equal(300f, View.speed);
			break;
		// Item 2 holds the character still: gravity 0 and no movement.
		case 2:
			Assert.Equal(2, View.actItemStatus);
			Assert.Equal(0f, body.gravityScale);
			Assert.False(View.moveFlg);
			break;
		// Item 3 pauses, then within 20 frames destroys the character and puts the mission status
		// back to 0.
		case 3:
			Assert.True(View.pauseFlg);
			Play.Frames(20);
			Assert.True(chara == null);
			Assert.Equal(0, Mmc.missionStatus);
			break;
		// Item 4 sets gravity to 3, back to 0.8 three frames later.
		case 4:
			Assert.Equal(3f, body.gravityScale);
			Play.Frames(3);
			Assert.Equal(0.8f, body.gravityScale, 3);
			break;
		// Item 5 shows 5_ItemEffect for less than two frames.
		case 5:
			Assert.NotNull(chara.transform.FindChild("5_ItemEffect"));
			Play.Frames(2);
			Assert.Null(chara.transform.FindChild("5_ItemEffect"));
			break;
		// Item 6 shows the guard and copies of the character; a wall hit leaves status 1, and by
		// 60 frames the guard is off and CopyChara_1 is gone.
		case 6:
			Assert.True(UI("PauseObject/Guard").activeSelf);
			Assert.NotNull(Mmc.charaView.transform.FindChild("CopyChara_2"));
			Collide(Stage(1, "Block"));
			Assert.Equal(1, View.charaActStatus);
			Play.Frames(60);
			Assert.False(UI("PauseObject/Guard").activeSelf);
			Assert.Null(Mmc.charaView.transform.FindChild("CopyChara_1"));
			break;
		}
	}

	[Theory]
	[InlineData(101)]
	[InlineData(102)]
	[InlineData(103)]
	[InlineData(104)]
	[InlineData(105)]
	[InlineData(106)]
	[InlineData(107)]
	public void PassiveItemSetsTheCharacter(int itemId)
	{
		// Passive icons are found as Icon_0 plus the id, Icon_0101 for 101. Expected: 101 one
		// climb, 102 three climbs, 103 one guard and a collider material, 104 fuel 900, 105 no
		// burn, 106 no wind, 107 the aura; every other item keeps the defaults.
		Start(1, pas: new[] { itemId });
		Assert.Equal("item_minicon_" + itemId, UI("CharaStatusMeter/PassiveIcon").transform.FindChild("Icon_0" + itemId).GetComponent<UISprite>().spriteName);
		MissionCharacterView v = View;
		Assert.Equal(itemId == 101 ? 1 : itemId == 102 ? 3 : 0, v.mountAllowCount);
		Assert.Equal(itemId == 103 ? 1 : 0, v.colliAllowCount);
		Assert.Equal(itemId == 103, Chara.GetComponent<BoxCollider2D>().sharedMaterial != null);
		Assert.Equal(itemId == 104 ? 900f : 600f, v.charaFuelMax);
		Assert.Equal(itemId == 106, v.ignoreWind);
		Assert.Equal(itemId == 107, Chara.transform.FindChild("11_ItemEffect") != null);
		Launch();
		Press(true);
		Play.Frames(5);
		// Five frames of boost burn 5, except with 105. In the up wind, held boost gives -0.96,
		// unless 106 ignores the wind and leaves -0.8.
		Assert.Equal(itemId == 105 ? v.charaFuelMax : v.charaFuelMax - 5, v.charaFuel);
		Trigger(Stage(1, "WindUp"));
		Trigger(Stage(1, "WindUp"), "OnTriggerStay2D");
		Assert.Equal(itemId == 106 ? -0.8f : -0.96f, Chara.GetComponent<Rigidbody2D>().gravityScale, 3);
	}

	[Fact]
	public void CrashOffersContinueRetryAndGiveUp()
	{
		// Reaches the block 2 checkpoint, then crashes; seven frames bring up the retry popup.
		Start(1, act: new[] { 1 });
		Launch();
		Trigger(Stage(1, "OrderSensor"));
		Trigger(Stage(2, "CheckPoint/CheckPointObject"));
		Play.Frames(6);
		Collide(Stage(2, "Block"));
		Play.Frames(7);
		// One death so far; the energy label shows 19, and Continue is not guarded while the 3
		// power balls remain.
		Assert.Equal(1u, Cgdc.userData.totalDeathCount);
		Assert.Equal("19", UI("PopupRetry/Background/EnergyInfo/Label").GetComponent<UILabel>().text);
		Assert.False(UI("PopupRetry/Background/Continue/GuardLayer").activeSelf);
		// Continue spends a power ball (3 to 2) and restarts at the checkpoint, x 936 in block 2.
		Play.Click(UI("PopupRetry/Background/Continue/Btn"));
		Play.Frames(3);
		Assert.Equal(2u, Cgdc.userData.powerBall);
		Assert.Equal(2, Mmc.orderId);
		Assert.Equal(936f, Chara.transform.localPosition.x);
		Assert.Null(GameObject.Find("PopupRetry"));

		Collide(Stage(2, "Block"));
		Play.Frames(7);
		// Retry spends energy (19 to 18) and restarts from order 1 and checkpoint 1.
		Play.Click(UI("PopupRetry/Background/Retry/Btn"));
		Play.Frames(3);
		Assert.Equal(18u, Cgdc.userData.energy);
		Assert.Equal(1, Mmc.orderId);
		Assert.Equal(1, Mmc.cpOrder);
		Assert.Equal(0, Mmc.missionStatus);

		Collide(Stage(1, "Block"));
		Play.Frames(7);
		// After the retry, Continue is guarded. GiveUp clears interruptMid and returns to mypage;
		// three deaths are counted, and item 1 is at 2 again, the count Start gave.
		Assert.True(UI("PopupRetry/Background/Continue/GuardLayer").activeSelf);
		Play.Click(UI("PopupRetry/Background/GiveUp/Btn"));
		Play.Frames(3);
		Assert.Equal(0, Cgdc.etcData.interruptMid);
		Play.Until(() => Play.Find<SceneManageController>("SceneManageController").currentNo == 1);
		Assert.Null(GameObject.Find("MissionMainScene"));
		Assert.Equal(3u, Cgdc.userData.totalDeathCount);
		Assert.Equal(2, Cgdc.GetHasItemDataByItemId(1).hasCount);
	}

	[Fact]
	public void PauseMenuMutesRetriesAndResumes()
	{
		Start(1);
		Launch();
		// The pause sprite pauses the character and the moving walls without setting
		// mapPartsPause.
		Play.Click(UI("PauseObject/Sprite"));
		Play.Frames(3);
		Assert.False(Mmc.mapPartsPause);
		Assert.True(View.pauseFlg);
		Assert.False(Stage(1, "Move").GetComponent<TweenPosition>().enabled);
		string icons = "PopupMissionPause/Background/Background2/IconList/";
		// Bgm and Se mute together with their saved flags, and Retry opens the retry popup with
		// its cancel button, which Build leaves hidden.
		Play.Click(UI(icons + "Bgm"));
		Play.Click(UI(icons + "Se"));
		Play.Click(UI(icons + "Retry"));
		Play.Frames(2);
		Assert.True(SoundManager.Instance.volume.bgmMute && Cgdc.etcData.bgmFlg);
		Assert.True(SoundManager.Instance.volume.seMute && Cgdc.etcData.seFlg);
		Assert.True(GameObject.Find("FixCamera/PopupRetry/Background/CancelBtn").activeSelf);
		// the retry popup's cancel slides it off and removes it
		Play.Click(GameObject.Find("FixCamera/PopupRetry/Background/CancelBtn/Btn"));
		Play.Frames(6);
		Assert.Null(GameObject.Find("FixCamera/PopupRetry"));
		// Resume closes the pause popup, sets mapPartsPause and lets the character move.
		Play.Click(UI(icons + "Resume"));
		Play.Frames(6);
		Assert.Null(GameObject.Find("PopupMissionPause"));
		Assert.True(Mmc.mapPartsPause);
		Assert.True(View.moveFlg);
	}

	[Fact]
	public void ClearShowsTheResultAndSavesTheRecord()
	{
		// Keeps the data folder so the test can boot over it at the end.
		string dir = Start(1);
		Launch();
		// One medal, both order sensors, then the people in block 3 clear the mission (status 3).
		Trigger(Stage(1, "MedalObject/MedalObject"));
		Trigger(Stage(1, "OrderSensor"));
		Trigger(Stage(2, "OrderSensor"));
		Play.Frames(1);
		Trigger(Stage(3, "People_1/PeopleObject"));
		Assert.Equal(3, Mmc.missionStatus);
		GameObject gray = UI("MissionClearScene/GrayLayer");
		Play.Until(() => gray.GetComponent<MissionResultLayerView>() != null);
		// One medal gives one star; the stamp shows too.
		Assert.Equal(1, UI("MissionClearScene/BlackLayer/ResultBg/Stars").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
		Assert.True(UI("MissionClearScene/BlackLayer/ResultBg/Stamp").activeSelf);
		Play.Click(UI("MissionClearScene/BlackLayer/ResultBg/Twitter"));
		Play.Frames(8);
		// The share button posts through SocialConnector with the screenshot path, as the log
		// shows.
		Assert.Contains(Engine.Log, l => l.StartsWith("SocialConnector post to SERVICE_TWITTER: ") && l.EndsWith("/DCIM/Camera/screenShot.png"));
		Play.Click(gray);
		Play.Until(() => Play.Find<SceneManageController>("SceneManageController").currentNo == 1);
		Assert.Null(GameObject.Find("MissionMainScene"));
		Assert.NotNull(GameObject.Find("MypageScene"));
		Assert.Contains("GoogleAnalytics event: Clear/Mission_1", Engine.Log);

		// Booting again over the same folder reads the saved records: mission 1 cleared with one
		// medal, a record for mission 2 that is not cleared, and no interrupted mission.
		Play.Boot(dir);
		CharacterGameDataController cgdc = Cgdc;
		Assert.True(cgdc.GetUserMissionData(1).clearFlg);
		Assert.Equal(1, cgdc.GetUserMissionData(1).medalCount);
		Assert.False(cgdc.GetUserMissionData(2).clearFlg);
		Assert.Equal(0, cgdc.etcData.interruptMid);
	}

	[Theory]
	[InlineData(0, 1, 1, false)]
	[InlineData(1, 1, 2, true)]
	[InlineData(2, 2, 2, true)]
	[InlineData(3, 2, 2, false)]
	public void RetryTypeKeepsOrResetsMedalsAndCheckpoint(int type, int order, int cp, bool medalKept)
	{
		Start(1);
		Launch();
		Trigger(Stage(1, "MedalObject/MedalObject"));
		Trigger(Stage(1, "OrderSensor"));
		Trigger(Stage(2, "CheckPoint/CheckPointObject"));
		Play.Frames(6);
		// After a medal in block 1 and the block 2 checkpoint: type 0 resets to order 1,
		// checkpoint 1 and no medal; type 1 goes back to order 1 but keeps checkpoint 2 and the
		// medal; type 2 stays at order 2 with the medal; type 3 stays at order 2 but drops the
		// medal.
		Mmc.RetryMission(type);
		Play.Frames(2);
		Assert.Equal(order, Mmc.orderId);
		Assert.Equal(cp, Mmc.cpOrder);
		Assert.Equal(medalKept ? "mission_fuelgage_medal" : "mission_fuelgage_medal_null", UI("CharaStatusMeter/MedalObj/0").GetComponent<UISprite>().spriteName);
		// Block 1 exists only on an order-1 restart, and there its medal is back exactly when the
		// medal was dropped; the character starts at -200 in block 1 or at 936 by the checkpoint.
		Assert.Equal(order == 1, Mmc.stageContents.transform.FindChild("MissionStage/1_1") != null);
		if (order == 1) Assert.Equal(!medalKept, Stage(1, "MedalObject").activeSelf);
		Assert.Equal(order == 1 ? -200f : 936f, Chara.transform.localPosition.x);
	}

	[Theory]
	[InlineData(0, 600f, 590f)]
	[InlineData(104, 900f, 890f)]
	public void BoostBurnsFuelMedalsRefillAndEmptyTankCannotLift(int passive, float max, float burnt)
	{
		// Ten frames burn 10 of 600 or 900. A medal refills 5% of the maximum, capped at it: 590 +
		// 30 = 620, while 890 + 45 = 935 is capped to 900.
		Start(1, pas: passive == 0 ? null : new[] { passive });
		Launch();
		Press(true);
		Play.Frames(10);
		Press(false);
		Assert.Equal(burnt, View.charaFuel);
		Trigger(Stage(1, "MedalObject/MedalObject"));
		Assert.Equal(System.Math.Min(max, burnt + max * 0.05f), View.charaFuel, 3);
		if (passive != 0) return;
		// Without 104, 600 frames of boost empty the rest of the tank, and a press on an empty
		// tank leaves gravity at 0.8.
		Press(true);
		Play.Frames(600);
		Press(false);
		Assert.Equal(0f, View.charaFuel);
		Press(true);
		Assert.Equal(0.8f, Chara.GetComponent<Rigidbody2D>().gravityScale, 3);
	}

	[Theory]
	[InlineData(3, 3u, 19u, false)]
	[InlineData(20, 53u, 20u, true)]
	public void FirstClearOpensTheNextMissionAndEveryTwentiethRewards(int mission, uint pb, uint energy, bool reward)
	{
		// Mission 3 leaves 3 power balls and 19 energy. Mission 20 gives 50 power balls (3 to 53),
		// energy back at 20 and the reward popup. Either way, the next mission's record is made
		// and this one is marked cleared.
		Start(mission);
		Mmc.FinishClearMission();
		CharacterGameDataController cgdc = Cgdc;
		Assert.Equal(pb, cgdc.userData.powerBall);
		Assert.Equal(energy, cgdc.userData.energy);
		Assert.Equal(reward, GameObject.Find("FixCamera/PopupConfirmStageReward") != null);
		Assert.NotNull(cgdc.GetUserMissionData(mission + 1));
		Assert.True(cgdc.GetUserMissionData(mission).clearFlg);
		// A second clear pays nothing more.
		Mmc.FinishClearMission();
		Assert.Equal(pb, cgdc.userData.powerBall);
	}
}
