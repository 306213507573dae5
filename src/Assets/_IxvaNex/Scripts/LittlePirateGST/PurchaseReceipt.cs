/// <summary>
/// Serializable record holding a purchase's store name, transaction ID and payload string.
/// </summary>
[System.Serializable]
public class PurchaseReceipt
{
	public string Store;
	public string TransactionID;
	public string Payload;
}
