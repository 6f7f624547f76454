/// <summary>
/// A gift is either still pending or already claimed.
/// </summary>
public enum GiftStatus
{
    Pending,
    Claimed
}
