/*
 * Sends OnFire to its own GameObject at random intervals while Enabled is true, with the coroutine
 * restarting itself after each shot.
 */
using System.Collections;
using UnityEngine;

public class TankTestAutoFire : MonoBehaviour
{
    public bool Enabled = true;

    void Start()
    {
        if (Enabled)
        {
            StartCoroutine(Fire());
        }
    }

    private IEnumerator Fire()
    {
        // The integer overload of Random.Range excludes the maximum, so each wait is 5 to 9 whole
        // seconds.
        yield return new WaitForSeconds(Random.Range(5, 10));
        gameObject.SendMessage("OnFire");

        Debug.Log("Fire");

        // Enabled is checked again, so clearing it stops the chain after the current shot.
        if (Enabled)
        {
            StartCoroutine(Fire());
        }
    }
}
