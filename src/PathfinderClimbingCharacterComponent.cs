/// <summary>
/// Climbing for a character that follows a path: at the ends of a ladder the path, not the way the
/// character faces, picks where it goes next.
/// </summary>
public class PathfinderClimbingCharacterComponent : ClimbingCharacterComponent
{
    private IPathfinderCharacter pathfinderCharacter;

    public PathfinderClimbingCharacterComponent(IClimbingCharacter character, Settings settings) : base(character, settings)
    {
        pathfinderCharacter = character as IPathfinderCharacter;
    }

    /// <summary>
    /// Created by the character after this component, so it is looked up when needed.
    /// </summary>
    private PathfinderCharacterComponent Pathfinder
    {
        get { return pathfinderCharacter.PathfinderComponent; }
    }

    internal override void ReachedTopOfLadder()
    {
        if (Pathfinder.ShouldChangeDirectionOnLadderToLeft && Character.SurroundingFields.left == null)
        {
            LeaveSideways(true);
        }
        else if (Pathfinder.ShouldChangeDirectionOnLadderToRight && Character.SurroundingFields.right == null)
        {
            LeaveSideways(false);
        }
        else if (Pathfinder.ShouldChangeDirectionOnLadderToDown)
        {
            EnterLadder(ladderGroupTouple.first, Ladder.ClimbDirection.Down);
        }
        else
        {
            base.ReachedTopOfLadder();
        }
    }

    internal override void ReachedBottomOfLadder()
    {
        if (Pathfinder.ShouldChangeDirectionOnLadderToUp)
        {
            EnterLadder(ladderGroupTouple.first, Ladder.ClimbDirection.Up);
        }
        else
        {
            base.ReachedBottomOfLadder();
        }
    }

    private void LeaveSideways(bool toLeft)
    {
        isLeavingLadder = true;
        if (toLeft)
            TurnToLeft();
        else
            TurnToRight();
        ladderGroupTouple.second = toLeft ? Ladder.ClimbDirection.Left : Ladder.ClimbDirection.Right;
    }
}
