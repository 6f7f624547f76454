/// <summary>
/// Gift contents with fixed values 0 to 3 for stable storage.
/// </summary>
public enum GiftType
{
    Refill = 0,
    GoldBars = 1,
    Hints = 2,
	TimeStops = 3
}
