/*
 * Connects to Photon at start and reconnects after a disconnect or a failed connection. Once in
 * the lobby, it posts the device ID to a profile service, stores the returned user ID and name,
 * and loads the Hangar scene.
 */
using UnityEngine;
using System.Collections;
using System;

public class MainMenuNetworks : MonoBehaviour 
{
	public UILabel Label;
	#region connecting process
    void Start()
    {
		PhotonNetwork.ConnectUsingSettings("v1.0");
    }
	
	public void OnDisconnectedFromPhoton ()
	{
		this.Label.text ="Переподключение к игровому серверу.";
        PhotonNetwork.ConnectUsingSettings("v1.0");	
	}
	
	public void OnFailedToConnectToPhoton ()
	{
		this.Label.text ="Переподключение к игровому серверу.";
        PhotonNetwork.ConnectUsingSettings("v1.0");		
	}
	
	void OnJoinedLobby()
    {
        StartCoroutine(GetInfo());
    }

    IEnumerator GetInfo()
    {
        GlobalScript.DeviceID = SystemInfo.deviceUniqueIdentifier;
		this.Label.text = "Загрузка игрового профиля.";
        WWWForm form = new WWWForm();
        form.AddField("DeviceID", WWW.EscapeURL(GlobalScript.DeviceID));
                
        WWW w = new WWW("http://profiles.example/GetProfileInfo.aspx", form);
		yield return w;
		if (w.error == null) 
		{	
			try
			{
				// The reply must hold CRLF-separated lines: the numeric user ID first, then the
				// name. A missing line or a non-numeric ID throws, which logs the message and
				// disconnects.
				string[] txtarr = w.text.Split(new string[]{"\r\n"}, StringSplitOptions.RemoveEmptyEntries);
				
			    GlobalScript.UserID = Convert.ToInt64(txtarr[0]);
			    GlobalScript.UserName = txtarr[1];
				
				PhotonNetwork.player.name = GlobalScript.UserName;
			}
			catch(Exception exc)
			{
				Debug.Log(exc.Message);				
				PhotonNetwork.Disconnect();
				yield break;
			}
	
			this.Label.text = "Загрузка содержимого ангара.";
			// Pausing the message queue stops incoming network messages from being handled while
			// the scene loads.
			PhotonNetwork.isMessageQueueRunning = false; 
			
		    Application.LoadLevel("Hangar");
		}
		else
		{
			PhotonNetwork.Disconnect();
		}
	}
	
	#endregion
}
