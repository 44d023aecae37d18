// Stand-in for the PlayHaven ad SDK (not the SDK): content requests are logged and show nothing (no ad network); only a test presents a purchase.
using System.Collections.Generic;
using UnityEngine;

namespace PlayHaven
{
	/// <summary>A purchase an ad unit offers the player.</summary>
	public class Purchase
	{
		public string productIdentifier;
	}
}

/// <summary>
/// The PlayHaven manager the game reaches through instance. A content request (an ad placement)
/// is logged and kept; with no ad network nothing is shown and no event follows.
/// </summary>
public class PlayHavenManager
{
	public delegate void PurchasePresentedHandler(int requestId, PlayHaven.Purchase purchase);

	private static PlayHavenManager _instance;
	private int _lastRequestId;
	private List<string> _placements = new List<string>();

	public event PurchasePresentedHandler OnPurchasePresented;

	public static PlayHavenManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new PlayHavenManager();
			}
			return _instance;
		}
	}

	/// <summary>Requests the content of a placement; returns the request id.</summary>
	public int ContentRequest(string placement)
	{
		_lastRequestId++;
		_placements.Add(placement);
		Debug.Log("[PlayHaven] ContentRequest " + placement + " (request " + _lastRequestId + "): no content, no ad network");
		return _lastRequestId;
	}

	// ---- State for tests and the Player, and test-only hooks ----

	/// <summary>The placements requested, in order.</summary>
	public IList<string> StandInPlacements { get { return _placements; } }

	/// <summary>
	/// Test-only: an ad unit offers the player a purchase: raises OnPurchasePresented at once with
	/// a new request id. (The game then asks its store, which answers unpaid.)
	/// </summary>
	public void TestOnlyPresentPurchase(string productIdentifier)
	{
		_lastRequestId++;
		PlayHaven.Purchase purchase = new PlayHaven.Purchase();
		purchase.productIdentifier = productIdentifier;
		Debug.Log("[PlayHaven] purchase presented: " + productIdentifier + " (request " + _lastRequestId + ")");
		if (OnPurchasePresented != null)
		{
			OnPurchasePresented(_lastRequestId, purchase);
		}
	}

	/// <summary>Test-only: a new manager, with no requests and no subscribers.</summary>
	public static void TestOnlyReset()
	{
		_instance = null;
	}
}
