/*
 * Drives a networked tank unit's turret and gun effects on top of UnitAbstract, and can snap the
 * tank onto the active terrain from the editor. Awake caches the barrel's start position and each
 * wheel's start orientation. Update writes the stored tower and turret-base angles into their
 * transforms every frame; only on the owning client while alive does it change those angles from
 * the right stick. OnPhotonSerializeView carries health, both angles and the live flag between
 * clients, so remote copies show the owner's aim through the same Update path.
 */
using UnityEngine;

public class Tolkatel3 : UnitAbstract 
{

	public Transform LDP;
	public Transform RDP;

	public TankTurretPhysicsStruct TankTurretPhysics;
	public TankBodyPhysicsStruct TankBodyPhysics;

	#region FirePropetrys
	public MainCannonStruct MainCannon;
	#endregion

	#region Sounds

	public TankSoundsStruct TankSounds;

	#endregion

	#region Track Propertys
	public GameObject LeftTrack;
	private float LeftTrackRotation;
	public GameObject RightTrack;
	private float RightTrackRotation;
	#endregion

	#region Wheel Propertys
	public TankWheelStruct[] LeftWheels;

	public TankWheelStruct[] RightWheels;

	#region Left track variables
	/// <summary>
	/// Pairs a wheel object with the local rotation Awake reads from it, keeping the wheel's rest
	/// pose beside it.
	/// </summary>
	[System.Serializable]
	public class TankWheelStruct
	{
		public GameObject Wheel = null;
		public Quaternion StartOrientation;
	}

	#endregion

	#region right track variables

	#endregion

	/// <summary>
	/// RotationAxis numbers its members Y=0, X=1, Z=2 while ModelAxis uses X=0, Y=1, Z=2, so the
	/// two enums do not map onto each other by value.
	/// </summary>
	public RotationAxis WheelRotationAxis = RotationAxis.Y;

	public float TrackTextureRotationSpeedMultimplicator = 0.03f;
	public float WheelsRotationSpeedMultimplicator = 1f;

	public Vector2 TrackTextureBaseSpeed;

	public float WheelsBaseSpeed;
	
	private  Vector2 LeftTrackTextureOffset;
	private  Vector2 RightTrackTextureOffset;
	#endregion

	public float BlastRange = 4f;
	public float BlastForce = 3000f;

	[System.Serializable]
	public class TankTurretPhysicsStruct
	{
		public Transform TurretOrientation;
		public float TowerRotationSpeed = 10f;
		/// <summary>
		/// These limits go through ClampAngle, which first moves the angle into -180..180: with
		/// these defaults an angle of 350 becomes -10 and is then clamped up to 350.
		/// </summary>
		public float MinTowerRotation = 350f;
		public float MaxTowerRotation = 359f;
		public bool RestrictTowerRotation;
		public ModelAxis TowerModelAxis = ModelAxis.Y;
		public float TurretBaseRotationSpeed = 10f;
		public float MaxTurretBaseRotation = 20f;
		public bool RestrictTurretBaseRotation = true;
		public float MinTurretBaseRotation;
		public ModelAxis TurretBaseModelAxis;
		/// <summary>
		/// Current angles in degrees, set by input or by the network and applied to the transforms
		/// in Update; being internal, Unity neither shows nor saves them.
		/// </summary>
		internal float LocalTurretBaseRotation;
		internal float LocalTowerRotation;
		public Transform Tower;
		public Transform TurretBase;
		public Transform Barrel;
		/// <summary>
		/// Filled in Awake from Barrel.localPosition.
		/// </summary>
		internal Vector3 StartBarelLocalPosition;
	}
	[System.Serializable]
	public enum ModelAxis
	{
		X = 0, Y = 1, Z = 2
	}

	public float AngleMath;

	public float K1;

	public GameObject cube;

	public ParticleEmitter DustEmmiter;
	[System.Serializable]
	public class TankSoundsStruct
	{
		#region Idle
		public AudioSource Idle;
		public float IdleSoundPitchLerpAmmount = 1f;
		public float NeedIdleSoundPitch;

