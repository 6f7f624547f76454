/*
 * Steers a patrolling character along a ladder group. EnterLadder stores the group and direction
 * as a tuple, and the presence of that tuple is what IsOnLadder means. Until then, Update does
 * nothing. While the tuple is set, Update first walks the character sideways onto the ladder's
 * column, then marks the climb as started once and moves it vertically toward the top or bottom,
 * or walks it off sideways. Reaching an end either leaves the ladder or re-enters the same group
 * in the opposite direction. LeaveLadder clears all the state and re-finds the ground.
 */
using System;
using UnityEngine;

public class ClimbingCharacterComponent : CharacterComponent
{
    /// <summary>
    /// Decides whether a climb may start and receives the current climb type.
    /// </summary>
    IClimbingCharacter dlgt;
    internal Settings settings;

    [Serializable]
    public class Settings
    {
        public float climbSpeed;
    }

    internal bool isLeavingLadder = false;
    internal bool didStartClimbingLadder = false;
    internal Tuple<Ladder.LadderGroup, Ladder.ClimbDirection> ladderGroupTouple;

    public ClimbingCharacterComponent( IClimbingCharacter character, Settings settings )
    {
        dlgt = character;
        // The as cast leaves Character null when the character is not a PatrollingCharacter.
        Character = character as PatrollingCharacter;
        this.settings = settings;
    }

    public void Update()
    {
        // Reset every call; only a sideways step taken during this call sets it again.
        IsWalking = false;
        if ( IsOnLadder )
        {
            var v = Character.transform.position;
            // Alignment uses the top ladder's x at horizontal speed and is skipped while leaving,
            // so walking off is not pulled back to the column.
            if ( !Mathf.Approximately( v.x, ladderGroupTouple.first.Top.coordinates.ToPos().x ) && !isLeavingLadder )
            {
                v.x = Mathf.MoveTowards( v.x, ladderGroupTouple.first.Top.coordinates.ToPos().x, Character.horizontalSpeed * Time.deltaTime );
                Character.transform.position = v;
                IsWalking = true;
            }
            else
            {
                // Runs once per entry, because EnterLadder resets didStartClimbingLadder.
                if ( !didStartClimbingLadder )
                {
                    StartedClimbingLadder();
                }

                switch ( ladderGroupTouple.second )
                {
                    case Ladder.ClimbDirection.Up:
                        // MoveTowards never overshoots, so ClimbingUp's Approximately check
                        // eventually matches the top exactly; e.g. climbSpeed 2 with a 0.02 s step
                        // moves 0.04 per frame.
                        v.y = Mathf.MoveTowards( v.y, LadderTopY, settings.climbSpeed * Time.deltaTime );
                        Character.transform.position = v;
                        ClimbingUp( v );
                        break;
                    case Ladder.ClimbDirection.Down:
                        v.y = Mathf.MoveTowards( v.y, LadderBottomY, settings.climbSpeed * Time.deltaTime );
                        Character.transform.position = v;
                        ClimbingDown( v );
                        break;
                    // Sideways directions are only set by ReachedTopOfLadder when the character
                    // walks off at the top.
                    case Ladder.ClimbDirection.Left:
                    case Ladder.ClimbDirection.Right:
                        LeavingLadder(v);
                        break;
                }
            }
        }
    }

    #region Virtual functionality

    public virtual void ClimbingUp( Vector3 pos )
    {
        // Away from the top, isLeavingLadder is cleared so column alignment applies again.
        if ( Mathf.Approximately( pos.y, LadderTopY ) )
        {
            ReachedTopOfLadder();
        }
        else
        {
            isLeavingLadder = false;
        }
    }

    public virtual void ClimbingDown( Vector3 pos )
    {
        if ( Mathf.Approximately( pos.y, LadderBottomY ) )
        {
            ReachedBottomOfLadder();
        }
        else
        {
            isLeavingLadder = false;
        }
    }

    public virtual void LeavingLadder( Vector3 pos )
    {
        bool isLeft = ladderGroupTouple.second == Ladder.ClimbDirection.Left;
        // The sign picks the side; e.g. speed 3 with a 0.02 s step moves x by -0.06 going left.
        pos.x += ( isLeft ? -1 : 1 ) * Character.horizontalSpeed * Time.deltaTime;
        Character.transform.position = pos;
        IsWalking = true;
    }

    #endregion

    #region Movement

    public bool IsWalking { get; protected set; }

    protected virtual void TurnToLeft()
    {
        Character.ToLeft = true;
    }

    protected virtual void TurnToRight()
    {
        Character.ToLeft = false;
    }

