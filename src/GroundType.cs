/// <summary>
/// Kinds of ground tiles, from plain and unbreakable blocks to traps, bridges and cipher switches.
/// </summary>
public enum GroundType
{
    None,
    Regular,
    Undestructable,
    Falling,
    GasTrap,
    Cracked,
    FireTrap,
    Rolling,
    Loophole,
    SuspendedBridge,
    ProjectileTrap,
    Dynamite,
    ThorsHammer,
    CipherToggle,
	CipherGate,
    PunchTrigger,
    FluidOutflowTrigger
}
