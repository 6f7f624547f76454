/// <summary>
/// Horizontal swipe result; None is 0 when no swipe occurred.
/// </summary>
public enum SwipeDirection
{
	None = 0,
	Left = 1,
	Right = 2
}
