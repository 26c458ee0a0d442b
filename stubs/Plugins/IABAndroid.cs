// Stands in for the Android in-app billing plugin (IABAndroid, IABAndroidManager).
// Billing is reported supported; every purchase is answered unpaid (cancelled); a restore finds
// no purchase. Only a test's own call to IABAndroidManager.SucceedPurchaseForTest makes a
// purchase succeed.

using System;
using UnityEngine;

public static class IABAndroid
{
	public static void init(string publicKey)
	{
		Player.Log("IABAndroid.init");
	}

	public static void startCheckBillingAvailableRequest()
	{
		Player.Log("IABAndroid.startCheckBillingAvailableRequest");
		IABAndroidManager.AnswerBillingSupported();
	}

	public static void purchaseProduct(string productId)
	{
		Player.Log("IABAndroid.purchaseProduct " + productId + ": not paid");
		IABAndroidManager.AnswerPurchaseCancelled(productId);
	}

	public static void restoreTransactions()
	{
		Player.Log("IABAndroid.restoreTransactions: no purchase");
		IABAndroidManager.AnswerTransactionsRestored();
	}
}

public class IABAndroidManager : PluginManager<IABAndroidManager>
{
	public static event Action<bool>	billingSupportedEvent;
	public static event Action<string>	purchaseFailedEvent;
	public static event Action<string>	purchaseCancelledEvent;
	public static event Action<string>	purchaseSucceededEvent;
	public static event Action<string>	transactionRestoreFailedEvent;
	public static event Action			transactionsRestoredEvent;

	internal static void AnswerBillingSupported()
	{
		Answer(() => billingSupportedEvent?.Invoke(true));
	}

	internal static void AnswerPurchaseCancelled(string productId)
	{
		Answer(() => purchaseCancelledEvent?.Invoke("not paid: " + productId));
	}

	internal static void AnswerTransactionsRestored()
	{
		Answer(() => transactionsRestoredEvent?.Invoke());
	}

	/// <summary>
	/// For tests only: answers purchaseSucceededEvent with productId on a later frame.
	/// </summary>
	public static void SucceedPurchaseForTest(string productId)
	{
		Player.Log("IABAndroidManager.SucceedPurchaseForTest " + productId);
		Answer(() => purchaseSucceededEvent?.Invoke(productId));
	}
}
