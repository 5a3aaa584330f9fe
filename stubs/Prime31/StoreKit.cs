// Stand-in for the Prime31 StoreKit (iOS in-app purchase) plugin (headless build): a plain stand-in,
// no store service. A restore finds nothing and reports it finished on a following frame
// (UnityEngine.Host.NextFrame). src/ listens to no StoreKit purchase event, so a purchase is only recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreKitProduct
{
}

public static class StoreKitBinding
{
	// Host side.
	public static bool RestoreFails;
	public static int RestoreRequests { get; private set; }
	public static readonly List<(string ProductId, int Quantity)> Purchases = new List<(string ProductId, int Quantity)>();
	static int generation;

	public static void Reset() { RestoreFails = false; RestoreRequests = 0; Purchases.Clear(); generation++; StoreKitManager.ClearHandlers(); }

	// Game side.
	public static void purchaseProduct(string productIdentifier, int quantity) { Purchases.Add((productIdentifier, quantity)); }

	public static void restoreCompletedTransactions()
	{
		RestoreRequests++;
		int g = generation;
		Host.NextFrame(() =>
		{
			if (g != generation) return;
			if (RestoreFails) StoreKitManager.RaiseRestoreFailed("restore failed");
			else StoreKitManager.RaiseRestoreFinished();
		});
	}
}

public static class StoreKitManager
{
	public static event Action<string> restoreTransactionsFailed;
	public static event Action restoreTransactionsFinished;

	internal static void RaiseRestoreFailed(string error) { restoreTransactionsFailed?.Invoke(error); }
	internal static void RaiseRestoreFinished() { restoreTransactionsFinished?.Invoke(); }
	internal static void ClearHandlers() { restoreTransactionsFailed = null; restoreTransactionsFinished = null; }
}
