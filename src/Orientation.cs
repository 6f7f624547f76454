/// <summary>
/// Facing direction as a sign: Left is -1, Right is 1.
/// </summary>
public enum Orientation
{
	Left = -1,
	Right = 1
}
