/// <summary>
/// Outcome of a purchase: purchased, canceled or failed.
/// </summary>
public enum PurchaseStatus
{
	PURCHASED,
	CANCELED,
	FAILED
}
