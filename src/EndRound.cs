/*
 * Leaves the Photon room and disconnects once a new scene loads.
 */
using UnityEngine;

public class EndRound : MonoBehaviour {

    public UILabel Label;	
	void OnLevelWasLoaded(int level){
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.Disconnect();
	}
}
