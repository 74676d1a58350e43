using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>What the tests share: a fresh engine and settings, the game server stand-in on a free port, and stepping frames.</summary>
static class Host
{
	/// <summary>Clears the scene and the saved settings, and points the saved settings and the expansion folder at a new temporary folder that holds the main expansion file.</summary>
	public static void Fresh()
	{
		PlayerLoop.Reset();
		string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		File.WriteAllBytes(Path.Combine(folder, "main.1.game.obb"), new byte[0]);
		Environment.SetEnvironmentVariable("OBB_FOLDER", folder);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(folder, "prefs.json"));
		PlayerPrefs.DeleteAll();
		GlobalScript.HeliConfig = null;
	}

	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>Starts the game server stand-in and points the game's requests at it.</summary>
	public static GameServer.Server Server(int version = 1)
	{
		GameServer.Server server = new GameServer.Server(FreePort(), version);
		server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + server.Port);
		return server;
	}

	/// <summary>Steps frames of dt seconds, waiting a little real time for answers, until done holds or the frames run out.</summary>
	public static bool StepUntil(Func<bool> done, int frames = 400, float dt = 0.05f)
	{
		for (int i = 0; i < frames; i++)
		{
			if (done()) return true;
			PlayerLoop.Step(dt);
			System.Threading.Thread.Sleep(2);
		}
		return done();
	}
}
