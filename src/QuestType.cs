/// <summary>
/// Quest objectives: defeating enemies, collecting chests or disabling traps.
/// </summary>
public enum QuestType
{
    KillEnemies,
    CollectChests,
    DisableTraps
}
