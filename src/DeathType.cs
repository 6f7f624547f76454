/// <summary>
/// Ways the player can die, covering traps, enemies, squashing and drowning.
/// </summary>
public enum DeathType
{
    Fall,
    Gas,
    Fire,
    Enemy,
    Squash,
    RollSquash,
    SquashOnBridge,
    Shot,
    PushingGround,
    FireworksRocket,
    Punch,
    Drown
}
