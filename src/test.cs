/*
 * Photon behaviour whose serialize callback only logs whether the stream is being written or read;
 * Start and Update are empty.
 */
using UnityEngine;

public class test : Photon.MonoBehaviour {

    void Start ()
    {
	}
	
	void Update () 
    {
	}




    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            Debug.Log("Wtiting");
            
        }
        else
        {
            Debug.Log("Reading");
        }
    }

}
