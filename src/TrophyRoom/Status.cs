namespace TrophyRoom
{
    /// <summary>
    /// How far a statue or piece has come: None is not collected, Pending is collected but not yet
    /// lit up, Initialized is lit up and Final is assembled.
    /// </summary>
    public enum Status
    {
        None,
        Pending,
        Initialized,
        Final
    }
}
