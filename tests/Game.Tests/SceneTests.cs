/*
 * Drives SceneManageController's fades among the title (3), mypage (1) and mission (2), and checks
 * which scenes FixCamera holds after each switch, along with the title's tap, its "others" popup
 * and its complete popup. Boot builds the black screens and the three scene prefabs as bare
 * assets, keeping the mypage and mission managers disabled so their screens are never built. Ready
 * then waits for the title to finish signing in. Logged reads the engine log only from the mark
 * that Boot sets, and Fade steps a fixed 20 frames of 0.1 s.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Scene switching under FixCamera and the title's other jobs.
public class SceneTests
{
	static SceneManageController Sm { get { return Play.Find<SceneManageController>("SceneManageController"); } }
	static CharacterGameDataController Cgdc { get { return Play.Find<CharacterGameDataController>("CharacterGameDataController"); } }
	static Transform Fix { get { return GameObject.Find("FixCamera").transform; } }
	static GameObject Key { get { return Fix.FindChild("TitleScene/KeyVisual").gameObject; } }

	/// <summary>
	/// The engine log's length just after Play.Boot. Logged skips every line before it.
	/// </summary>
	static int mark;

	// What Debug wrote since Boot that starts with the prefix, the prefix cut off.
	static string[] Logged(string prefix)
	{
		// Only matching lines are kept, with the prefix cut off. With the prefix
		// "Application.OpenURL: " only the URL remains.
		lock (Engine.Log) return Engine.Log.Skip(mark).Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length)).ToArray();
	}

	static void Tween<T>(GameObject root, string path, float dur, bool on) where T : UITweener, new()
	{
		// Makes the object if it is missing. on=false leaves the tween idle, as a prefab holds it.
		T t = Play.Add<T>(root, path);
		t.duration = dur;
		t.enabled = on;
	}

	// Boots with the prefabs of the black screens and the three scenes. The mypage and mission managers
	// are carried disabled: their Awake runs, their Start (the screens themselves) does not.
	static void Boot()
	{
		Play.Boot();
		mark = Engine.Log.Count;
		GameObject bo = Play.Prefab("Prefabs/Common/BlackOutScreen");
		Play.Add<UISprite>(bo, "GrayLayer");
		TweenAlpha fade = Play.Add<TweenAlpha>(bo, "GrayLayer");
		// The gray layer's alpha tween starts from 0 and runs 0.5 s.
		fade.from = 0f; fade.duration = 0.5f;
		Play.Prefab("Prefabs/Common/BlackInScreen");

		GameObject title = Play.Prefab("Prefabs/Scenes/SceneTitle", "KeyVisual/DebugMuteki");
		GameObject key = Play.Child(title, "KeyVisual");
		Play.Add<TitleManageController>(title, "TitleManageController");
		key.AddComponent<BoxCollider2D>().enabled = false;
		foreach (string b in new[] { "Line", "Twitter" })
		{
			Play.Add<UIButton>(key, b);
			Tween<TweenScale>(key, b + "/Background", 0.2f, false);
		}
		Tween<TweenScale>(key, "Others", 0.2f, false);
		Play.Add<UISprite>(key, "DebugMuteki/Background");
		Play.Add<UISprite>(key, "TouchStart");
		TweenAlpha touch = Play.Add<TweenAlpha>(key, "TouchStart");
		// The touch prompt pulses toward 0.3 alpha. The tap test expects a tap to turn it into a
		// single fade to 0.
		touch.style = UITweener.Style.PingPong; touch.to = 0.3f;
		CommonPopupCompleteBtnView complete = Play.Add<CommonPopupCompleteBtnView>(key, "StageComplete");
		// The complete popup test expects sprite "complete_1" with edType 1.
		complete.rootObj = key; complete.edType = 1;
		Play.Add<UILabel>(key, "StageCoinComplete").gameObject.AddComponent<BoxCollider2D>();
		// Both complete buttons start hidden. The complete test expects StageComplete to show once
		// mClearFlg is set.
		Play.Child(key, "StageComplete").SetActive(false);
		Play.Child(key, "StageCoinComplete").SetActive(false);

		GameObject mypage = Play.Prefab("Prefabs/Scenes/SceneMypage");
		Play.Add<MypageManageController>(mypage, "MypageManageController").enabled = false;
		// The header test clicks this tag-"5" button to get back to the title.
		Play.Add<CommonBtnView>(mypage, "Header/Title").tag = "5";
		Tween<TweenScale>(mypage, "Header/Title", 0.2f, false);

		GameObject mission = Play.Prefab("Prefabs/Scenes/SceneMission");
		Play.Add<MissionManageController>(mission, "MissionManageController").enabled = false;
	}

	// Waits until the title has signed in and can be tapped.
	static void Ready()
	{
		// The ?. keeps the check false while TitleScene is not yet under FixCamera.
		Play.Until(() => Fix.FindChild("TitleScene/KeyVisual")?.GetComponent<MypageTitleStartView>() != null);
	}

	static void Title()
	{
		Boot();
		Ready();
	}

	// A fade to the scene n, then the fade-in overlay's second.
	static void Fade(int n)
	{
		Sm.BlackFadeOut(n);
		// 20 frames × 0.1 s = 2 s of game time.
		Play.Frames(20);
	}

	/// <summary>
	/// Names are sorted so the check does not depend on child order, giving
	/// "Loading,MissionUIScene,TitleScene" for example.
	/// </summary>
	static string Under(Transform t) { return string.Join(",", t.Cast<Transform>().Select(c => c.name).OrderBy(s => s)); }

	[Fact]
	public void FadeSwapsTheSceneOfEachBranch()
	{
		Title();
		GameObject title = Key.transform.parent.gameObject;

		// A fade to the title, which is already the scene shown.
		Sm.BlackFadeOut(3);
		Assert.NotNull(Fix.FindChild("BlackOutScreen"));
		Play.Frames(6);
		// After 0.6 s the black-out has been replaced by BlackInScreen.
		Assert.Equal("BlackInScreen,Loading,MissionUIScene,TitleScene", Under(Fix));
		Play.Frames(14);
		// Unity's bool conversion is true while the object is not destroyed, so fading to the
		// current title keeps the same object.
		Assert.True(title);
		Assert.Equal("Loading,MissionUIScene,TitleScene", Under(Fix));

		Fade(1);
		Assert.Equal(1, Sm.currentNo);
		Assert.Equal("Loading,MissionUIScene,MypageScene", Under(Fix));
		Assert.False(title);
		// Arriving from the title gives mypage notice 1.
		Assert.Equal(1, Play.Find<MypageManageController>("MypageManageController").noticeSts);

		Fade(2);
		Assert.Equal(2, Sm.currentNo);
		Assert.Equal("Loading,MissionUIScene", Under(Fix));
		Assert.True(Fix.FindChild("MissionUIScene").gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("Panel/MissionMainScene"));

		Fade(1);
		Assert.Equal(1, Sm.currentNo);
		Assert.Equal("Loading,MissionUIScene,MypageScene", Under(Fix));
		// Back on mypage the mission UI is switched off but stays under FixCamera.
		Assert.False(Fix.FindChild("MissionUIScene").gameObject.activeSelf);
		Assert.Null(GameObject.Find("MissionMainScene"));

		Fade(3);
		Assert.Equal(3, Sm.currentNo);
		Assert.Equal("Loading,MissionUIScene,TitleScene", Under(Fix));
		// Each switch logs one analytics screen, and the mission is named by mIdPlan, still 1
		// here.
		Assert.Equal(new[] { "Title", "Mypage", "Mission_1", "Mypage", "Title" }, Logged("GoogleAnalytics screen: "));
		Assert.Empty(Logged("Exception"));
	}

	[Theory]
	[InlineData(0, 1, "FixCamera/MypageScene")]
	[InlineData(7, 2, "Panel/MissionMainScene")]
	public void TitleTapGoesToMypageOrResumesTheMission(int interruptMid, int scene, string root)
	{
		Title();
		// 0 means no interrupted mission, and 7 resumes mission 7.
		Cgdc.etcData.interruptMid = interruptMid;

		TweenAlpha touch = Key.transform.FindChild("TouchStart").GetComponent<TweenAlpha>();
		Play.Click(Key);
		// The tap disables the collider at once.
		Assert.False(Key.GetComponent<BoxCollider2D>().enabled);
		Play.Frames(4);
		// There is still no black-out 0.4 s after the tap. The switch is over within the next 25
		// frames.
		Assert.Null(Fix.FindChild("BlackOutScreen"));
		Play.Frames(25);

		Assert.Equal(UITweener.Style.Once, touch.style);
		Assert.Equal(0f, touch.to);

		Assert.Equal(scene, Sm.currentNo);
		// mIdPlan becomes the interrupted mission, or 1 when there is none.
		Assert.Equal(interruptMid == 0 ? 1 : 7, Sm.mIdPlan);
		Assert.NotNull(GameObject.Find(root));
		Assert.Null(GameObject.Find("TitleScene"));
	}

	[Fact]
	public void OthersPopupOpensItsLinksAndCloses()
	{
		Boot();
		GameObject popup = Play.Prefab("Prefabs/Popup/PopupTitleOthers", "DetailContents/TermsOfService", "DetailContents/PrivacyPolicy", "DetailContents/ContactUs");
		Play.Add<TweenScale>(popup, "DetailContents");
		Play.Add<MypageTitleOtherCloseModel>(popup, "DetailContents/CloseBtn");
		GameObject white = Play.Prefab("Prefabs/Button/ButtonLayerWhite");
		white.AddComponent<UISprite>();
		white.AddComponent<TweenAlpha>().enabled = false;
		Ready();

		Play.Click(Key.transform.FindChild("Others").gameObject);
		// The popup is not made inside the click but appears 3 frames later.
		Assert.Null(Key.transform.FindChild("PopupTitleOthers"));
		Play.Frames(3);
		Transform detail = Key.transform.FindChild("PopupTitleOthers/DetailContents");
		Assert.NotNull(detail);
		Play.Frames(1);
		foreach (string b in new[] { "TermsOfService", "PrivacyPolicy", "ContactUs" }) Play.Click(detail.FindChild(b).gameObject);
		// The links open only after a delay, so none is logged right after the clicks.
		Assert.Empty(Logged("Application.OpenURL"));
		Play.Frames(3);

		string[] urls = Logged("Application.OpenURL: ");
		Assert.Equal(3, urls.Length);
		Assert.Equal("http://www.game.example/hp/view_sp/kiyaku.html", urls[0]);
		Assert.Equal("http://www.game.example/hp/view_sp/privacy.html", urls[1]);
		Assert.StartsWith("mailto:support%40company.example?subject=", urls[2]);
		// The mail body carries the user id, the OS and the version, URL-escaped: "%3A" is ":" and
		// "%0A" a newline.
		Assert.Contains("ID%3A" + Cgdc.userData.userId + "%0AOS%3AAndroid%0AVERSION%3A1.0.0", urls[2]);

		Play.Click(detail.FindChild("CloseBtn").gameObject);
		Play.Frames(2);
		// CloseBtn shrinks DetailContents to zero width and height within 2 frames, and the popup
		// is destroyed 2 frames after that.
		Assert.Equal(new Vector3(0, 0, 1), detail.localScale);
		Assert.NotNull(Key.transform.FindChild("PopupTitleOthers"));
		Play.Frames(2);
		Assert.Null(Key.transform.FindChild("PopupTitleOthers"));
	}

	[Fact]
	public void CompletePopupShowsTheTotalsAndClosesOnItsGrayLayer()
	{
		Boot();
		GameObject popup = Play.Prefab("Prefabs/Popup/PopupMissionComplete");
		Play.Add<UISprite>(popup, "DetailContents/KeyVisual");
		Play.Add<UILabel>(popup, "DetailContents/TextTotalDeathValue");
		Play.Add<UILabel>(popup, "DetailContents/TextGetMedalValue");
		Play.Add<CommonPopupDestroy>(popup, "GrayLayer");
		// Set before Ready so the title sees a cleared game when it starts.
		Cgdc.userData.mClearFlg = true;
		Ready();
		// The 12 deaths and mission 1's 3 medals are the totals the popup must show.
		Cgdc.userData.PlusTotalDeath(12);
		Cgdc.GetUserMissionData(1).medalCount = 3;
		Play.Frames(1);

		GameObject btn = Key.transform.FindChild("StageComplete").gameObject;
		Assert.True(btn.activeSelf);
		Play.Click(btn);
		Transform shown = Key.transform.FindChild("PopupMissionComplete");
		Assert.Equal("complete_1", shown.FindChild("DetailContents/KeyVisual").GetComponent<UISprite>().spriteName);
		Assert.Equal("12", shown.FindChild("DetailContents/TextTotalDeathValue").GetComponent<UILabel>().text);
		Assert.Equal("3", shown.FindChild("DetailContents/TextGetMedalValue").GetComponent<UILabel>().text);

		// The gray layer's CommonPopupDestroy closes the popup.
		Play.Click(shown.FindChild("GrayLayer").gameObject);
		Play.Frames(1);
		Assert.Null(Key.transform.FindChild("PopupMissionComplete"));
	}

	[Fact]
	public void HeaderTitleButtonGoesBackToTheTitleAndSaves()
	{
		Title();
		Fade(1);
		// The value changes after reaching mypage, so finding 77 in "ud" proves the return saved
		// it. The "default" fallback makes a missing key fail.
		Cgdc.userData.powerBall = 77;

		Play.Click(Fix.FindChild("MypageScene/Header/Title").gameObject);
		Play.Frames(25);

		Assert.Equal(3, Sm.currentNo);
		Assert.Equal("Loading,MissionUIScene,TitleScene", Under(Fix));
		Assert.Contains("\"powerball\":\"77\"", EncryptedPlayerPrefs.GetString("ud", "default"));
	}

	// Back from a mission: unused active items are refunded, the mission's UI is cleared, and mypage
	// gets notice 2 after a clear (the reward popup was shown) unless the 20 % roll gives 3.
	[Theory]
	[InlineData(true, new[] { 2, 3 })]
	[InlineData(false, new[] { 0, 3 })]
	public void ReturnFromMissionSetsTheNotice(bool cleared, int[] notices)
	{
		Title();
		Fade(2);
		// Item 1 is owned twice and equipped as the active item. Left unused, it comes back: 2 + 1
		// = 3.
		Cgdc.SetHasItemData(1, new CommonHasItemData { itemId = 1, itemType = 1, hasCount = 2 });
		Cgdc.SetCharaActiveItem(0, Play.Find<LoadXmlData>("XmlDataController").GetCommonItemInfo(1));
		GameObject ui = Fix.FindChild("MissionUIScene").gameObject;
		// A MissionClearScene child marks a cleared mission, and MenuObject one that was not
		// cleared.
		Play.Child(ui, cleared ? "MissionClearScene" : "MenuObject");

		Fade(1);

		Assert.Contains(Play.Find<MypageManageController>("MypageManageController").noticeSts, notices);
		Assert.Equal(3, Cgdc.GetHasItemDataByItemId(1).hasCount);
		// Every child of MissionUIScene is removed on the way back.
		Assert.Equal(0, ui.transform.childCount);
	}

	[Theory]
	[InlineData(1, 1)]
	[InlineData(20, 1)]
	[InlineData(21, 2)]
	[InlineData(200, 10)]
	public void MypageOpensOnThePageOfThePlannedMission(int mIdPlan, int page)
	{
		Title();
		Sm.mIdPlan = mIdPlan;
		Fade(1);
		// 20 missions a page: 1 and 20 give page 1, 21 gives page 2, and 200 gives page 10.
		Assert.Equal(page, Sm.defSelectPage);
	}
}
