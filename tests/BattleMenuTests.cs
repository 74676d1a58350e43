using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BattleMenuTests
{
	static StartNewBattleOrBackToBattle BuildBattleMenu()
	{
		StartNewBattleOrBackToBattle s = Host.Add<StartNewBattleOrBackToBattle>("Battle");
		s.LoadingProgress = Host.Add<UIProgressBar>("Bar");
		s.ButtomContainer = Host.Add<UITweener>("Bottom");
		s.ProgressPanel = Host.Add<UIPanel>("Progress", false);
		s.Models = Host.Go("Models");
		s.PremiumInfo = Host.Add<UILabel>("Premium");
		s.StartGameButton = Host.Go("StartGame", false);
		s.CancelGameButton = Host.Go("CancelGame", false);
		s.ResumeGameButton = Host.Go("ResumeGame", false);
		return s;
	}

	static Dictionary<string, string> Form(params string[] pairs)
	{
		Dictionary<string, string> form = new Dictionary<string, string> { { "DeviceID", SystemInfo.deviceUniqueIdentifier } };
		// Later pairs overwrite earlier keys, so a "DeviceID" pair replaces this device's id. An
		// odd number of arguments throws on pairs[i + 1].
		for (int i = 0; i < pairs.Length; i += 2) form[pairs[i]] = pairs[i + 1];
		return form;
	}

	[Fact]
	public void WithoutABattleStartLoadsTheServerList()
	{
		Host.Fresh();
		using (GameServer.Server server = Host.Server())
		{
			Host.LoadProfile();
			StartNewBattleOrBackToBattle s = BuildBattleMenu();
			Assert.True(Host.StepUntil(() => s.StartGameButton.activeSelf));
			Assert.False(s.CancelGameButton.activeSelf || s.ResumeGameButton.activeSelf);
			Assert.Equal(Localize.Locales["A one-time premium in "] + GlobalScript.PremiumTime, s.PremiumInfo.text);
			GlobalScript.Premium = 1;
			// The premium label follows GlobalScript.Premium only after a frame has run.
			PlayerLoop.Step(0.05f);
			Assert.Equal(Localize.Locales["Premium Account"], s.PremiumInfo.text);

			s.StartGameOnClick();
			Assert.True(Host.StepUntil(() => PlayerLoop.LoadedLevel == "SelectServer_StartGame", 40));
		}
	}

	[Fact]
	public void ABattleInProgressCanBeResumedOrCancelled()
	{
		Host.Fresh();
		using (GameServer.Server server = Host.Server())
		{
			Host.LoadProfile();
			// The session is made on the server before the menu is built, so the menu's first
			// request finds a battle in progress.
			server.Store.CreateSession(Form("UserID", "1", "MapID", "1", "Heli", "heli-v1"));
			StartNewBattleOrBackToBattle s = BuildBattleMenu();
			Assert.True(Host.StepUntil(() => s.ResumeGameButton.activeSelf));
			Assert.True(s.CancelGameButton.activeSelf);
			Assert.False(s.StartGameButton.activeSelf);
			Assert.Equal("MapIsland-1", GlobalScript.LastRoomName);
			PlayerLoop.Step(0.05f);
			Assert.Equal(Localize.Locales["In combat without a premium account"], s.PremiumInfo.text);

			// A click whose request fails, the network down: once the server answers again, both buttons are back.
			string url = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			foreach (System.Action click in new System.Action[] { s.CancelGameOnClick, s.ResumeGameOnClick })
			{
				System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + Host.FreePort());
				click();
				// The condition never holds, so this only runs out the frames and lets the failed
				// request finish. The buttons must still be hidden afterwards.
				Host.StepUntil(() => false, 40);
				Assert.False(s.ResumeGameButton.activeSelf || s.CancelGameButton.activeSelf);
				System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
				// With the server reachable again, the menu brings the buttons back without
				// another click.
				Assert.True(Host.StepUntil(() => s.ResumeGameButton.activeSelf && s.CancelGameButton.activeSelf));
			}
			// Neither failed click removed or added a session.
			Assert.Single(server.Store.Sessions);

			s.ResumeGameOnClick();
			// Both buttons hide at once on the click, before any frame runs.
			Assert.False(s.ResumeGameButton.activeSelf || s.CancelGameButton.activeSelf);
			Assert.True(Host.StepUntil(() => PlayerLoop.LoadedLevel == "MapIsland"));
			Assert.Equal("MapIsland-1", PhotonNetwork.room.name);
			Assert.Equal(0, GlobalScript.LastTeam);
			Assert.Equal("heli-v1", GlobalScript.LocalPrefabName);

			// Resuming leaves the session on the server, so a fresh menu still offers Cancel.
			// Cancelling removes it.
			Host.Fresh();
			Host.LoadProfile();
			s = BuildBattleMenu();
			Assert.True(Host.StepUntil(() => s.CancelGameButton.activeSelf));
			s.CancelGameOnClick();
			Assert.True(Host.StepUntil(() => PlayerLoop.LoadedLevel == "SimpleLoader"));
			Assert.Empty(server.Store.Sessions);
		}
	}

	/// <summary>A battle button of the server list, the list holding the scene's links, its first frame run.</summary>
	public static NetworkClick BuildBattleButton(int mapID)
	{
		NetworkGamesList list = Host.Add<NetworkGamesList>("ServerList");
		list.PopupPanel = Host.Add<UIPanel>("Popup", false);
		list.PopupStatus = Host.Add<UILabel>("PopupStatus");
		list.Status = Host.Add<UILabel>("Status");
		list.LoadingProgress = Host.Add<UIProgressBar>("Bar");
		list.Theme = Host.Add<AudioSource>("Theme");
		list.Theme.Play();
		list.GUIPanel = Host.Add<UIPanel>("GUI");
		list.ProgressPanel = Host.Add<UIPanel>("Progress", false);
		NetworkClick n = Host.Add<NetworkClick>("BattleButton");
		n.transform.parent = list.transform;
		n.MapID = mapID;
		n.ListController = list;
		PlayerLoop.Step(0.02f);
		return n;
	}

	[Fact]
	public void JoiningABattleCreatesTheSessionJoinsItsRoomAndLoadsItsLevel()
	{
		Host.Fresh();
		using (GameServer.Server server = Host.Server())
		{
			// The player picks a region; another player already holds the red side of the room.
			SelectREG flag = Host.Add<SelectREG>("FlagDe");
			flag.gameObject.AddComponent<UISprite>().spriteName = "de";
			flag.REG_FLAG = Host.Add<UISprite>("RegFlag");
			flag.Flags_panel = Host.Go("FlagsPanel");
			Host.Click(flag);
			// The "bob" device id replaces this device's id, so the session belongs to another
			// player.
			server.Store.CreateSession(Form("DeviceID", "bob", "MapID", "0", "Heli", "heli-v1"));
			Host.LoadProfile();
			BattleScene.Register();

			NetworkClick n = BuildBattleButton(0);
			Host.Click(n);
			// These change on the click itself, before any frame has run.
			Assert.False(n.GUIPanel.enabled);
			Assert.True(n.ProgressPanel.gameObject.activeSelf);
			Assert.False(n.Theme.isPlaying);
			Assert.True(Host.StepUntil(() => n.LoadingProgress.gameObject.activeSelf));
			Assert.True(n.LoadingProgress.value > 0f);
			Assert.True(Host.StepUntil(() => PlayerLoop.LoadedLevel == BattleScene.Level));
			Assert.Equal("Training-1", PhotonNetwork.room.name);
			Assert.Equal(1, GlobalScript.LastTeam);
			Assert.Equal((byte)1, PhotonNetwork.player.customProperties["Team"]);
			Assert.Equal("de", PhotonNetwork.player.customProperties["REG"]);
			Assert.Contains("progress ACHIEVEMENT_ID 100", GooglePlayGames.PlayGamesPlatform.Instance.Reports);
		}
	}

	[Fact]
	public void ABattleButtonRefusesOrShowsTheConnectionError()
	{
		Host.Fresh();
		using (GameServer.Server server = Host.Server())
		{
			Host.LoadProfile();
			NetworkClick n = BuildBattleButton(1);
			n.ButtonState = NetworkClick.ButtonStates.SmallXPsRate;
			Host.Click(n);
			Assert.True(n.PopupPanel.gameObject.activeSelf);
			Assert.Equal(Localize.Locales["Accumulated experience do not meet the requirements of the selected game session. Select another game session."], n.PopupStatus.text);
			n.ButtonState = NetworkClick.ButtonStates.PremiumOnly;
			Host.Click(n);
			Assert.Equal(Localize.Locales["ForPremiumOnly"], n.PopupStatus.text);
			// A refused click sends no session request to the server.
			Assert.DoesNotContain(server.Requests, r => r.StartsWith("CreateSession"));

			// The cloud refuses the connection after the session was made.
			PhotonNetwork.RefuseConnections = true;
			n = BuildBattleButton(1);
			Host.Click(n);
			Assert.True(Host.StepUntil(() => n.PopupPanel.gameObject.activeSelf));
			AssertConnectionError(n);

			// The session post fails.
			System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + Host.FreePort());
			n = BuildBattleButton(1);
			Host.Click(n);
			Assert.True(Host.StepUntil(() => n.PopupPanel.gameObject.activeSelf));
			AssertConnectionError(n);
		}
	}

	/// <summary>
	/// After a failure the menu is put back as it was: GUI enabled, progress hidden, theme playing,
	/// and no level change.
	/// </summary>
	static void AssertConnectionError(NetworkClick n)
	{
		Assert.Equal(Localize.Locales["ConnectionToTheGameServerIsBroken"], n.PopupStatus.text);
		Assert.True(n.GUIPanel.enabled);
		Assert.False(n.ProgressPanel.gameObject.activeSelf);
		Assert.True(n.Theme.isPlaying);
		Assert.Equal("MainMenuNew", PlayerLoop.LoadedLevel);
	}

	[Fact]
	public void TheConnectFirstMenuLoadsTheProfileAndTheHangarOrReconnects()
	{
		Host.Fresh();
		using (GameServer.Server server = Host.Server())
		{
			MainMenuNetworks menu = Host.Add<MainMenuNetworks>("Menu");
			menu.Label = Host.Add<UILabel>("Label");
			Assert.True(Host.StepUntil(() => PlayerLoop.LoadedLevel == "Hangar"));
			Assert.Equal(1, GlobalScript.UserID);
			Assert.Equal("Player1", PhotonNetwork.player.name);
			Assert.False(PhotonNetwork.isMessageQueueRunning);
		}

		Host.Fresh();
		System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + Host.FreePort());
		MainMenuNetworks again = Host.Add<MainMenuNetworks>("Menu");
		again.Label = Host.Add<UILabel>("Label");
		// The game server is unreachable, so the menu keeps asking and loads no level.
		Assert.True(Host.StepUntil(() => again.Label.text == "Переподключение к игровому серверу."));
		// The Photon connection does not depend on the game server's address.
		Assert.True(PhotonNetwork.connected);
		Assert.Null(PlayerLoop.LoadedLevel);
	}
}
