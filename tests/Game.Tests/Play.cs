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
		AndroidInAppPurchaseManager.AnswerPaid = false;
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

	// Steps frames until the condition holds (the server answers in real time), at most 10 s.
	public static void Until(Func<bool> condition)
	{
		DateTime end = DateTime.Now.AddSeconds(10);
		while (!condition())
		{
			if (DateTime.Now > end) throw new TimeoutException();
			Engine.Step(0.02f);
			Thread.Sleep(5);
		}
	}
}
