// Example: a round on the training level, from the loader to the end-of-round results. It does
// the engine's and the host's part and no more: it builds each level's objects, clicks the battle
// button of the server list, takes over the team's tank, drives it with the axes and holds fire
// while the bots fight, and prints the status lines, the score card and the results. The game
// server stand-in answers at GAME_SERVER_URL (./start.sh Battle starts both).
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Runs the given number of frames, each of length dt, and sleeps at least 1 millisecond after
	/// each frame.
	/// </summary>
	static void Step(int frames, float dt)
	{
		for (int i = 0; i < frames; i++)
		{
			PlayerLoop.Step(dt);
			Thread.Sleep(1);
		}
	}

	public static int Main()
	{
		// Exits with code 1 when the variable is unset or empty.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
		{
			Console.WriteLine("GAME_SERVER_URL is not set: run ./start.sh Battle");
			return 1;
		}
		// SimpleLoader is registered so a reload rebuilds the loader objects. The battle,
		// end-of-round level and prefabs are registered before the loader is built and starts
		// running.
		PlayerLoop.RegisterLevel("SimpleLoader", () => LoaderScene.Build());
		BattleScene.Register();
		LoaderScene.Build();
		// Waits at most 400 frames of 0.05 seconds (20 simulated seconds) for the main menu level.
		for (int i = 0; i < 400 && PlayerLoop.LoadedLevel != "MainMenuNew"; i++) Step(1, 0.05f);
		Console.WriteLine("profile: " + GlobalScript.UserName + ", silver " + GlobalScript.SilverCoins + ", XPs " + GlobalScript.XPs);

		NetworkGamesList list = new GameObject("ServerList").AddComponent<NetworkGamesList>();
		list.PopupPanel = new GameObject("Popup").AddComponent<UIPanel>();
		list.PopupStatus = new GameObject("PopupStatus").AddComponent<UILabel>();
		list.LoadingProgress = new GameObject("Bar").AddComponent<UIProgressBar>();
		list.Theme = new GameObject("Theme").AddComponent<AudioSource>();
		list.GUIPanel = new GameObject("GUI").AddComponent<UIPanel>();
		list.ProgressPanel = new GameObject("Progress").AddComponent<UIPanel>();
		// The button is a child of the list and points back to it through ListController; MapID 0
		// selects the map.
		NetworkClick battle = new GameObject("BattleButton").AddComponent<NetworkClick>();
		battle.transform.parent = list.transform;
		battle.MapID = 0;
		battle.ListController = list;
		// One frame runs before the click, so the new objects have been through a frame when
		// OnClick arrives.
		Step(1, 0.05f);
		battle.SendMessage("OnClick");
		for (int i = 0; i < 400 && PlayerLoop.LoadedLevel != BattleScene.Level; i++) Step(1, 0.05f);
		// Three short frames after the load, before Manager and Bots are read.
		Step(3, 0.02f);
		StartScript s = BattleScene.Manager;
		Console.WriteLine("level " + PlayerLoop.LoadedLevel + ", room " + GlobalScript.LastRoomName + ", team " + PhotonNetwork.player.customProperties["Team"] + ", flag " + PhotonNetwork.player.customProperties["REG"] + ", score card " + BattleScene.Bots.ScoreCard.text);

		s.StartLocalPlayer(UnitAbstract.UnitTypes.Tank);
		UnitAbstract tank = s.LocalPlayer.GetComponent<UnitAbstract>();
		Console.WriteLine("took over a " + tank.UnitType + " at " + tank.transform.position);
		// Full forward for the first 40 frames, that is 2 simulated seconds, then released at
		// frame 40 in the loop.
		Input.SetAxis("Vertical", 1f);
		// Presses the first button under the weapon grid and never releases it, so fire is held
		// for the whole round.
		s.WeaponButtonGridGO.transform.GetChild(0).SendMessage("OnPress", true);

		string status = null, card = null;
		// At most 2400 frames, or 120 simulated seconds. The second level check after the step
		// stops the loop before the labels are read once the level has changed.
		for (int frame = 1; frame <= 2400 && PlayerLoop.LoadedLevel == BattleScene.Level; frame++)
		{
			Step(1, 0.05f);
			if (frame == 40) Input.SetAxis("Vertical", 0f);
			if (PlayerLoop.LoadedLevel != BattleScene.Level) break;
			if (s.StatusLabel.text != status)
			{
				status = s.StatusLabel.text;
				// Printed only on change and only when non-empty; the time is frame × 0.05, so
				// frame 40 prints "   2.0s".
				if (status.Length > 0) Console.WriteLine(string.Format("{0,6:F1}s  {1}", frame * 0.05f, status));
			}
			if (BattleScene.Bots.ScoreCard.text != card)
			{
				card = BattleScene.Bots.ScoreCard.text;
				Console.WriteLine(string.Format("{0,6:F1}s  score card {1}", frame * 0.05f, card));
			}
		}

		// Set only when the EndRound level has been built, so it stays null if that level never
		// loaded.
		EndRoundWin r = EndRoundScene.Results;
		// EndRoundScene builds the grid inactive, so the wait ends once it has been activated,
		// after at most 400 frames.
		for (int i = 0; i < 400 && r != null && !r.GRID.gameObject.activeSelf; i++) Step(1, 0.05f);
		if (r == null || !r.GRID.gameObject.activeSelf)
		{
			Console.WriteLine("the round did not end");
			return 1;
		}
		Console.WriteLine(r.Label.text.Replace(Environment.NewLine, " ") + " (winners: " + r.WinTeamName.text + ")");
		// A row is printed only when its Flags sprite has a non-empty name; rows with an empty
		// name are skipped.
		foreach (var table in new[] { Tuple.Create(r.WinTeamName.text, r.WinTeamTableRows), Tuple.Create(r.DefTeamName.text, r.DefTeamTableRows) })
			foreach (GameObject row in table.Item2)
				if (row.transform.Find("Flags").GetComponent<UISprite>().spriteName.Length > 0)
					Console.WriteLine("  " + table.Item1 + ": " + Cell(row, "PlayerName") + " scores " + Cell(row, "Scores") + ", deaths " + Cell(row, "Depths") + ", kills " + Cell(row, "Kills"));
		// Inactive result lines are left out.
		foreach (UILabel line in new[] { r.TankLabel, r.SupportLabel, r.HeliLabel, r.TargetLabel, r.BestPlayerLabel, r.WinnerLabel, r.PremiumLabel, r.DeathsLabel, r.TotalLabel })
			if (line.gameObject.activeSelf) Console.WriteLine("  " + line.text);
		Console.WriteLine("connected to the cloud: " + PhotonNetwork.connected);
		return 0;
	}

	/// <summary>
	/// The cell names must match those created in EndRoundScene.Rows, including "Depths".
	/// </summary>
	static string Cell(GameObject row, string name) { return row.transform.Find(name).GetComponent<UILabel>().text; }
}
