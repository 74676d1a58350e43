// A battle level's objects as the level holds them, built as the engine loads them: the round
// manager (StartScript) on GameRoundManager, the training level's helper on Bots, a terrain,
// water, the two bases, the cameras and interfaces, enemy bot tanks, a friendly bot tank and each
// team's artillery targets; and the prefabs the client instantiates by name (helicopter, tanks,
// shell, explosion, hole, wreck), with the weapon button, the sight and the unit marker.
// Art is blank: objects carry only the components the scripts use.
using System.Collections.Generic;
using UnityEngine;

public static class BattleScene
{
	/// <summary>
	/// Name under which Register hands Build to PlayerLoop and which Enter passes to
	/// Application.LoadLevel; Program also compares PlayerLoop.LoadedLevel with it to tell when the
	/// battle has loaded and when it has been left.
	/// </summary>
	public const string Level = "Training";
	/// <summary>
	/// Layer 8 splits the rendering: the main camera's mask ~(1 &lt;&lt; 8) draws every layer
	/// except 8 (1 &lt;&lt; 8 is 256), and the UI camera draws only 8. Every object built under the
	/// UI root, plus the weapon button, sight and marker assets, must sit on it.
	/// </summary>
	public const int UILayer = 8;

	/// <summary>
	/// Set by Build each time the level loads; Program reads Manager and Bots once the level is
	/// loaded, so they are null before then.
	/// </summary>
	public static StartScript Manager;
	public static TrainingLevelHelper Bots;
	public static Terrain Ground;
	public static Camera MainCamera;
	/// <summary>
	/// Cleared at the start of Build, so a second load of the level does not keep the previous
	/// load's units.
	/// </summary>
	public static List<UnitAbstract> EnemyTanks = new List<UnitAbstract>();
	public static List<UnitAbstract> EnemyTargets = new List<UnitAbstract>();
	/// <summary>
	/// FriendlyTank and EnemyTanks[0] are the two tanks that Build turns into the helper's respawn
	/// items.
	/// </summary>
	public static UnitAbstract FriendlyTank;
	public static UnitAbstract FriendlyTarget;

	/// <summary>Registers the level, the end-of-round level and the prefabs.</summary>
	public static void Register()
	{
		// Build is only handed over here; the level's objects are made when PlayerLoop loads
		// "Training", not at registration.
		PlayerLoop.RegisterLevel(Level, Build);
		EndRoundScene.Register();
		// The decal is registered first because the Shell prefab keeps it as createThis. It
		// destroys itself after 1 second; explosions last 2 seconds and shells 3.
		GameObject decal = Prefab("Decal", go => go.AddComponent<LocalTimerDestroy>().timer = 1f);
		Prefab("Explosion", go => go.AddComponent<LocalTimerDestroy>().timer = 2f);
		// Wreck and Shell must be registered before the tank and helicopter prefabs. Unit looks up
		// "Wreck", and for bots "Shell", in PhotonNetwork.Prefabs by name, and WeaponButton looks
		// up "Shell".
		Prefab("Wreck", go => go.AddComponent<ParticleEmitter>());
		Prefab("Shell", go =>
		{
			MoveWithRaycast shell = go.AddComponent<MoveWithRaycast>();
			shell.SpeedZ = 400f;
			shell.createThis = decal;
			go.AddComponent<LocalTimerDestroy>().timer = 3f;
		});
		Prefab("heli-v1", go => Helicopter(go));
		Prefab("t-80-v1", go => Tank(go, UnitAbstract.UnitTypes.Tank, false));
		Prefab("bmd-3-v2", go => Tank(go, UnitAbstract.UnitTypes.Support, false));
		// The bot prefabs differ only in team: Tank does not set one, so it is assigned
		// afterwards. These two names are the PrefabName values chosen for the respawn items in
		// Build.
		Prefab("bot-t-80-red", go => { Tank(go, UnitAbstract.UnitTypes.Tank, true); go.GetComponent<UnitAbstract>().Team = 0; });
		Prefab("bot-t-80-blue", go => { Tank(go, UnitAbstract.UnitTypes.Tank, true); go.GetComponent<UnitAbstract>().Team = 1; });
	}

