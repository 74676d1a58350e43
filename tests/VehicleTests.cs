/*
 * Runs movement and control scenarios in an entered battle scene. A tank drives, turns, aims and
 * is stopped by a block; static units and an older tank class sit on the terrain. Simple movers
 * respond to axes and keys, and a helicopter tilts, climbs and is held under a ceiling. The
 * battlefield boundary and a crash are checked, and on-screen sticks write the shared control
 * vectors. Input is faked through Input.SetAxis, Input.SetKey and the static GlobalScript
 * LeftCircle and RightCircle, and time advances in fixed steps.
 */
using UnityEngine;
using Xunit;

public class VehicleTests
{
	/// <summary>
	/// Reads the non-public CurrentSpeed inside TankBodyPhysics by field path through Host.Field.
	/// </summary>
	static float Speed(TankUnitAbstract tank) { return Host.Field<float>(tank, "TankBodyPhysics.CurrentSpeed"); }

	[Fact]
	public void TheTankDrivesTurnsTiltsAimsAndIsStoppedByABlock()
	{
		StartScript s = BattleTests.Enter();
		// This tank's prefab has no tower-rotating sound.
		PhotonNetwork.Prefabs["t-80-v1"].GetComponent<TankUnitAbstract>().TankSounds.TowerRotating = null;
		s.StartLocalPlayer(UnitAbstract.UnitTypes.Tank);
		PlayerLoop.Step(0.02f);
		TankUnitAbstract tank = s.LocalPlayer.GetComponent<TankUnitAbstract>();
		Vector3 start = tank.transform.position;
		Input.SetAxis("Vertical", 1f);
		// 1 s of forward input (50 × 0.02 s) must move the tank over 1 unit horizontally and keep
		// it at ground height to 0 decimals. Its up axis must stay within 3° of the terrain
		// normal, which is sampled at x / 400 and z / 400 on the ground terrain.
		Host.StepUntil(() => false, 50, 0.02f);
		Vector3 now = tank.transform.position;
		Assert.True(new Vector2(now.x - start.x, now.z - start.z).magnitude > 1f);
		Assert.Equal(BattleTests.Ground(now), now.y, 0);
		Vector3 normal = BattleScene.Ground.terrainData.GetInterpolatedNormal(now.x / 400f, now.z / 400f);
		Assert.True(Vector3.Angle(tank.transform.up, normal) < 3f);

		float yaw = tank.TankBodyPhysics.AxisYRot;
		Input.SetAxis("Horizontal", 1f);
		Host.StepUntil(() => false, 25, 0.02f);
		// Half a second of right turn (25 steps) must raise AxisYRot by more than 1.
		Assert.True(tank.TankBodyPhysics.AxisYRot > yaw + 1f);
		Input.SetAxis("Vertical", 0f);
		Input.SetAxis("Horizontal", 0f);

		// The right stick raises the barrel to its limit and turns the tower.
		GlobalScript.RightCircle = new Vector2(-1f, 1f);
		Host.StepUntil(() => false, 100, 0.02f);
		float barrel = Host.Field<float>(tank, "TankTurretPhysics.LocalTurretBaseRotation");
		// The barrel ends clamped at MinTurretBaseRotation, and its transform shows that value
		// wrapped into 0–360, so -10 would read 350.
		Assert.Equal(tank.TankTurretPhysics.MinTurretBaseRotation, barrel);
		Assert.Equal(Mathf.Repeat(barrel, 360f), tank.TankTurretPhysics.TurretBase.localEulerAngles.x, 1);
		float tower = Host.Field<float>(tank, "TankTurretPhysics.LocalTowerRotation");
		// The tower must turn past 50 in either direction, and its local yaw must match the
		// wrapped value within 2.
		Assert.True(Mathf.Abs(tower) > 50f);
		Assert.True(Mathf.Abs(Mathf.Repeat(tower, 360f) - tank.TankTurretPhysics.Tower.localEulerAngles.y) < 2f);
		GlobalScript.RightCircle = Vector2.zero;

		// A blocking object puts the tank back to its last free pose and stops it.
		Input.SetAxis("Vertical", 1f);
		Host.StepUntil(() => false, 24, 0.02f);
		Vector3 before = tank.transform.position;
		PlayerLoop.Step(0.02f);
		GameObject rock = new GameObject("Rock");
		// The rock goes 4 units ahead along the last step's motion, as a 4-wide, 10-tall box. Over
		// the 25 steps after the blocked position is recorded, the tank must not get closer to the
		// rock than it was then, beyond 0.01.
		rock.transform.position = tank.transform.position + (tank.transform.position - before).normalized * 4f;
		rock.AddComponent<BoxCollider>().size = new Vector3(4f, 10f, 4f);
		Host.StepUntil(() => false, 2, 0.02f);
		Vector3 blocked = tank.transform.position;
		Host.StepUntil(() => false, 25, 0.02f);
		Assert.True(Vector3.Distance(tank.transform.position, rock.transform.position) >= Vector3.Distance(blocked, rock.transform.position) - 0.01f);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void StaticUnitsSitOnTheTerrainAndTurretsFollowTheirAngles()
	{
		StartScript s = BattleTests.Enter();
		UnitAbstract gun = BattleScene.EnemyTargets[0];
		// The first enemy target already rests at the ground height to 2 decimals.
		Assert.Equal(BattleTests.Ground(gun.transform.position), gun.transform.position.y, 2);

		GameObject go = new GameObject("OldTank");
		// The object stays inactive while the tower, base and barrel chain and the physics structs
		// are filled in, so the component starts with them set; SetToTerrain then places it on the
		// ground.
		go.SetActive(false);
		go.transform.position = new Vector3(100f, 0f, 100f);
		Tolkatel3 old = go.AddComponent<Tolkatel3>();
		old.IsBot = true;
		GameObject tower = new GameObject("Tower"), turretBase = new GameObject("Base"), barrel = new GameObject("Barrel");
		tower.transform.parent = go.transform;
		turretBase.transform.parent = tower.transform;
		barrel.transform.parent = turretBase.transform;
		old.TankTurretPhysics = new Tolkatel3.TankTurretPhysicsStruct { Tower = tower.transform, TurretBase = turretBase.transform, Barrel = barrel.transform, TurretOrientation = tower.transform };
		old.TankBodyPhysics = new Tolkatel3.TankBodyPhysicsStruct();
		old.LeftWheels = old.RightWheels = new Tolkatel3.TankWheelStruct[0];
		go.SetActive(true);
		old.SetToTerrain();
		Assert.Equal(BattleTests.Ground(go.transform.position), go.transform.position.y, 2);
		// Setting the non-public tower rotation to 30 must show as a local tower yaw of 30 after
		// one step.
		typeof(Tolkatel3.TankTurretPhysicsStruct).GetField("LocalTowerRotation", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(old.TankTurretPhysics, 30f);
		PlayerLoop.Step(0.02f);
		Assert.Equal(30f, tower.transform.localEulerAngles.y, 2);
	}

	[Fact]
	public void SimpleMoversMoveWhatTheyAreOn()
	{
		BattleTests.Enter();
		Tolkatel pusher = Host.Add<Tolkatel>("Pusher");
		pusher.gameObject.AddComponent<Rigidbody>();
		Tolkatel2 follower = Host.Add<Tolkatel2>("Follower");
		follower.gameObject.AddComponent<Rigidbody>();
		follower.transform.position = new Vector3(100f, 50f, 100f);
		MouseLook_tc look = Host.Add<MouseLook_tc>("Look");
		look.gameObject.AddComponent<Rigidbody>();
		Input.SetAxis("Vertical", 1f);
		Input.SetAxis("Horizontal", 1f);
		Input.SetAxis("Mouse X", 1f);
		Input.SetAxis("Mouse Y", 1f);
		// One second with all four axes held must move the pusher into negative x and turn it past
		// 40°. The follower, started at (100, 50, 100), must end on the ground with AxisYRot past
		// 40. The mouse look must pitch to 300, which is -60 wrapped.
		Host.StepUntil(() => false, 50, 0.02f);
		Assert.True(pusher.transform.position.x < 0f);
		Assert.True(pusher.transform.eulerAngles.y > 40f);
		Assert.Equal(BattleTests.Ground(follower.transform.position), follower.transform.position.y, 1);
		Assert.True(follower.AxisYRot > 40f);
		Assert.True(look.GetComponent<Rigidbody>().freezeRotation);
		Assert.Equal(300f, look.transform.localEulerAngles.x, 1);

		// While F is held the look does not turn, and a press and release of M also leaves its
		// angles unchanged.
		Input.SetKey(KeyCode.F, true);
		Vector3 held = look.transform.localEulerAngles;
		PlayerLoop.Step(0.02f);
		Assert.Equal(held, look.transform.localEulerAngles);
		Input.SetKey(KeyCode.F, false);
		Input.SetKey(KeyCode.M, true);
		PlayerLoop.Step(0.02f);
		Input.SetKey(KeyCode.M, false);
		PlayerLoop.Step(0.02f);
		Assert.Equal(held, look.transform.localEulerAngles);
	}

	[Fact]
	public void TheHelicopterTiltsTurnsClimbsAndSinksUnderTheCeiling()
	{
		StartScript s = BattleTests.Enter();
		s.StartLocalPlayer(UnitAbstract.UnitTypes.Helicopter);
		Transform heli = s.LocalPlayer.transform;
		Vector3 start = heli.position;
		GlobalScript.LeftCircle = new Vector2(0f, 1f);
		// Forward on the left stick for 5 s (100 × 0.05 s) must pitch the helicopter to 20° and
		// move it along +z.
		Host.StepUntil(() => false, 100, 0.05f);
		Assert.Equal(20f, heli.eulerAngles.x, 0);
		Assert.True(heli.position.z > start.z + 1f);

		GlobalScript.LeftCircle = new Vector2(1f, 0f);
		Host.StepUntil(() => false, 40, 0.05f);
		Assert.Equal(350f, heli.eulerAngles.z, 0);
		// Two seconds of right input must roll it to 350 (-10) and turn its yaw, mapped into -180
		// to 180, more than 5° away from 0.
		Assert.True(Mathf.Abs(Mathf.Repeat(heli.eulerAngles.y + 180f, 360f) - 180f) > 5f);
		GlobalScript.LeftCircle = Vector2.zero;

		float height = heli.position.y;
		GlobalScript.RightCircle = new Vector2(0f, 1f);
		Host.StepUntil(() => false, 200, 0.05f);
		Assert.True(heli.position.y > height + 5f);
		// The ceiling is set 1 unit above the current height. Climbing further must stop exactly
		// at MaxHight, to 3 decimals, and 15 s of descent must then take it more than 5 below.
		s.MaxHight = heli.position.y + 1f;
		Host.StepUntil(() => false, 100, 0.05f);
		Assert.Equal(s.MaxHight, heli.position.y, 3);
		GlobalScript.RightCircle = new Vector2(0f, -1f);
		Host.StepUntil(() => false, 300, 0.05f);
		Assert.True(heli.position.y < s.MaxHight - 5f);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void LeavingTheBattlefieldWarnsThenKills()
	{
		StartScript s = BattleTests.Enter();
		s.StartLocalPlayer(UnitAbstract.UnitTypes.Helicopter);
		rotorcontrolscript heli = s.LocalPlayer.GetComponent<rotorcontrolscript>();
		// At 270 units from BattleFieldCenter the warning shows and the helicopter lives; at 330
		// it dies and the dead timer starts, so the kill distance lies between the two.
		heli.transform.position = s.BattleFieldCenter.position + new Vector3(270f, 100f, 0f);
		PlayerLoop.Step(0.02f);
		Assert.True(s.ReturnToBattleField.activeSelf);
		Assert.True(heli.IsLive);
		heli.transform.position = s.BattleFieldCenter.position + new Vector3(330f, 100f, 0f);
		PlayerLoop.Step(0.02f);
		Assert.False(heli.IsLive);
		Assert.True(s.DeadTimerEnabled);
	}

	[Fact]
	public void ACollisionCrashesTheHelicopter()
	{
		StartScript s = BattleTests.Enter();
		s.StartLocalPlayer(UnitAbstract.UnitTypes.Helicopter);
		rotorcontrolscript heli = s.LocalPlayer.GetComponent<rotorcontrolscript>();
		Transform blades = heli.CurrentLopastiTransform;
		PlayerLoop.Step(0.05f);
		Quaternion spinning = blades.localRotation;
		PlayerLoop.Step(0.05f);
		Assert.NotEqual(spinning, blades.localRotation);

		Vector3 p = heli.transform.position;
		// Half a unit below the ground must crash the helicopter within 3 steps. It then has
		// gravity on, the original rotor shown, the current blade renderer off, two explosion
		// instances and a depth counter of 1.
		p.y = BattleTests.Ground(p) - 0.5f;
		heli.transform.position = p;
		Host.StepUntil(() => false, 3, 0.02f);
		Assert.True(heli.Crashed);
		Assert.False(heli.IsLive);
		Assert.True(heli.GetComponent<Rigidbody>().useGravity);
		Assert.True(heli.OriginalRotor.GetComponent<Renderer>().enabled);
		Assert.False(heli.CurrentLopastiTransform.GetComponent<Renderer>().enabled);
		Assert.Equal(2, System.Array.FindAll(Object.FindObjectsOfType<LocalTimerDestroy>(), t => t.name == "Explosion(Clone)").Length);
		Assert.Equal(1, GlobalScript.MyDepthCounter);
		// The status line must fill within 5 steps with the colour-tagged player name before the
		// localized crashed text, and after that the blades must stop turning.
		Host.StepUntil(() => s.StatusLabel.text != string.Empty, 5, 0.02f);
		Assert.Equal("[bd5151]Player1[-] " + Localize.Locales["crashed"], s.StatusLabel.text);
		spinning = blades.localRotation;
		PlayerLoop.Step(0.05f);
		Assert.Equal(spinning, blades.localRotation);
	}

	[Fact]
	public void TheOnScreenSticksDriveTheControls()
	{
		Host.Fresh();
		foreach (bool right in new[] { false, true })
		{
			NGUIJoystick stick = Host.Add<NGUIJoystick>("Stick");
			UI2DSprite sprite = stick.gameObject.AddComponent<UI2DSprite>();
			sprite.width = 200;
			sprite.height = 100;
			stick.RightStick = right;
			stick.transform.localPosition = new Vector3(50f, -25f, 0f);
			PlayerLoop.Step(0.02f);
			Assert.Equal(new Vector2(0.25f, -0.25f), right ? GlobalScript.RightCircle : GlobalScript.LeftCircle);
		}
	}
}