		public float IdleSoundVolumeLerpAmmount = 1f;		
		public float NeedIdleSoundVolume;
		#endregion
		
		#region Move
		public AudioSource Move;
		public float MoveSoundPitchLerpAmmount = 1f;
		public float NeedMoveSoundPitch;
		
		public float MoveSoundVolumeLerpAmmount = 1f;		
		public float NeedMoveSoundVolume;
		#endregion
		
		#region Tower Rotating
		public AudioSource TowerRotating;
		#endregion
		
		#region Barrel Up/Download
		public AudioSource BarrelUpDown;
		#endregion

		#region Fire
		public AudioSource Fire;
		#endregion
	}
	[System.Serializable]
	public class TankBodyPhysicsStruct
	{
		public float MaxSpeed = 30f;
		public float Accalerate = 0.05f;
		public float Break = 1f;
		internal float CurrentSpeed;
		internal float CurrentSpeedInterpolated;
		internal float CurrentRotationSpeed;
		public float MaxRotationSpeed = 0.1f;
		public float RotationAccelerate = 0.5f;
		public float RotationBreak = 10f;
		internal float NeedSpeed;
		public float AxisYRot;
		public float StaticNormalLerpAmmount = 2f;
		public float DynamicNormalLerpAmmount = 8f;
		/// <summary>
		/// Smoothed surface tilt, starting as the identity rotation because it rotates up onto up;
		/// SetToTerrain sets it straight to the terrain normal.
		/// </summary>
		internal Quaternion curnormal = Quaternion.FromToRotation(Vector3.up, Vector3.up);		
		public Vector3 TerrainOffest = new Vector3(0,0,0);
		internal Vector3 LastPosition;
		internal Quaternion LastRotation;
		internal float LastAxisY;
	}
	private bool TankSoundsBarrelUpDownisPlaying = false;
	private bool TankSoundsTowerRotatingisPlaying = false;
	[System.Serializable]
	public class MainCannonStruct
	{
		public GameObject CannonFireFlashPrefab;
		public GameObject CannonFireSmokePrefab;
		public Vector3 BarrelOffsetOnFire = Vector3.right;
		public float CannonFireFlashOffset = 2f;
		public float CannonFireSmokeOffser = 4f;
		public float MainCannonOnFireOffset = 0.8f;
		public float MainCannonOnFireNormalOffset = -0.6f;
	}
	/// <summary>
	/// Shifts the angle by at most one full turn before clamping, so 190 becomes -170, and with min
	/// 0 and max 20 the result is 0; inputs beyond ±540 do not end up inside -180..180.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
	{
		if (angle<-180) angle += 360; 
		if (angle>180) angle -= 360;
		return Mathf.Clamp(angle,min,max); 
	}
	public enum RotationAxis
	{
		Y = 0, X = 1, Z = 2
	}

	public override void SetupCamera()
	{

	}
	/// <summary>
	/// Runs base setup first, then records the rest state of barrel and wheels; Barrel and every
	/// entry's Wheel are dereferenced here, so each must be assigned.
	/// </summary>
	public override void Awake()
	{
		
		base.Awake();

		T = Terrain.activeTerrain;

		TankTurretPhysics.StartBarelLocalPosition = TankTurretPhysics.Barrel.localPosition;
		
		foreach (TankWheelStruct WS in LeftWheels)
		{
			WS.StartOrientation = WS.Wheel.transform.localRotation;
		}
		foreach (TankWheelStruct WS in RightWheels)
		{
			WS.StartOrientation = WS.Wheel.transform.localRotation;
		}
	}

