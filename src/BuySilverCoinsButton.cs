/*
 * Converts gold into Coins silver by posting the amount to the server when the local gold balance
 * covers it, then reloads SimpleLoader on success.
 */
using UnityEngine;
using System.Collections;
using AOT;

public class BuySilverCoinsButton : MonoBehaviour
{
	public int Coins;
	
	public GameObject StatusGO;
    public UILabel StatusLabel;
	
	void OnClick()
	{
		// This uses integer division: Coins 120 needs 2 gold, while Coins 49 gives 0, so the check
		// passes even with no gold.
		if (GlobalScript.GoldCoins>=Coins/50)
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
		form.AddField ("SilverCoins", Coins);
       	WWW www = new WWW("http://dallatra.example/ChangeCoins.aspx", form);
       	yield return www;
		
		if (www.error == null)
		{
			Application.LoadLevel("SimpleLoader"); 
		}
	}
	
}
