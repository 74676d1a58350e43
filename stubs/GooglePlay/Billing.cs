// Stand-in for the in-app billing plug-in (a billing service, not rebuilt): it answers unpaid.
// A purchase never succeeds here, so purchaseSucceededEvent is never raised by this stand-in.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
	public string productId;
	public string purchaseToken;
}

public static class GoogleIABManager
{
	public static event Action<GooglePurchase> purchaseSucceededEvent;
}

public static class GoogleIAB
{
	/// <summary>The products asked for and the ones consumed, in order.</summary>
	public static readonly List<string> Requested = new List<string>();
	public static readonly List<string> Consumed = new List<string>();

	public static void init(string publicKey) { }

	/// <summary>Asks for the product; the answer is unpaid, so no success follows.</summary>
	public static void purchaseProduct(string sku) { Requested.Add(sku); }

	public static void consumeProduct(string sku) { Consumed.Add(sku); }
}
