/// <summary>
/// Ways to refill energy: gold bars, ads, gifts or infinite energy.
/// </summary>
public enum RefillType
{
	GoldBars,
	Ads,
	Gift,
	InfiniteEnergy
}
