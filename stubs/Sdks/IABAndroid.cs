// Stand-in for the Google Play in-app billing SDK (not the SDK): an unpaid store; purchase requests are logged and fail, only a test completes one.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// No store is reached, so a purchase request fails: it is logged and kept, nothing is bought and
/// no event follows (the game listens to none). GameManager._billingSupported is left as the game
/// sets it.
/// </summary>
public static class IABAndroid
{
	private static string _publicKey;
	private static List<string> _purchaseRequests = new List<string>();
	private static List<string> _purchased = new List<string>();

	public static void init(string publicKey)
	{
		_publicKey = publicKey;
		Debug.Log("[IABAndroid] init: no store reached, billing not available");
	}

	public static void purchaseProduct(string productId)
	{
		_purchaseRequests.Add(productId);
		Debug.Log("[IABAndroid] purchaseProduct " + productId + ": failed, not paid");
	}

	// ---- State for tests and the Player, and test-only hooks ----

	public static bool StandInInitialized { get { return _publicKey != null; } }
	/// <summary>Products asked for, in order (each failed unless a test completed it).</summary>
	public static IList<string> StandInPurchaseRequests { get { return _purchaseRequests; } }
	/// <summary>Products a test completed.</summary>
	public static IList<string> StandInPurchased { get { return _purchased; } }

	/// <summary>Test-only: the one way a purchase succeeds; the product is recorded as bought.</summary>
	public static void TestOnlyCompletePurchase(string productId)
	{
		_purchased.Add(productId);
		Debug.Log("[IABAndroid] purchase completed by a test: " + productId);
	}

	public static void TestOnlyReset()
	{
		_publicKey = null;
		_purchaseRequests.Clear();
		_purchased.Clear();
	}
}
