/// <summary>
/// Reads a level's stored score through Grade's getter-based lookup.
/// </summary>
public class Score : Grade
{
    public static new int GetForLevel(int level)
    {
        return GetForLevel(level, returnMethod: CognitoWrapper.GetLevelScore);
    }
}
