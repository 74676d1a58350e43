/*
 * Buys Days of premium for Price gold by posting to the server after a local balance check, then
 * reloads SimpleLoader on success.
 */
using UnityEngine;
using System.Collections;
using AOT;

public class BuyPremiumButton : MonoBehaviour
{
	public int Price;
	public int Days;
	
	public GameObject StatusGO;
    public UILabel StatusLabel;
	
	void OnClick()
	{
		// The check uses the locally cached gold balance, and a shortfall shows the localized
		// message without contacting the server.
		if (GlobalScript.GoldCoins>=Price)
		{
			StartCoroutine("Click");
		}
		else
		{
			StatusLabel.text = Localize.Locales["insufficient funds"];
        	StatusGO.SetActive(true);
		}
	}
	
	
	private IEnumerator Click()
	{

		WWWForm form = new WWWForm();
		form.AddField ("UserID", (int)GlobalScript.UserID);
		form.AddField ("DeviceID", WWW.EscapeURL(GlobalScript.DeviceID));
		form.AddField ("Days", Days);
		form.AddField ("Price", Price);
       	WWW www = new WWW("http://dallatra.example/BuyPremium.aspx", form);
       	yield return www;
		
		// On error the scene stays as it is and no message is shown.
		if (www.error == null)
		{
			Application.LoadLevel("SimpleLoader");
		}
	}
}
