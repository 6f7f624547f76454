/// <summary>
/// Four directions; Up and Down carry opposite signs, 1 and -1.
/// </summary>
public enum Direction
{
	Up = 1,
	Down = -1,
	Left = 0,
	Right = 2
}
