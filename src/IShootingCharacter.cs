/// <summary>
/// Character that shoots through a shooting component.
/// </summary>
public interface IShootingCharacter
{
    ShootingCharacterComponent ShootingComponent { get; }
}
