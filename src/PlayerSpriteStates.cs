/// <summary>
/// Player sprite poses for idle, death, sitting, gas, celebration and stun states.
/// </summary>
public enum PlayerSpriteStates
{
    Default00,
    DefaultDeath01,
    DefaultSit02,
    DefaultChestHold03,
    Exausted04,
    ExaustGas05,
    GasPuff06,
    CelebrateHopNormalLegs07,
    CelebrateHopForshortenedLegs08,
    GasSit09,
    Stunned10,
	DrinkCoffee,
	HeadTurn
}
