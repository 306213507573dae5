using UnityEngine;

/// <summary>
/// Rubies for money: hands the product to the store's billing and a paid purchase to the game server (buyjewel).
/// </summary>
public class InAppPurchaser : MonoBehaviour
{
	public void BuyProductID(string _ProductID)
	{
		BillingPurchase pPurchase = Billing.Purchase(_ProductID);
		if (pPurchase == null)
		{
			// Unpaid: the purchase failed.
			Main.m_MessageBoxManager.Add_Message(GameMessageType.NorMessage, ErrorList.GetErrorText(98000));
			return;
		}

		PurchaseStructure pStructure = new PurchaseStructure();
		pStructure.orderId = pPurchase.orderId;
		pStructure.productId = pPurchase.productId;
		pStructure.purchaseTime = pPurchase.purchaseTime;
		pStructure.purchaseToken = pPurchase.purchaseToken;
		pStructure.signature = pPurchase.signature;
		pStructure.originalJson = pPurchase.originalJson;

		Main.m_ShopWindow.StartCoroutine(Main.m_ShopWindow.SendAndReceive_BuyJewelPacket(pStructure));
	}

	// The server has granted the rubies: the purchase is consumed in the store.
	public void ConfirmPendingPurchase(string _ProductID)
	{
		Billing.Consume(_ProductID);
	}
}
