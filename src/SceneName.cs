/// <summary>
/// Scene a cutscene belongs to; CutsceneOld.IsInRightScene maps each to its scene name.
/// </summary>
public enum SceneName
{
    Map,
    Game,
    HalloweenMap,
    ChristmasMap,
    Mansion,
    TrophyRoom
}
