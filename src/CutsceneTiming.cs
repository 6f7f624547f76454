/// <summary>
/// Moments at which a cutscene may be started during level flow.
/// </summary>
public enum CutsceneTiming
{
    OnLevelButtonReached,
    OnSceneLoaded,
    OnLevelPassed
}
