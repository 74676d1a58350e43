/*
 * Drives a tank unit that follows the terrain in a networked match. On the owning client, stick
 * axes become speed, turn rate, turret yaw and barrel pitch, and each physics step snaps the body
 * to the terrain height and normal. Remote copies read that state from the network stream and
 * either apply it directly or replay it from a timestamped buffer. Update runs on every copy and
 * turns the shared speed and turret values into turret transforms, dust, engine and servo sounds,
 * scrolling track textures and wheel spin. FixedUpdate keeps a history of past poses, and the
 * trigger callbacks use it to push the tank back out of obstacles.
 */
using UnityEngine;

public class Tolkatel4: TankUnitAbstract
{
	public GameObject cube;
	
	public int iter;

	/// <summary>
	/// One received snapshot of a remote tank: pose, turret angles, both speeds and the sender's
	/// timestamp.
	/// </summary>
	internal struct networkState
	{
		public Vector3 Position;
		public Quaternion Rotation;
		public float TurretYRotation;
		public float TurretZRotation;
		public float CurrentSpeed;
		public float CurrentRotationSpeed;
		public double Timestamp;
		public networkState(Vector3 pos, Quaternion rot, double time, float TurretYRotation, float TurretZRotation, float CurrentSpeed, float CurrentRotationSpeed)
		{
			this.TurretYRotation = TurretYRotation;
			this.TurretZRotation = TurretZRotation;
			this.Position = pos;
			this.Rotation = rot;
			this.Timestamp = time;
			this.CurrentSpeed = CurrentSpeed;
			this.CurrentRotationSpeed = CurrentRotationSpeed;
		}
	};
	
	/// <summary>
	/// The newest snapshot sits at index 0 and older ones follow it. bufferState shifts the array
	/// one place on each receive, so it holds at most the ten latest states.
	/// </summary>
	internal networkState[] stateBuffer = new networkState[10];
	
	/// <summary>
	/// Number of valid entries in stateBuffer, from 0 up to its length. BufferStateInterpol does
	/// nothing while it is 0.
	/// </summary>
	internal int stateCount = 0;
	
	/// <summary>
	/// Remote copies show the tank this many seconds behind PhotonNetwork.time, so there is usually
	/// a snapshot on each side of the shown moment to blend between.
	/// </summary>
	private float InterpolationBackTime = 0.5f;
	
