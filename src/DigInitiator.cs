/// <summary>
/// Whether a dig was started by the player or a level element.
/// </summary>
public enum DigInitiator
{
	Player,
	LevelElement
}
