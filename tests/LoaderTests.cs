/*
 * Runs the loader scene against the test game server and through its failure paths. A working
 * server fills GlobalScript with the profile and requests the main menu, and a missing expansion
 * file is fetched first. Refused or silent connections end in the connection error with Repeat and
 * Exit, and a newer server version shows the update prompt without loading anything. AssertError
 * holds the checks the failure cases share.
 */
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class LoaderTests
{
	[Fact]
	public void ProfileLoadsIntoGlobalScriptAndTheMainMenuIsRequested()
	{
		Host.Fresh();
		using (GameServer.Server server = Host.Server())
		{
			SimpleLoader loader = LoaderScene.Build();
			Assert.True(Host.StepUntil(() => PlayerLoop.RequestedLevel == "MainMenuNew"));

			// The test server's default profile is Player1 with 25000 silver and five models, each
			// in its own state.
			Assert.Equal(1, GlobalScript.UserID);
			Assert.Equal("Player1", GlobalScript.UserName);
			Assert.Equal(25000, GlobalScript.SilverCoins);
			Assert.Equal(5, GlobalScript.HeliConfig.Count);
			Assert.Equal(GlobalScript.GlobalState.Buyed, GlobalScript.HeliConfig[0].State);
			Assert.Equal(GlobalScript.GlobalState.Rented, GlobalScript.HeliConfig[1].State);
			Assert.Equal(24, GlobalScript.HeliConfig[1].RentValid);
			Assert.Equal(2, GlobalScript.HeliConfig[3].DepencModel);
			Assert.Equal(50, GlobalScript.HeliConfig[3].Price2);
			Assert.Equal(GlobalScript.GlobalState.Hidden, GlobalScript.HeliConfig[4].GlobalState);
			Assert.Equal(Localize.Locales["instant respawn"], GlobalScript.HeliConfig[2].Upgrade2LocalLabelName);
			// The loader also names the Photon player, sets its Team property to 255 and keeps the
			// screen awake.
			Assert.Equal("Player1", PhotonNetwork.player.name);
			Assert.Equal((byte)255, PhotonNetwork.player.customProperties["Team"]);
			Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
			Assert.Empty(PlayerLoop.Exceptions);
		}
	}

	[Fact]
	public void WithoutTheExpansionFileItIsFetchedFirst()
	{
		Host.Fresh();
		// This new folder is never created, so the expansion file is missing and gets fetched.
		System.Environment.SetEnvironmentVariable("OBB_FOLDER", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N")));
		using (GameServer.Server server = Host.Server())
		{
			LoaderScene.Build();
			Assert.True(Host.StepUntil(() => PlayerLoop.RequestedLevel == "MainMenuNew"));
			Assert.NotNull(GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath()));

			// The fetched file cannot be opened: the error shows with Repeat and Exit, and Repeat loads the profile.
			Host.Fresh();
			string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N"));
			System.Environment.SetEnvironmentVariable("OBB_FOLDER", folder);
			SimpleLoader loader = LoaderScene.Build();
			PlayerLoop.Step(0.05f);
			string obb = GooglePlayDownloader.GetMainOBBPath(folder);
			// The fetched file is replaced by a link to a file that does not exist, so opening it
			// fails.
			System.IO.File.Delete(obb);
			System.IO.File.CreateSymbolicLink(obb, obb + ".missing");
			Assert.True(Host.StepUntil(() => loader.RepeatButton.activeSelf, 40));
			AssertError(loader);
			// StartGetInfo is the path Repeat takes, and it goes on to request the main menu.
			loader.StartGetInfo();
			Assert.True(Host.StepUntil(() => PlayerLoop.RequestedLevel == "MainMenuNew"));
		}
	}

	[Fact]
	public void AServerThatDoesNotAnswerLeavesTheErrorWithRepeatAndExit()
	{
		// Refused: nothing listens on the port.
		Host.Fresh();
		// Nothing listens on a freshly freed port, so the connection is refused.
		System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + Host.FreePort());
		SimpleLoader loader = LoaderScene.Build();
		Assert.True(Host.StepUntil(() => loader.RepeatButton.activeSelf));
		AssertError(loader);

		// Silent: the connection is taken but no answer comes, so the loader's time-out ends the wait.
		Host.Fresh();
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
		loader = LoaderScene.Build();
		// 10 s of stepped time pass with no error, and the next 200 frames must bring it.
		Host.StepUntil(() => false, 200, 0.05f);
		Assert.False(loader.RepeatButton.activeSelf);
		Assert.True(Host.StepUntil(() => loader.RepeatButton.activeSelf, 200, 0.05f));
		AssertError(loader);
		silent.Stop();
	}

	static void AssertError(SimpleLoader loader)
	{
		Assert.True(loader.ExitButton.activeSelf);
		Assert.False(loader.ProgressRotor.activeSelf);
		Assert.Equal(Localize.Locales["ErrorLoadingGameProfileHavingProblemsConnectingToInternet"], loader.Status.text);
		// No level has been requested.
		Assert.Null(PlayerLoop.RequestedLevel);
	}

	[Fact]
	public void ANewerServerVersionShowsTheUpdatePromptAndLoadsNoMenu()
	{
		Host.Fresh();
		// The server reports a version one above the game's CurVer.
		using (GameServer.Server server = Host.Server(GlobalScript.CurVer + 1))
		{
			SimpleLoader loader = LoaderScene.Build();
			Assert.True(Host.StepUntil(() => loader.UpdateGame.activeSelf));
			// The prompt stays past the loader's time-out.
			Host.StepUntil(() => false, 200, 0.1f);
			Assert.Equal(Localize.Locales["YourVersionOfTheGameIsOutdatedTryToUpdateTheGame"], loader.Status.text);
			Assert.False(loader.RepeatButton.activeSelf);
			Assert.Null(PlayerLoop.RequestedLevel);
			Assert.Null(GlobalScript.HeliConfig);
		}
	}
}
