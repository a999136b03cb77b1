// Test helper: plays the host's part (a fresh process, the boot scene, the frame loop, the server).
using System;
using System.IO;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	static GameServer.Server server;

	public static GameServer.Server Server { get { return server; } }

	// A fresh start: no objects, the game's statics as at launch, an empty data folder, the server.
	public static void NewProcess(string dataDir = null)
	{
		Engine.Reset(typeof(Client).Assembly);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
		if (server == null) { server = new GameServer.Server(); server.Start(); }
		Environment.SetEnvironmentVariable("GAME_API_URL", server.Url);
		lock (server.Calls) server.Calls.Clear();
		AndroidInAppPurchaseManager.AnswerPaid = false;
		UnityEngine.Advertisements.Advertisement.Ready = true;
	}

	public static void Boot(string dataDir = null)
	{
		NewProcess(dataDir);
		global::Boot.Create();
	}

	public static T Find<T>(string name) where T : class { return GameObject.Find(name).GetComponent<T>(); }

	public static void Frames(int count, float dt = 0.1f)
	{
		for (int i = 0; i < count; i++) Engine.Step(dt);
	}

	// Steps frames until the condition holds (the server answers in real time), at most the seconds given.
	public static void Until(Func<bool> condition, int seconds = 10)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!condition())
		{
			if (DateTime.Now > end) throw new TimeoutException();
			Engine.Step(0.02f);
			Thread.Sleep(5);
		}
	}

	// An object at a path under a root, made with its missing parents ("A/B/C").
	public static GameObject Child(GameObject root, string path)
	{
		Transform t = root.transform;
		foreach (string name in path.Split('/'))
		{
			Transform next = t.FindChild(name);
			if (next == null)
			{
				next = new GameObject(name).transform;
				next.SetParent(t, false);
			}
			t = next;
		}
		return t.gameObject;
	}

	// A component on the object at a path under a root (made if missing).
	public static T Add<T>(GameObject root, string path) where T : Component, new() { return Child(root, path).AddComponent<T>(); }

	// What a prefab would hold: an asset at a Resources path, with the named objects under it.
	// Components added to it get Awake only in the copies that Instantiate makes.
	public static GameObject Prefab(string path, params string[] children)
	{
		GameObject root = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Engine.AddAsset(path, root);
		foreach (string c in children) Child(root, c);
		return root;
	}

	// What NGUI sends to the touched object.
	public static void Click(GameObject g) { g.SendMessage("OnClick"); }
}
