/// <summary>
/// Sound categories used to tell music apart from sound effects.
/// </summary>
public enum AudioType
{
    Music,
    Sound
}
