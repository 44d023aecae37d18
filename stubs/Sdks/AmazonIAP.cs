// Stand-in for the Amazon in-app purchasing SDK (not the SDK): an unpaid store; requests are logged and fail, only a test completes a purchase.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// No store is reached: item data requests find no items and purchase requests fail; both are
/// logged and kept and no event follows (the game listens to none).
/// </summary>
public static class AmazonIAP
{
	private static List<string> _itemDataRequested = new List<string>();
	private static List<string> _purchaseRequests = new List<string>();
	private static List<string> _purchased = new List<string>();

	public static void initiateItemDataRequest(string[] skus)
	{
		_itemDataRequested.AddRange(skus);
		Debug.Log("[AmazonIAP] initiateItemDataRequest " + string.Join(", ", skus) + ": no store reached, no items");
	}

	public static void initiatePurchaseRequest(string sku)
	{
		_purchaseRequests.Add(sku);
		Debug.Log("[AmazonIAP] initiatePurchaseRequest " + sku + ": failed, not paid");
	}

	// ---- State for tests and the Player, and test-only hooks ----

	public static IList<string> StandInItemDataRequested { get { return _itemDataRequested; } }
	/// <summary>SKUs asked for, in order (each failed unless a test completed it).</summary>
	public static IList<string> StandInPurchaseRequests { get { return _purchaseRequests; } }
	/// <summary>SKUs a test completed.</summary>
	public static IList<string> StandInPurchased { get { return _purchased; } }

	/// <summary>Test-only: the one way a purchase succeeds; the SKU is recorded as bought.</summary>
	public static void TestOnlyCompletePurchase(string sku)
	{
		_purchased.Add(sku);
		Debug.Log("[AmazonIAP] purchase completed by a test: " + sku);
	}

	public static void TestOnlyReset()
	{
		_itemDataRequested.Clear();
		_purchaseRequests.Clear();
		_purchased.Clear();
	}
}
