/*
 * On click, leaves the current Photon room and then disconnects from the server.
 */
using UnityEngine;

public class MenuButtonClick : MonoBehaviour 
{
	void OnClick () 
	{
		PhotonNetwork.LeaveRoom();
		PhotonNetwork.Disconnect();
	}
}