	/// <summary>
	/// Editor context-menu action that puts the tank on the active terrain. It samples height and
	/// normal at the tank's x and z, turned into 0..1 terrain coordinates, so a tank at x 150 over
	/// a terrain starting at x 100 with size 500 samples at 0.1.
	/// </summary>
	[ContextMenu("SetToTerrain")]
	public void SetToTerrain()
	{
			T = Terrain.activeTerrain;
			height = T.terrainData.GetInterpolatedHeight(
				(this.transform.position.x - T.transform.position.x)/T.terrainData.size.x ,
				(this.transform.position.z - T.transform.position.z)/T.terrainData.size.z
				)			// Height coordinates adjusted for terrain origin and size
				+ T.transform.position.y;				// Adjusted for position of terrain
			// Same normalised coordinates as the height sample; the result is the surface normal
			// used for the tilt.
			normal = T.terrainData.GetInterpolatedNormal((this.transform.position.x - T.transform.position.x)/T.terrainData.size.x,
			                                             (this.transform.position.z - T.transform.position.z)/T.terrainData.size.z);

		TankBodyPhysics.curnormal = Quaternion.FromToRotation(Vector3.up, normal);
		NeedRotation = TankBodyPhysics.curnormal;
			// Multiplying on the right applies the AxisYRot yaw about the tilted body's own up
			// axis.
			transform.rotation = NeedRotation * Quaternion.AngleAxis(TankBodyPhysics.AxisYRot, Vector3.up);
			
		Vector3 NeedPosition = transform.position;
		NeedPosition.y = height;
		// The offset is added after the height, so with the default zero offset the pivot sits
		// exactly on the surface.
		NeedPosition += TankBodyPhysics.TerrainOffest;
		transform.position = NeedPosition;
		
	}

	public override void SetupControls()
	{
	}

	public override void ChangeViewClick()
	{
	}

	/// <summary>
	/// Достаточно рабочий метод стрельбы
	/// </summary>
	/// <param name='WeaponIndex'>
	/// Индекс оружия
	/// </param>
	/// <param name='FireUnitViewID'>
	/// Идентификатор выстрелившего корабля
	/// </param>
	[RPC]
	public override void OnFire(int WeaponIndex,int FireUnitViewID)
	{
		
		// Each instance that receives the call reacts only if its own view ID equals the
		// shooter's, so the effects appear at the firing tank.
		if (photonView.viewID == FireUnitViewID)
		{
				if (MainCannon.CannonFireSmokePrefab != null)
				{
					// Smoke spawns at the weapon's first start point, pushed CannonFireSmokeOffser
					// units along its forward axis with the same rotation;
					// UnitWeapons[WeaponIndex] needs at least one start point.
					Instantiate(MainCannon.CannonFireSmokePrefab, UnitWeapons[WeaponIndex].WeaponStartPoints[0].position + UnitWeapons[WeaponIndex].WeaponStartPoints[0].forward * MainCannon.CannonFireSmokeOffser, UnitWeapons[WeaponIndex].WeaponStartPoints[0].rotation);
				}
				TankSounds.Fire.Play();
		}
	}
	
	

