/// <summary>
/// Why a level ended: failure, the user leaving, or a win.
/// </summary>
public enum GameOverReason
{
    Fail,
    UserExit,
    Win,
}
