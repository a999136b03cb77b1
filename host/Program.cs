// The start: runs the game-server stand-in on loopback, points the game at it, creates the boot
// objects and runs the engine stand-in's frame loop in real time until Ctrl-C.
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		using GameServer.Server server = new GameServer.Server();
		server.Start();
		Environment.SetEnvironmentVariable("GAME_API_URL", server.Url);
		Debug.Log("Game server stand-in at " + server.Url);
		Debug.Log("Player data in " + Application.persistentDataPath);

		using CancellationTokenSource stop = new CancellationTokenSource();
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Cancel(); };
		Boot.Create();
		Engine.Run(stop.Token);
		PlayerPrefs.Save();	// Unity writes the preferences when the player quits
		Debug.Log("Stopped");
	}
}
