/*
 * Defines an attachable component whose Start and Update perform no work.
 */
using UnityEngine;

public class TankCannon : MonoBehaviour
{
	void Start ()
    {
	}


    void Update ()
	{
	}
}
