// Stand-in for the store's in-app billing plug-in (Google Play billing): no store and no money here, so every
// purchase answers unpaid (the purchase failed), unless a test has set PayForTests. A paid purchase stays
// pending until the game consumes it, once its server has granted it.
using System.Collections.Generic;

public class BillingPurchase
{
	public string orderId;
	public string productId;
	public long purchaseTime;
	public string purchaseToken;
	public string signature;
	public string originalJson;
}

public static class Billing
{
	/// <summary>Set only by a test's own code: purchases are paid while it is true.</summary>
	public static bool PayForTests;

	static readonly List<BillingPurchase> s_Pending = new List<BillingPurchase>();
	static int s_OrderCnt;

	/// <summary>Buys a product: the paid purchase, or null when unpaid.</summary>
	public static BillingPurchase Purchase(string productId)
	{
		if (!PayForTests)
			return null;
		s_OrderCnt++;
		BillingPurchase purchase = new BillingPurchase();
		purchase.orderId = "TEST." + s_OrderCnt;
		purchase.productId = productId;
		purchase.purchaseTime = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		purchase.purchaseToken = "token." + s_OrderCnt;
		purchase.signature = string.Empty;
		purchase.originalJson = "{\"orderId\":\"" + purchase.orderId + "\",\"productId\":\"" + productId + "\"}";
		s_Pending.Add(purchase);
		return purchase;
	}

	/// <summary>Consumes the pending purchase of a product; false when there is none.</summary>
	public static bool Consume(string productId)
	{
		BillingPurchase purchase = s_Pending.Find(p => p.productId == productId);
		return purchase != null && s_Pending.Remove(purchase);
	}

	/// <summary>The purchases paid and not yet consumed.</summary>
	public static int PendingCount
	{
		get { return s_Pending.Count; }
	}
}