	/// <summary>
	/// Each prefab gets a PhotonView before its build step runs, then is stored in
	/// PhotonNetwork.Prefabs under its name, which is how the client finds it when instantiating by
	/// name. The asset is also returned so a later prefab can refer to it, as Shell does with the
	/// decal.
	/// </summary>
	static GameObject Prefab(string name, System.Action<GameObject> build)
	{
		GameObject go = PlayerLoop.CreateAsset(name);
		go.AddComponent<PhotonView>();
		build(go);
		PhotonNetwork.Prefabs[name] = go;
		return go;
	}

	/// <summary>
	/// Parents the new object first, so localPosition is relative to the parent, and copies the
	/// parent's layer. That copy is what puts every child of the UI root, button, sight and marker
	/// on UILayer.
	/// </summary>
	static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		go.layer = parent.layer;
		return go;
	}

	/// <summary>
	/// Adds component T to a new child at the parent's origin and returns the component rather than
	/// the object.
	/// </summary>
	static T Ui<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name, Vector3.zero).AddComponent<T>();
	}

	/// <summary>Builds the level's objects, each activated once its fields are set, as a loaded level's are.</summary>
	static void Build()
	{
		EnemyTanks.Clear();
		EnemyTargets.Clear();
		TerrainAndWater();

		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		MainCamera = cam.AddComponent<Camera>();
		// All layers except UILayer; the child "Near" camera below has mask 0 and so draws
		// nothing.
		MainCamera.cullingMask = ~(1 << UILayer);
		cam.AddComponent<HeliMoothCamera>();
		Child(cam, "Near", Vector3.zero).AddComponent<Camera>().cullingMask = 0;

		GameObject ui = new GameObject("UI Root");
		ui.layer = UILayer;
		Camera uiCam = ui.AddComponent<Camera>();
		uiCam.orthographic = true;
		uiCam.cullingMask = 1 << UILayer;
		ui.AddComponent<UICamera>();

		GameObject manager = new GameObject("GameRoundManager");
		// The manager stays inactive while StartScript's fields are filled and is activated at the
		// end of the section, so its scripts first run with every reference already set.
		manager.SetActive(false);
		// Scene views use fixed, distinct IDs: 1 for the manager, 2 for the level helper, 10–12
		// for red bots and 20–22 for blue bots.
		manager.AddComponent<PhotonView>().viewID = 1;
		Manager = manager.AddComponent<StartScript>();
		StartScript s = Manager;
		s.StartCameraPosition = Child(manager, "StartCameraPosition", new Vector3(200f, 60f, -40f)).transform;
		// Looks along (0, -50, 190) from (200, 60, -40); one step along that vector ends at (200,
		// 10, 150), down toward the field from behind the red side.
		s.StartCameraPosition.rotation = Quaternion.LookRotation(new Vector3(0f, -50f, 190f));
		s.MainCamera = MainCamera;
		s.ShadowScript = manager.AddComponent<CharacterShadow>();
		s.LinkToPlayersContainer = new GameObject("Players");
		s.RespLabel1 = Ui<UILabel>(ui, "RespawnLabel");
		s.Score = Ui<UILabel>(ui, "Score");
		s.AddScore = Ui<UILabel>(ui, "AddScore");
		s.AddScoreTweener = s.AddScore.gameObject.AddComponent<UITweener>();
		// Both tweeners start disabled and are left for StartScript to enable.
		s.AddScoreTweener.enabled = false;
		s.StatusLabel = Ui<UILabel>(ui, "StatusLabel");
		s.StatusLabelTweener = s.StatusLabel.gameObject.AddComponent<UITweener>();
		s.StatusLabelTweener.enabled = false;
		s.FriendlyFireWarningGO = Child(ui, "FriendlyFire", Vector3.zero);
		s.DeadCameraLabel = Ui<UILabel>(ui, "DeadCameraLabel");
		s.DeadCameraFlag = Ui<UISprite>(ui, "DeadCameraFlag");
		s.ReturnToBattleField = Child(ui, "ReturnToBattleField", Vector3.zero);
		s.ReturnToBattleField.SetActive(false);
		// The centre (200, 0, 200) is the middle of the 400 by 400 terrain; the red base at z 90
		// and the blue base at z 310 are each 110 units from it.
		s.BattleFieldCenter = Child(manager, "BattleFieldCenter", new Vector3(200f, 0f, 200f)).transform;
		s.BattleFieldRadiusMin = 250f;
		s.BattleFieldRadiusMax = 320f;
		s.RedBase = Child(manager, "RedBase", new Vector3(200f, 0f, 90f)).transform;
		s.BlueBase = Child(manager, "BlueBase", new Vector3(200f, 0f, 310f)).transform;
		s.HUDNGUI = Ui<Camera>(ui, "HUD");
		s.HUDNGUI.cullingMask = 0;
		s.HUDNGUIUI = s.HUDNGUI.gameObject.AddComponent<UICamera>();
		s.MapStatNGUI = Ui<Camera>(ui, "MapStat");
		s.MapStatNGUI.cullingMask = 0;
		s.MapStatNGUIUI = s.MapStatNGUI.gameObject.AddComponent<UICamera>();
		s.ViewMenuCamera = Ui<UICamera>(ui, "ViewMenu");
		s.ViewMenuCamera.gameObject.SetActive(false);
		s.MainMenuCamera = Ui<UICamera>(ui, "MainMenu");
		s.PopUpNGUI = Child(ui, "PopUp", Vector3.zero);
		s.PopUpNGUI.SetActive(false);
		s.DeadCamera = Child(ui, "DeadCamera", Vector3.zero);
		s.DeadCamera.SetActive(false);
		s.HelicopterInterface1 = Child(ui, "HelicopterInterface1", Vector3.zero);
		s.HelicopterInterface2 = Child(ui, "HelicopterInterface2", Vector3.zero);
		s.TankInterface1 = Child(ui, "TankInterface1", Vector3.zero);
		s.TankInterface2 = Child(ui, "TankInterface2", Vector3.zero);
		s.WeaponButtonGridGO = Child(ui, "WeaponButtons", Vector3.zero);
		s.WeaponButtonGrid = s.WeaponButtonGridGO.AddComponent<UIGrid>();
		s.LiveProgressBar = Ui<UISlider>(ui, "Live");
		s.LiveLabel = Ui<UILabel>(ui, "LiveLabel");
		s.FightButton = Ui<UIButton>(ui, "Fight");
		s.Chat = Child(ui, "Chat", Vector3.zero);
		Ui<UILabel>(s.Chat, "Label");
		Ui<UIInput>(s.Chat, "Input");
		s.RedTeamNamesLabels = new List<UILabel>();
		s.BlueTeamNamesLabels = new List<UILabel>();
		s.RedTeamNamesFlags = new List<UISprite>();
		s.BlueTeamNamesFlags = new List<UISprite>();
		// Four name labels and four flag sprites per team, one of each per loop pass.
		for (int i = 0; i < 4; i++)
		{
			s.RedTeamNamesLabels.Add(Ui<UILabel>(ui, "RedName" + i));
			s.RedTeamNamesFlags.Add(Ui<UISprite>(ui, "RedFlag" + i));
			s.BlueTeamNamesLabels.Add(Ui<UILabel>(ui, "BlueName" + i));
			s.BlueTeamNamesFlags.Add(Ui<UISprite>(ui, "BlueFlag" + i));
		}

		manager.SetActive(true);

		// Team 0 (red) holds the south, team 1 (blue) the north.
		FriendlyTank = SceneBot("RedTank", Tank, UnitAbstract.UnitTypes.Tank, 0, new Vector3(215f, 0f, 60f), 0f, 10);
		// Only the first red artillery is kept in a field; the second is created but not stored
		// anywhere here.
		FriendlyTarget = SceneBot("RedArtillery", Target, UnitAbstract.UnitTypes.Target, 0, new Vector3(180f, 0f, 30f), 0f, 11);
		SceneBot("RedArtillery2", Target, UnitAbstract.UnitTypes.Target, 0, new Vector3(220f, 0f, 30f), 0f, 12);
		// EnemyTanks[0] is read below when the respawn items are built, so this add must come
		// first.
		EnemyTanks.Add(SceneBot("BlueTank", Tank, UnitAbstract.UnitTypes.Tank, 1, new Vector3(200f, 0f, 300f), 180f, 20));
		EnemyTargets.Add(SceneBot("BlueArtillery", Target, UnitAbstract.UnitTypes.Target, 1, new Vector3(180f, 0f, 370f), 180f, 21));
		EnemyTargets.Add(SceneBot("BlueArtillery2", Target, UnitAbstract.UnitTypes.Target, 1, new Vector3(220f, 0f, 370f), 180f, 22));
		// The level helper comes after the units, so the units update first and its target lists
		// are filled before it looks at them, as the project's script order has it.
		GameObject bots = new GameObject("Bots");
		// Inactive until every field and respawn item is set, for the same reason as the manager.
		bots.SetActive(false);
		bots.AddComponent<PhotonView>().viewID = 2;
		Bots = bots.AddComponent<TrainingLevelHelper>();
		Bots.ScoreCard = Ui<UILabel>(ui, "ScoreCard");
		Bots.RedTeamLabel = Ui<UILabel>(ui, "RedTeam");
		Bots.BlueTeamLabel = Ui<UILabel>(ui, "BlueTeam");
		Bots.UnitTypeSelector = Child(ui, "UnitTypeSelector", Vector3.zero);
		Bots.UnitTypeSelector.SetActive(false);
		// Bots come back 20 seconds after dying, at the respawn points built below.
		Bots.BotRespawnTime = 20f;
		s.LevelHelper = Bots;
		int slot = 0;
		// Slot 0 is the red tank and slot 1 the blue. Each point copies the tank's position as it
		// stands when this loop runs and its AxisYRot as the point's yaw. The casts hold because
		// Tank adds a Tolkatel4, which Turret accepts as a TankUnitAbstract.
		foreach (UnitAbstract tank in new[] { FriendlyTank, EnemyTanks[0] })
		{
			GameObject point = Child(bots, "Respawn" + slot, tank.transform.position);
			point.transform.rotation = Quaternion.Euler(0f, ((TankUnitAbstract)tank).TankBodyPhysics.AxisYRot, 0f);
			// Team 0 respawns from "bot-t-80-red" and any other team from "bot-t-80-blue".
			Bots.BotRespawnItems.Add(new LevelHelper.BotRespawnItem { ID = slot++, ActiveUnit = (TankUnitAbstract)tank, PrefabName = tank.Team == 0 ? "bot-t-80-red" : "bot-t-80-blue", RespawnPoint = point.transform });
		}
		bots.SetActive(true);
	}

	static void TerrainAndWater()
	{
		GameObject ground = new GameObject("Terrain");
		Ground = ground.AddComponent<Terrain>();
		TerrainData data = new TerrainData();
		data.size = new Vector3(400f, 60f, 400f);
		// 33 matches the 33 by 33 array passed to SetHeights; a different array size would not
		// fill the heightmap.
		data.heightmapResolution = 33;
		float[,] heights = new float[33, 33];
		for (int y = 0; y < 33; y++)
			for (int x = 0; x < 33; x++)
				heights[y, x] = 0.2f + 0.05f * (float)(System.Math.Sin(x * 0.4) * System.Math.Sin(y * 0.3));
		data.SetHeights(0, 0, heights);
		Ground.terrainData = data;
		ground.AddComponent<TerrainCollider>();

		GameObject water = new GameObject("Water");
		water.transform.position = new Vector3(200f, 8f, 200f);
		water.AddComponent<PlanarReflection>();
		water.AddComponent<WaterBase>();
		GameObject tile = Child(water, "Tile", Vector3.zero);
		tile.AddComponent<MeshRenderer>();
		tile.AddComponent<WaterTile>();
	}

	/// <summary>A bot of the level: a scene view the master client owns, placed on the terrain by its script.</summary>
	static UnitAbstract SceneBot(string name, System.Action<GameObject, UnitAbstract.UnitTypes, bool> build, UnitAbstract.UnitTypes type, int team, Vector3 position, float yaw, int viewID)
	{
		GameObject go = new GameObject(name);
		// The bot's position, view ID, components, team and yaw are all set while it is inactive,
		// so its scripts start with them in place.
		go.SetActive(false);
		go.transform.position = position;
		go.AddComponent<PhotonView>().viewID = viewID;
		// The bot flag is always true here, whatever the caller builds. Target depends on this,
		// because it looks up the WeaponBotFire that Unit adds only for bots.
		build(go, type, true);
		UnitAbstract unit = go.GetComponent<UnitAbstract>();
		unit.Team = team;
		// Also applies to artillery targets, since StaticTolkatel is passed to Turret as a
		// TankUnitAbstract.
		if (unit is TankUnitAbstract) ((TankUnitAbstract)unit).TankBodyPhysics.AxisYRot = yaw;
		go.SetActive(true);
		// SetToTerrain is called only after activation; it is the step that places static targets
		// on the ground.
		if (unit is StaticTolkatel) ((StaticTolkatel)unit).SetToTerrain();
		return unit;
	}

	/// <summary>What every unit carries: a collider shells hit, the aim point, two camera views, a weapon and the death effects.</summary>
	static void Unit(GameObject go, UnitAbstract unit, UnitAbstract.UnitTypes type, bool bot, Vector3 size)
	{
		// The box is raised by half its height so its bottom lies at the object's origin. For a
		// tank of size (3, 2, 6), the centre and TargetPoint are at y 1 and the muzzle starts at
		// (0, 2, 3.5).
		go.tag = "BotWC";
		unit.UnitType = type;
		unit.IsBot = bot;
		unit.UnitName = go.name;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.center = Vector3.up * size.y * 0.5f;
		unit.TargetPoint = Child(go, "TargetPoint", Vector3.up * size.y * 0.5f);
		// The weapon direction and the aim point share one transform.
		unit.WeaponeForward = unit.TargetPoint;
		unit.UnitCamerasSettings = new[]
		{
			new UnitAbstract.UnitCameraSetting { TargetTransform = go.transform, FOV = 60f, Distance = 12f, AngleY = 0.3f },
			new UnitAbstract.UnitCameraSetting { TargetTransform = go.transform, FOV = 45f, Distance = 30f, AngleY = 0.6f },
		};
		unit.UnitDeadCameraSettings = new UnitAbstract.UnitCameraSetting { TargetTransform = go.transform, Distance = 20f, AngleY = 0.5f };
		Transform muzzle = Child(go, "Muzzle", new Vector3(0f, size.y, size.z * 0.5f + 0.5f)).transform;
		// A single weapon whose sign and only start point are the same muzzle transform.
		// WeaponButton() creates a new button asset on every call, so each built unit gets its
		// own.
		unit.UnitWeapons = new[] { new UnitAbstract.UnitWeaponStruct { WeaponSignForward = muzzle, WeaponStartPoints = new[] { muzzle }, ButtonPrefab = WeaponButton(), SetActiveOnFire = new GameObject[0] } };
		unit.OnDeadUnit_AddThis = new[] { new UnitAbstract.StateEffect { CreateThis = PhotonNetwork.Prefabs["Wreck"], OnThisTransform = go.transform } };
		// After death, a Wreck is spawned on the unit and the object is set to destroy itself 5
		// seconds later.
		unit.OnDeadUnit_SetSelfDestroyTimer = 5f;
		unit.OnDeadUnit_DisableThisUnitModelParts = new GameObject[0];
		unit.OnDestroyGameObjectAddThis = new UnitAbstract.StateEffect[0];
		// Bots fire shells through WeaponBotFire at accuracy 0.3 and get a BotSignController
		// marker. Player units get a CustomIcon marker instead.
		if (bot)
		{
			WeaponBotFire fire = go.AddComponent<WeaponBotFire>();
			fire.Unit = unit;
			fire.WeaponPrefab = PhotonNetwork.Prefabs["Shell"];
			fire.Accuracy = 0.3f;
			go.AddComponent<BotSignController>().Sign = Marker();
		}
		else
		{
			go.AddComponent<CustomIcon>().Sign = Marker();
		}
	}

	static void Tank(GameObject go, UnitAbstract.UnitTypes type, bool bot)
	{
		Tolkatel4 tank = go.AddComponent<Tolkatel4>();
		go.AddComponent<Rigidbody>().useGravity = false;
		Unit(go, tank, type, bot, new Vector3(3f, 2f, 6f));
		// Unit has already added the BoxCollider that this makes a trigger, so Unit must run
		// first.
		go.GetComponent<BoxCollider>().isTrigger = true;
		// Turret must run after Unit, because it reparents the weapon start point that Unit
		// created.
		Turret(go, tank);
		tank.TankBodyPhysics = new TankUnitAbstract.TankBodyPhysicsStruct { Accalerate = 2f, MaxSpeed = 10f, MaxRotationSpeed = 30f, RotationAccelerate = 4f };
		tank.MainCannon = new TankUnitAbstract.MainCannonStruct();
		tank.TankSounds = new TankUnitAbstract.TankSoundsStruct
		{
			Idle = Child(go, "Idle", Vector3.zero).AddComponent<AudioSource>(),
			Move = Child(go, "Move", Vector3.zero).AddComponent<AudioSource>(),
			TowerRotating = Child(go, "Tower", Vector3.zero).AddComponent<AudioSource>(),
			BarrelUpDown = Child(go, "Barrel", Vector3.zero).AddComponent<AudioSource>(),
			Fire = Child(go, "Fire", Vector3.zero).AddComponent<AudioSource>(),
		};
		tank.LeftTrack = Child(go, "LeftTrack", Vector3.left);
		tank.LeftTrack.AddComponent<MeshRenderer>();
		tank.RightTrack = Child(go, "RightTrack", Vector3.right);
		tank.RightTrack.AddComponent<MeshRenderer>();
		tank.LeftWheels = new[] { new TankUnitAbstract.TankWheelStruct { Wheel = Child(go, "LeftWheel", Vector3.left) } };
		tank.RightWheels = new[] { new TankUnitAbstract.TankWheelStruct { Wheel = Child(go, "RightWheel", Vector3.right) } };
		tank.WheelRotationAxis = TankUnitAbstract.RotationAxis.X;
		tank.TrackTextureBaseSpeed = new Vector2(0.1f, 0f);
		tank.WheelsBaseSpeed = 30f;
		tank.DustEmmiter = Child(go, "Dust", Vector3.zero).AddComponent<ParticleEmitter>();
		tank.TankBodyPhysics.TerrainOffest = Vector3.zero;
		// Player tanks are driven by the virtual joystick; bots get a BotController that searches
		// for targets within 400 units and fires when within 3 degrees.
		if (!bot) go.AddComponent<VirtualJoystikController>();
		if (bot)
		{
			BotController brain = go.AddComponent<BotController>();
			brain.UseAutoSearch = true;
			brain.Distance = 400f;
			brain.FireIfAngle = 3f;
		}
	}

	static void Turret(GameObject go, TankUnitAbstract tank)
	{
		GameObject tower = Child(go, "Tower", Vector3.up * 2f);
		GameObject turretBase = Child(tower, "TurretBase", Vector3.zero);
		GameObject barrel = Child(turretBase, "Barrel", Vector3.forward);
		// Setting Transform.parent keeps the muzzle's world position, so it stays at its offset
		// but now turns and pitches with the barrel.
		tank.UnitWeapons[0].WeaponStartPoints[0].parent = barrel.transform;
		// The tower turns at 60 and the turret base at 20; the base's rotation is limited to
		// between -10 and 20.
		tank.TankTurretPhysics = new TankUnitAbstract.TankTurretPhysicsStruct
		{
			TurretOrientation = tower.transform,
			Tower = tower.transform,
			TurretBase = turretBase.transform,
			Barrel = barrel.transform,
			TowerRotationSpeed = 60f,
			TurretBaseRotationSpeed = 20f,
			MinTurretBaseRotation = -10f,
			MaxTurretBaseRotation = 20f,
		};
	}

	/// <summary>An artillery target: a static tank that stays where the level put it.</summary>
	static void Target(GameObject go, UnitAbstract.UnitTypes type, bool bot)
	{
		StaticTolkatel gun = go.AddComponent<StaticTolkatel>();
		Unit(go, gun, type, bot, new Vector3(3f, 2f, 4f));
		Turret(go, gun);
		gun.TankBodyPhysics = new TankUnitAbstract.TankBodyPhysicsStruct();
		gun.LeftWheels = new TankUnitAbstract.TankWheelStruct[0];
		gun.RightWheels = new TankUnitAbstract.TankWheelStruct[0];
		// Artillery targets keep the bot fire component that Unit added but never shoot, because
		// it is disabled here.
		go.GetComponent<WeaponBotFire>().enabled = false;
	}

	static void Helicopter(GameObject go)
	{
		rotorcontrolscript heli = go.AddComponent<rotorcontrolscript>();
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		Unit(go, heli, UnitAbstract.UnitTypes.Helicopter, false, new Vector3(4f, 3f, 10f));
		heli.CurrentRotorTransform = Child(go, "Rotor", Vector3.up * 3f).transform;
		heli.CurrentLopastiTransform = Child(go, "Blades", Vector3.up * 3f).transform;
		heli.CurrentLopastiTransform.gameObject.AddComponent<MeshRenderer>();
		heli.CurrentLopastiTransform.gameObject.AddComponent<SpinRotor>().PlayerScript = heli;
		heli.OriginalRotor = Child(go, "StaticRotor", Vector3.up * 3f).transform;
		// The static rotor is present but its renderer starts disabled; the spinning blades,
		// driven by SpinRotor through the helicopter script, are drawn instead.
		heli.OriginalRotor.gameObject.AddComponent<MeshRenderer>().enabled = false;
		heli.HelicopterAS = go.AddComponent<AudioSource>();
		heli.HelicopterRearAS = Child(go, "Rear", Vector3.forward * -5f).AddComponent<AudioSource>();
		heli.LeftGunPoint = Child(go, "LeftGun", new Vector3(-2f, 0f, 2f)).transform;
		heli.RightGunPoint = Child(go, "RightGun", new Vector3(2f, 0f, 2f)).transform;
		// The helicopter is only ever built for the player here: its bot flag is false and it
		// always gets the joystick.
		go.AddComponent<VirtualJoystikController>();
	}

	/// <summary>The weapon's button under the HUD grid: fire while pressed, with its stars, clip bars and sight.</summary>
	static GameObject WeaponButton()
	{
		GameObject button = PlayerLoop.CreateAsset("WeaponButton");
		// Assets created by CreateAsset have no parent to copy a layer from, so UILayer is set
		// directly. Children made with Ui then inherit it through Child.
		button.layer = UILayer;
		WeaponFire fire = button.AddComponent<WeaponFire>();
		Ui<UISprite>(button, "1Star");
		Ui<UISprite>(button, "2Star");
		Ui<UISprite>(button, "3Star");
		fire.AmmoInClipSlider = Ui<UISlider>(button, "Ammo");
		fire.ClipReloadSlider = Ui<UISlider>(button, "Reload");
		// Three star levels with one, two and three stars; the second and third carry accuracies 3
		// and 1.
		fire.StarItems = new[] { new WeaponAbstract.StarItem { Star1 = true }, new WeaponAbstract.StarItem { Star1 = true, Star2 = true, Accuracy = 3f }, new WeaponAbstract.StarItem { Star1 = true, Star2 = true, Star3 = true, Accuracy = 1f } };
		fire.WeaponPrefab = PhotonNetwork.Prefabs["Shell"];
		// A clip holds 4 shells and starts full, with 2 seconds between clips.
		fire.AmmoInClip = fire._CurAmmoInClip = 4;
		fire.TimeBetweenClip = 2f;
		fire.Sign = PlayerLoop.CreateAsset("Sight");
		fire.Sign.layer = UILayer;
		Ui<UISprite>(fire.Sign, "Sprite");
		return button;
	}

	/// <summary>The marker over a unit: base and type signs, the life bar and the name.</summary>
	static GameObject Marker()
	{
		GameObject sign = PlayerLoop.CreateAsset("Marker");
		sign.layer = UILayer;
		sign.AddComponent<CustomIconAutoDelete>();
		Ui<UISprite>(sign, "BaseSign");
		Ui<UISprite>(sign, "TypeSign");
		// The Foreground sprite sits under the LiveBar slider's object rather than directly under
		// the marker.
		Ui<UISprite>(Ui<UISlider>(sign, "LiveBar").gameObject, "Foreground");
		Ui<UILabel>(sign, "PlayerName");
		return sign;
	}

	/// <summary>Connects, joins the battle's room with the team the game server gave, and loads the level, as NetworkClick does.</summary>
	public static void Enter(int team)
	{
		// The team is stored before connecting, so it is already set when the room is joined. Each
		// 0.02-second step gives one frame between the connect, join and load calls.
		GlobalScript.LastTeam = team;
		PhotonNetwork.ConnectUsingSettings(GlobalScript.GameVersionConnectionString);
		PlayerLoop.Step(0.02f);
		PhotonNetwork.JoinOrCreateRoom("Training-1", new RoomOptions(), TypedLobby.Default);
		PlayerLoop.Step(0.02f);
		Application.LoadLevel(Level);
		PlayerLoop.Step(0.02f);
	}
}
