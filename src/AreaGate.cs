/// <summary>
/// The gate between two areas of a map; everything it does is Gate's.
/// </summary>
public class AreaGate : Gate
{
}
