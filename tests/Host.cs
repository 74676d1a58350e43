using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

/// <summary>What the tests share: a fresh engine and settings, the game server stand-in on a free port, and stepping frames.</summary>
static class Host
{
	static Host()
	{
		// The tests step frames on a pool thread while the requests' answers need pool threads too.
		System.Threading.ThreadPool.SetMinThreads(16, 16);
	}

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
		PhotonNetwork.Reset();
		GlobalScript.HeliConfig = null;
		GlobalScript.LocalPrefabName = null;
		GlobalScript.LastRoomName = string.Empty;
		GooglePlayGames.PlayGamesPlatform.Instance.Reports.Clear();
	}

	/// <summary>Runs the loader scene against the server stand-in until the main menu (an empty level here) is loaded.</summary>
	public static void LoadProfile()
	{
		PlayerLoop.RegisterLevel("SimpleLoader", () => LoaderScene.Build());
		LoaderScene.Build();
		if (!StepUntil(() => PlayerLoop.LoadedLevel == "MainMenuNew")) throw new InvalidOperationException("no profile: " + UnityEngine.Object.FindObjectOfType<SimpleLoader>().Status.text + " " + string.Join(";", PlayerLoop.Exceptions));
	}

	/// <summary>Steps until a script's reload of the loader has loaded the profile again.</summary>
	public static bool ProfileReloaded()
	{
		return StepUntil(() => PlayerLoop.LoadedLevel == "SimpleLoader") && StepUntil(() => PlayerLoop.LoadedLevel == "MainMenuNew");
	}

	/// <summary>A new object with the component.</summary>
	public static T Add<T>(string name, bool active = true) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		return go.AddComponent<T>();
	}

	public static GameObject Go(string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		return go;
	}

	/// <summary>A field of a script that the game keeps internal or private, by a dotted path.</summary>
	public static T Field<T>(object target, string path)
	{
		object value = target;
		foreach (string name in path.Split('.'))
			value = value.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(value);
		return (T)value;
	}

	/// <summary>A click, as the UI library sends it.</summary>
	public static void Click(Component target) { target.SendMessage("OnClick"); }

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
