/// <summary>
/// Base of the scripted tutorials of the first levels. By default nothing is restricted.
/// </summary>
public abstract class GameTutorialScenario
{
    public virtual void Update()
    {
    }

    /// <summary>
    /// The dark tutorial background was tapped.
    /// </summary>
    public virtual void DarkBackgroundTap()
    {
    }

    public virtual bool CanDig(Ground g)
    {
        return true;
    }

    public virtual bool CanUsePowerUp(PowerUpType type)
    {
        return true;
    }
}
