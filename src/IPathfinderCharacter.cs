/// <summary>
/// Character that follows paths through a pathfinder component.
/// </summary>
public interface IPathfinderCharacter
{
    PathfinderCharacterComponent PathfinderComponent { get; }

    bool ShouldStartFollowingPath { get; }
}
