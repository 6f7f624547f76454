/// <summary>
/// Popup windows the game can show, such as shops and level results.
/// </summary>
public enum Popup
{
    LevelDetails,
	LevelPassed,
	LevelFailed,
    GoldBarShop,
    NoEnergy,
	Messages,
    BoostShop
}
