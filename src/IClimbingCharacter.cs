/// <summary>
/// Character that can climb ladders through a climbing component.
/// </summary>
public interface IClimbingCharacter
{
    ClimbingCharacterComponent ClimbingComponent { get; }

    Ladder.ClimbTypes ClimbType { get; set; }

    bool ShouldStartClimbing { get; }
}
