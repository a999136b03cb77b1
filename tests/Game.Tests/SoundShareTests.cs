/*
 * Exercises the title's share and debug buttons, its start tap, the saved mute flags, a popup
 * close button and SoundManager's source rules, using the same Play harness and Engine.Log as the
 * server tests. Sound tests fill SoundManager's clip arrays with generated clips. They read its
 * non-public BGMsource, SEsources and VoiceSources fields through reflection to see which clip
 * each source holds, and whether it plays, is muted or at what volume. Log checks record
 * Engine.Log's length as a mark before an action and then look only at the lines after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SoundShareTests
{
	// What the title prefab holds for these jobs: the controller beside KeyVisual and its buttons.
	static void TitlePrefab()
	{
		GameObject root = Play.Prefab("Prefabs/Scenes/SceneTitle", "TitleManageController", "KeyVisual/Others", "KeyVisual/DebugMuteki/Background", "KeyVisual/DebugMission/Now");
		Play.Child(root, "TitleManageController").AddComponent<TitleManageController>();
		Play.Child(root, "KeyVisual/Others").AddComponent<TweenScale>();
		foreach (string b in new[] { "Line", "Twitter" })
		{
			Play.Child(root, "KeyVisual/" + b).AddComponent<UIButton>();
			Play.Child(root, "KeyVisual/" + b + "/Background").AddComponent<TweenScale>();
		}
		Play.Child(root, "KeyVisual").AddComponent<BoxCollider2D>();
		Play.Child(root, "KeyVisual/TouchStart").AddComponent<TweenAlpha>();
		Play.Child(root, "KeyVisual/DebugMuteki/Background").AddComponent<UISprite>();
		Play.Child(root, "KeyVisual/DebugMission/Now").AddComponent<UILabel>();
	}

	static GameObject KeyVisual { get { return GameObject.Find("FixCamera/TitleScene/KeyVisual"); } }

	static CharacterGameDataController Cgdc { get { return Play.Find<CharacterGameDataController>("CharacterGameDataController"); } }

	// The Inspector's clips; a clip's length keeps its source busy.
	static SoundManager FillClips(float seLength = 1f)
	{
		SoundManager sm = SoundManager.Instance;
		// The arrays hold 7 BGM clips of 60 s, 24 SE clips of seLength seconds and 4 voice clips,
		// all mono at 44100 Hz. FillClips(10f) therefore keeps every SE source busy for ten
		// seconds, and indices 7 and 24 lie one past the ends.
		sm.bgmClips = Enumerable.Range(0, 7).Select(i => AudioClip.Create("bgm" + i, 44100 * 60, 1, 44100, false)).ToArray();
		sm.seClips = Enumerable.Range(0, 24).Select(i => AudioClip.Create("se" + i, (int)(44100 * seLength), 1, 44100, false)).ToArray();
		sm.Voice = Enumerable.Range(0, 4).Select(i => AudioClip.Create("voice" + i, 44100, 1, 44100, false)).ToArray();
		return sm;
	}

	static T Sources<T>(string field) where T : class
	{
		// Reads a non-public instance field by name; if the field is renamed, GetField returns
		// null and GetValue throws.
		return (T)typeof(SoundManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(SoundManager.Instance);
	}
	static AudioSource Bgm { get { return Sources<AudioSource>("BGMsource"); } }
	static AudioSource[] Ses { get { return Sources<AudioSource[]>("SEsources"); } }
	static AudioSource[] Voices { get { return Sources<AudioSource[]>("VoiceSources"); } }

	/// <summary>
	/// LogFrom(mark) returns the lines logged since Engine.Log held mark entries.
	/// </summary>
	static List<string> LogFrom(int mark) { return Engine.Log.Skip(mark).ToList(); }

	/// <summary>
	/// Same condition as Tappable in the server tests: the key visual carries a
	/// MypageTitleStartView.
	/// </summary>
	static void Ready() { Play.Until(() => KeyVisual != null && KeyVisual.GetComponent<MypageTitleStartView>() != null); }

	[Fact]
	public void TitleLineAndTwitterButtonsTakeAScreenshotThenPost()
	{
		Play.Boot();
		TitlePrefab();
		// Two frames let the title controller start before the mark is taken.
		Play.Frames(2);
		int mark = Engine.Log.Count;

		Play.Click(Play.Child(KeyVisual, "Line"));
		// The screenshot is requested synchronously by the click, while the post only shows up
		// after frames have run; this first post is made before any extra missions exist.
		Assert.Equal(new[] { "Application.CaptureScreenshot: ../../../../DCIM/Camera/screenShot.png" }, LogFrom(mark).Where(l => l.StartsWith("Application") || l.StartsWith("Social")));
		Play.Frames(2);
		string first = Engine.Log.Last(l => l.StartsWith("Social"));
		Assert.StartsWith("SocialConnector post to SERVICE_FACEBOOK: ", first);
		Assert.EndsWith("を開始！\n#カタログIP http://ipproject.example/\n http://game.example/hp/store.php", first);

		// Two missions past the first: the post tells the stage reached, with the hashtag and the image.
		Cgdc.SetUserMissionData(2, new UserMissionData { missionId = 2 });
		Cgdc.SetUserMissionData(3, new UserMissionData { missionId = 3 });
		Play.Click(Play.Child(KeyVisual, "Twitter"));
		Play.Frames(2);
		string post = Engine.Log.Last(l => l.StartsWith("Social"));
		Assert.StartsWith("SocialConnector post to SERVICE_TWITTER: ", post);
		Assert.Contains("」ステージ2までクリア！\n#カタログIP http://ipproject.example/\n#", post);
		Assert.Contains("\n http://game.example/hp/store.php image ../../../../../..", post);
		Assert.EndsWith("/DCIM/Camera/screenShot.png", post);
		// Each button click captures its own screenshot, so two appear since the mark.
		Assert.Equal(2, LogFrom(mark).Count(l => l.StartsWith("Application.CaptureScreenshot")));
	}

	[Fact]
	public void TitleDebugButtonsToggleInvincibilityFillEnergyAddBallsAndStepMissions()
	{
		Play.Boot();
		TitlePrefab();
		Ready();
		TitleManageController tmc = Play.Find<TitleManageController>("TitleManageController");
		CharacterGameDataController cgdc = Cgdc;
		UISprite muteki = Play.Child(KeyVisual, "DebugMuteki/Background").GetComponent<UISprite>();
		UILabel now = Play.Child(KeyVisual, "DebugMission/Now").GetComponent<UILabel>();
		Assert.Equal("button_off", muteki.spriteName);
		Assert.Equal("001", now.text);

		// The prefab's buttons call the controller's methods through their onClick.
		Action<string, EventDelegate.Callback> click = (path, cb) =>
		{
			GameObject b = Play.Child(KeyVisual, path);
			UIButton btn = b.GetComponent<UIButton>() ?? b.AddComponent<UIButton>();
			EventDelegate.Set(btn.onClick, cb);
			Play.Click(b);
		};
		click("DebugMuteki", tmc.DebugCharaMuteki);
		Assert.True(cgdc.mutekiFlg);
		Assert.Equal("button_on", muteki.spriteName);
		click("DebugMuteki", tmc.DebugCharaMuteki);
		Assert.False(cgdc.mutekiFlg);
		Assert.Equal("button_off", muteki.spriteName);

		// Energy goes from 3 to the full 20, and the power ball button adds 10.
		cgdc.userData.energy = 3;
		uint pb = cgdc.userData.powerBall;
		click("DebugEnergy", tmc.DebugRecorverEnergy);
		click("DebugPb", tmc.DebugPlusPb);
		Assert.Equal(20u, cgdc.userData.energy);
		Assert.Equal(pb + 10, cgdc.userData.powerBall);

		// Left at mission 001 stays at 001.
		click("DebugMission/Left", tmc.DebugMissionLeft);
		Assert.Equal("001", now.text);
		// Right clears mission 1, adds mission 2 and saves the mission data under the encrypted
		// key umd.
		click("DebugMission/Right", tmc.DebugMissionRight);
		Assert.True(cgdc.GetUserMissionData(1).clearFlg);
		Assert.False(cgdc.GetUserMissionData(2).clearFlg);
		Assert.Equal("002", now.text);
		Assert.Contains("\"mission_id\":\"2\"", EncryptedPlayerPrefs.GetString("umd", "default"));

		// Left removes mission 2 again, un-clears mission 1 and saves that as well.
		click("DebugMission/Left", tmc.DebugMissionLeft);
		Assert.Equal("001", now.text);
		Assert.Equal(new[] { 1 }, cgdc.userMissionData.Keys.ToArray());
		Assert.False(cgdc.GetUserMissionData(1).clearFlg);
		Assert.DoesNotContain("\"mission_id\":\"2\"", EncryptedPlayerPrefs.GetString("umd", "default"));
	}

	[Fact]
	public void TitleStartStopsTheBgmAndResumingAMissionLogsItsScreen()
	{
		Play.Boot();
		TitlePrefab();
		// The short GrayLayer fade lets the change to the mission scene complete within the ten
		// frames run below.
		Play.Prefab("Prefabs/Common/BlackOutScreen", "GrayLayer").transform.FindChild("GrayLayer").gameObject.AddComponent<TweenAlpha>().duration = 0.2f;
		Play.Prefab("Prefabs/Common/BlackInScreen");
		Play.Prefab("Prefabs/Scenes/SceneMission");
		int mark = Engine.Log.Count;
		// BGM 2 is started before the title starts, and its clip is null afterwards, so the start
		// stops it.
		FillClips().PlayBGM(2);
		Ready();
		Assert.Null(Bgm.clip);
		Assert.Equal(new[] { "GoogleAnalytics screen: Title" }, LogFrom(mark).Where(l => l.StartsWith("GoogleAnalytics")));

		// A mission left unfinished is resumed from the start tap.
		Cgdc.etcData.interruptMid = 4;
		// The start tap plays SE 11 and then opens the mission scene, which logs its screen as
		// Mission_4 and sets currentNo to 2.
		Play.Click(KeyVisual);
		Assert.Contains(Ses, s => s.isPlaying && s.clip == SoundManager.Instance.seClips[11]);
		Play.Frames(10);
		Assert.Equal("GoogleAnalytics screen: Mission_4", LogFrom(mark).Last(l => l.StartsWith("GoogleAnalytics")));
		Assert.Equal(2, Play.Find<SceneManageController>("SceneManageController").currentNo);
		Assert.NotNull(GameObject.Find("Panel/MissionMainScene"));
	}

	[Fact]
	public void SavedMuteFlagsMuteEverySourceFromTheFirstFrame()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Play.Boot(dir);
		// Both flags are saved as true, and after the next boot in the same directory they come
		// back as muted sources.
		Cgdc.etcData.bgmFlg = true;
		Cgdc.etcData.seFlg = true;
		Play.Find<SaveLoadManageController>("SaveLoadManageController").SaveAllData();

		Play.Boot(dir);
		Play.Frames(1);
		Assert.True(SoundManager.Instance.volume.bgmMute);
		Assert.True(Bgm.mute);
		Assert.All(Ses.Concat(Voices), s => Assert.True(s.mute));
	}

	[Fact]
	public void MissionFreeCharaCloseButtonPlaysTheCloseSoundsAndClosesThePopup()
	{
		Play.Boot();
		SoundManager sm = FillClips();
		GameObject popup = new GameObject("PopupFreeCharacter");
		GameObject close = Play.Child(popup, "DetailContents/CloseBtn");
		close.AddComponent<MissionFreeCharaCloseModel>();
		Play.Frames(1);

		Play.Click(close);
		// The close plays SE 2 and SE 13 at once; a frame later the popup is destroyed, which
		// Unity's overloaded == reports as equal to null.
		Assert.Equal(new[] { sm.seClips[2], sm.seClips[13] }, Ses.Where(s => s.isPlaying).Select(s => s.clip));
		Play.Frames(1);
		Assert.True(popup == null);
	}

	[Fact]
	public void SoundManagerRulesPoolBgmAndMuteAndVolumeEachFrame()
	{
		Play.Boot();
		SoundManager sm = FillClips(10f);
		Play.Frames(1);

		// A busy pool drops the sound; StopSETarget frees the first matching source only.
		for (int i = 0; i < 29; i++) sm.PlaySE(0);
		sm.PlaySE(1);
		Assert.All(Ses, s => Assert.True(s.isPlaying && s.clip == sm.seClips[0]));
		sm.StopSETarget(0);
		sm.PlaySE(1);
		Assert.Same(sm.seClips[1], Ses[0].clip);
		Assert.Equal(28, Ses.Count(s => s.isPlaying && s.clip == sm.seClips[0]));
		sm.StopSE();
		// 24 and -1 lie outside the 24 SE clips, so no source plays.
		sm.PlaySE(24);
		sm.PlaySE(-1);
		Assert.DoesNotContain(Ses, s => s.isPlaying);

		// The same BGM is not restarted; another one replaces it; out of range is ignored.
		sm.PlayBGM(1);
		Assert.True(Bgm.isPlaying && Bgm.clip == sm.bgmClips[1] && Bgm.loop);
		Bgm.Stop();
		// The stopped source still holds bgmClips[1], so asking for it again does not restart it;
		// index 7 is past the 7 BGM clips and leaves BGM 2 playing.
		sm.PlayBGM(1);
		Assert.False(Bgm.isPlaying);
		sm.PlayBGM(2);
		sm.PlayBGM(7);
		Assert.True(Bgm.isPlaying && Bgm.clip == sm.bgmClips[2]);

		// Mute flags and volumes reach every source at the next frame, and hold each frame.
		sm.volume.seMute = true;
		sm.volume.vBGM = 0.2f;
		sm.volume.vSE = 0.5f;
		sm.volume.vVoice = 0.7f;
		Play.Frames(1);
		// Two sources are changed by hand, and the next frame sets them back, which shows that
		// SoundManager re-applies the flags every frame.
		Ses[3].mute = false;
		Bgm.mute = true;
		Play.Frames(1);
		Assert.False(Bgm.mute);
		Assert.Equal(0.2f, Bgm.volume);
		Assert.All(Ses, s => Assert.True(s.mute && s.volume == 0.5f));
		// The voice sources follow seMute, and each source group takes its own volume.
		Assert.All(Voices, s => Assert.True(s.mute && s.volume == 0.7f));
		sm.volume.bgmMute = true;
		sm.volume.seMute = false;
		Play.Frames(1);
		// bgmMute mutes only the BGM source, and clearing seMute unmutes both the SE and the voice
		// sources.
		Assert.True(Bgm.mute);
		Assert.All(Ses.Concat(Voices), s => Assert.False(s.mute));
	}
}
