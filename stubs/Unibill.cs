// Stand-in for the Unibill billing library and the app store behind it, which no registry serves and which can't be
// had here. It reads the product list that ships with the project (Resources/UnibillInventory.txt, one "id type" a
// line) when billing initialises, keeps the purchase counts in PlayerPrefs, and answers unpaid: initiatePurchase never
// completes a purchase, and restoreTransactions reports success and restores only what was bought. Only a test's own
// call to RecordPaidPurchase records a paid purchase and raises onPurchaseCompleteEvent.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public enum PurchaseType { Consumable, NonConsumable }

public class PurchasableItem
{
	public string Id;
	public PurchaseType PurchaseType;
	public string receipt;
}

/// <summary>The billing library's own scene object.</summary>
public class UnibillDemo : MonoBehaviour
{
}

public static class Unibiller
{
	public static bool Initialised;
	public static PurchasableItem[] AllPurchasableItems = new PurchasableItem[0];
	public static event Action<PurchasableItem> onPurchaseCompleteEvent;
	public static event Action<bool> onTransactionsRestored;

	public static void Initialise ()
	{
		AllPurchasableItems = File.ReadAllLines (Path.Combine (AppContext.BaseDirectory, "Resources", "UnibillInventory.txt"))
			.Select (line => line.Split (' ')).Select (f => new PurchasableItem { Id = f[0], PurchaseType = Enum.Parse<PurchaseType> (f[1]) }).ToArray ();
		Initialised = true;
	}

	public static PurchasableItem GetPurchasableItemById (string id)
	{
		return AllPurchasableItems.FirstOrDefault (item => item.Id == id);
	}

	public static int GetPurchaseCount (PurchasableItem item)
	{
		return PlayerPrefs.GetInt ("Unibill.PurchaseCount." + item.Id, 0);
	}

	public static void initiatePurchase (string id, string developerPayload)
	{
		Debug.Log ("Unibill stand-in: the purchase of " + id + " did not go through (unpaid)");
	}

	public static void restoreTransactions ()
	{
		Debug.Log ("Unibill stand-in: restored " + AllPurchasableItems.Count (item => item.PurchaseType == PurchaseType.NonConsumable && GetPurchaseCount (item) > 0) + " bought item(s)");
		if (onTransactionsRestored != null)
		{
			onTransactionsRestored (true);
		}
	}

	/// <summary>For tests only: the store takes the payment for this product.</summary>
	public static void RecordPaidPurchase (string id)
	{
		PurchasableItem item = GetPurchasableItemById (id);
		PlayerPrefs.SetInt ("Unibill.PurchaseCount." + id, GetPurchaseCount (item) + 1);
		item.receipt = "stand-in receipt " + id + " #" + GetPurchaseCount (item);
		if (onPurchaseCompleteEvent != null)
		{
			onPurchaseCompleteEvent (item);
		}
	}
}
