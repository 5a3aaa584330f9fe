// Stand-in for the Prime31 Google Play in-app billing (IAB) Android plugin (headless build): a plain
// stand-in, no billing service. It answers unpaid: a purchase fails unless a test has marked that
// product paid (MarkPaid); a restore finds nothing. Every result arrives on a following frame
// (UnityEngine.Host.NextFrame), never inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IABAndroid
{
	// Host side.
	public static bool BillingSupported = true;
	public static string PublicKey { get; private set; }
	public static int RestoreRequests { get; private set; }
	public static readonly List<string> Purchases = new List<string>();
	static readonly HashSet<string> paid = new HashSet<string>();
	static int generation;

	public static void MarkPaid(string productId) { paid.Add(productId); }
	public static void Reset()
	{
		BillingSupported = true; PublicKey = null; RestoreRequests = 0; Purchases.Clear(); paid.Clear();
		generation++; IABAndroidManager.ClearHandlers();
	}

	static void Later(Action a) { int g = generation; Host.NextFrame(() => { if (g == generation) a(); }); }

	// Game side.
	public static void init(string publicKey)
	{
		PublicKey = publicKey;
		Later(() => IABAndroidManager.RaiseBillingSupported(BillingSupported));
	}

	public static void restoreTransactions()
	{
		RestoreRequests++;
		Later(() => IABAndroidManager.RaiseTransactionsRestored());
	}

	public static void purchaseProduct(string productId)
	{
		Purchases.Add(productId);
		Later(() =>
		{
			if (!BillingSupported) IABAndroidManager.RaisePurchaseFailed("billing not supported");
			else if (paid.Contains(productId)) IABAndroidManager.RaisePurchaseSucceeded(productId);
			else IABAndroidManager.RaisePurchaseFailed("payment declined: " + productId);
		});
	}
}

public static class IABAndroidManager
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseCancelledEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action transactionsRestoredEvent;

	internal static void RaiseBillingSupported(bool supported) { billingSupportedEvent?.Invoke(supported); }
	internal static void RaisePurchaseSucceeded(string productId) { purchaseSucceededEvent?.Invoke(productId); }
	internal static void RaisePurchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }
	internal static void RaiseTransactionsRestored() { transactionsRestoredEvent?.Invoke(); }
	internal static void ClearHandlers()
	{
		billingSupportedEvent = null; purchaseSucceededEvent = null; purchaseCancelledEvent = null; purchaseFailedEvent = null; transactionsRestoredEvent = null;
	}
}
