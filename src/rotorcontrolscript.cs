/*
 * Runs a networked helicopter unit. Each frame the owning client turns input into body tilt, yaw,
 * horizontal drift and vertical speed. Input comes from the shared GlobalScript stick values, plus
 * the WASD keys when arcade control is off. Remote copies apply none of that logic: they replay
 * position and rotation snapshots received in OnPhotonSerializeView, kept newest-first in a small
 * buffer and interpolated half a second behind network time. On the owning client a collision
 * broadcasts a crash RPC and calls CrushAction, which hands the body to physics. IsLive and
 * Crashed are sent over the network, and both steer which branches Update takes.
 */
using UnityEngine;
using Photon;

[RequireComponent(typeof(PhotonView))]
public class rotorcontrolscript : UnitAbstract
{
    //Network synchro
    public bool Crashed=false;

    /// <summary>
    /// Last fraction written to the progress bar, so the bar is only touched when the health
    /// fraction changes.
    /// </summary>
    float LiveProgressBarvalue;
    public bool ArcadeControl=true;
    /// <summary>
    /// Last text written to the health label, kept for the same reason as the bar value above.
    /// </summary>
    string LiveLabeltext=string.Empty;

    float deltaTime;
    GameObject Smoke1,Smoke2;

    public Transform LDP, RDP;
    
    Vector3 LeftPointNaklonArrow =new Vector3(270, 140, 0);
    Vector3 RightPointNaklonArrow=new Vector3(673, 140, 0);
    
    /// <summary>
    /// HeliInertia and VerticalVelocityRound are per-second lerp rates for horizontal and vertical
    /// smoothing, MaxXAngle and MaxYAngle scale stick input in non-arcade mode, and the BodyAngle
    /// senses turn that input into degrees per second of body tilt.
    /// </summary>
    public float
        HeliInertia=0.2f,
        VerticalVelocityRound = 0.1f,
        VericalSpeedMAX = 12f,
        VerticalPositionMAX=300f,
        MinHeight=5f,
        MaxHeight=40f,
        WantHight=20f,
        CurrentHeight=50f,
        MaxYAngle=7f,
        MaxXAngle=7f,
        BodyAngleXSense = 1f, BodyAngleYSense=5f;

    /// <summary>
    /// VerticalVelocity is a smoothed throttle where 0.5 means hover; VerticalSpeed is derived from
    /// it every frame.
    /// </summary>
    float VerticalVelocity = 0.5f, VerticalSpeed;

    /// <summary>
    /// Smoothed local horizontal velocity: x is strafe, z is forward and y is kept at zero, then
    /// rotated by yaw before being applied.
    /// </summary>
    Vector3 PosXY = new Vector3(0, 0, 0);

    public float 
        BaseSpeed=0.1f,
        LeftRightSpeedScale=0.3f,
        LeftRightRotateSpeedScale=1f;

    public Transform LeftGunPoint, RightGunPoint;
    

    public Transform CurrentRotorTransform, CurrentLopastiTransform, OriginalRotor;
    /// <summary>
    /// Scratch angles holding stick-derived tilt in non-arcade mode; eul2 holds the body Euler
    /// angles built up for this frame.
    /// </summary>
    Vector3 eul=new Vector3();
    Vector3 eul2= new Vector3();
    //Terrain Check
    RaycastHit TerrainRaycastHit;

    //Helicopter audiosource
    public AudioSource HelicopterAS, HelicopterRearAS;



    public override void ChangeViewClick()
    {

    }


    internal int stateCount = 0;
    /// <summary>
    /// Snapshot history with index 0 the newest; stateCount is how many slots hold real data,
    /// capped at the array length of 10.
    /// </summary>
    internal networkState[] stateBuffer = new networkState[10];

    internal struct networkState
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public double Timestamp;