	/// <summary>
	/// Wraps the angle by one 360-degree step into the signed range before clamping, so limits can
	/// be given as signed degrees. For example, ClampAngle(350, -30, 30) first becomes -10 and
	/// returns -10; without the wrap it would clamp to 30.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -180f)
		{
			angle += 360f;
		}
		if (angle > 180f)
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}
	
	public override void SetupCamera()
	{
		// Only the local human player's tank takes over the main camera. Bots and remote copies
		// leave it alone.
		if (photonView.isMine && !IsBot)
		{
			// The first camera preset is always used here. Every field of that preset is copied
			// onto the main camera's follow script. The FOV goes onto both the main camera and its
			// first child camera, so the two views stay matched.
			CurrentCameraIndex = 0;
			Camera.main.transform.GetComponent<HeliMoothCamera>().Target = transform;
			Camera.main.fieldOfView = UnitCamerasSettings[CurrentCameraIndex].FOV;
			Camera.main.transform.GetChild(0).GetComponent<Camera>().fieldOfView = UnitCamerasSettings[CurrentCameraIndex].FOV;
			Camera.main.transform.GetComponent<HeliMoothCamera>().AngleLerpAmmount = UnitCamerasSettings[CurrentCameraIndex].AngleLerpAmmount;
			Camera.main.transform.GetComponent<HeliMoothCamera>().Distance = UnitCamerasSettings[CurrentCameraIndex].Distance;
			Camera.main.transform.GetComponent<HeliMoothCamera>().AngleY = UnitCamerasSettings[CurrentCameraIndex].AngleY;
			Camera.main.transform.GetComponent<HeliMoothCamera>().AngleX = UnitCamerasSettings[CurrentCameraIndex].AngleX;
			Camera.main.transform.GetComponent<HeliMoothCamera>().EnabledSmooth = UnitCamerasSettings[CurrentCameraIndex].EnabledSmooth;
			Camera.main.transform.GetComponent<HeliMoothCamera>().CenterTargetOffset = UnitCamerasSettings[CurrentCameraIndex].CenterOffset;
			Camera.main.transform.GetComponent<HeliMoothCamera>().MinAngleX = UnitCamerasSettings[CurrentCameraIndex].MinAngleX;
			Camera.main.transform.GetComponent<HeliMoothCamera>().MaxAngleX = UnitCamerasSettings[CurrentCameraIndex].MaxAngleX;
			Camera.main.transform.GetComponent<HeliMoothCamera>().MinAngleY = UnitCamerasSettings[CurrentCameraIndex].MinAngleY;
			Camera.main.transform.GetComponent<HeliMoothCamera>().MaxAngleY = UnitCamerasSettings[CurrentCameraIndex].MaxAngleY;
			Camera.main.transform.GetComponent<HeliMoothCamera>().RayCast = UnitCamerasSettings[CurrentCameraIndex].RayCast;
			// The aiming sign is created only when a sign prefab is assigned. It is parented under
			// the UI camera for its layer, or under that camera's UIAnchor object when one exists,
			// then reset to zero local offset, no rotation and unit scale.
			if (CameraSigh)
			{
				Camera uiCamera = NGUITools.FindCameraForLayer(CameraSignCameraLayerIndex);
				GameObject signParent = uiCamera.gameObject;
				UIAnchor anchor = signParent.GetComponent<UIAnchor>();
				if (anchor != null)
				{
					signParent = anchor.gameObject;
				}
				
				CameraSignInstance = Instantiate(CameraSigh) as GameObject;
				Transform signTransform = CameraSignInstance.transform;
				signTransform.parent = signParent.transform;
				signTransform.localPosition = Vector3.zero;
				signTransform.localRotation = Quaternion.identity;
				signTransform.localScale = Vector3.one;
				CameraSignInstanceSprite = CameraSignInstance.GetComponent<UISprite>();
				// The game and UI cameras are cached because Update converts the aim point from
				// game-camera viewport space to UI-camera world space every frame.
				mGameCam = NGUITools.FindCameraForLayer(0);
				mUICam = NGUITools.FindCameraForLayer(CameraSignCameraLayerIndex);
			}
		}
	}
	
	public override void Awake()
	{
		base.Awake();
		T = Terrain.activeTerrain;
		// Remembers the barrel's rest position.
		TankTurretPhysics.StartBarelLocalPosition = TankTurretPhysics.Barrel.localPosition;
		// Rest orientations are stored because Update rebuilds each wheel's rotation as
		// StartOrientation times the accumulated spin angle, not by adding an increment each
		// frame.
		foreach (TankWheelStruct wheel in LeftWheels)
		{
			wheel.StartOrientation = wheel.Wheel.transform.localRotation;
		}
		foreach (TankWheelStruct wheel in RightWheels)
		{
			wheel.StartOrientation = wheel.Wheel.transform.localRotation;
		}
		// Snaps to the terrain before recording the first history entry, so the first pose the
		// trigger callbacks can restore is on the ground.
		SetToTerrain();
		TankBodyPhysics.LastPositionRotations.Add(new LastPositionRotation
		{
			LastPosition = transform.position,
			LastRotation = transform.rotation,
			LastYRot = TankBodyPhysics.AxisYRot
		});
	}
	
	/// <summary>
	/// Places the tank on the active terrain. The ContextMenu attribute also lets it be run from
	/// the Inspector. World x and z become 0..1 terrain coordinates by subtracting the terrain
	/// origin and dividing by its size; for example, x=250 on a terrain at x=0 with width 500
	/// samples at 0.5. The terrain's y is added back to the height. The body is tilted from up to
	/// the surface normal, then yawed by AxisYRot, and TerrainOffest shifts it from the surface.
	/// </summary>
	[ContextMenu("SetToTerrain")]
	public override void SetToTerrain()
	{
		T = Terrain.activeTerrain;
		height = T.terrainData.GetInterpolatedHeight((transform.position.x - T.transform.position.x) / T.terrainData.size.x, (transform.position.z - T.transform.position.z) / T.terrainData.size.z) + T.transform.position.y;
		normal = T.terrainData.GetInterpolatedNormal((transform.position.x - T.transform.position.x) / T.terrainData.size.x, (transform.position.z - T.transform.position.z) / T.terrainData.size.z);
		// curnormal is set outright rather than blended, so later smoothing starts from the exact
		// slope.
		TankBodyPhysics.curnormal = Quaternion.FromToRotation(Vector3.up, normal);
		NeedRotation = TankBodyPhysics.curnormal;
		transform.rotation = NeedRotation * Quaternion.AngleAxis(TankBodyPhysics.AxisYRot, Vector3.up);
		Vector3 position = transform.position;
		position.y = height;
		position += TankBodyPhysics.TerrainOffest;
		transform.position = position;
	}
	
	public override void SetupControls()
	{
		// Control type 1 shows the first tank interface and hides the second; any other value does
		// the reverse. Both helicopter interfaces are hidden. The health widgets are taken from
		// StartScript for Update to refresh.
		if (GlobalScript.GroundControlType == 1)
		{
			StartScript.TankInterface1.SetActive(true);
			StartScript.TankInterface2.SetActive(false);
		}
		else
		{
			StartScript.TankInterface2.SetActive(true);
			StartScript.TankInterface1.SetActive(false);
		}
		StartScript.HelicopterInterface1.SetActive(false);
		StartScript.HelicopterInterface2.SetActive(false);
		LiveProgressBar = StartScript.LiveProgressBar;
		LiveLabel = StartScript.LiveLabel;
	}
	
	public override void ChangeViewClick()
	{
	}
	
	public void OnTriggerExit(Collider collision)
	{
		// Same filter as the other trigger callbacks: only the local human tank reacts, and the
		// terrain collider and objects tagged Flag are ignored. Clearing the flag lets FixedUpdate
		// resume recording history.
		if (photonView.isMine && !IsBot && collision.GetType() != typeof(TerrainCollider) && collision.tag != "Flag")
		{
			OnCollisionStayed = false;
		}
	}
	
	public void OnTriggerStay(Collider collision)
	{
		if (photonView.isMine && !IsBot && collision.GetType() != typeof(TerrainCollider) && collision.tag != "Flag")
		{
			// Setting the flag makes the next FixedUpdate skip recording its pre-move pose.
			// FixedUpdate then clears the flag, so it must be set again on every overlapping step.
			OnCollisionStayed = true;
			// While the overlap lasts, the tank moves to the second-newest entry and the newest
			// entry is dropped, so each step inside the obstacle goes one pose further back. For
			// example, with entries A, B, C it moves to B and removes C; on the next call it moves
			// to A and removes B. With fewer than two entries, only the speed is zeroed.
			if (TankBodyPhysics.LastPositionRotations.Count > 1)
			{
				transform.position = TankBodyPhysics.LastPositionRotations[TankBodyPhysics.LastPositionRotations.Count - 2].LastPosition;
				transform.rotation = TankBodyPhysics.LastPositionRotations[TankBodyPhysics.LastPositionRotations.Count - 2].LastRotation;
				TankBodyPhysics.AxisYRot = TankBodyPhysics.LastPositionRotations[TankBodyPhysics.LastPositionRotations.Count - 2].LastYRot;
				if (TankBodyPhysics.LastPositionRotations.Count > 1)
				{
					TankBodyPhysics.LastPositionRotations.RemoveAt(TankBodyPhysics.LastPositionRotations.Count - 1);
				}
				else
				{
					photonView.RPC("UnitDestroyed", PhotonTargets.All,
						(photonView.owner != null) ? photonView.owner.ID : -1,
						collision.gameObject.GetPhotonView().owner.ID,
						(int)DestroyBy.Killed,
						photonView.viewID,
						collision.gameObject.GetPhotonView().viewID,
						0);
					if (!photonView.isSceneView)
					{
						StartScript.LastKillerAbstractUnit = null;
					}
					DeadAction();
				}
			}
			TankBodyPhysics.CurrentSpeed = 0f;
		}
	}
	
	public void OnTriggerEnter(Collider collision)
	{
		if (photonView.isMine && !IsBot && collision.GetType() != typeof(TerrainCollider) && collision.tag != "Flag")
		{
			OnCollisionStayed = true;
			// On first contact the tank returns to the newest entry without removing it.
			// FixedUpdate recorded that entry as the pose before its latest move.
			if (TankBodyPhysics.LastPositionRotations.Count > 0)
			{
				transform.position = TankBodyPhysics.LastPositionRotations[TankBodyPhysics.LastPositionRotations.Count - 1].LastPosition;
				transform.rotation = TankBodyPhysics.LastPositionRotations[TankBodyPhysics.LastPositionRotations.Count - 1].LastRotation;
				TankBodyPhysics.AxisYRot = TankBodyPhysics.LastPositionRotations[TankBodyPhysics.LastPositionRotations.Count - 1].LastYRot;
			}
			TankBodyPhysics.CurrentSpeed = 0f;
		}
	}
	
	[RPC]
	public override void OnFire(int WeaponIndex, int FireUnitViewID)
	{
		// Runs on each client that receives the RPC, but acts only on the unit whose view ID
		// matches the shooter. If a smoke prefab is set, smoke spawns at the weapon's first start
		// point, pushed forward along that point by CannonFireSmokeOffser. The fire sound plays
		// either way.
		if (photonView.viewID == FireUnitViewID)
		{
			if (MainCannon.CannonFireSmokePrefab != null)
			{
				Instantiate(MainCannon.CannonFireSmokePrefab, UnitWeapons[WeaponIndex].WeaponStartPoints[0].position + UnitWeapons[WeaponIndex].WeaponStartPoints[0].forward * MainCannon.CannonFireSmokeOffser, UnitWeapons[WeaponIndex].WeaponStartPoints[0].rotation);
			}
			TankSounds.Fire.Play();
		}
	}
	
	public void BufferStateInterpol()
	{
		if (stateCount == 0)
		{
			return;
		}
		// The target moment is InterpolationBackTime before network time; for example, at time
		// 10.0 it shows the tank as it was at 9.5.
		double interpolationTime = PhotonNetwork.time - InterpolationBackTime;
		// If even the newest snapshot is not newer than the target, there is nothing to blend
		// toward, so the else branch holds the newest state.
		if (stateBuffer[0].Timestamp > interpolationTime)
		{
			// Walks from newest to oldest and stops at the first snapshot at or before the target,
			// then blends it with the entry just newer. If none is old enough, the oldest entry is
			// used. For example, with a target of 9.5 and snapshots at 9.6 (index 0) and 9.4
			// (index 1), index 1 matches, the gap is 0.2 and t=(9.5-9.4)/0.2=0.5.
			for (int i = 0; i < stateCount; i++)
			{
				if (stateBuffer[i].Timestamp <= interpolationTime || i == stateCount - 1)
				{
					networkState olderState = stateBuffer[i];
					networkState newerState = stateBuffer[Mathf.Max(i - 1, 0)];
					double length = newerState.Timestamp - olderState.Timestamp;
					float t = 0f;
					// Skips the division when both snapshots share a timestamp or are the same
					// entry; t then stays 0. Lerp and Slerp clamp t to 0..1, so when the oldest
					// snapshot is still newer than the target, the negative t shows that oldest
					// state unchanged.
					if (length > 0.0001)
					{
						t = (float)((interpolationTime - olderState.Timestamp) / length);
					}
					transform.position = Vector3.Lerp(olderState.Position, newerState.Position, t);
					transform.rotation = Quaternion.Slerp(olderState.Rotation, newerState.Rotation, t);
					TankTurretPhysics.LocalTurretBaseRotation = Mathf.Lerp(olderState.TurretZRotation, newerState.TurretZRotation, t);
					TankTurretPhysics.LocalTowerRotation = Mathf.Lerp(olderState.TurretYRotation, newerState.TurretYRotation, t);
					TankBodyPhysics.CurrentSpeed = Mathf.Lerp(olderState.CurrentSpeed, newerState.CurrentSpeed, t);
					TankBodyPhysics.CurrentRotationSpeed = Mathf.Lerp(olderState.CurrentRotationSpeed, newerState.CurrentRotationSpeed, t);
					return;
				}
			}
		}
		else
		{
			transform.position = stateBuffer[0].Position;
			transform.rotation = stateBuffer[0].Rotation;
			TankTurretPhysics.LocalTurretBaseRotation = stateBuffer[0].TurretZRotation;
			TankTurretPhysics.LocalTowerRotation = stateBuffer[0].TurretYRotation;
			TankBodyPhysics.CurrentSpeed = stateBuffer[0].CurrentSpeed;
			TankBodyPhysics.CurrentRotationSpeed = stateBuffer[0].CurrentRotationSpeed;
		}
	}
	
	internal void bufferState(networkState state)
	{
		// Shifts every entry one place toward the end, dropping the one at the last index, then
		// writes the new state at index 0. Newest-first order relies on snapshots arriving in
		// timestamp order, because nothing here sorts them.
		for (int i = stateBuffer.Length - 1; i > 0; i--)
		{
			stateBuffer[i] = stateBuffer[i - 1];
		}
		stateBuffer[0] = state;
		// Grows by one per call and stops at the buffer length of 10.
		stateCount = Mathf.Min(stateCount + 1, stateBuffer.Length);
	}
	
	internal void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// The owner writes health, pose, tower angle, turret base angle, both speeds and the alive
		// flag. The reading branch must call ReceiveNext in exactly this order and with matching
		// types, so a change to either branch has to be mirrored in the other.
		if (stream.isWriting)
		{
			// Health goes out as a short, so the reader unboxes it as a short.
			stream.SendNext((short)CurLivePoints);
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(TankTurretPhysics.LocalTowerRotation);
			stream.SendNext(TankTurretPhysics.LocalTurretBaseRotation);
			stream.SendNext(TankBodyPhysics.CurrentSpeed);
			stream.SendNext(TankBodyPhysics.CurrentRotationSpeed);
			stream.SendNext(IsLive);
			return;
		}
		CurLivePoints = (short)stream.ReceiveNext();
		if (UseBuffers)
		{
			// C# evaluates arguments left to right, so stream values fill the constructor in read
			// order. The tower angle goes into TurretYRotation and the turret base angle into
			// TurretZRotation. The snapshot carries the sender's time from info.timestamp.
			bufferState(new networkState((Vector3)stream.ReceiveNext(), (Quaternion)stream.ReceiveNext(), info.timestamp, (float)stream.ReceiveNext(), (float)stream.ReceiveNext(), (float)stream.ReceiveNext(), (float)stream.ReceiveNext()));
		}
		else
		{
			transform.position = (Vector3)stream.ReceiveNext();
			transform.rotation = (Quaternion)stream.ReceiveNext();
			TankTurretPhysics.LocalTowerRotation = (float)stream.ReceiveNext();
			TankTurretPhysics.LocalTurretBaseRotation = (float)stream.ReceiveNext();
			TankBodyPhysics.CurrentSpeed = (float)stream.ReceiveNext();
			TankBodyPhysics.CurrentRotationSpeed = (float)stream.ReceiveNext();
		}
		// Read last in both branches to match the write order.
		IsLive = (bool)stream.ReceiveNext();
	}
	
	public override void Update()
	{
		base.Update();
		// Cached in a field that the turret, sound, track and wheel code below reads.
		deltaTime = Time.deltaTime;
		if (MainCameraTransform == null)
		{
			MainCameraTransform = Camera.main.transform;
		}
		// Each turret angle is written onto the one Euler component named by its ModelAxis
		// setting; the other two components come from the current local rotation. This runs on
		// every copy, so remote tanks also show the networked turret angles.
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
		TankTurretPhysics.TurretBase.localRotation = Quaternion.Euler(TempTurretel01Euler);
		TempTurretEuler = TankTurretPhysics.Tower.localRotation.eulerAngles;
		if (TankTurretPhysics.TowerModelAxis == ModelAxis.X)
		{
			TempTurretEuler.x = TankTurretPhysics.LocalTowerRotation;
		}
		if (TankTurretPhysics.TowerModelAxis == ModelAxis.Y)
		{
			TempTurretEuler.y = TankTurretPhysics.LocalTowerRotation;
		}
		if (TankTurretPhysics.TowerModelAxis == ModelAxis.Z)
		{
			TempTurretEuler.z = TankTurretPhysics.LocalTowerRotation;
		}
		TankTurretPhysics.Tower.localRotation = Quaternion.Euler(TempTurretEuler);
		// Dust, sounds, tracks and wheels are driven only for a live tank within 100 units of the
		// main camera. Beyond that range, or when dead, any looping sound whose flag is set is
		// stopped and its flag cleared.
		if (IsLive)
		{
			if (DustEmmiter != null)
			{
				if (Vector3.Distance(MainCameraTransform.position, transform.position) <= 100f)
				{
					// Emission scales with the fraction of top speed; for example, at half speed
					// it ranges from 7.5 to 12.5.
					DustEmmiter.minEmission = TankBodyPhysics.CurrentSpeed / TankBodyPhysics.MaxSpeed * 15f;
					DustEmmiter.maxEmission = TankBodyPhysics.CurrentSpeed / TankBodyPhysics.MaxSpeed * 25f;
				}
				else
				{
					DustEmmiter.minEmission = 0f;
					DustEmmiter.maxEmission = 0f;
				}
			}
			if (Vector3.Distance(MainCameraTransform.position, transform.position) <= 100f)
			{
				// Each looping sound is started once and tracked by its playing flag, so Play is
				// not called again every frame.
				if (!TankSoundsMoveisPlaying && TankSounds.Move != null)
				{
					TankSounds.Move.Play();
					TankSoundsMoveisPlaying = true;
				}
				if (!TankSoundsIdleisPlaying && TankSounds.Idle != null)
				{
					TankSounds.Idle.Play();
					TankSoundsIdleisPlaying = true;
				}
				if (!TankSoundsBarrelUpDownisPlaying && TankSounds.BarrelUpDown != null)
				{
					TankSounds.BarrelUpDown.Play();
					TankSoundsBarrelUpDownisPlaying = true;
				}
				if (!TankSoundsTowerRotatingisPlaying && TankSounds.TowerRotating != null)
				{
					TankSounds.TowerRotating.Play();
					TankSoundsTowerRotatingisPlaying = true;
				}
				if (TankSoundsMoveisPlaying && TankSounds.Move != null)
				{
					// Volumes ease toward the target volumes that the code below set on the
					// previous frame.
					TankSounds.Move.volume = Mathf.Lerp(TankSounds.Move.volume, TankSounds.NeedMoveSoundVolume, TankSounds.MoveSoundVolumeLerpAmmount * deltaTime);
				}
				if (TankSoundsIdleisPlaying && TankSounds.Idle != null)
				{
					TankSounds.Idle.volume = Mathf.Lerp(TankSounds.Idle.volume, TankSounds.NeedIdleSoundVolume, TankSounds.IdleSoundVolumeLerpAmmount * deltaTime);
				}
				// Ratios under 0.1 of the maximum in either direction count as zero. That gives
				// three sound states: idle; turning on the spot, where move pitch is half the turn
				// ratio (0.8 gives 0.4); and driving, where move pitch equals the speed ratio.
				float speedRatio = TankBodyPhysics.CurrentSpeed / TankBodyPhysics.MaxSpeed;
				float rotationSpeedRatio = TankBodyPhysics.CurrentRotationSpeed / TankBodyPhysics.MaxRotationSpeed;
				if (Mathf.Abs(speedRatio) < 0.1f)
				{
					speedRatio = 0f;
				}
				if (Mathf.Abs(rotationSpeedRatio) < 0.1f)
				{
					rotationSpeedRatio = 0f;
				}
				if (speedRatio == 0f)
				{
					if (rotationSpeedRatio == 0f)
					{
						TankSounds.NeedIdleSoundPitch = 0.3f;
						TankSounds.NeedMoveSoundPitch = 0f;
						TankSounds.NeedIdleSoundVolume = 0.3f;
						TankSounds.NeedMoveSoundVolume = 0f;
					}
					else
					{
						TankSounds.NeedIdleSoundPitch = 0.3f;
						TankSounds.NeedMoveSoundPitch = rotationSpeedRatio / 2f;
						TankSounds.NeedIdleSoundVolume = 0.1f;
						TankSounds.NeedMoveSoundVolume = 1f;
					}
				}
				else
				{
					TankSounds.NeedIdleSoundPitch = 0.3f;
					TankSounds.NeedMoveSoundPitch = speedRatio;
					TankSounds.NeedIdleSoundVolume = 0.05f;
					TankSounds.NeedMoveSoundVolume = 0.7f;
				}
				// Turning moves the two tracks in opposite directions, while forward speed adds
				// equally to both. Mathf.Repeat keeps texture offsets in 0..1 and wheel angles in
				// 0..360, so they stay bounded; for example, an offset of 0.95 plus a step of 0.1
				// becomes 0.05.
				LeftTrackRotSpeed = 0f;
				RightTrackRotSpeed = 0f;
				LeftTrackRotSpeed = TankBodyPhysics.CurrentRotationSpeed * TrackTextureRotationSpeedMultimplicator;
				RightTrackRotSpeed = -TankBodyPhysics.CurrentRotationSpeed * TrackTextureRotationSpeedMultimplicator;
				LeftTrackTextureOffset.x = Mathf.Repeat(LeftTrackTextureOffset.x + LeftTrackRotSpeed * TrackTextureBaseSpeed.x * deltaTime + TankBodyPhysics.CurrentSpeed * TrackTextureBaseSpeed.x * deltaTime, 1f);
				LeftTrackTextureOffset.y = Mathf.Repeat(LeftTrackTextureOffset.y + LeftTrackRotSpeed * TrackTextureBaseSpeed.y * deltaTime + TankBodyPhysics.CurrentSpeed * TrackTextureBaseSpeed.y * deltaTime, 1f);
				LeftTrack.renderer.material.SetTextureOffset("_MainTex", LeftTrackTextureOffset);
				RightTrackTextureOffset.x = Mathf.Repeat(RightTrackTextureOffset.x + RightTrackRotSpeed * TrackTextureBaseSpeed.x * deltaTime + TankBodyPhysics.CurrentSpeed * TrackTextureBaseSpeed.x * deltaTime, 1f);
				RightTrackTextureOffset.y = Mathf.Repeat(RightTrackTextureOffset.y + RightTrackRotSpeed * TrackTextureBaseSpeed.y * deltaTime + TankBodyPhysics.CurrentSpeed * TrackTextureBaseSpeed.y * deltaTime, 1f);
				RightTrack.renderer.material.SetTextureOffset("_MainTex", RightTrackTextureOffset);
				LeftTrackRotation = Mathf.Repeat(LeftTrackRotation + LeftTrackRotSpeed * WheelsBaseSpeed * deltaTime * WheelsRotationSpeedMultimplicator + TankBodyPhysics.CurrentSpeed * WheelsBaseSpeed * deltaTime, 360f);
				RightTrackRotation = Mathf.Repeat(RightTrackRotation + RightTrackRotSpeed * WheelsBaseSpeed * deltaTime * WheelsRotationSpeedMultimplicator + TankBodyPhysics.CurrentSpeed * WheelsBaseSpeed * deltaTime, 360f);
				// Each wheel is set to its Awake rest orientation times its track's angle about
				// the configured axis.
				for (int i = 0; i < RightWheels.Length; i++)
				{
					TankWheelStruct wheel = RightWheels[i];
					if (WheelRotationAxis == RotationAxis.X)
					{
						wheel.Wheel.transform.localRotation = wheel.StartOrientation * Quaternion.Euler(RightTrackRotation, 0f, 0f);
					}
					if (WheelRotationAxis == RotationAxis.Y)
					{
						wheel.Wheel.transform.localRotation = wheel.StartOrientation * Quaternion.Euler(0f, RightTrackRotation, 0f);
					}
					if (WheelRotationAxis == RotationAxis.Z)
					{
						wheel.Wheel.transform.localRotation = wheel.StartOrientation * Quaternion.Euler(0f, 0f, RightTrackRotation);
					}
				}
				for (int j = 0; j < LeftWheels.Length; j++)
				{
					TankWheelStruct wheel = LeftWheels[j];
					if (WheelRotationAxis == RotationAxis.X)
					{
						wheel.Wheel.transform.localRotation = wheel.StartOrientation * Quaternion.Euler(LeftTrackRotation, 0f, 0f);
					}
					if (WheelRotationAxis == RotationAxis.Y)
					{
						wheel.Wheel.transform.localRotation = wheel.StartOrientation * Quaternion.Euler(0f, LeftTrackRotation, 0f);
					}
					if (WheelRotationAxis == RotationAxis.Z)
					{
						wheel.Wheel.transform.localRotation = wheel.StartOrientation * Quaternion.Euler(0f, 0f, LeftTrackRotation);
					}
				}
				// The tower servo sound plays while there is horizontal aim input. With a
				// restricted range it stops once the angle sits exactly at its min or max, where
				// the clamp holds it.
				if (RightHorizontalAxis != 0f)
				{
					if (TankTurretPhysics.RestrictTowerRotation)
					{
						if (TankTurretPhysics.LocalTowerRotation != TankTurretPhysics.MaxTowerRotation && TankTurretPhysics.LocalTowerRotation != TankTurretPhysics.MinTowerRotation)
						{
							if (!TankSoundsTowerRotatingisPlaying && TankSounds.TowerRotating != null)
							{
								TankSounds.TowerRotating.Play();
								TankSoundsTowerRotatingisPlaying = true;
							}
						}
						else if (TankSounds.TowerRotating != null)
						{
							TankSounds.TowerRotating.Stop();
							TankSoundsTowerRotatingisPlaying = false;
						}
					}
					else if (!TankSoundsTowerRotatingisPlaying && TankSounds.TowerRotating != null)
					{
						TankSounds.TowerRotating.Play();
						TankSoundsTowerRotatingisPlaying = true;
					}
				}
				else if (TankSounds.TowerRotating != null)
				{
					TankSounds.TowerRotating.Stop();
					TankSoundsTowerRotatingisPlaying = false;
				}
				// Same rule for the barrel sound, using the vertical input, the turret base angle
				// and its limits.
				if (RightVericalAxis != 0f)
				{
					if (TankTurretPhysics.RestrictTurretBaseRotation)
					{
						if (TankTurretPhysics.LocalTurretBaseRotation != TankTurretPhysics.MaxTurretBaseRotation && TankTurretPhysics.LocalTurretBaseRotation != TankTurretPhysics.MinTurretBaseRotation)
						{
							if (!TankSoundsBarrelUpDownisPlaying && TankSounds.BarrelUpDown != null)
							{
								TankSounds.BarrelUpDown.Play();
								TankSoundsBarrelUpDownisPlaying = true;
							}
						}
						else if (TankSounds.BarrelUpDown != null)
						{
							TankSounds.BarrelUpDown.Stop();
							TankSoundsBarrelUpDownisPlaying = false;
						}
					}
					else if (!TankSoundsBarrelUpDownisPlaying && TankSounds.BarrelUpDown != null)
					{
						TankSounds.BarrelUpDown.Play();
						TankSoundsBarrelUpDownisPlaying = true;
					}
				}
				else if (TankSounds.BarrelUpDown != null)
				{
					TankSounds.BarrelUpDown.Stop();
					TankSoundsBarrelUpDownisPlaying = false;
				}
			}
			else
			{
				if (TankSoundsMoveisPlaying)
				{
					TankSounds.Move.Stop();
					TankSoundsMoveisPlaying = false;
				}
				if (TankSoundsIdleisPlaying)
				{
					TankSounds.Idle.Stop();
					TankSoundsIdleisPlaying = false;
				}
				if (TankSoundsBarrelUpDownisPlaying)
				{
					TankSounds.BarrelUpDown.Stop();
					TankSoundsBarrelUpDownisPlaying = false;
				}
				if (TankSoundsTowerRotatingisPlaying)
				{
					TankSounds.TowerRotating.Stop();
					TankSoundsTowerRotatingisPlaying = false;
				}
			}
		}
		else
		{
			if (TankSoundsMoveisPlaying)
			{
				TankSounds.Move.Stop();
				TankSoundsMoveisPlaying = false;
			}
			if (TankSoundsIdleisPlaying)
			{
				TankSounds.Idle.Stop();
				TankSoundsIdleisPlaying = false;
			}
			if (TankSoundsBarrelUpDownisPlaying)
			{
				TankSounds.BarrelUpDown.Stop();
				TankSoundsBarrelUpDownisPlaying = false;
			}
			if (TankSoundsTowerRotatingisPlaying)
			{
				TankSounds.TowerRotating.Stop();
				TankSoundsTowerRotatingisPlaying = false;
			}
		}
		// Only the owner steers. Remote copies replay buffered snapshots when UseBuffers is on,
		// and otherwise keep the values OnPhotonSerializeView applied directly.
		if (photonView.isMine)
		{
			if (IsLive)
			{
				if (CameraSigh)
				{
					// The sign position and the fallback aim point both use a point 1000 units
					// straight ahead of the game camera.
					Vector3 viewportPoint = mGameCam.WorldToViewportPoint(mGameCam.transform.position + mGameCam.transform.forward * 1000f);
					RaycastHit hit;
					Vector3 aimPoint;
					// The aim point is where the camera's forward ray hits within 1000 units on
					// LayerMask. If the hit is closer than 10 units, or nothing is hit, the point
					// 1000 units ahead is used instead.
					if (Physics.Raycast(mGameCam.transform.position, (mGameCam.transform.position + mGameCam.transform.forward * 1000f - mGameCam.transform.position).normalized, out hit, 1000f, LayerMask))
					{
						if (hit.distance < 10f)
						{
							aimPoint = mGameCam.transform.position + mGameCam.transform.forward * 1000f;
						}
						else
						{
							aimPoint = hit.point;
						}
					}
					else
					{
						aimPoint = mGameCam.transform.position + mGameCam.transform.forward * 1000f;
					}
					// The sign moves only while that point is in front of the camera and strictly
					// inside the viewport. It is then mapped into UI-camera world space with z
					// flattened to 0.
					if (viewportPoint.z > 0f && viewportPoint.x > 0f && viewportPoint.x < 1f && viewportPoint.y > 0f && viewportPoint.y < 1f)
					{
						viewportPoint = mUICam.ViewportToWorldPoint(viewportPoint);
						viewportPoint.z = 0f;
						CameraSignInstance.transform.position = viewportPoint;
					}
					// With control type 1, the right-stick axes are computed rather than read.
					// Each axis is minus the signed angle to the aim point divided by 5, clamped
					// to ±1, so turning slows near the target. For example, a 2.5-degree tower
					// error gives -0.5, 10 degrees saturates at -1, and under 0.01 counts as
					// aligned.
					if (GlobalScript.GroundControlType == 1)
					{
						Transform startPoint = UnitWeapons[0].WeaponStartPoints[0];
						Vector3 aimDirection = (aimPoint - startPoint.position).normalized;
						float towerAngle = Utils.AngleBetweenToVectorsProjected(TankTurretPhysics.TurretOrientation.forward, aimDirection, TankTurretPhysics.TurretOrientation.up);
						float barrelAngle = Utils.AngleBetweenToVectorsProjected(startPoint.forward, aimDirection, startPoint.right);
						if (Mathf.Abs(towerAngle) < 0.01f)
						{
							RightHorizontalAxis = 0f;
						}
						else
						{
							RightHorizontalAxis = Mathf.Clamp(-towerAngle / 5f, -1f, 1f);
						}
						if (Mathf.Abs(barrelAngle) < 0.01f)
						{
							RightVericalAxis = 0f;
						}
						else
						{
							RightVericalAxis = Mathf.Clamp(-barrelAngle / 5f, -1f, 1f);
						}
					}
				}
				// The angle changes by TowerRotationSpeed per second times the axis and is
				// subtracted, so a positive axis lowers it. With a restricted range, ClampAngle
				// wraps and then clamps it.
				if (RightHorizontalAxis != 0f)
				{
					TankTurretPhysics.LocalTowerRotation -= TankTurretPhysics.TowerRotationSpeed * RightHorizontalAxis * deltaTime;
					if (TankTurretPhysics.RestrictTowerRotation)
					{
						TankTurretPhysics.LocalTowerRotation = ClampAngle(TankTurretPhysics.LocalTowerRotation, TankTurretPhysics.MinTowerRotation, TankTurretPhysics.MaxTowerRotation);
					}
				}
				if (RightVericalAxis != 0f)
				{
					TankTurretPhysics.LocalTurretBaseRotation -= TankTurretPhysics.TurretBaseRotationSpeed * RightVericalAxis * deltaTime;
					if (TankTurretPhysics.RestrictTurretBaseRotation)
					{
						TankTurretPhysics.LocalTurretBaseRotation = ClampAngle(TankTurretPhysics.LocalTurretBaseRotation, TankTurretPhysics.MinTurretBaseRotation, TankTurretPhysics.MaxTurretBaseRotation);
					}
				}
				// Tilt toward the terrain normal blends faster at speed: the rate is
				// StaticNormalLerpAmmount plus the speed fraction times DynamicNormalLerpAmmount.
				TankBodyPhysics.curnormal = Quaternion.Slerp(TankBodyPhysics.curnormal, Quaternion.FromToRotation(Vector3.up, normal), deltaTime * (TankBodyPhysics.StaticNormalLerpAmmount + Mathf.Abs(TankBodyPhysics.CurrentSpeed) / TankBodyPhysics.MaxSpeed * TankBodyPhysics.DynamicNormalLerpAmmount));
				if (!IsBot)
				{
					// The health label and bar are rewritten only when the cached text or value
					// differs.
					if (LiveLabeltext != CurLivePoints + " / " + MaxLivePoints)
					{
						LiveLabel.text = CurLivePoints + " / " + MaxLivePoints;
						LiveLabeltext = CurLivePoints + " / " + MaxLivePoints;
					}
					if (LiveProgressBarvalue != CurLivePoints / MaxLivePoints)
					{
						LiveProgressBar.value = CurLivePoints / MaxLivePoints;
						LiveProgressBarvalue = CurLivePoints / MaxLivePoints;
					}
				}
			}
		}
		else if (UseBuffers)
		{
			BufferStateInterpol();
		}
	}
	
	private void FixedUpdate()
	{
		// Only the owner's live tank is simulated here; other copies get their pose from the
		// network.
		if (IsLive && photonView.isMine)
		{
			fdeltaTime = Time.fixedDeltaTime;
			// Speed eases toward LeftVericalAxis times MaxSpeed. Break replaces Accalerate as the
			// rate whenever the target is on the zero side of the current speed. For example,
			// speed 8 with target 4 or -5 uses Break, while speed 8 with target 10 uses
			// Accalerate.
			LerpAmmount = TankBodyPhysics.Accalerate * fdeltaTime;
			if ((TankBodyPhysics.CurrentSpeed > 0f && LeftVericalAxis * TankBodyPhysics.MaxSpeed < TankBodyPhysics.CurrentSpeed) || (TankBodyPhysics.CurrentSpeed < 0f && LeftVericalAxis * TankBodyPhysics.MaxSpeed > TankBodyPhysics.CurrentSpeed))
			{
				LerpAmmount = TankBodyPhysics.Break * fdeltaTime;
			}
			TankBodyPhysics.CurrentSpeed = Mathf.Lerp(TankBodyPhysics.CurrentSpeed, LeftVericalAxis * TankBodyPhysics.MaxSpeed, LerpAmmount);
			// The turn rate follows the same rule with RotationAccelerate and RotationBreak.
			RotaionLerpAmmount = TankBodyPhysics.RotationAccelerate * fdeltaTime;
			if ((TankBodyPhysics.CurrentRotationSpeed > 0f && LeftHorizontalAxis * TankBodyPhysics.MaxRotationSpeed < TankBodyPhysics.CurrentRotationSpeed) || (TankBodyPhysics.CurrentRotationSpeed < 0f && LeftHorizontalAxis * TankBodyPhysics.MaxRotationSpeed > TankBodyPhysics.CurrentRotationSpeed))
			{
				RotaionLerpAmmount = TankBodyPhysics.RotationBreak * fdeltaTime;
			}
			TankBodyPhysics.CurrentRotationSpeed = Mathf.Lerp(TankBodyPhysics.CurrentRotationSpeed, LeftHorizontalAxis * TankBodyPhysics.MaxRotationSpeed, RotaionLerpAmmount);
			// Samples terrain height and normal the same way as SetToTerrain.
			height = T.terrainData.GetInterpolatedHeight((transform.position.x - T.transform.position.x) / T.terrainData.size.x, (transform.position.z - T.transform.position.z) / T.terrainData.size.z) + T.transform.position.y;
			normal = T.terrainData.GetInterpolatedNormal((transform.position.x - T.transform.position.x) / T.terrainData.size.x, (transform.position.z - T.transform.position.z) / T.terrainData.size.z);
			// The step is the body-rotated ForwardVector scaled by speed and the step time,
			// subtracted from the position. y is then replaced by terrain height plus
			// TerrainOffest, which keeps the tank on the surface.
			NeedPosition = transform.position - transform.rotation * ForwardVector * fdeltaTime * TankBodyPhysics.CurrentSpeed;
			// The yaw before this step is kept so the history entry pairs it with the pre-move
			// transform.
			float axisYRot = TankBodyPhysics.AxisYRot;
			TankBodyPhysics.AxisYRot += TankBodyPhysics.CurrentRotationSpeed * fdeltaTime;
			TankBodyPhysics.curnormal = Quaternion.Slerp(TankBodyPhysics.curnormal, Quaternion.FromToRotation(Vector3.up, normal), fdeltaTime * (TankBodyPhysics.StaticNormalLerpAmmount + Mathf.Abs(TankBodyPhysics.CurrentSpeed) / TankBodyPhysics.MaxSpeed * TankBodyPhysics.DynamicNormalLerpAmmount));
			NeedPosition.y = height;
			NeedPosition += TankBodyPhysics.TerrainOffest;
			NeedRotation = TankBodyPhysics.curnormal;
			NeedRotation = NeedRotation * Quaternion.AngleAxis(TankBodyPhysics.AxisYRot, Vector3.up);
			// A pose is recorded only if no trigger flagged an overlap since the last step.
			// Otherwise the flag is consumed without recording, so poses inside obstacles stay out
			// of the history. The list is capped at 600 entries by dropping the oldest.
			if (!OnCollisionStayed)
			{
				if (TankBodyPhysics.LastPositionRotations.Count >= 600)
				{
					TankBodyPhysics.LastPositionRotations.RemoveAt(0);
				}
				TankBodyPhysics.LastPositionRotations.Add(new LastPositionRotation
				{
					LastPosition = transform.position,
					LastRotation = transform.rotation,
					LastYRot = axisYRot
				});
			}
			else
			{
				OnCollisionStayed = false;
			}
			transform.position = NeedPosition;
			transform.rotation = NeedRotation;
		}
	}
	
}
