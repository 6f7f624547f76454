/// <summary>
/// Build variants: the regular game plus Halloween and Christmas seasonal editions.
/// </summary>
public enum BuildEdition
{
    Regular,
    Halloween,
    Christmas,
}
