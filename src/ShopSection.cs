/// <summary>
/// Shop tabs for hints, gold bars and time stops.
/// </summary>
public enum ShopSection
{
    Hints,
    GoldBars,
	TimeStops
}