    internal virtual void ReachedTopOfLadder()
    {
        // Descended at the top, go left or right?
        // but only if we have the option to do that!
        if ( Character.SurroundingFields.left == null || Character.SurroundingFields.right == null )
        {
            isLeavingLadder = true;
            if ( Character.ToLeft )
            {
                if ( Character.SurroundingFields.left == null )
                { ladderGroupTouple.second = Ladder.ClimbDirection.Left; }
                else
                {
                    TurnToRight();
                    IsClimbing = false;
                }
            }
            else
            {
                if ( Character.SurroundingFields.right == null )
                { ladderGroupTouple.second = Ladder.ClimbDirection.Right; }
                else
                {
                    TurnToLeft();
                    IsClimbing = false;
                }
            }
        }
        else
        {
            // This is also a level with another ladder at one of the sides!
            EnterLadder( ladderGroupTouple.first, Ladder.ClimbDirection.Down );
        }
    }

    internal virtual void ReachedBottomOfLadder()
    {
        // Leaves at the bottom when the character can move or nothing lies below; otherwise it
        // climbs back up the same group.
        if( Character.CanMove || Character.SurroundingFields.below == null )
        {
            isLeavingLadder = true;
            IsClimbing = false;
            LeaveLadder();
        }
        else
        {
            // This is also a level with another ladder going up!
            EnterLadder( ladderGroupTouple.first, Ladder.ClimbDirection.Up );
        }
    }

    internal virtual void StartedClimbingLadder()
    {
        IsClimbing = true;
        didStartClimbingLadder = true;
    }

    #endregion

    #region Ladder Group Functionality

    public virtual void EnterLadder( Ladder.LadderGroup group, Ladder.ClimbDirection direction )
    {
        // If the delegate refuses, all ladder state stays as it was.
        if ( !dlgt.ShouldStartClimbing ) { return; }
        isLeavingLadder = false;
        // The climb type comes from the first ladder in the group, so an empty group would throw
        // here.
        dlgt.ClimbType = group.group[ 0 ].ClimbType;

        ladderGroupTouple = new Tuple<Ladder.LadderGroup, Ladder.ClimbDirection>( group, direction );
        didStartClimbingLadder = false;
    }

    public virtual void LeaveLadder()
    {
        isLeavingLadder = false;
        // Clearing the tuple makes IsOnLadder false, which stops Update, and FindGroundBelow lets
        // gravity take over from the current cell.
        ladderGroupTouple = null;
        didStartClimbingLadder = false;
        IsClimbing = false;
        Character.FindGroundBelow();
        dlgt.ClimbType = Ladder.ClimbTypes.None;
    }

    #endregion

    #region Ladder Building Access

    internal Ladder Current
    {
        get
        {
            if ( ladderGroupTouple != null )
            {
                // Returns the ladder in the group at the character's cell, or null if none is
                // there.
                return ladderGroupTouple.first.group.Find( ladder => ladder.coordinates == Character.Location );
            }
            return null;
        }
    }

    internal virtual float LadderCurrentY
    {
        get
        {
            if ( Current != null )
            {
                return Current.coordinates.ToPos().y - 0.5f + Character.HalfHeight;
            }
            // The -1000 value stands in when the character is not on any ladder of the group.
            return -1000.0f;
        }

    }

    protected float LadderTopY
    {
        get
        {
            // Uses the same feet offset as Character.GroundY; e.g. top cell y 6 with half height
            // 0.4 gives 5.9. It throws when no ladder has been entered.
            return ladderGroupTouple.first.Top.coordinates.ToPos().y - 0.5f + Character.HalfHeight;
        }
    }

    protected float LadderBottomY
    {
        get
        {
            return ladderGroupTouple.first.Bottom.coordinates.ToPos().y - 0.5f + Character.HalfHeight;
        }
    }

    internal Coordinates LadderTopCoordinates
    {
        get { return ladderGroupTouple.first.Top.coordinates; }
    }

    internal Coordinates LadderBottomCoordinates
    {
        get { return ladderGroupTouple.first.Bottom.coordinates; }
    }

    public Ladder.LadderGroup LadderGroup
    {
        get
        {
            if ( ladderGroupTouple != null )
            {
                return ladderGroupTouple.first;
            }
            return null;
        }
    }

    #endregion

    #region Booleanification
    internal bool IsClimbing { get; set; }
    internal bool IsOnLadder => ladderGroupTouple != null;

    internal bool LandedOnLadder
    {
        get
        {
            // True when the cell below has no Ground but is ladder ground.
            var char_below = Character.Location - new Coordinates(0, 1);
            return Character.GroundBelow == null && Level.IsLadderGround(char_below);
        }
    }

    public Ladder.ClimbDirection? ClimbingTupleDirection
    {
        get
        {
            if(ladderGroupTouple != null)
            {
                return ladderGroupTouple.second;
            }
            return null;
        }
    }

    public Ladder.ClimbDirection ClimbingDirection
    {
        get
        {
            // Yields None when the character is not on a ladder.
            return ClimbingTupleDirection ?? Ladder.ClimbDirection.None;
        }
    }

    public bool HasVerticalDirection
    {
        get
        {
            // False while walking onto or off a ladder, even with a vertical direction stored.
            return !IsWalking && ( ClimbingDirection == Ladder.ClimbDirection.Down || ClimbingDirection == Ladder.ClimbDirection.Up );
        }
    }

    #endregion
}
