using UnityEngine;

public class InAppPurchaser : MonoBehaviour
{
	public void BuyProductID(string _ProductID) { throw new System.NotImplementedException("SKELETON"); }
	public void ConfirmPendingPurchase(string _ProductID) { throw new System.NotImplementedException("SKELETON"); }
}
