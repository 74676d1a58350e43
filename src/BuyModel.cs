/*
 * Buys the model shown in the hangar by posting the device id, user id and
 * GlobalScript.InHangarModelID, then reloads SimpleLoader on success.
 */
using UnityEngine;
using System.Collections;
using AOT;

public class BuyModel : MonoBehaviour
{
	
	private void OnClick()
	{
		StartCoroutine ("Buy");
	}
	
	
	private IEnumerator Buy()
	{
		// The collider is disabled to block repeat clicks and stays disabled if the request fails.
		GetComponent<BoxCollider>().enabled = false;
		WWWForm wwwform = new WWWForm();
		wwwform.AddField ("DeviceID", WWW.EscapeURL(GlobalScript.DeviceID));
		wwwform.AddField ("UserID", GlobalScript.UserID.ToString());
		wwwform.AddField ("ModelID", GlobalScript.InHangarModelID);
       	WWW www = new WWW("http://dallatra.example/BuyModel2.aspx", wwwform);
       	yield return www;
		if (www.error == null)
		{
			Application.LoadLevel("SimpleLoader");
		}
	}
}
