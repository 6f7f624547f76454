/// <summary>
/// Power-ups valued 1 and 2; no member has value 0.
/// </summary>
public enum PowerUpType
{
    Bomb = 1,
    TimeStop = 2,
}
