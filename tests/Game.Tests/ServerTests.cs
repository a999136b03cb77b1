/*
 * Runs the game client end to end against the in-process server reached through Play.Server, then
 * checks what the title's account flow leaves in PlayerPrefs, CharacterGameDataController and the
 * scene. Tests boot with Play.Boot, often into a per-test directory from NewDir so saved data
 * carries over between boots. They clear Engine.Log and build the title and present prefabs before
 * the title controller starts. Frames are then pumped with Play.Until or Play.Frames, and the
 * tests assert on the log, the FixCamera/Loading object and whether the key visual has become
 * tappable. Failure cases point GAME_API_URL at a loopback port that nothing listens on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The client against the server stand-in, and the title's account jobs (TitleManageController).
public class ServerTests
{
	// What the title prefab holds: TitleManageController beside KeyVisual and the objects it looks up.
	static void TitlePrefab()
	{
		// The child paths are passed to Play.Prefab with the prefab; the lines below attach to
		// them the components that the controller and the assertions later read.
		GameObject root = Play.Prefab("Prefabs/Scenes/SceneTitle", "TitleManageController", "KeyVisual/TouchStart",
			"KeyVisual/Line/Background", "KeyVisual/Twitter/Background", "KeyVisual/Others", "KeyVisual/DebugMuteki/Background",
			"KeyVisual/StageComplete", "KeyVisual/StageCoinComplete");
		Play.Child(root, "TitleManageController").AddComponent<TitleManageController>();
		// The key visual's collider starts disabled, so the first-start test can show that the
		// account flow itself enables it.
		Play.Child(root, "KeyVisual").AddComponent<BoxCollider2D>().enabled = false;
		Play.Child(root, "KeyVisual/TouchStart").AddComponent<TweenAlpha>();
		Play.Child(root, "KeyVisual/Line").AddComponent<UIButton>();
		Play.Child(root, "KeyVisual/Twitter").AddComponent<UIButton>();
		// The buttons' tap tweens wait for a tap.
		foreach (string b in new[] { "Line/Background", "Twitter/Background", "Others" })
			Play.Child(root, "KeyVisual/" + b).AddComponent<TweenScale>().enabled = false;
		Play.Child(root, "KeyVisual/DebugMuteki/Background").AddComponent<UISprite>();
		// Both stage-complete objects start inactive, with their components already attached.
		Play.Child(root, "KeyVisual/StageComplete").SetActive(false);
		GameObject coin = Play.Child(root, "KeyVisual/StageCoinComplete");
		coin.AddComponent<BoxCollider2D>();
		coin.AddComponent<UILabel>();
		coin.SetActive(false);
	}

	// The present popup and the white layer of its OK button.
	static void PresentPrefabs()
	{
		GameObject popup = Play.Prefab("Prefabs/Popup/PopupConfirmPresent", "DetailContents/OkBtn");
		Play.Child(popup, "DetailContents/TextReason").AddComponent<UILabel>();
		Play.Child(popup, "DetailContents/TextItemName").AddComponent<UILabel>();
		GameObject white = Play.Prefab("Prefabs/Button/ButtonLayerWhite");
		white.AddComponent<UISprite>();
		white.AddComponent<TweenAlpha>().enabled = false;
	}

	/// <summary>
	/// These properties redo the lookup on every read, so each assertion sees the scene as it is at
	/// that moment.
	/// </summary>
	static CharacterGameDataController Cgdc { get { return Play.Find<CharacterGameDataController>("CharacterGameDataController"); } }
	static GameObject KeyVisual { get { return GameObject.Find("FixCamera/TitleScene/KeyVisual"); } }
	/// <summary>
	/// Tappable is the tests' sign that the title finished its start: the key visual exists and
	/// carries a MypageTitleStartView.
	/// </summary>
	static bool Tappable { get { return KeyVisual != null && KeyVisual.GetComponent<MypageTitleStartView>() != null; } }
	/// <summary>
	/// This reads activeSelf of the Loading child under FixCamera, and throws if FixCamera is
	/// absent.
	/// </summary>
	static bool Loading { get { return GameObject.Find("FixCamera").transform.FindChild("Loading").gameObject.activeSelf; } }

	/// <summary>
	/// Every call returns a fresh directory, so only boots given the same path share saved data.
	/// </summary>
	static string NewDir() { return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")); }

	// A start with the title's prefabs (Engine.Log then holds this start's lines only).
	static void Start(string dir = null)
	{
		Play.Boot(dir);
		// Clearing right after Play.Boot keeps a Contains check from matching a line logged by an
		// earlier boot in the same process.
		Engine.Log.Clear();
		TitlePrefab();
		PresentPrefabs();
	}

	// A first start on a new device, up to the tappable title.
	static void FirstStart(string dir)
	{
		Start(dir);
		Play.Until(() => Tappable);
	}

	[Fact]
	public void ClientShakesHandsThenExchangesEncryptedFormsWithTheServer()
	{
		// No title prefabs are built, so nothing drives account creation; the test calls
		// CreateAccount on the client itself.
		Play.Boot();
		Engine.Log.Clear();
		Play.Until(() => Client.GetInstance().IsReady() == ServerState.Success);
		Assert.Contains("Login Success", Engine.Log);

		IDictionary reply = null;
		Client.GetInstance().CreateAccount(r => reply = r);
		// Loading is already visible when CreateAccount returns, and is hidden again by the time
		// the callback has set reply.
		Assert.True(Loading);
		Play.Until(() => reply != null);
		Assert.False(Loading);
		Assert.Equal("OK", reply["status"]);
		// user_id goes through ToString before parsing, so either a number or a numeric string
		// passes.
		Assert.True(int.Parse(reply["user_id"].ToString()) > 0);
		Assert.Matches("^[0-9a-f]{32}$", reply["login_hash"].ToString());
		List<object> pb = Assert.IsType<List<object>>(reply["pb"]);
		// The last pb entry is the stage-unlock product with shop_id 8; after a first start the
		// full list appears as shop ids 1, 2, 3, 8.
		Dictionary<string, object> unlock = (Dictionary<string, object>)pb[pb.Count - 1];
		Assert.Equal("8", unlock["shop_id"].ToString());
		Assert.Equal("stage_unlock", unlock["product_id"]);
		Assert.True(uint.Parse(unlock["yen"].ToString()) > 0);
	}

	[Fact]
	public void FirstStartCreatesTheAccountSavesItAndMakesTheTitleTappable()
	{
		string dir = NewDir();
		FirstStart(dir);

		CharacterGameDataController cgdc = Cgdc;
		string hash = PlayerPrefs.GetString("login_hash");
		Assert.Matches("^[0-9a-f]{32}$", hash);
		Assert.Equal(PlayerPrefs.GetString("user_id"), cgdc.userData.userId.ToString());
		Assert.True(cgdc.userData.userId > 0);
		// A new account holds 20 energy, the same value the debug energy button fills to in the
		// sound tests.
		Assert.Equal(20u, cgdc.userData.energy);
		Assert.Equal(new[] { 1, 2, 3, 8 }, cgdc.pbData.ConvertAll(p => p.shopId));
		Assert.Equal("stage_unlock", cgdc.pbData[3].productId);
		Assert.Equal(1, cgdc.etcData.registPreCnt);
		Assert.True(KeyVisual.GetComponent<BoxCollider2D>().enabled);
		// No present popup appears, because the new account has no presents.
		Assert.Null(GameObject.Find("PopupConfirmPresent"));

		// A new process reads the same account back.
		Play.NewProcess(dir);
		// Play.NewProcess reads PlayerPrefs back from the same directory, so an equal hash shows
		// that it was written to disk.
		Assert.Equal(hash, PlayerPrefs.GetString("login_hash"));
	}

	[Fact]
	public void LaterStartSignsInGrantsThePresentsOfEachTypeAndSavesThem()
	{
		string dir = NewDir();
		FirstStart(dir);
		int userId = int.Parse(PlayerPrefs.GetString("user_id"));
		// The five presents cover the item, hero, energy, pb and unlock types; item 1 with count 3
		// and hero 7 are what the popup lines below name.
		Assert.True(Play.Server.AddPresent(userId, 1, 1, 3, "item"));
		Assert.True(Play.Server.AddPresent(userId, 2, 7, 1, "hero"));
		Assert.True(Play.Server.AddPresent(userId, 3, 0, 1, "energy"));
		Assert.True(Play.Server.AddPresent(userId, 4, 0, 50, "pb"));
		Assert.True(Play.Server.AddPresent(userId, 5, 1, 1, "unlock"));

		Start(dir);
		// Energy is lowered before the start runs, so the energy present's refill to 20 can be
		// checked after the next boot.
		Cgdc.userData.energy = 5;
		Play.Until(() => Tappable);

		Assert.Contains("login:False", Engine.Log);
		Assert.Equal(4, Cgdc.pbData.Count);
		// preData is empty once the presents have been granted.
		Assert.Empty(Cgdc.preData);
		Transform popup = GameObject.Find("PopupConfirmPresent").transform;
		// The reason label shows the type of the last present, unlock.
		Assert.Equal("unlock", popup.FindChild("DetailContents/TextReason").GetComponent<UILabel>().text);
		string[] lines = popup.FindChild("DetailContents/TextItemName").GetComponent<UILabel>().text.Split('\n');
		// There is one line per present plus an empty string after the final newline; the pb line
		// at index 3 is checked separately, on its suffix only.
		Assert.Equal(new[] { "ダッシュ3 コ", "キャラクター キャラクター7", "エネルギー MAX!", "オールステージアンロック!", "" }, lines.Where((l, i) => i != 3));
		Assert.EndsWith(" 50 コ", lines[3]);

		// What was granted is saved: a new start loads it (and the server gives no present twice).
		Play.Boot(dir);
		CharacterGameDataController cgdc = Cgdc;
		Assert.Equal(3, cgdc.GetHasItemDataByItemId(1).hasCount);
		Assert.False(cgdc.GetHasCharaData(7).active);
		Assert.Equal(20u, cgdc.userData.energy);
		Assert.Equal(50u, cgdc.userData.powerBall);
		Assert.True(cgdc.etcData.unlockFlg);
		Assert.Equal(userId, cgdc.userData.userId);
	}

	// A port that nothing listens on.
	static int FreePort()
	{
		// Binding to port 0 lets the OS choose a free port; after Stop nothing listens there, so
		// connection attempts are refused.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	// NG from the server, or no answer at all after the handshake: a create leaves the title
	// waiting; a sign-in goes on with the local data.
	[Theory]
	[InlineData(false, false)]
	[InlineData(true, false)]
	[InlineData(true, true)]
	public void NgReplyLeavesCreateWaitingAndLetsSignInGoOn(bool hasAccount, bool unreachable)
	{
		string dir = NewDir();
		if (hasAccount) FirstStart(dir);
		Start(dir);
		// Maintenance makes the server answer NG. In the unreachable case it stays off, one frame
		// lets the handshake go through on the real URL, and then later requests go to a closed
		// port.
		Play.Server.Maintenance = !unreachable;
		if (unreachable)
		{
			Play.Frames(1);
			Environment.SetEnvironmentVariable("GAME_API_URL", "http://127.0.0.1:" + FreePort() + "/public/");
		}
		try
		{
			Play.Until(() => Client.GetInstance().IsReady() == ServerState.Success);
			if (hasAccount) Play.Until(() => Tappable);
			else
			{
				// With no account there is no tappable state to wait for, so the test waits for
				// Loading to hide and then runs 20 more frames, in which the title must not become
				// tappable.
				Play.Until(() => !Loading);
				Play.Frames(20);
			}
		}
		finally { Play.Server.Maintenance = false; }

		Assert.Equal(hasAccount, Tappable);
		Assert.Equal(hasAccount, PlayerPrefs.HasKey("login_hash"));
		// pbData stays empty in all three cases because no successful reply brought product data.
		Assert.Empty(Cgdc.pbData);
		Assert.Equal(hasAccount, Cgdc.userData.userId > 0);
	}

	[Fact]
	public void FailedHandshakeLeavesTheTitleWaiting()
	{
		Start();
		// The redirect happens before any frame runs, so the handshake itself fails.
		Environment.SetEnvironmentVariable("GAME_API_URL", "http://127.0.0.1:" + FreePort() + "/public/");

		// five attempts, three seconds apart
		Play.Until(() => Client.GetInstance().IsReady() == ServerState.Error, 20);
		// The extra frames show that nothing becomes tappable or loading after the Error state.
		Play.Frames(20);

		Assert.Contains("Login Error", Engine.Log);
		Assert.False(Loading);
		Assert.False(Tappable);
		Assert.False(PlayerPrefs.HasKey("login_hash"));
	}

	[Fact]
	public void HandshakeRetriedAfterAFailedAttemptCreatesTheAccount()
	{
		Start();
		int port = FreePort();
		Environment.SetEnvironmentVariable("GAME_API_URL", "http://127.0.0.1:" + port + "/public/");
		// The first frame starts an attempt against the closed port; the 500 ms sleep and the
		// second frame let that attempt fail before a server is started.
		Play.Frames(1);
		System.Threading.Thread.Sleep(500);
		Play.Frames(1);

		// A server started on the same port lets a retried handshake succeed, and using disposes
		// it once the title is tappable.
		using (GameServer.Server late = new GameServer.Server(port))
		{
			late.Start();
			Play.Until(() => Tappable);
		}
		Assert.Contains("Login Success", Engine.Log);
		Assert.Matches("^[0-9a-f]{32}$", PlayerPrefs.GetString("login_hash"));
	}
}
