using UnityEngine;

/// <summary>
/// The portal at either end of a zone's map.
/// </summary>
public class ZoneGate : PortalGate
{
    /// <summary>
    /// Whether the walk to this gate counts as passing through it.
    /// </summary>
    public bool isTruePortal;

    [SerializeField]
    private Zone.Type outTo;

    /// <summary>
    /// The zone a zone exit leads to.
    /// </summary>
    public Zone.Type OutTo
    {
        get { return outTo; }
        set { outTo = value; }
    }
}
