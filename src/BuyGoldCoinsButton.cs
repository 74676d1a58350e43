/*
 * Sells gold coins through Google Play billing. A click starts the purchase of GoogleProductID,
 * and the static success event runs a coroutine that posts the user, coin count, product id and
 * purchase token to the server. When the server replies without error, the product is consumed and
 * the SimpleLoader scene is reloaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BuyGoldCoinsButton : MonoBehaviour 
{
	public string ProductID;
	public string GoogleProductID;
	public int Coins;
	public bool Initialized;
	/// <summary>
	/// Unsubscribing here balances the subscription in OnEnable, so re-enabling never adds a
	/// duplicate handler.
	/// </summary>
	void OnDisable() 
	{
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
	}
	void OnEnable()
	{
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		// Initialization runs once per component instance, unless Initialized is already set in
		// the inspector.
		if (Initialized==false)
		{
			string key1  = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
			GoogleIAB.init( key1 );
			Initialized=true;
		}
	}
		
	void purchaseSucceededEvent( GooglePurchase purchase )
	{
		// The event is static and reaches every enabled button, so each one reacts only to its own
		// product.
		if (purchase.productId == GoogleProductID)
		{
			StartCoroutine(AddGoldCoins(purchase));
		}
	}

	private IEnumerator AddGoldCoins( GooglePurchase purchase )
	{
		WWWForm wwwform = new WWWForm();
		wwwform.AddField ("UserID", (int)GlobalScript.UserID);
		wwwform.AddField ("GoldCoins", Coins);
		wwwform.AddField ("PID", purchase.productId);
		wwwform.AddField ("TID", purchase.purchaseToken);
		
       	WWW www = new WWW("http://dallatra.example/AddGoldCoinsAndroid.aspx", wwwform);
		yield return www;
		// On a network error nothing happens and the product stays unconsumed.
		if (www.error == null)
		{
			GoogleIAB.consumeProduct( GoogleProductID );
			Application.LoadLevel("SimpleLoader");
		}
	}

	void OnClick() {GoogleIAB.purchaseProduct( GoogleProductID );}
}
