/*
 * Places a stationary tank unit that keeps the base per-frame behaviour but overrides camera
 * setup, controls, view switching and firing with empty bodies. Awake records the barrel's
 * starting local position and each wheel's starting rotation. The owning client snaps the unit
 * onto the active terrain once, on its first Update. OnPhotonSerializeView streams health, turret
 * angles, liveness, pose and team, so other clients mirror the owner.
 */
using UnityEngine;

public class StaticTolkatel : TankUnitAbstract
{
    private bool bIsReady;

    /// <summary>
    /// Folds the angle toward -180..180 with a single 360 shift, then clamps it; example:
    /// ClampAngle(-200, -60, 60) becomes 160, then 60, and values beyond ±540 are shifted only
    /// once.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -180f)
            angle += 360f;
        if (angle > 180f)
            angle -= 360f;

        return Mathf.Clamp(angle, min, max);
    }

    public override void Update()
    {
        base.Update();

        // Only the owning view places itself, and bIsReady keeps this to one run; remote copies
        // take their pose from the stream instead.
        if (photonView.isMine && !bIsReady)
        {
            SetToTerrain();
            bIsReady = true;
        }
    }

    public override void SetupCamera()
    {
    }

    public override void Awake()
    {
        base.Awake();
        //Start physics
        T = Terrain.activeTerrain;

        TankTurretPhysics.StartBarelLocalPosition = TankTurretPhysics.Barrel.localPosition;

        foreach (TankWheelStruct tlw in LeftWheels)
        {
            tlw.StartOrientation = tlw.Wheel.transform.localRotation;
        }

        foreach (TankWheelStruct trw in RightWheels)
        {
            trw.StartOrientation = trw.Wheel.transform.localRotation;
        }
    }

    [ContextMenu("SetToTerrain")]
    public override void SetToTerrain()
    {
        // Re-read here too, so the method does not depend on Awake having set T, for example when
        // invoked from the context menu.
        T = Terrain.activeTerrain;

        {
            // World X/Z become 0..1 terrain coordinates: with the terrain at x=100, size.x=500 and
            // the unit at x=350, the result is 0.5. The sampled height is terrain-relative, so the
            // terrain's own Y is added.
            height = T.terrainData.GetInterpolatedHeight(
                    (transform.position.x - T.transform.position.x) /
                            T.terrainData.size.x,
                    (transform.position.z - T.transform.position.z) /
                            T.terrainData.size.z) + T.transform.position.y;

            normal = T.terrainData.GetInterpolatedNormal(
                    (transform.position.x - T.transform.position.x) /
                            T.terrainData.size.x,
                    (transform.position.z - T.transform.position.z) /
                            T.terrainData.size.z);

            // Rotation that turns world up onto the surface normal; multiplying by the yaw on the
            // right applies AxisYRot in the unit's own frame before the tilt.
            TankBodyPhysics.curnormal = Quaternion.FromToRotation(Vector3.up, normal);

            NeedRotation = TankBodyPhysics.curnormal;

            transform.rotation = NeedRotation *
                    Quaternion.AngleAxis(TankBodyPhysics.AxisYRot, Vector3.up);

            var p = transform.position;
            p.y = height;
            // TerrainOffest is added in world space after the sampled height is set.
            p += TankBodyPhysics.TerrainOffest;
            transform.position = p;
        }
    }


    public override void SetupControls()
    {
    }


    public override void ChangeViewClick()
    {
    }

    [RPC]
    public override void OnFire(int WeaponIndex, int FireUnitViewID)
    {
    }

    internal void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Write and read must use the same order and types: short, float, float, bool, Vector3,
        // Quaternion, team. The reader unboxes each value with a cast, so any mismatch throws.
        if (stream.isWriting)
        {
            stream.SendNext((short)CurLivePoints);
            stream.SendNext(TankTurretPhysics.LocalTowerRotation);
            stream.SendNext(TankTurretPhysics.LocalTurretBaseRotation);
            stream.SendNext(IsLive);

            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(Team);
        }
        else
        {
            CurLivePoints = (short)stream.ReceiveNext();

            TankTurretPhysics.LocalTowerRotation = (float)stream.ReceiveNext();
            TankTurretPhysics.LocalTurretBaseRotation = (float)stream.ReceiveNext();

            IsLive = (bool)stream.ReceiveNext();

            transform.position = (Vector3)stream.ReceiveNext();
            transform.rotation = (Quaternion)stream.ReceiveNext();

            var receivedTeam = (int)stream.ReceiveNext();
            // The bot list is refreshed only when the received team differs from the local one.
            if (Team != receivedTeam)
            {
                Team = receivedTeam;
                ChecknAddtoBotsList();
            }
        }
    }
}
