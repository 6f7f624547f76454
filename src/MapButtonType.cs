/// <summary>
/// Map buttons are either regular level buttons or trophy buttons.
/// </summary>
public enum MapButtonType
{
    Regular,
    Trophy
}
