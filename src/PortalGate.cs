using UnityEngine;

/// <summary>
/// A map gate that takes the player somewhere else rather than into the next area.
/// </summary>
public class PortalGate : Gate
{
    public enum Types
    {
        Simple,
        ZoneEntrance,
        ZoneExit
    }

    [SerializeField]
    private Types type;

    public Types Type
    {
        get { return type; }
        set { type = value; }
    }
}
