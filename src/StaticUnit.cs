/*
 * A unit whose view, camera, control and fire overrides do nothing; its only behaviour here is
 * syncing hit points and the alive flag over Photon.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class StaticUnit : UnitAbstract
{
    public override void ChangeViewClick() { /* empty */ }
    public override void SetupCamera() { /* empty */ }
    public override void SetupControls() { /* empty */ }
    public override void OnFire(int WeaponIndex, int FireUnitViewID) { /* empty */ }

    internal void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Reads must mirror writes in order and type: points first as a short, then the bool.
        if (stream.isWriting)
        {
            //Owner is sending data
            stream.SendNext((short)CurLivePoints);
            stream.SendNext(IsLive);
        }
        else
        {
            //Others are receiving data
            CurLivePoints = (short)stream.ReceiveNext();
            IsLive = (bool)stream.ReceiveNext();
        }
    }
}
