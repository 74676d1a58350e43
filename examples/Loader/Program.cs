// Example: the game's start in its loader scene. It does the engine's part and no more: it builds
// the loader scene's objects, steps frames until MainMenuNew is requested or an error or the
// update prompt shows, and prints the status texts and the loaded profile. The game server
// stand-in answers at GAME_SERVER_URL (see start.sh).
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		PlayerLoop.RegisterLevel("SimpleLoader", () => LoaderScene.Build());
		SimpleLoader loader = LoaderScene.Build();
		string shown = null;
		for (int frame = 0; frame < 2000; frame++)
		{
			PlayerLoop.Step(0.05f);
			Thread.Sleep(10);
			if (PlayerLoop.RequestedLevel == "MainMenuNew")
			{
				PrintProfile();
				Console.WriteLine("requested level: MainMenuNew");
				return 0;
			}
			if (loader.Status.text != shown)
			{
				shown = loader.Status.text;
				Console.WriteLine("status: " + shown);
			}
			if (loader.RepeatButton.activeSelf && loader.ExitButton.activeSelf)
			{
				Console.WriteLine("shown: Repeat and Exit buttons");
				return 1;
			}
			if (loader.UpdateGame.activeSelf)
			{
				Console.WriteLine("shown: update prompt");
				return 1;
			}
		}
		Console.WriteLine("no answer");
		return 1;
	}

	static void PrintProfile()
	{
		Console.WriteLine("profile: user " + GlobalScript.UserID + " '" + GlobalScript.UserName + "', silver " + GlobalScript.SilverCoins
			+ ", gold " + GlobalScript.GoldCoins + ", XPs " + GlobalScript.XPs + "/" + GlobalScript.ToXPs + ", rate " + GlobalScript.XPsRate
			+ ", premium " + GlobalScript.Premium + " (one-time " + GlobalScript.RazoviyPremium + ", " + GlobalScript.PremiumTime + ")");
		foreach (var model in GlobalScript.HeliConfig)
			Console.WriteLine("  model " + model.Key + ": " + model.Value.ModelName + " (" + model.Value.PrefabName + "), state " + model.Value.State
				+ (model.Value.GlobalState == GlobalScript.GlobalState.Hidden ? " hidden" : "")
				+ ", price " + model.Value.Price + " silver / " + model.Value.Price2 + " gold, rent " + model.Value.RentPrice
				+ (model.Value.State == GlobalScript.GlobalState.Rented ? " (" + model.Value.RentValid + " h left)" : "")
				+ (model.Value.DepencModel != -1 ? ", needs model " + model.Value.DepencModel : "")
				+ ", upgrade 1: " + model.Value.Upgrade1LocalLabelName);
		Console.WriteLine("photon player name: " + PhotonNetwork.player.name);
	}
}
