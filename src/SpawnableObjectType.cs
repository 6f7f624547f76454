/// <summary>
/// Kinds of placeable level objects, including enemies, pickups, the player, level exits, ladders,
/// teleports, detonator parts, rope pieces and fluid inflow; None is the first member.
/// </summary>
public enum SpawnableObjectType
{
    None,
    PatrollingEnemy,
    Coin,
    LevelEnd,
    Player,
    Bomb,
    Scarab,
    Hearth,
    Chest,
    Dirt,
    Ladder,
    Teleport,
    LevelInLevelGate,
    Fire,
	Fireworks,
	LongRangeEnemy,
	PushingEnemy,
	PushingShield,
	StunEnemy,
	PickUpHammer,
	Dynamite,
	Detonator,
	Collectible,
	WalkingPet,
	DetonatorBox,
	DetonatorHandle,
	Rope,
	RopePickup,
	RopePin,
	RopeTop,
	RopeBottom,
	FluidInflow,
	RopePinHooked
}