        public networkState(Vector3 pos, Quaternion rot, double time)
        {
            this.Position = pos;
            this.Rotation = rot;
            this.Timestamp = time;
        }
    }
    /// <summary>
    /// Remote copies show the state from this many seconds ago, so that two received snapshots
    /// usually bracket the target time.
    /// </summary>
    float InterpolationBackTime = 0.5f;

    public void BufferStateInterpol()
    {
        // With no snapshots yet, the transform is left where it is.
        if (stateCount == 0)
            return;

        double lerpTime = PhotonNetwork.time;
        double MyTime = lerpTime - InterpolationBackTime;

        // If even the newest snapshot is older than the target time, the else branch snaps to it
        // instead of extrapolating.
        if (stateBuffer[0].Timestamp > MyTime)
        {
            for (int i = 0; i < stateCount; i++)
            {
                // Walks from newest to oldest until it finds the first snapshot at or before the
                // target time, falling back to the oldest held one.
                if (stateBuffer[i].Timestamp <= MyTime || i == stateCount - 1)
                {
                    networkState rhs = stateBuffer[i];
                    networkState lhs = stateBuffer[Mathf.Max(i - 1, 0)];

                    // lhs is the next newer snapshot, so length is positive. Example: lhs at 10.2
                    // and rhs at 9.9 with target 10.0 give t = 0.1 / 0.3 ≈ 0.33.
                    double length = lhs.Timestamp - rhs.Timestamp;

                    float t = 0;
                    // A single held snapshot pairs with itself, making length zero; t stays 0 to
                    // avoid dividing by it.
                    if (length > 0.0001)
                    {
                        t = (float)((MyTime - rhs.Timestamp) / length);
                    }

                    // Unity's Lerp and Slerp clamp t to 0..1, so a target older than every
                    // snapshot resolves to the oldest one.
                    transform.position = Vector3.Lerp(rhs.Position, lhs.Position, t);
                    transform.rotation = Quaternion.Slerp(rhs.Rotation, lhs.Rotation, t);
                    return;
                }
            }
        }
        else
        {
            transform.position = stateBuffer[0].Position;
            transform.rotation = stateBuffer[0].Rotation;
        }
    }


    /// <summary>
    /// Shifts every entry one slot older, dropping the oldest when full, then puts the new state at
    /// index 0. The interpolation scan needs index order to match timestamp order, which holds when
    /// states arrive in send order.
    /// </summary>
    internal void bufferState(networkState state)
    {
        for (int i = stateBuffer.Length - 1; i > 0; i--)
            stateBuffer[i] = stateBuffer[i - 1];

        stateBuffer[0] = state;
        stateCount = Mathf.Min(stateCount + 1, stateBuffer.Length);
    }

    internal void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Reads must take values in the same order as they are written: position, rotation,
        // IsLive, Crashed.
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(IsLive);
            stream.SendNext(Crashed);
        }
        else
        {
            // Position and rotation are not applied here; they are buffered with the sender's
            // timestamp for BufferStateInterpol, while the two flags take effect at once.
            bufferState(new networkState((Vector3)stream.ReceiveNext(),(Quaternion)stream.ReceiveNext(),info.timestamp));
            IsLive=(bool)stream.ReceiveNext();
            Crashed=(bool)stream.ReceiveNext();
        }
    }



    public void OnCollisionEnter(Collision collision)
    {
        // Only the owner reacts to collisions; other clients learn of the crash through the RPC
        // and the serialized Crashed flag.
        if (photonView.isMine)
        {
            // The branch runs once per contact point; CrushAction's Crashed check makes its repeat
            // calls do nothing.
            foreach (ContactPoint contact in collision.contacts)
            {
                if (IsLive)
                {
                    photonView.RPC("UnitCrashed", PhotonTargets.All, photonView.ownerId);
                    DeadAction();
                    CrushAction();

                }
                else
                {
                    CrushAction();
                }
            }
        }
    }



    /// <summary>
    /// Runs on every client. Clears the dead-camera display, counts the crash on the client that
    /// owns the crashed unit, and pushes a status line with the owner's name. Team 0 and team 1
    /// each get a colour tag, and any other team value leaves the name plain. The Team property
    /// must be stored as a byte or the unboxing cast throws.
    /// </summary>
    [RPC]
    public void UnitCrashed(int DestroyedUbitOwnerActorID)
    {
        StartScript.DeadCameraLabel.text = string.Empty;
        StartScript.DeadCameraFlag.spriteName = string.Empty;
        StartScript.LastKillerAbstractUnit = null;
        PhotonPlayer SubjPhotonPlayer = PhotonPlayer.Find(DestroyedUbitOwnerActorID);

        if (SubjPhotonPlayer == PhotonNetwork.player)
        {
            GlobalScript.MyDepthCounter++;
        }

        string TeamColorOpenTag = string.Empty;string TeamColorCloseTag = string.Empty;
        string FullPlayerName = string.Empty;
        if ((byte)SubjPhotonPlayer.customProperties["Team"] == 0)
        {
            TeamColorOpenTag = "[bd5151]";
            TeamColorCloseTag = "[-]";
        }
        else if ((byte)SubjPhotonPlayer.customProperties["Team"] == 1)
        {
            TeamColorOpenTag = "[308BF4]";
            TeamColorCloseTag = "[-]";
        }
        FullPlayerName = SubjPhotonPlayer.name;
        StartScript.StatusLinesStack.Push(TeamColorOpenTag + FullPlayerName + TeamColorCloseTag + " " + Localize.Locales["crashed"]);
    }

    /// <summary>
    /// Only the first call acts. Enabling gravity and dropping constraints lets physics carry the
    /// wreck, since Update no longer moves a crashed unit. The explosions are spawned through
    /// Photon so every client sees them.
    /// </summary>
    public void CrushAction()
    {
        if (!Crashed)
        {
            Crashed = true;
            rigidbody.useGravity = true;
            rigidbody.constraints = RigidbodyConstraints.None;
            CurrentLopastiTransform.renderer.enabled = false;
            OriginalRotor.renderer.enabled = true;
            HelicopterAS.enabled = false;
            HelicopterRearAS.enabled = false;
            PhotonNetwork.Instantiate("Explosion", LeftGunPoint.position, Quaternion.identity, 0);
            PhotonNetwork.Instantiate("Explosion", RightGunPoint.position, Quaternion.identity, 0);
        }
    }





    public override void Update()
    {
        base.Update();
        Vector3 Position = transform.position;
        deltaTime = Time.deltaTime;
        #region

        if (photonView.isMine)//Конролируемый объект наш.
        {
            // While dead but not yet crashed, the shared stick values are pinned, replacing player
            // input.
            if (!IsLive && !Crashed)
            {
                GlobalScript.LeftCircle.y = 0.2f;
                GlobalScript.LeftCircle.x = 1f;

                GlobalScript.RightCircle.y = 0;
            }

            if (!IsLive)
            {
                StartScript.MapStatNGUI.gameObject.SetActive(false);
            }

            // Health at or below zero marks the unit dead and clamps the shown value to 0.
            if (CurLivePoints <= 0)
            {
                IsLive = false;
                CurLivePoints = 0f;
            }

            if (LiveLabel)
            {
                if (LiveLabeltext != CurLivePoints + " / " + MaxLivePoints)
                {

                    LiveLabel.text = CurLivePoints + " / " + MaxLivePoints;
                    LiveLabeltext = CurLivePoints + " / " + MaxLivePoints;
                }
            }

            if (LiveProgressBar)
            {
                if (LiveProgressBarvalue != CurLivePoints / MaxLivePoints)
                {

                    LiveProgressBar.value = CurLivePoints / MaxLivePoints;
                    LiveProgressBarvalue = CurLivePoints / MaxLivePoints;
                }
            }

            if (!Crashed)
            {
                // Beyond the inner radius a return warning is shown, and beyond the outer radius
                // the unit is killed. For example, with radii 500 and 600, a distance of 550 only
                // shows the warning.
                if (Vector3.Distance(Position, StartScript.BattleFieldCenter.transform.position) > StartScript.BattleFieldRadiusMin)
                {
                    StartScript.ReturnToBattleField.SetActive(true);

                    if (Vector3.Distance(Position, StartScript.BattleFieldCenter.transform.position) > StartScript.BattleFieldRadiusMax)
                    {
                        DeadAction();
                    }
                }
                else
                {
                    StartScript.ReturnToBattleField.SetActive(false);
                }

                // Unity reports these angles in 0..360, so they are normalized to -180..180 before
                // lerping; otherwise easing from 350 toward 0 would swing the long way round.
                eul2 = gameObject.transform.eulerAngles;



                if (!Crashed)
                {
                    

                    if (ArcadeControl)
                    {


                            if (IsLive)
                            {
                                // Roll eases toward -10° times stick x and pitch toward 20° times
                                // stick y, with InvertY applied. For example, full stick x gives a
                                // roll target of -10°.
                                eul2.z = Mathf.Lerp(Roteate_0_360_to_180_180(eul2.z), -GlobalScript.LeftCircle.x * 10f, deltaTime * 2f);
                                eul2.x = Mathf.Lerp(Roteate_0_360_to_180_180(eul2.x), GlobalScript.InvertY * GlobalScript.LeftCircle.y * 20f, deltaTime * 2f);
                            }
                            else
                            {
                                // A dead unit in arcade mode drifts toward a fixed -10° roll and
                                // 10° pitch.
                                eul2.z = Mathf.Lerp(Roteate_0_360_to_180_180(eul2.z), -10f, deltaTime * 2f);
                                eul2.x = Mathf.Lerp(Roteate_0_360_to_180_180(eul2.x), 10f, deltaTime * 2f);
                            }
                    }
                    else
                    {


                            if (IsLive)
                            {
                                eul = CurrentRotorTransform.eulerAngles;

                                // Stick input becomes target tilt, and held WASD keys override it
                                // with full deflection.
                                eul.z = -GlobalScript.LeftCircle.y * GlobalScript.InvertY * MaxYAngle;
                                eul.x = -GlobalScript.LeftCircle.x * MaxXAngle;

                                eul.x = Mathf.Clamp(eul.x, -MaxYAngle, MaxYAngle);
                                eul.z = Mathf.Clamp(eul.z, -MaxXAngle, MaxXAngle);
                                eul.y = 0;


                                if (Input.GetKey(KeyCode.A)) { eul.x = 1f * MaxXAngle; }
                                if (Input.GetKey(KeyCode.D)) { eul.x = -1f * MaxXAngle; }
                                if (Input.GetKey(KeyCode.W)) { eul.z = -1f * MaxYAngle; }
                                if (Input.GetKey(KeyCode.S)) { eul.z = 1f * MaxYAngle; }


                                // These values act as rates, not angles. For example, holding W
                                // sets eul.z to -7, so pitch grows by 7 × 5 = 35° per second until
                                // the clamp below.
                                eul2.x += -eul.z * BodyAngleYSense * deltaTime;
                                eul2.z -= -eul.x * BodyAngleXSense * deltaTime;
                                eul2.x = Roteate_0_360_to_180_180(eul2.x);
                                eul2.z = Roteate_0_360_to_180_180(eul2.z);
                            }
                            else
                            {
                                eul = CurrentRotorTransform.eulerAngles;

                                // A dead unit gets fixed inputs, which with the default 7° limits
                                // push pitch up 7° per second and roll down 7° per second.
                                eul.z = -0.2f * MaxYAngle;
                                eul.x = -1f * MaxXAngle;

                                eul.x = Mathf.Clamp(eul.x, -MaxYAngle, MaxYAngle);
                                eul.z = Mathf.Clamp(eul.z, -MaxXAngle, MaxXAngle);
                                eul.y = 0;


                                eul2.x += -eul.z * BodyAngleYSense * deltaTime;
                                eul2.z -= -eul.x * BodyAngleXSense * deltaTime;
                                eul2.x = Roteate_0_360_to_180_180(eul2.x);
                                eul2.z = Roteate_0_360_to_180_180(eul2.z);
                            }
                    }
                }




                // Roll feeds yaw: with 10° of roll and a scale of 1, yaw decreases by 10° per
                // second.
                eul2.y -= Roteate_0_360_to_180_180(eul2.z) * deltaTime*LeftRightRotateSpeedScale;



                // Pitch is limited to -10..20° and roll to ±10° before the rotation is written.
                eul2.x = Mathf.Clamp(eul2.x,-10f,20f);
                eul2.z = Mathf.Clamp(eul2.z,-10f,10f);
                transform.rotation = Quaternion.Euler(eul2);
                
                // Forward speed targets pitch times BaseSpeed, so 20° × 0.1 gives 2 units per
                // second. Strafe uses roll plus the right stick's x, and both are eased at
                // HeliInertia.
                PosXY.z = Mathf.Lerp(PosXY.z, eul2.x * BaseSpeed, deltaTime * HeliInertia);
                PosXY.x = Mathf.Lerp(PosXY.x, eul2.z * -BaseSpeed * LeftRightSpeedScale + GlobalScript.RightCircle.x * 3f, deltaTime * HeliInertia);
                PosXY.y = 0;
                // Only yaw rotates the velocity, so movement stays horizontal whatever the pitch
                // and roll.
                Position += Quaternion.AngleAxis(eul2.y, Vector3.up) * PosXY * deltaTime;

                if (!Crashed)
                {
                    transform.position = Position;
                }

                if (IsLive)
                {

                    // The right stick's y maps through (y + 1) / 2, so y = 0 gives the 0.5 hover
                    // throttle.
                    VerticalVelocity = Mathf.Lerp(VerticalVelocity, (GlobalScript.RightCircle.y + 1) / 2, VerticalVelocityRound * deltaTime);

                    // Descent is five times stronger than climb: a throttle of 0.4 gives -0.1 × 12
                    // × 5 = -6 units per second, while 0.6 gives +1.2.
                    if (VerticalVelocity < 0.5f)
                    {
                        VerticalSpeed = (VerticalVelocity - 0.5f) * VericalSpeedMAX * 5f;
                    }
                    else
                    {
                        VerticalSpeed = (VerticalVelocity - 0.5f) * VericalSpeedMAX;
                    }
                }
                else{

                    // A dead unit's throttle decays toward 0, heading for -0.5 × 12 × 5 = -30
                    // units per second with the default maximum.
                    VerticalVelocity = Mathf.Lerp(VerticalVelocity, 0, VerticalVelocityRound * deltaTime);

                    if (VerticalVelocity < 0.5f)
                    {
                        VerticalSpeed = (VerticalVelocity - 0.5f) * VericalSpeedMAX * 5f;
                    }
                    else
                    {
                        VerticalSpeed = (VerticalVelocity - 0.5f) * VericalSpeedMAX;
                    }
                }

                if (!Crashed)
                {
                    transform.position += Vector3.up * VerticalSpeed * deltaTime;
                }

                // Altitude is capped at StartScript.MaxHight.
                if (transform.position.y > StartScript.MaxHight)
                {
                    Vector3 TempV3 = transform.position;
                    TempV3.y = StartScript.MaxHight;
                    transform.position = TempV3;
                }



            }

        }


        else
        {//Конролируемый объект НЕ наш,сетевой.
            // Remote copies only replay buffered network states.
            BufferStateInterpol();


        }
        #endregion
        if(IsLive)
        {
        }
        else
        {
            // Runs every frame on both owner and remote copies while IsLive is false.
            HelicopterAS.Stop();
            HelicopterRearAS.Stop();
        }
    }


    /// <summary>
    /// Repeat wraps the angle into 0..360, then values above 180 shift down by 360. For example,
    /// 350 becomes -10, -190 becomes 170, and 180 stays 180.
    /// </summary>
    public float Roteate_0_360_to_180_180(float Angle)
    {
        return Mathf.Repeat(Angle, 360f) > 180f ? Mathf.Repeat(Angle, 360f)-360f : Mathf.Repeat(Angle, 360f);
        
    }

    /// <summary>
    /// Always uses camera preset 0, copying its settings into the main camera's HeliMoothCamera and
    /// its FOV onto the first child camera as well.
    /// </summary>
    public override void SetupCamera()
    {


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
    }

    /// <summary>
    /// AirControlType 0 shows the first helicopter interface and any other value shows the second;
    /// the tank interfaces are hidden. The health UI references that Update writes are taken from
    /// the GameRoundManager object.
    /// </summary>
    public override void SetupControls()
    {
        if (GlobalScript.AirControlType == 0)
        {
            StartScript.HelicopterInterface1.SetActive(true);
            StartScript.HelicopterInterface2.SetActive(false);
        }
        else
        {
            StartScript.HelicopterInterface2.SetActive(true);
            StartScript.HelicopterInterface1.SetActive(false);
        }

        StartScript.TankInterface1.SetActive(false);
        StartScript.TankInterface2.SetActive(false);

        LiveProgressBar = GameObject.Find("GameRoundManager").GetComponent<StartScript>().LiveProgressBar;
        LiveLabel = GameObject.Find("GameRoundManager").GetComponent<StartScript>().LiveLabel;
    }

    [RPC]
    public override void OnFire(int WeaponIndex,int FireUnitViewID)
    {
        // Every receiving client checks the view ID, so only the unit that fired activates its
        // weapon's objects. Each of those objects needs a SetActiveFalseAfterTime component, whose
        // timer is reset on each shot.
        if (FireUnitViewID == photonView.viewID)
        {
            if (UnitWeapons[WeaponIndex].SetActiveOnFire != null)
            {
                foreach (GameObject item in UnitWeapons[WeaponIndex].SetActiveOnFire)
                {
                    if (!item.activeSelf) { item.SetActive(true); }
                    item.GetComponent<SetActiveFalseAfterTime>().ResetTimer();
                }
            }
        }
    }
}