	/// <summary>
	/// Stored angles are applied before input is read, so stick changes made in a frame reach the
	/// transforms on the next frame.
	/// </summary>
	public override void Update()
	{
		base.Update();

		deltaTime = Time.deltaTime;
				// Reads the current Euler angles and overwrites only the component chosen by
				// TurretBaseModelAxis, keeping the other two as they are.
				TempTurretel01Euler = TankTurretPhysics.TurretBase.localRotation.eulerAngles;
				if (TankTurretPhysics.TurretBaseModelAxis == ModelAxis.X)
				{
					TempTurretel01Euler.x = TankTurretPhysics.LocalTurretBaseRotation;
		}

		if (TankTurretPhysics.TurretBaseModelAxis == ModelAxis.Y)
				{
					TempTurretel01Euler.y = TankTurretPhysics.LocalTurretBaseRotation;
		}

		if (TankTurretPhysics.TurretBaseModelAxis == ModelAxis.Z)
				{
					TempTurretel01Euler.z = TankTurretPhysics.LocalTurretBaseRotation;
				}
				TankTurretPhysics.TurretBase.localRotation = Quaternion.Euler (TempTurretel01Euler);
		
				// Same pattern for the tower, keyed by TowerModelAxis.
				TempTurretEuler = TankTurretPhysics.Tower.localRotation.eulerAngles;
				if (TankTurretPhysics.TowerModelAxis == ModelAxis.X) {
					TempTurretEuler.x = TankTurretPhysics.LocalTowerRotation;
				}

		if (TankTurretPhysics.TowerModelAxis == ModelAxis.Y) {
			TempTurretEuler.y = TankTurretPhysics.LocalTowerRotation;
		}

		if (TankTurretPhysics.TowerModelAxis == ModelAxis.Z) {
			TempTurretEuler.z = TankTurretPhysics.LocalTowerRotation;
		}
		TankTurretPhysics.Tower.localRotation = Quaternion.Euler (TempTurretEuler);
		
		// Only the owner of the photon view changes the angles, and only while alive; other
		// clients receive them through OnPhotonSerializeView.
		if (photonView.isMine && IsLive) 
		{
			if (RightHorizontalAxis != 0) 
			{
				// Positive stick input lowers the angle: speed 10, axis 1 and deltaTime 0.02 take
				// off 0.2 degrees this frame.
				TankTurretPhysics.LocalTowerRotation -= (TankTurretPhysics.TowerRotationSpeed) * RightHorizontalAxis * deltaTime;
				if (TankTurretPhysics.RestrictTowerRotation)
				{
					TankTurretPhysics.LocalTowerRotation = ClampAngle (TankTurretPhysics.LocalTowerRotation, TankTurretPhysics.MinTowerRotation, TankTurretPhysics.MaxTowerRotation);
				}
			}
			if (RightVericalAxis != 0) 
			{
				TankTurretPhysics.LocalTurretBaseRotation -= (TankTurretPhysics.TurretBaseRotationSpeed) * RightVericalAxis * deltaTime;
				if (TankTurretPhysics.RestrictTurretBaseRotation) {
					TankTurretPhysics.LocalTurretBaseRotation = ClampAngle (TankTurretPhysics.LocalTurretBaseRotation, TankTurretPhysics.MinTurretBaseRotation, TankTurretPhysics.MaxTurretBaseRotation);
				}
			}
		}
	}

	/// <summary>
	/// Writes and reads the same four values in the same order, with health sent as a short;
	/// changing the order or a type on one side needs the same change on the other.
	/// </summary>
	internal void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting)
		{
			stream.SendNext((short)CurLivePoints);
			stream.SendNext(TankTurretPhysics.LocalTowerRotation);
			stream.SendNext(TankTurretPhysics.LocalTurretBaseRotation);
			stream.SendNext(IsLive);
		}
		else
		{
			// Each unboxing cast must match the type written above: short, float, float, bool.
			CurLivePoints = (short)stream.ReceiveNext();
			TankTurretPhysics.LocalTowerRotation = (float)stream.ReceiveNext();
			TankTurretPhysics.LocalTurretBaseRotation = (float)stream.ReceiveNext();
			IsLive = (bool)stream.ReceiveNext();
		}
	}

	// Индекс живучести
	private string LiveLabeltext = string.Empty;
	private float LiveProgressBarvalue;

	public float LastGetHightNormalStep;

	/// <summary>
	/// Terrain normal and height last sampled by SetToTerrain.
	/// </summary>
	public Vector3 normal;

	public float height;
	
	/// <summary>
	/// Holds the tilt built in SetToTerrain before yaw is added.
	/// </summary>
	private Quaternion NeedRotation;
	
	public Terrain T;

	private Light FireLight;

	private UIGrid WeaponButtonGrid;

	private GameObject WeaponButtonGridGO;

	private Vector3 NeedPosition;

	private float LeftTrackRotSpeed;
	private float RightTrackRotSpeed;
	/// <summary>
	/// Time.deltaTime cached at the start of Update for the turret input steps.
	/// </summary>
	private float deltaTime;
	/// <summary>
	/// Scratch Euler vectors refilled each frame in Update.
	/// </summary>
	private Vector3 TempTurretel01Euler;
	private Vector3 TempTurretEuler;
	private float LerpAmmount;
	private float RotaionLerpAmmount;
}
