/*
 * Holds shared configuration and runtime state for tank units built on UnitAbstract. Serialized
 * nested classes group inspector settings for the turret, body motion, main cannon, wheels and
 * sounds. NonSerialized fields carry per-frame values that Unity does not save with the asset.
 * Subclasses must implement SetToTerrain, which samples terrain T into height and normal.
 * StaticTolkatel reads the body offsets, yaw, barrel and wheel references, and streams the two
 * turret angles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class TankUnitAbstract : UnitAbstract
{
    //Пулы
    public bool UseBuffers;

    //----------

    internal Transform MainCameraTransform;

    /// <summary>
    /// StaticTolkatel reads Barrel from this in Awake and sends LocalTowerRotation and
    /// LocalTurretBaseRotation over the network.
    /// </summary>
    [SerializeField] public TankTurretPhysicsStruct TankTurretPhysics;

    [SerializeField] public TankBodyPhysicsStruct TankBodyPhysics;

    [SerializeField] public MainCannonStruct MainCannon;
    [SerializeField] public TankSoundsStruct TankSounds;

    [SerializeField]
    public GameObject LeftTrack;

    [NonSerialized]
    internal float LeftTrackRotation;

    [SerializeField]
    public GameObject RightTrack;

    [NonSerialized]
    internal float RightTrackRotation;

    [SerializeField]
    public TankWheelStruct[] LeftWheels;

    [SerializeField]
    public TankWheelStruct[] RightWheels;

    /// <summary>
    /// RotationAxis declares Y first, so its numeric values differ from ModelAxis for the same
    /// letter: RotationAxis.Y is 0, while ModelAxis.Y is 1.
    /// </summary>
    [SerializeField]
    public RotationAxis WheelRotationAxis;

    [SerializeField]
    public Vector2 TrackTextureBaseSpeed;

    [SerializeField]
    public float TrackTextureRotationSpeedMultimplicator = 0.03f;

    [SerializeField]
    public float WheelsBaseSpeed;

    [SerializeField]
    public float WheelsRotationSpeedMultimplicator = 1.0f;

    [NonSerialized]
    internal Vector2 LeftTrackTextureOffset;

    [NonSerialized]
    internal Vector2 RightTrackTextureOffset;

    public float AngleMath;
    public float K1;

    [SerializeField]
    public ParticleEmitter DustEmmiter;

    /// <summary>
    /// Terrain sampled for height and normal; StaticTolkatel overwrites it with
    /// Terrain.activeTerrain in Awake and in SetToTerrain.
    /// </summary>
    [SerializeField]
    public Terrain T;

    [NonSerialized] internal Light FireLight;
    [NonSerialized] internal UIGrid WeaponButtonGrid;
    [NonSerialized] internal GameObject WeaponButtonGridGO;

    [SerializeField] public float BlastRange = 4.0f;
    [SerializeField] public float BlastForce = 3000.0f;

    /// <summary>
    /// Implementations place the unit on T and may write height, normal and NeedRotation.
    /// </summary>
    public abstract void SetToTerrain();

    public float LastGetHightNormalStep;
    /// <summary>
    /// Last sampled terrain normal and world-space height (terrain Y included), both written by
    /// SetToTerrain.
    /// </summary>
    [SerializeField] public Vector3 normal;
    [SerializeField] public float height;

    [NonSerialized]
    internal Vector3 NeedPosition;

    /// <summary>
    /// StaticTolkatel sets this to the terrain tilt before combining it with yaw into the final
    /// rotation.
    /// </summary>
    [NonSerialized]
    internal Quaternion NeedRotation;

    [NonSerialized]
    internal float LeftTrackRotSpeed;

    [NonSerialized]
    internal float RightTrackRotSpeed;

    [NonSerialized]
    internal Vector3 TempTurretel01Euler;

    [NonSerialized]
    internal Vector3 TempTurretEuler;

    [NonSerialized]
    internal float LerpAmmount;

    [NonSerialized]
    internal float RotaionLerpAmmount;

    [NonSerialized]
    internal bool OnCollisionStayed;
    [NonSerialized]
    internal bool TankSoundsMoveisPlaying;
    [NonSerialized]
    internal bool TankSoundsIdleisPlaying;
    [NonSerialized]
    internal bool TankSoundsBarrelUpDownisPlaying;
    [NonSerialized]
    internal bool TankSoundsTowerRotatingisPlaying;

    internal String LiveLabeltext = String.Empty;
    internal float LiveProgressBarvalue;

    internal float deltaTime;
    internal float fdeltaTime;

    public Transform LDP;
    public Transform RDP;

    /// <summary>
    /// Subclass overrides call base.Update, which reaches UnitAbstract through this pass-through.
    /// </summary>
    public override void Update()
    {
        base.Update();
    }

    //Tank Setups
    [Serializable]
    public class TankTurretPhysicsStruct
    {
        [SerializeField]
        public Transform TurretOrientation;

        [SerializeField]
        public float TowerRotationSpeed = 10.0f;

        [SerializeField]
        public bool RestrictTowerRotation = false;

        /// <summary>
        /// Runtime tower angle, excluded from asset serialization; the network reader casts it back
        /// from float, so it must stay a float.
        /// </summary>
        [NonSerialized]
        internal float LocalTowerRotation;

        [SerializeField]
        public float MinTowerRotation = 350.0f;

        [SerializeField]
        public float MaxTowerRotation = 359.0f;

        [SerializeField]
        public float MinTurretBaseRotation;

        /// <summary>
        /// Which model axis each part turns around: Y for the tower and X for the turret base by
        /// default.
        /// </summary>
        [SerializeField]
        public ModelAxis TowerModelAxis = ModelAxis.Y;

        [SerializeField]
        public ModelAxis TurretBaseModelAxis = ModelAxis.X;

        [SerializeField]
        public float TurretBaseRotationSpeed = 10.0f;

        [NonSerialized]
        internal float LocalTurretBaseRotation;

        [SerializeField]
        public float MaxTurretBaseRotation = 20.0f;

        [SerializeField]
        public bool RestrictTurretBaseRotation = true;
        [SerializeField]
        public Transform Tower;
        [SerializeField]
        public Transform TurretBase;
        [SerializeField]
        public Transform Barrel;

        /// <summary>
        /// Captured in Awake from Barrel.localPosition before any movement.
        /// </summary>
        [NonSerialized]
        internal Vector3 StartBarelLocalPosition;
    }

    [Serializable]
    public class TankBodyPhysicsStruct
    {
        [NonSerialized]
        internal float CurrentSpeed;
        [NonSerialized]
        internal float CurrentSpeedInterpolated;
        [NonSerialized]
        internal float CurrentRotationSpeed;

        [NonSerialized]
        internal float NeedSpeed;

        /// <summary>
        /// Yaw in degrees that SetToTerrain applies beneath the terrain tilt.
        /// </summary>
        public float AxisYRot;

        [SerializeField]
        public float StaticNormalLerpAmmount = 2.0f;

        [SerializeField]
        public float DynamicNormalLerpAmmount = 8.0f;

        /// <summary>
        /// World-space offset added after the unit's Y is set to the sampled terrain height.
        /// </summary>
        [SerializeField]
        public Vector3 TerrainOffest;

        [SerializeField]
        public float MaxSpeed = 30.0f;

        [SerializeField]
        public float Accalerate = 0.05f;

        [SerializeField]
        public float Break = 1.0f;

        [SerializeField]
        public float MaxRotationSpeed = 0.1f;

        [SerializeField]
        public float RotationAccelerate = 0.5f;

        [SerializeField]
        public float RotationBreak = 10.0f;

        /// <summary>
        /// FromToRotation from up onto up is the identity, so the body starts untilted until a
        /// normal is sampled.
        /// </summary>
        [NonSerialized]
        internal Quaternion curnormal = Quaternion.FromToRotation(Vector3.up, Vector3.up);

        /// <summary>
        /// Created with each instance so it is never null, but kept out of Unity serialization.
        /// </summary>
        [NonSerialized]
        public List<LastPositionRotation> LastPositionRotations = new List<LastPositionRotation>();
    }

    [Serializable]
    public class MainCannonStruct
    {
        [SerializeField]
        public GameObject CannonFireFlashPrefab;

        [SerializeField]
        public GameObject CannonFireSmokePrefab;

        [SerializeField]
        public Vector3 BarrelOffsetOnFire = Vector3.right;

        [SerializeField]
        public float CannonFireFlashOffset = 2.0f;

        [SerializeField]
        public float CannonFireSmokeOffser = 4.0f;

        [SerializeField]
        public float MainCannonOnFireOffset = 0.8f;

        [SerializeField]
        public float MainCannonOnFireNormalOffset = -0.6f;
    }

    [Serializable]
    public class TankWheelStruct
    {
        [SerializeField]
        public GameObject Wheel;

        /// <summary>
        /// Filled in Awake from the wheel's local rotation.
        /// </summary>
        public Quaternion StartOrientation;
    }

    [Serializable]
    public class TankSoundsStruct
    {
        [SerializeField]
        public AudioSource Idle;

        [SerializeField]
        public float NeedIdleSoundPitch;

        [SerializeField]
        public float IdleSoundPitchLerpAmmount = 1.0f;

        [SerializeField]
        public float NeedIdleSoundVolume;

        [SerializeField]
        public float IdleSoundVolumeLerpAmmount = 1.0f;


        [SerializeField]
        public AudioSource Move;

        [SerializeField]
        public float NeedMoveSoundPitch;

        [SerializeField]
        public float MoveSoundPitchLerpAmmount = 1.0f;

        [SerializeField]
        public float NeedMoveSoundVolume;

        [SerializeField]
        public float MoveSoundVolumeLerpAmmount = 1.0f;

        [SerializeField]
        public AudioSource TowerRotating;
        [SerializeField]
        public AudioSource BarrelUpDown;
        [SerializeField]
        public AudioSource Fire;
    }

    public struct LastPositionRotation
    {
        public Vector3 LastPosition;
        public Quaternion LastRotation;
        public float LastYRot;
    }

    /// <summary>
    /// Declaration order gives X=0, Y=1 and Z=2.
    /// </summary>
    [Serializable]
    public enum ModelAxis
    {
        X,
        Y,
        Z
    }

    public enum RotationAxis
    {
        Y,
        X,
        Z
    }
}
