// Stand-in for Stan's Assets' Android billing: the store connects, but every purchase answers unpaid; only a test can switch on paid answers.
using System;
using System.Collections.Generic;

/// <summary>
/// The real store answers a missing item with its own item-not-owned code, but Consume here reuses
/// the billing-unavailable code, so test isFailure instead of a specific code.
/// </summary>
public class BillingResult
{
	public int response;
	public string message;
	public string sku;

	public BillingResult(int responseCode, string responseMessage, string productSku)
	{
		response = responseCode;
		message = responseMessage;
		sku = productSku;
	}

	public bool isSuccess
	{
		get { return response == AndroidInAppPurchaseManager.BILLING_RESPONSE_RESULT_OK; }
	}

	public bool isFailure
	{
		get { return !isSuccess; }
	}
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public const int BILLING_RESPONSE_RESULT_OK = 0;
	public const int BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3;

	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	/// <summary>Off by default; set only by a test, never by the game or the start.</summary>
	public static bool AnswerPaidForTests = false;

	private static readonly List<string> s_products = new List<string>();
	private static readonly List<string> s_purchased = new List<string>();
	private static bool s_isConnected;

	static AndroidInAppPurchaseManager()
	{
		UnityEngine.EngineHost.OnReset += delegate
		{
			AnswerPaidForTests = false;
			s_products.Clear();
			s_purchased.Clear();
			s_isConnected = false;
			ActionBillingSetupFinished = null;
			ActionProductPurchased = null;
			ActionProductConsumed = null;
		};
	}

	public bool IsConnected
	{
		get { return s_isConnected; }
	}

	public void AddProduct(string sku)
	{
		if (!s_products.Contains(sku))
		{
			s_products.Add(sku);
		}
	}

	/// <summary>
	/// Unlike the real store, which binds to the device's billing service and answers later, this
	/// raises setup-finished inside the call, so a handler added after LoadStore never sees it.
	/// </summary>
	public void LoadStore()
	{
		s_isConnected = true;
		if (ActionBillingSetupFinished != null)
		{
			ActionBillingSetupFinished(new BillingResult(BILLING_RESPONSE_RESULT_OK, "Billing setup finished (local)", null));
		}
	}

	public void Purchase(string sku)
	{
		Console.WriteLine("[Billing] purchase requested: " + sku);
		BillingResult result;
		if (AnswerPaidForTests)
		{
			if (!s_purchased.Contains(sku))
			{
				s_purchased.Add(sku);
			}
			result = new BillingResult(BILLING_RESPONSE_RESULT_OK, "Purchased (test)", sku);
		}
		else
		{
			result = new BillingResult(BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, "Billing is not available here; nothing was paid", sku);
		}
		if (ActionProductPurchased != null)
		{
			ActionProductPurchased(result);
		}
	}

	public void Consume(string sku)
	{
		bool owned = s_purchased.Remove(sku);
		if (ActionProductConsumed != null)
		{
			ActionProductConsumed(new BillingResult(owned ? BILLING_RESPONSE_RESULT_OK : BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, owned ? "Consumed" : "Item not owned", sku));
		}
	}

	public bool IsProductPurchased(string sku)
	{
		return s_purchased.Contains(sku);
	}
}
