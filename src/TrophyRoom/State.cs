namespace TrophyRoom
{
    /// <summary>
    /// States of the statue and statue piece state machines.
    /// </summary>
    public enum State
    {
        None,
        Initializing,
        Activating,
        Glossing,
        Assembling
    }
}
