/// <summary>
/// The hero's sprite states by what they show; the numbers are those of PlayerSpriteStates, which
/// index ModelSprites.spriteStates.
/// </summary>
public enum PlayerSprite
{
    IDLE = (int)PlayerSpriteStates.Default00,
    DAMAGE = (int)PlayerSpriteStates.DefaultDeath01,
    IDLE_SIT = (int)PlayerSpriteStates.DefaultSit02,
    CARRY = (int)PlayerSpriteStates.DefaultChestHold03,
    EXHAUSTED = (int)PlayerSpriteStates.Exausted04,
    EXHAUSTED_EPIC_FAIL = (int)PlayerSpriteStates.ExaustGas05,
    GAS_PUFF = (int)PlayerSpriteStates.GasPuff06,
    CELEBRATE = (int)PlayerSpriteStates.CelebrateHopNormalLegs07,
    CELEBRATE_LOOP = (int)PlayerSpriteStates.CelebrateHopForshortenedLegs08,
    DEATH = (int)PlayerSpriteStates.GasSit09,
    STUNNED = (int)PlayerSpriteStates.Stunned10,
    COFFEE = (int)PlayerSpriteStates.DrinkCoffee,
    LOOK = (int)PlayerSpriteStates.HeadTurn
}
