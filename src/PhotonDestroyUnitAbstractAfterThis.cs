/*
 * Counts destroyTime down on the owning client and, once it drops below zero, has the attached
 * UnitAbstract destroy its game object a single time.
 */
using UnityEngine;

public class PhotonDestroyUnitAbstractAfterThis : Photon.MonoBehaviour
{

    public float destroyTime = 10f;

    bool EnabledTime = true;


    // Update is called once per frame
    void Update()
    {
        if (photonView.isMine)
        {
            destroyTime -= Time.deltaTime;
        }

        if (destroyTime < 0f && photonView.isMine && EnabledTime)
        {
            GetComponent<UnitAbstract>().DestroyUnitGameObject();
            // Keeps later frames from calling the destroy again while the object still exists.
            EnabledTime = false;
        }
    }
}
