using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Battle-scene tests. Each one starts from Host.Fresh, so no state carries over from an earlier
/// test.
/// </summary>
public class BattleTests
{
	/// <summary>The training level entered for a team after the loader, as NetworkClick enters it, its first frames run.</summary>
	public static StartScript Enter(int team = 0)
	{
		// The profile is loaded inside a server scope. That server is disposed before the level is
		// entered, so the battle itself runs with no server.
		Host.Fresh();
		using (Host.Server()) Host.LoadProfile();
		return EnterLoaded(team);
	}

	/// <summary>The training level entered for a team once the profile is loaded, its first frames run.</summary>
	public static StartScript EnterLoaded(int team = 0)
	{
		// Reset the statics that an earlier round could have changed: the death counter, the
		// chosen prefab and both circle inputs.
		GlobalScript.MyDepthCounter = 0;
		GlobalScript.LocalPrefabName = "heli-v1";
		GlobalScript.LeftCircle = GlobalScript.RightCircle = Vector2.zero;
		// A fixed seed makes the random choices in the level repeat from run to run, so the spawn
		// checks below hold every time.
		Random.seed = 7;
		BattleScene.Register();
		BattleScene.Enter(team);
		// A predicate that is never true runs exactly the given number of steps, here 3 frames of
		// 0.02 s.
		Host.StepUntil(() => false, 3, 0.02f);
		return BattleScene.Manager;
	}

	/// <summary>
	/// Terrain height under a world point.
	/// </summary>
	public static float Ground(Vector3 p)
	{
		// GetInterpolatedHeight takes coordinates from 0 to 1, and the terrain is taken to be 400
		// units across. For example, x = 200 becomes 0.5.
		return BattleScene.Ground.terrainData.GetInterpolatedHeight(p.x / 400f, p.z / 400f);
	}

	[Fact]
	public void WithoutAConnectionTheBattleSendsToTheLoader()
	{
		Host.Fresh();
		BattleScene.Register();
		// Loading the battle with no Photon connection must bounce to the loader within two
		// frames.
		Application.LoadLevel(BattleScene.Level);
		Host.StepUntil(() => false, 2, 0.02f);
		Assert.Equal("SimpleLoader", PlayerLoop.LoadedLevel);
	}

	[Fact]
	public void TheRoundManagerSetsUpTheLevelChatAndMapBrief()
	{
		StartScript s = Enter();
		Assert.Equal("Training-1", GlobalScript.LastRoomName);
		Assert.Equal(s.StartCameraPosition.position, s.MainCamera.transform.position);
		Assert.Equal(150f, s.MainCamera.layerCullDistances[0]);
		Assert.True(s.MapStatNGUI.gameObject.activeSelf);

		// Sixty frames let the team lists fill. Free slots show the localized "empty" text.
		Host.StepUntil(() => false, 60, 0.02f);
		Assert.Equal("Player1", s.RedTeamNamesLabels[0].text);
		Assert.Equal(Color.yellow, s.RedTeamNamesLabels[0].color);
		Assert.Equal("ru", s.RedTeamNamesFlags[0].spriteName);
		Assert.Equal(Localize.Locales["empty"], s.RedTeamNamesLabels[1].text);
		Assert.Equal(Localize.Locales["empty"], s.BlueTeamNamesLabels[0].text);

		UILabel chat = s.Chat.transform.Find("Label").GetComponent<UILabel>();
		UIInput input = s.Chat.transform.Find("Input").GetComponent<UIInput>();
		input.value = "go left";
		s.ChatSendToTeam();
		// A team message puts the sender and the text inside one colour tag. An all-chat message
		// colours only the sender and shows the text in white.
		Assert.EndsWith("[ff6666][Player1]: go left[-]", chat.text);
		Assert.Equal(string.Empty, input.value);
		input.value = "hello";
		s.ChatSendToAll();
		Assert.EndsWith("[ff6666][Player1]: [-][ffffff]hello[-]", chat.text);
		string shown = chat.text;
		// A message for team 1 leaves the chat of this team-0 player unchanged.
		s.ChatStringReceived("for blue only", 1);
		Assert.Equal(shown, chat.text);
	}

