/// <summary>
/// Sprite states named by the hero's condition.
/// </summary>
public static class Sprites
{
    public enum State
    {
        /// <summary>
        /// The sitting gas-death sprites, as PlayerSprite.DEATH.
        /// </summary>
        Dead = (int)PlayerSprite.DEATH
    }
}
