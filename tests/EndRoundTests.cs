/*
 * Drives the end-of-round results through the test game server. Sessions are created and updated
 * in the server's store, the battle or results level runs in the player loop, and the tests then
 * check the results window's labels, the profile's silver and XPs, and the Play Games reports.
 * Form and Figures build the form fields that the session calls read, and Cell reads one named
 * column of a results row. Most tests begin with Host.Fresh because scenes, GlobalScript and the
 * reports are static and carry over from one test to the next.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EndRoundTests
{
	/// <summary>
	/// Builds a form holding the profile's DeviceID and UserID, then the extra fields given as key
	/// followed by value; a later key overwrites an earlier one, and the pairs must come in an even
	/// count because each step reads pairs[i + 1].
	/// </summary>
	static Dictionary<string, string> Form(GameServer.Profile p, params string[] pairs)
	{
		Dictionary<string, string> form = new Dictionary<string, string> { { "DeviceID", p.DeviceID }, { "UserID", p.UserID.ToString() } };
		for (int i = 0; i < pairs.Length; i += 2) form[pairs[i]] = pairs[i + 1];
		return form;
	}

	/// <summary>
	/// Builds a round report for UpdateSession with heli, support and target kills fixed at zero;
	/// for example, Figures(bob, "Training-1", 50, 2, 1, 0) reports 50 scores, 2 deaths, 1 tank
	/// kill and team 0 as the winner.
	/// </summary>
	static Dictionary<string, string> Figures(GameServer.Profile p, string room, int scores, int deaths, int tankKills, int winTeam)
	{
		return Form(p, "RoomName", room, "Scores", scores.ToString(), "Deaths", deaths.ToString(), "HeliKills", "0", "SupportKills", "0", "TankKills", tankKills.ToString(), "TargetKills", "0", "WinTeam", winTeam.ToString());
	}

	/// <summary>
	/// Returns the text of the UILabel on the row's child of that name; if no child has that name,
	/// Find returns null and the call ends in a NullReferenceException rather than a failed
	/// assertion.
	/// </summary>
	static string Cell(GameObject row, string name) { return row.transform.Find(name).GetComponent<UILabel>().text; }

	[Fact]
	public void AWonRoundEndsOnTheResultsOfTheRoomInOrderWithTheCoinLines()
	{
		Host.Fresh();
		using (GameServer.Server server = Host.Server())
		{
			// bob and carl get their profiles before the player's loader runs, so the player's
			// profile comes third and shows as Player3 in the results.
			GameServer.Profile bob = server.Store.ProfileOf(new Dictionary<string, string> { { "DeviceID", "bob" } });
			GameServer.Profile carl = server.Store.ProfileOf(new Dictionary<string, string> { { "DeviceID", "carl" } });
			server.Store.CreateSession(Form(bob, "MapID", "0", "Heli", "heli-v1"));
			server.Store.CreateSession(Form(carl, "MapID", "0", "Heli", "heli-v1"));
			Host.LoadProfile();
			GameServer.Profile me = server.Store.Profiles[GlobalScript.DeviceID];
			// At this rate of 1, the 6 XPs expected below match the 6 scores on the player's row.
			GlobalScript.XPsRate = 1;
			BattleScene.Register();

			// The player joins a battle from the server list, as in the menu.
			Host.Click(BattleMenuTests.BuildBattleButton(0));
			Assert.True(Host.StepUntil(() => PlayerLoop.LoadedLevel == BattleScene.Level));
			Assert.Equal(0, GlobalScript.LastTeam);
			// The condition is always false, so StepUntil runs all three 0.02 s frames.
			Host.StepUntil(() => false, 3, 0.02f);

			// The others' rounds end as their clients report them; the player destroys both enemy targets.
			server.Store.UpdateSession(Figures(bob, "Training-1", 50, 2, 1, 0));
			server.Store.UpdateSession(Figures(carl, "Training-1", 30, 0, 0, 0));
			BattleScene.Manager.StartLocalPlayer(UnitAbstract.UnitTypes.Helicopter);
			int killer = BattleScene.Manager.LocalPlayer.GetPhotonView().viewID;
			// The loop walks a copy of BlueTargets, so it stays valid if a destroyed target leaves
			// that list; one frame after each hit lets the damage take effect.
			foreach (UnitAbstract target in new List<UnitAbstract>(BattleScene.Bots.BlueTargets))
			{
				target.photonView.RPC("GetDamage", PhotonNetwork.masterClient, 300, target.photonView.viewID, -1, PhotonNetwork.player.ID, killer, 0);
				PlayerLoop.Step(0.02f);
			}
			Assert.True(Host.StepUntil(() => PlayerLoop.LoadedLevel == EndRoundScene.Level));
			EndRoundWin r = EndRoundScene.Results;
			// The grid becomes active only once the room's results arrive, so the labels are read
			// after that.
			Assert.True(Host.StepUntil(() => r.GRID.gameObject.activeSelf));

			Assert.Equal(Localize.Locales["RedTeam"], r.WinTeamName.text);
			Assert.Equal(Localize.Locales["CongratulationsYourTeamWon"], r.Label.text);
			// The higher score comes first, bob's 50 before the player's 6, and carl sits in the
			// defeated team's table.
			Assert.Equal(new[] { "Player1", "Player3" }, new[] { Cell(r.WinTeamTableRows[0], "PlayerName"), Cell(r.WinTeamTableRows[1], "PlayerName") });
			// Scores are padded to eight digits, and the Depths column holds the deaths.
			Assert.Equal("00000050", Cell(r.WinTeamTableRows[0], "Scores"));
			Assert.Equal("2", Cell(r.WinTeamTableRows[0], "Depths"));
			Assert.Equal("1", Cell(r.WinTeamTableRows[0], "Kills"));
			// bob's name stays white, while the player's scores carry the highlight color.
			Assert.Equal(Color.white, r.WinTeamTableRows[0].transform.Find("PlayerName").GetComponent<UILabel>().color);
			Assert.Equal(new Color(233f / 255f, 171f / 255f, 34f / 255f), r.WinTeamTableRows[1].transform.Find("Scores").GetComponent<UILabel>().color);
			Assert.Equal("00000006", Cell(r.WinTeamTableRows[1], "Scores"));
			Assert.Equal("Player2", Cell(r.DefTeamTableRows[0], "PlayerName"));
			// The player's row shows the region flag ru, and the defeated table's second row,
			// which has no player, shows no flag.
			Assert.Equal("ru", r.WinTeamTableRows[1].transform.Find("Flags").GetComponent<UISprite>().spriteName);
			Assert.Equal(string.Empty, r.DefTeamTableRows[1].transform.Find("Flags").GetComponent<UISprite>().spriteName);

			// The expected total works out as two targets at 120 each for +240, no tank kills,
			// +120 for the victory and nothing off for deaths, so 240 + 120 = 360, and the loaded
			// 25000 silver becomes 25360.
			Assert.Equal("[EAAB22]{Targ} x 2:[-] +240 {S}", r.TargetLabel.text);
			Assert.Equal("[EAAB22]{TANK} x 0:[-] +0 {S}", r.TankLabel.text);
			Assert.False(r.BestPlayerLabel.gameObject.activeSelf);
			Assert.Equal("[EAAB22]" + Localize.Locales["Victory"] + ":[-] +120 {S}", r.WinnerLabel.text);
			Assert.False(r.PremiumLabel.gameObject.activeSelf);
			Assert.Equal("[EAAB22]{SKULL} x 0:[-] -0 {S}", r.DeathsLabel.text);
			Assert.Equal("[EAAB22]=[-] 360 {S}", r.TotalLabel.text);
			Assert.Equal(25360, me.Silver);
			Assert.Equal(6, me.XPs);

			// Ending the round leaves Photon, with no connection and no room.
			Assert.False(PhotonNetwork.connected);
			Assert.Null(PhotonNetwork.room);
			List<string> reports = GooglePlayGames.PlayGamesPlatform.Instance.Reports;
			// The destroyed targets and the red team's win are reported, but ACE is absent; the
			// next test sees ACE when the player is best of the team, and here bob is ahead.
			Assert.Contains("progress ACHIEVEMENT_DIRTY_HUNTER_ID 100", reports);
			Assert.Contains("increment ACHIEVEMENT_RED_WINNER_ID 1", reports);
			Assert.DoesNotContain("progress ACHIEVEMENT_ACE_ID 100", reports);
		}
	}

	[Fact]
	public void ResultsAreAskedForUntilTheyComeAndTheBonusesStackBeforeTheDeaths()
	{
		Host.Fresh();
		using (GameServer.Server server = Host.Server())
		{
			Host.LoadProfile();
			GameServer.Profile me = server.Store.Profiles[GlobalScript.DeviceID];
			// One day of premium makes the Premium line appear below.
			me.PremiumUntil = System.DateTime.UtcNow.AddDays(1);
			// Only the player's session exists, so once the figures arrive the player is alone and
			// best of the team.
			server.Store.CreateSession(Form(me, "MapID", "1", "Heli", "heli-v1"));
			// Setting the room and team by hand and loading the results level directly skips the
			// battle.
			GlobalScript.LastRoomName = "MapIsland-1";
			GlobalScript.LastTeam = 0;
			GlobalScript.XPsRate = 3;
			EndRoundScene.Register();
			Application.LoadLevel(EndRoundScene.Level);
			// Over two seconds of frames with no report, the grid stays hidden while
			// RoundResults.aspx is asked for again, at least twice.
			Host.StepUntil(() => false, 40, 0.05f);
			Assert.False(EndRoundScene.Results.GRID.gameObject.activeSelf);
			Assert.True(server.Requests.FindAll(q => q.StartsWith("RoundResults.aspx")).Count >= 2);

			server.Store.UpdateSession(Figures(me, "MapIsland-1", 10, 30, 1, 0));
			EndRoundWin r = EndRoundScene.Results;
			Assert.True(Host.StepUntil(() => r.GRID.gameObject.activeSelf));
			// The expected labels add up as tank +100, best in team +50, victory +75, premium +225
			// (equal to 100 + 50 + 75), and 30 deaths at 20 each for −600; the sum would be 450 −
			// 600 = −150, yet the total shows 0.
			Assert.Equal("[EAAB22]{TANK} x 1:[-] +100 {S}", r.TankLabel.text);
			Assert.Equal("[EAAB22]" + Localize.Locales["the best in the team"] + ":[-] +50 {S}", r.BestPlayerLabel.text);
			Assert.Equal("[EAAB22]" + Localize.Locales["Victory"] + ":[-] +75 {S}", r.WinnerLabel.text);
			Assert.Equal("[EAAB22]Premium:[-] +225 {S}", r.PremiumLabel.text);
			Assert.Equal("[EAAB22]{SKULL} x 30:[-] -600 {S}", r.DeathsLabel.text);
			Assert.Equal("[EAAB22]=[-] 0 {S}", r.TotalLabel.text);
			Assert.Contains("progress ACHIEVEMENT_ACE_ID 100", GooglePlayGames.PlayGamesPlatform.Instance.Reports);
		}
	}

	[Fact]
	public void ASilverBonusLostToATeammateWhoReportsLaterLeavesTheSilverAtTheShownTotal()
	{
		Host.Fresh();
		using (GameServer.Server server = Host.Server())
		{
			Host.LoadProfile();
			GameServer.Profile me = server.Store.Profiles[GlobalScript.DeviceID];
			GameServer.Profile bob = server.Store.ProfileOf(new Dictionary<string, string> { { "DeviceID", "bob" } });
			GameServer.Profile carl = server.Store.ProfileOf(new Dictionary<string, string> { { "DeviceID", "carl" } });
			// Sessions are created for the player, carl and bob, in that order, on map 1.
			foreach (GameServer.Profile p in new[] { me, carl, bob })
				server.Store.CreateSession(Form(p, "MapID", "1", "Heli", "heli-v1"));
			// Records the silver before the round, to compare with the total shown.
			long silver = me.Silver;

			// The player reports first, best of the team so far; the better teammate bob reports after.
			server.Store.UpdateSession(Figures(me, "MapIsland-1", 10, 0, 1, 0));
			server.Store.UpdateSession(Figures(bob, "MapIsland-1", 50, 0, 0, 0));
			GlobalScript.LastRoomName = "MapIsland-1";
			GlobalScript.LastTeam = 0;
			EndRoundScene.Register();
			Application.LoadLevel(EndRoundScene.Level);
			PlayerLoop.Step(0.05f);
			EndRoundWin r = EndRoundScene.Results;
			Assert.True(Host.StepUntil(() => r.GRID.gameObject.activeSelf));
			Assert.False(r.BestPlayerLabel.gameObject.activeSelf);
			Assert.Equal("[EAAB22]=[-] 150 {S}", r.TotalLabel.text);
			Assert.Equal(silver + 150, me.Silver);
		}
	}

	[Fact]
	public void TheRoundFiguresReachTheServerEachPingAndAtOnceAfterADeath()
	{
		Host.Fresh();
		using (GameServer.Server server = Host.Server())
		{
			Host.LoadProfile();
			GameServer.Profile me = server.Store.Profiles[GlobalScript.DeviceID];
			server.Store.CreateSession(Form(me, "MapID", "0", "Heli", "heli-v1"));
			// BattleTests.EnterLoaded enters a loaded battle, and the enemy tank's fire is
			// switched off so the only death is the one this test causes.
			StartScript s = BattleTests.EnterLoaded();
			BattleScene.EnemyTanks[0].GetComponent<WeaponBotFire>().enabled = false;
			GameServer.Session session = server.Store.Sessions[me.UserID];
			GlobalScript.RoundScores = 7;
			// After 7.5 s of frames the 7 scores have not reached the session; within 3 s more
			// they arrive with the next ping.
			Host.StepUntil(() => false, 150, 0.05f);
			Assert.Equal(0, session.Scores);
			Assert.True(Host.StepUntil(() => session.Scores == 7, 60, 0.05f));

			s.StartLocalPlayer(UnitAbstract.UnitTypes.Helicopter);
			UnitAbstract heli = s.LocalPlayer.GetComponent<UnitAbstract>();
			// The hit names the enemy tank as the killer, and the death is sent at once together
			// with the scores of 9 set just before it, without waiting for the ping.
			GlobalScript.RoundScores = 9;
			heli.photonView.RPC("GetDamage", PhotonNetwork.player, 300, heli.photonView.viewID, PhotonNetwork.player.ID, -1, BattleScene.EnemyTanks[0].photonView.viewID, 0);
			Assert.True(Host.StepUntil(() => session.Deaths == 1, 10, 0.05f));
			Assert.Equal(9, session.Scores);
		}
	}

	[Fact]
	public void LeavingABattleOpensTheMenuTurnsTheMapOffAndLandsInTheLoader()
	{
		StartScript s = BattleTests.Enter();
		s.StartLocalPlayer(UnitAbstract.UnitTypes.Helicopter);
		// The menu, exit and leave buttons are added to the battle, with the popup and
		// map-statistics components taken from the scene.
		ShowMenuClick menu = Host.Add<ShowMenuClick>("Menu");
		ShowExitMapPopupClick exit = Host.Add<ShowExitMapPopupClick>("Exit");
		exit.PopUpMenuGO = s.PopUpNGUI;
		exit.MapStatNGUI = s.MapStatNGUI;
		exit.MapStatNGUIUI = s.MapStatNGUIUI;
		MenuButtonClick leave = Host.Add<MenuButtonClick>("Leave");
		PlayerLoop.Step(0.02f);
		// Opening the menu disables the HUD and shows the map statistics; the exit popup then
		// disables both map-statistics components.
		Host.Click(menu);
		Assert.False(s.HUDNGUI.enabled);
		Assert.True(s.MapStatNGUI.gameObject.activeSelf);
		Host.Click(exit);
		Assert.True(s.PopUpNGUI.activeSelf);
		Assert.False(s.MapStatNGUI.enabled);
		Assert.False(s.MapStatNGUIUI.enabled);
		// Leaving drops the room and the connection at once, and the loader level follows within
		// three frames.
		Host.Click(leave);
		Assert.Null(PhotonNetwork.room);
		Assert.False(PhotonNetwork.connected);
		Host.StepUntil(() => false, 3, 0.02f);
		Assert.Equal("SimpleLoader", PlayerLoop.LoadedLevel);
	}

	[Fact]
	public void TheHangarReportsTheScoreAfterASignIn()
	{
		Host.Fresh();
		// Adding the hangar camera with 1234 XPs reports that score to the leaderboard, plus one
		// achievement at full progress, on its first frame.
		GlobalScript.XPs = 1234;
		Host.Add<CameraAnim>("Main Camera");
		PlayerLoop.Step(0.02f);
		Assert.Equal(new[] { "score YOUR_LEADERBOARD_ID 1234", "progress YOUR_ACHIEVEMENT_ID 100" }, GooglePlayGames.PlayGamesPlatform.Instance.Reports);
	}
}