	[Fact]
	public void StartingAsAHelicopterSpawnsNearTheBaseWithItsWeaponButtons()
	{
		StartScript s = Enter();
		s.StartLocalPlayer(UnitAbstract.UnitTypes.Helicopter);
		GameObject heli = s.LocalPlayer;
		Assert.Equal("LocalPlayer", heli.name);
		Assert.NotNull(heli.GetComponent<rotorcontrolscript>());
		Vector3 offset = heli.transform.position - s.RedBase.position;
		// The spawn lies within 65 units of the base on the ground plane. The extra 0.01 absorbs
		// float rounding.
		Assert.True(new Vector2(offset.x, offset.z).magnitude <= 65.01f);
		// The height is 20 above the ground or above 8, whichever is higher, checked to 2 decimal
		// places.
		Assert.Equal(Mathf.Max(Ground(heli.transform.position), 8f) + 20f, heli.transform.position.y, 2);
		// The true argument includes inactive children, so every part of the helicopter must be on
		// layer 14.
		Assert.All(heli.GetComponentsInChildren<Transform>(true), t => Assert.Equal(14, t.gameObject.layer));
		Assert.Equal(1, s.WeaponButtonGridGO.transform.childCount);
		Assert.Equal(heli.GetComponent<UnitAbstract>(), s.WeaponButtonGridGO.transform.GetChild(0).GetComponent<WeaponAbstract>().Unit);
		Assert.True(s.HUDNGUI.enabled);
		Assert.False(s.MapStatNGUI.gameObject.activeSelf);
		Assert.True(s.HelicopterInterface1.activeSelf);
		Assert.Contains(heli.GetComponent<UnitAbstract>(), s.LevelHelper.RedPlayers);
		Assert.Equal(heli, s.ShadowScript.target);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void StartingAsATankTakesOverABotOfTheTeamAndItsSlot()
	{
		StartScript s = Enter();
		UnitAbstract bot = BattleScene.FriendlyTank;
		Vector3 where = bot.transform.position;
		// The team has no support bot to take over: the player stays on the map.
		s.StartLocalPlayer(UnitAbstract.UnitTypes.Support);
		// Compared with == null rather than Assert.Null, because a destroyed Unity object only
		// equals null through Unity's overloaded operator.
		Assert.True(s.LocalPlayer == null);
		Assert.False(s.HUDNGUI.enabled);
		Assert.True(s.MapStatNGUI.gameObject.activeSelf);
		s.StartLocalPlayer(UnitAbstract.UnitTypes.Tank);
		// Destroy takes effect at the end of the frame, so one step is needed before the bot reads
		// as gone.
		PlayerLoop.Step(0.02f);
		Assert.True(bot == null);
		TankUnitAbstract tank = s.LocalPlayer.GetComponent<TankUnitAbstract>();
		Assert.Equal(UnitAbstract.UnitTypes.Tank, tank.UnitType);
		Assert.False(tank.IsBot);
		// Only x and z are compared, because the height is free to differ after the takeover.
		Assert.Equal(where.x, tank.transform.position.x, 3);
		Assert.Equal(where.z, tank.transform.position.z, 3);
		LevelHelper.BotRespawnItem slot = s.LevelHelper.BotRespawnItems[0];
		Assert.Equal(tank, slot.ActiveUnit);
		Assert.Equal(tank.photonView.viewID, slot.ViewID);
		Assert.True(s.TankInterface2.activeSelf);
		Assert.False(s.HelicopterInterface1.activeSelf);
	}

	[Fact]
	public void MenusTimersAndStatusLinesFollowTheBattle()
	{
		StartScript s = Enter();
		// The respawn timer runs before the first unit may be chosen.
		Assert.False(s.LevelHelper.UnitTypeSelector.activeSelf);
		// For 20 steps of 0.5 s, that is 10 s, the selector stays hidden. Then it gets up to
		// another 10 s to appear.
		Host.StepUntil(() => false, 20, 0.5f);
		Assert.False(s.LevelHelper.UnitTypeSelector.activeSelf);
		Assert.True(Host.StepUntil(() => s.LevelHelper.UnitTypeSelector.activeSelf, 20, 0.5f));
		Assert.False(s.FightButton.gameObject.activeSelf);

		// Escape with no unit toggles the pop-up menu and the map.
		Input.SetKey(KeyCode.Escape, true);
		PlayerLoop.Step(0.02f);
		Input.SetKey(KeyCode.Escape, false);
		Assert.True(s.PopUpNGUI.activeSelf);
		Assert.False(s.MapStatNGUI.gameObject.activeSelf);
		Input.SetKey(KeyCode.Escape, true);
		PlayerLoop.Step(0.02f);
		Input.SetKey(KeyCode.Escape, false);
		Assert.False(s.PopUpNGUI.activeSelf);

		// With a unit, Escape opens the battle menu and the Fight button takes the player back.
		s.StartLocalPlayer(UnitAbstract.UnitTypes.Helicopter);
		PlayerLoop.Step(0.02f);
		Assert.True(s.FightButton.gameObject.activeSelf);
		Input.SetKey(KeyCode.Escape, true);
		PlayerLoop.Step(0.02f);
		Input.SetKey(KeyCode.Escape, false);
		Assert.False(s.HUDNGUI.enabled);
		Assert.True(s.MapStatNGUI.gameObject.activeSelf);
		// The click handler is added and wired here so the test can drive the Fight button.
		FightButtonClick fight = s.FightButton.gameObject.AddComponent<FightButtonClick>();
		fight.UnitTypeSelector = s.LevelHelper.UnitTypeSelector;
		Host.Click(fight);
		Assert.True(s.HUDNGUI.enabled);
		Assert.False(s.MapStatNGUI.gameObject.activeSelf);
		Assert.False(s.LevelHelper.UnitTypeSelector.activeSelf);

		// Status lines show one at a time, each for the length of the tween.
		s.LeavePlayer("Bob");
		// "second" is pushed after Bob's line but is shown first. The lines come off a stack, last
		// in first out.
		s.StatusLinesStack.Push("second");
		PlayerLoop.Step(0.1f);
		Assert.Equal("second", s.StatusLabel.text);
		PlayerLoop.Step(0.5f);
		Assert.Equal("second", s.StatusLabel.text);
		// Bob's line shows only once "second" has run its full tween.
		Host.StepUntil(() => s.StatusLabel.text != "second", 30, 0.1f);
		Assert.Equal("Bob " + Localize.Locales["left the battle"], s.StatusLabel.text);

		// The death timer counts down, then the unit goes and the menu opens.
		s.LocalPlayer.GetComponent<UnitAbstract>().DeadAction();
		Assert.True(s.DeadTimerEnabled);
		PlayerLoop.Step(1f);
		PlayerLoop.Step(1f);
		// The seconds left sit on their own line between the two localized texts. After two 1 s
		// steps the label reads 44.
		Assert.Equal(Localize.Locales["respawn after "] + System.Environment.NewLine + "44" + Localize.Locales[" seconds"], s.RespLabel1.text);
		Host.StepUntil(() => !s.DeadTimerEnabled, 60, 1f);
		PlayerLoop.Step(0.02f);
		Assert.True(s.LocalPlayer == null);
		Assert.True(s.MapStatNGUI.gameObject.activeSelf);
	}

	[Fact]
	public void ConnectionLossAndTheInstantRespawnPrice()
	{
		StartScript s = Enter();
		using (GameServer.Server server = Host.Server())
		{
			// The server needs a profile for this device, or the coin removal has nothing to be
			// stored against.
			server.Store.ProfileOf(new Dictionary<string, string> { { "DeviceID", SystemInfo.deviceUniqueIdentifier } });
			GlobalScript.DeviceID = SystemInfo.deviceUniqueIdentifier;
			GlobalScript.GoldCoins = 30;
			s.Remove5GoldCoins();
			Assert.Equal(25, GlobalScript.GoldCoins);
			// The coins change locally at once. The server copy catches up over later steps.
			Assert.True(Host.StepUntil(() => server.Store.Profiles[GlobalScript.DeviceID].Gold == 25));
		}
		// A timeout leads to ConnectionFail, while a plain Disconnect leads to SimpleLoader.
		PhotonNetwork.DropConnection(DisconnectCause.TimeoutDisconnect);
		Host.StepUntil(() => false, 3, 0.02f);
		Assert.Equal("ConnectionFail", PlayerLoop.LoadedLevel);

		// The first case has left the battle, so the level is entered again.
		s = Enter();
		PhotonNetwork.Disconnect();
		Host.StepUntil(() => false, 3, 0.02f);
		Assert.Equal("SimpleLoader", PlayerLoop.LoadedLevel);
	}
}
