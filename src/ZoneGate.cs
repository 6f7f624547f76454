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

    /// <summary>
    /// A zone exit opens the first area of the zone it leads to.
    /// </summary>
    internal override void Initialize(Area.Type area)
    {
        base.Initialize(Type == Types.ZoneExit ? MapZone.GetFromAsset(outTo).areas[0] : area);
    }

    /// <summary>
    /// A zone exit's area lies on the next zone's map, so nothing opens here: the exit stays the
    /// active gate, and the walk's end saves the unlock through it.
    /// </summary>
    protected override void Activate()
    {
        if (Type != Types.ZoneExit)
            base.Activate();
    }
}
