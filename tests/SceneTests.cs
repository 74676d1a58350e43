/*
 * Runs three scenarios in a battle scene entered through BattleTests.Enter. The first covers the
 * follow camera and the view-menu sliders. The second covers network round trips of several unit
 * types, including buffered copies that interpolate between states. The third covers timed and
 * distance-driven effect components, the water reflection hand-off and a navigation agent's
 * target. Time advances through PlayerLoop.Step or Host.StepUntil, and results are read from the
 * components after those steps.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneTests
{
	[Fact]
	public void TheFollowCameraAndTheViewMenuSetAnglesDistanceAndView()
	{
		StartScript s = BattleTests.Enter();
		s.StartLocalPlayer(UnitAbstract.UnitTypes.Helicopter);
		UnitAbstract heli = s.LocalPlayer.GetComponent<UnitAbstract>();
		HeliMoothCamera follow = s.MainCamera.GetComponent<HeliMoothCamera>();
		// 150 steps of 0.05 s (7.5 s) let the smoothed camera settle; it must then sit 12 units
		// away (to 0 decimals) and face within about 37° of the helicopter's heading (dot above
		// 0.8).
		Host.StepUntil(() => false, 150, 0.05f);
		Assert.Equal(heli.transform, follow.Target);
		Assert.Equal(12f, Vector3.Distance(s.MainCamera.transform.position, heli.transform.position), 0);
		Assert.True(Vector3.Dot(s.MainCamera.transform.forward, heli.transform.forward) > 0.8f);

		Click open = Host.Add<Click>("ViewButton");
		open.GameRoundManager = s.gameObject;
		open.AngleXSlider = Host.Add<UISlider>("AngleX");
		open.AngleYSlider = Host.Add<UISlider>("AngleY");
		Host.Click(open);
		Assert.True(s.ViewMenuCamera.gameObject.activeSelf);
		Assert.False(s.MainMenuCamera.gameObject.activeSelf);
		// The Y slider opens showing the current angle as a fraction of a full turn: 0.3 rad / 2π
		// ≈ 0.0477.
		Assert.Equal(0.3f / 2f / Mathf.PI, open.AngleYSlider.value, 4);

		ChangeCameraAngleX angleX = Host.Add<ChangeCameraAngleX>("SetAngleX");
		angleX.StartScript = s;
		angleX.Slider = open.AngleXSlider;
		// A slider value is a fraction of a full turn: 0.25 × 2π = π/2, written to the unit's
		// first camera setting and to the follow camera. Once settled, the camera looks roughly
		// sideways (|dot| under 0.5).
		open.AngleXSlider.value = 0.25f;
		PlayerLoop.Step(0.05f);
		Assert.Equal(Mathf.PI / 2f, heli.UnitCamerasSettings[0].AngleX, 4);
		Assert.Equal(Mathf.PI / 2f, follow.AngleX, 4);
		Host.StepUntil(() => false, 150, 0.05f);
		Assert.True(Mathf.Abs(Vector3.Dot(s.MainCamera.transform.forward, heli.transform.forward)) < 0.5f);
		Object.Destroy(angleX);

		ChangeCameraAngleY angleY = Host.Add<ChangeCameraAngleY>("SetAngleY");
		angleY.StartScript = s;
		angleY.Slider = open.AngleYSlider;
		// Same full-turn mapping for Y: 0.1 × 2π = 0.2π.
		open.AngleYSlider.value = 0.1f;
		PlayerLoop.Step(0.05f);
		Assert.Equal(0.2f * Mathf.PI, follow.AngleY, 4);
		Object.Destroy(angleY);

		ChangeCameraScale scale = Host.Add<ChangeCameraScale>("Zoom");
		scale.StartScript = s;
		scale.Slider = Host.Add<UISlider>("ZoomSlider");
		// Zoom picks a whole camera setting: at 0.9 it is index 1 (distance 30, field of view 45),
		// and back at 0.1 it is index 0 (distance 12).
		scale.Slider.value = 0.9f;
		PlayerLoop.Step(0.05f);
		Assert.Equal(1, heli.CurrentCameraIndex);
		Assert.Equal(30f, follow.Distance);
		Assert.Equal(45f, s.MainCamera.fieldOfView);
		scale.Slider.value = 0.1f;
		PlayerLoop.Step(0.05f);
		Assert.Equal(0, heli.CurrentCameraIndex);
		Assert.Equal(12f, follow.Distance);

		CameraMenuExit exit = Host.Add<CameraMenuExit>("Back");
		exit.GameRoundManager = s.gameObject;
		s.HelicopterInterface1.SetActive(false);
		Host.Click(exit);
		Assert.False(s.ViewMenuCamera.gameObject.activeSelf);
		Assert.True(s.MainMenuCamera.gameObject.activeSelf);
		Assert.True(s.HelicopterInterface1.activeSelf);
	}

	/// <summary>
	/// Moves network state with no transport: the writer's PhotonView is serialized, and the
	/// resulting object array is deserialized into the reader's view, stamped with the current
	/// network time.
	/// </summary>
	static void RoundTrip(Component writer, Component reader)
	{
		reader.GetComponent<PhotonView>().Deserialize(writer.GetComponent<PhotonView>().Serialize(), PhotonNetwork.time);
	}

	[Fact]
	public void WhatOneCopyWritesAnotherReadsBackAndBufferedCopiesInterpolate()
	{
		StartScript s = BattleTests.Enter();
		PhotonPlayer bob = PhotonNetwork.AddPlayer("Bob");
		bob.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "Team", (byte)1 }, { "REG", "de" } });

		// Tanks: the local tank's state reaches Bob's copy, directly or through its buffer.
		s.StartLocalPlayer(UnitAbstract.UnitTypes.Tank);
		Tolkatel4 mine = s.LocalPlayer.GetComponent<Tolkatel4>();
		mine.CurLivePoints = 200f;
		Tolkatel4 copy = (Tolkatel4)BotTests.RemoteTank(bob, new Vector3(50f, 0f, 50f));
		RoundTrip(mine, copy);
		Assert.Equal(mine.transform.position, copy.transform.position);
		Assert.Equal(200f, copy.CurLivePoints);
		copy.UseBuffers = true;
		PhotonView view = mine.photonView;
		Vector3 a = mine.transform.position;
		object[] first = view.Serialize();
		mine.transform.position = a + new Vector3(10f, 0f, 0f);
		object[] second = view.Serialize();
		// The two states are stamped 0.6 s and 0.4 s in the past and lie 10 units apart in x, so
		// the accepted range a.x + 5 to a.x + 8 starts at their midpoint.
		copy.photonView.Deserialize(first, PhotonNetwork.time - 0.6);
		copy.photonView.Deserialize(second, PhotonNetwork.time - 0.4);
		PlayerLoop.Step(0.02f);
		// Half-way between the two states, and a little on as real time passes.
		Assert.InRange(copy.transform.position.x, a.x + 5f, a.x + 8f);

		// Helicopters: the same through the helicopter's own buffer.
		GameObject heliPrefab = PhotonNetwork.Prefabs["heli-v1"];
		// The prefab's ownerId points to the second player only while the copy is instantiated. It
		// is reset to 0 before PhotonNetwork.Instantiate makes the locally owned helicopter.
		heliPrefab.GetComponent<PhotonView>().ownerId = bob.ID;
		rotorcontrolscript heliCopy = ((GameObject)Object.Instantiate(heliPrefab, new Vector3(0f, 50f, 0f), Quaternion.identity)).GetComponent<rotorcontrolscript>();
		heliPrefab.GetComponent<PhotonView>().ownerId = 0;
		rotorcontrolscript heli = PhotonNetwork.Instantiate("heli-v1", new Vector3(100f, 50f, 100f), Quaternion.identity, 0).GetComponent<rotorcontrolscript>();
		object[] h1 = heli.photonView.Serialize();
		heli.transform.position += new Vector3(0f, 0f, 20f);
		heli.Crashed = true;
		object[] h2 = heli.photonView.Serialize();
		// These states are 0.7 s and 0.3 s old and move z from 100 to 120; the copy must land at
		// 110–113, and it takes the crash flag from the later state.
		heliCopy.photonView.Deserialize(h1, PhotonNetwork.time - 0.7);
		heliCopy.photonView.Deserialize(h2, PhotonNetwork.time - 0.3);
		PlayerLoop.Step(0.02f);
		Assert.InRange(heliCopy.transform.position.z, 110f, 113f);
		Assert.True(heliCopy.Crashed);

		// The static units, the old tank class and the level helper's bot slots.
		StaticTolkatel gun = (StaticTolkatel)BattleScene.EnemyTargets[0], other = (StaticTolkatel)BattleScene.EnemyTargets[1];
		gun.CurLivePoints = 100f;
		RoundTrip(gun, other);
		Assert.Equal(gun.transform.position, other.transform.position);
		Assert.Equal(100f, other.CurLivePoints);

		StaticUnit[] units = { Host.Add<StaticUnit>("S1", false), Host.Add<StaticUnit>("S2", false) };
		foreach (StaticUnit u in units) { u.IsBot = true; u.gameObject.SetActive(true); }
		units[0].CurLivePoints = 42f;
		units[0].IsLive = false;
		RoundTrip(units[0], units[1]);
		Assert.Equal(42f, units[1].CurLivePoints);
		Assert.False(units[1].IsLive);

		// The helper writes the slot count followed by one view ID per slot. Reading it back
		// restores the cleared ActiveUnit from its view ID and resets the respawn timer from 3 to
		// 0.
		LevelHelper.BotRespawnItem slot = BattleScene.Bots.BotRespawnItems[1];
		TankUnitAbstract tank = slot.ActiveUnit;
		object[] slots = BattleScene.Bots.photonView.Serialize();
		Assert.Equal(new object[] { 2, BattleScene.Bots.BotRespawnItems[0].ViewID, tank.photonView.viewID }, slots);
		slot.ActiveUnit = null;
		slot.CurrentRespawnTimer = 3f;
		BattleScene.Bots.photonView.Deserialize(slots, PhotonNetwork.time);
		Assert.Equal(tank, slot.ActiveUnit);
		Assert.Equal(0f, slot.CurrentRespawnTimer);

		// The test component prints one line when written and one when read. Console output goes
		// to a StringWriter for the round trip only and is restored before the comparison.
		GameObject logged = Host.Add<PhotonView>("Logged").gameObject;
		logged.AddComponent<test>();
		System.IO.StringWriter output = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		System.Console.SetOut(output);
		RoundTrip(logged.GetComponent<test>(), logged.GetComponent<test>());
		System.Console.SetOut(console);
		Assert.Equal("Wtiting" + System.Environment.NewLine + "Reading" + System.Environment.NewLine, output.ToString());
	}

	[Fact]
	public void EffectsHideDestroyShowByDistancePassTheTileAndSetTheAgent()
	{
		StartScript s = BattleTests.Enter();
		// One step lets the water tile register its transform with the planar reflection and the
		// water base record the main camera.
		PlayerLoop.Step(0.02f);
		WaterTile tile = Object.FindObjectOfType<WaterTile>();
		Assert.Equal(tile.transform, Object.FindObjectOfType<PlanarReflection>().LastTile);
		Assert.Equal(s.MainCamera, Object.FindObjectOfType<WaterBase>().LastCamera);

		SetActiveFalseAfterTime flash = Host.Add<SetActiveFalseAfterTime>("Flash");
		flash.Timer = 0.5f;
		LocalTimerDestroy smoke = Host.Add<LocalTimerDestroy>("Smoke");
		smoke.timer = 0.7f;
		VisibleControl far = Host.Add<VisibleControl>("Far");
		far.Distance = 50f;
		far.gameObject.AddComponent<MeshRenderer>();
		// Placed 80 units ahead, beyond its 50-unit distance, the renderer must be off; moved to
		// 20 units, it must be on again.
		far.transform.position = s.MainCamera.transform.position + Vector3.forward * 80f;
		// The agent's object is added inactive so that SetDestForAgent has its Target set before
		// the object activates.
		NavMeshAgent agent = Host.Add<NavMeshAgent>("Agent", false);
		SetDestForAgent dest = agent.gameObject.AddComponent<SetDestForAgent>();
		dest.Target = Host.Go("Goal").transform;
		dest.Target.position = new Vector3(1f, 2f, 3f);
		agent.gameObject.SetActive(true);

		// 10 steps of 0.05 s (0.5 s) reach the flash's 0.5 s timer but not the smoke's 0.7 s. The
		// 7 later steps bring the total to 0.85 s, which destroys the smoke, while the reactivated
		// flash is expected to stay on after 0.35 s.
		Host.StepUntil(() => false, 10, 0.05f);
		Assert.False(flash.gameObject.activeSelf);
		Assert.True(smoke != null);
		Assert.False(far.renderer.enabled);
		Assert.Equal(new Vector3(1f, 2f, 3f), agent.destination);
		flash.gameObject.SetActive(true);
		far.transform.position = s.MainCamera.transform.position + Vector3.forward * 20f;
		Host.StepUntil(() => false, 7, 0.05f);
		Assert.True(flash.gameObject.activeSelf);
		Assert.True(far.renderer.enabled);
		Assert.True(smoke == null);
	}
}
