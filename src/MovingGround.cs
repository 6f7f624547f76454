/*
 * Moves a grid block one cell at a time, sideways when pushed and downward when nothing holds it
 * up, by stepping the transform toward moveTarget in FixedUpdate and updating the grid location as
 * it goes. Three delegate blockades tell BlockingManager which cells the block is heading to,
 * through BlockadeLocation and IsBlocked. When a step ends, its callback runs and the fall check
 * is repeated, so a fall chains cell by cell with growing speed. ShouldStartFalling registers the
 * supporting blockade as BlockBelow, and that blockade's changes come back through
 * BlockadeChanged. Initialize must run before Start or any move, because it creates the blockades.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class MovingGround : UndestructableGround, BlockingManager.DelegateBlockade.IDelegate, BlockingManager.Blockade.IBlockadeDependant
{
    public float VerticalSpeed
    {
        get;
        protected set;
    }

    private BlockingManager.Blockade _blockBelow;
    /// <summary>
    /// Assigning swaps the change subscription, so only the current supporting blockade notifies
    /// this block; assigning the same blockade again unsubscribes it and subscribes it again.
    /// </summary>
    protected BlockingManager.Blockade BlockBelow
    {
        get
        {
            return _blockBelow;
        }

        private set
        {
            if (_blockBelow != null)
            {
                _blockBelow.StopNotifyOnChange(this);
            }

            _blockBelow = value;

            if (_blockBelow != null)
            {
                _blockBelow.NotifyOnChange(this);
            }
        }
    }

    /// <summary>
    /// Runs when the supporting blockade changes. The block stays put only while that blockade is
    /// active, still sits in the cell directly below, and still blocks moving ground from above;
    /// any other state reruns the full fall check.
    /// </summary>
    public void BlockadeChanged(BlockingManager.Blockade blockade)
    {
        //The 0,-1 case deals with an edge case, where a moving ground that was blocked by another
        //moving ground was saved from falling. We check that despite the moving ground that
        //was blocking it having been moved away, its previous settings would not block it
        //from falling.
        if (BlockBelow.IsActive && BlockBelow.DefaultLocation.x == Location.x &&
            BlockBelow.DefaultLocation.y == Location.y - 1 &&
            BlockBelow.IsBlocked(ApproachDirection.Above, BlockingManager.BlockedObjectType.MovingGround))
        {
            //There is still a blockade
        }
        else
        {
            if (ShouldStartFalling())
            {
                StartFalling();
            }
        }
    }

    private Coordinates moveTarget;
    private MoveFinished horizontalCallback, verticalCallback;

    protected delegate void MoveFinished(Ground g, float overshoot);
    private float horizontalSpeed, verticalSpeed;
    private int horizontalDirection = 0, verticalDirection = 0;
    private BlockingManager.DelegateBlockade horizontalBlockade, verticalBlockade, diagonalBlockade;

    protected abstract void LocationChanged();

    /// <summary>
    /// When the column changes, the node moves into the new column's list after the last node with
    /// a lower y, scanning from the end, or to the front if no node is lower: a column holding y 0,
    /// 2 and 5 that receives y 3 becomes 0, 2, 3, 5. Only after that do the blockade, the
    /// LocationChanged hook and the level change event see the new location.
    /// </summary>
    private void SetLocation(Coordinates newLocation)
    {
        if (Location == newLocation)
        {
            return;
        }

        if (Location.x != newLocation.x)
        {
            Level.level[Location.x].Remove(node);
            for (LinkedListNode<Ground> otherNode = Level.level[newLocation.x].Last; otherNode != null; otherNode = otherNode.Previous)
            {
                if (otherNode.Value.Location.y < newLocation.y)
                    {
                    Level.level[newLocation.x].AddAfter(otherNode, node);
                    break;
                    }
            }

            if (node.List == null)
            {
                Level.level[newLocation.x].AddFirst(node);
            }
        }

        _location = newLocation;
        Blockade.UpdateLocation();
        LocationChanged();
        Level.Instance.OnLevelChange.Invoke(this, DigInitiator.Player); //arbitrary DigInitiator
    }

    /// <summary>
    /// The three delegate blockades take this block as their delegate, so their locations and
    /// blocked state come from BlockadeLocation and IsBlocked below.
    /// </summary>
    public override void Initialize(Coordinates c, Model.Ground myModel)
    {
        base.Initialize(c, myModel);
        horizontalBlockade = new BlockingManager.DelegateBlockade(this);
        verticalBlockade = new BlockingManager.DelegateBlockade(this);
        diagonalBlockade = new BlockingManager.DelegateBlockade(this);
        moveTarget = Location;
        UpdateBlockades();
    }

    internal virtual void Start()
    {
        IsFalling = false;
        IsBeingPushed = false;
        if (ShouldStartFalling())
        {
            StartFalling();
        }
    }

    protected virtual void FallEnd() { }

    public bool IsFalling { get; set; }
    /// <summary>
    /// Reuses the current verticalSpeed, so a fall chained from FixedUpdate keeps the speed gained
    /// so far, while a first fall starts from zero.
    /// </summary>
    private void StartFalling(float initialMove = 0)
    {
        IsFalling = true;
        StartMove(Direction.Down, verticalSpeed, initialMove);
        Blockade.Changed();
    }

    /// <summary>
    /// Sets the speed, direction, callback and target of one axis for a single cell. It then moves
    /// the transform up to initialMove toward that axis' blockade cell, which carries leftover
    /// movement from a previous step into this one.
    /// </summary>
    protected void StartMove(Direction direction, float speed, float initialMove = 0, MoveFinished finishCallback = null)
    {
        Level.Hole(Location);
        Vector3 movePosition = transform.position;
        switch (direction)
        {
            case Direction.Down:
            case Direction.Up:
                verticalSpeed = speed;
                verticalDirection = (int)direction;
                moveTarget.y += verticalDirection;
                verticalCallback = finishCallback;
                verticalBlockade.UpdateLocation();
                movePosition.y = Mathf.MoveTowards(movePosition.y, verticalBlockade.DefaultLocation.ToPos().y, initialMove);
                break;
            case Direction.Left:
            case Direction.Right:
                horizontalSpeed = speed;
                // Subtracting one maps Left and Right onto the -1 and 1 that IsMovingInDirection
                // checks, which needs them to cast to 0 and 2. Likewise, the vertical case stores
                // the cast directly, so Down must cast to -1 and Up to 1.
                horizontalDirection = (int)direction - 1;
                horizontalCallback = finishCallback;
                moveTarget.x += horizontalDirection;
                horizontalBlockade.UpdateLocation();
                movePosition.x = Mathf.MoveTowards(movePosition.x, horizontalBlockade.DefaultLocation.ToPos().x, initialMove);
                break;
        }

        transform.position = movePosition;
        UpdateBlockades();
    }

    public bool IsMovingHorizontaly { get { return horizontalDirection != 0; } }
    public bool IsMovingVerticaly { get { return verticalDirection != 0; } }
    public bool IsMoving { get { return IsMovingHorizontaly || IsMovingVerticaly; } }

    public bool IsMovingInDirection(Direction moveDirection)
    {
        switch (moveDirection)
        {
            case Direction.Up:
                return verticalDirection == 1;
            case Direction.Down:
                return verticalDirection == -1;
            case Direction.Left:
                return horizontalDirection == -1;
            case Direction.Right:
                return horizontalDirection == 1;
            default:
                return false;
        }
    }

    private void FixedUpdate()
    {
        VerticalSpeed = verticalSpeed; //This is done because it is otherwise not possible to use OnCollisionX to determine the vertical speed of its contacts.

        Vector3 pos = transform.position;

        if (IsMovingHorizontaly)
        {
            float targetPosX = moveTarget.ToPos().x;
            // excess is the distance left before this step and move is the distance allowed, so
            // when moving right with 0.1 left and a move of 0.25, the callback receives 0.15.
            float excess = targetPosX - pos.x;
            float move = horizontalSpeed * Time.deltaTime;
            pos.x = Mathf.MoveTowards(pos.x, targetPosX, move);
            transform.position = pos;
            SetLocation(new Coordinates((Vector2)pos));

            if (Mathf.Approximately(pos.x, targetPosX))
            {
                //Finished moving horizontaly
                horizontalDirection = 0;
                UpdateBlockades();
                if (IsBeingPushed)
                {
                    IsBeingPushed = false;
                }
                if (horizontalCallback != null)
                {
                    // The callback is cleared before it runs, so a callback that starts another
                    // move with a new callback does not get wiped.
                    MoveFinished cb = horizontalCallback;
                    horizontalCallback = null;
                    cb(this, move - excess);
                }

                if (ShouldStartFalling())
                {
                    StartFalling();
                }
            }
        }

        if (IsMovingVerticaly)
        {
            float targetPosY = moveTarget.ToPos().y;
            float excess = targetPosY - pos.y;
            float move = verticalSpeed * Time.deltaTime;
            pos.y = Mathf.MoveTowards(pos.y, targetPosY, move);
            transform.position = pos;
            SetLocation(new Coordinates((Vector2)pos));

            if (IsFalling)
            {
                // A falling block accelerates by 50 units per second each second; FixedUpdate
                // reads the fixed step, so at 0.02 seconds the speed grows by 1 per call.
                verticalSpeed += 50f * Time.deltaTime;
            }

            if (Mathf.Approximately(pos.y, targetPosY))
            {
                //Finished moving vericaly
                verticalDirection = 0;
                UpdateBlockades();
                if (verticalCallback != null)
                {
                    MoveFinished cb = verticalCallback;
                    verticalCallback = null;
                    cb(this, move - excess);
                }

                // A continued fall hands over the unused part of this step and keeps the speed
                // gained. Otherwise, unless the callback began a new vertical move, the fall ends:
                // FallEnd runs only if the block was falling, and the speed returns to zero.
                if (ShouldStartFalling())
                {
                    StartFalling(move - excess);
                }
                else if (!IsMovingVerticaly)
                {
                    if (IsFalling)
                    {
                        FallEnd();
                    }

                    IsFalling = false;
                    verticalSpeed = 0;
                }
            }
        }
    }

    /// <summary>
    /// Returns false on the deepest ground or player row and during a vertical step. Otherwise it
    /// looks for a blockade that stops moving ground from above, first under the current cell and
    /// then under the horizontal target cell. Finding one stores it as BlockBelow, which subscribes
    /// to its changes, and returns false.
    /// </summary>
    protected virtual bool ShouldStartFalling()
    {
        if (Location.y == Level.Instance.model.DeepestGroundOrPlayerAltitude)
        {
            return false;
        }

        if (IsMovingVerticaly)
        {
            return false;
        }

        if (IsMovingHorizontaly)
        {
            BlockingManager.Blockade blockade = BlockingManager.Get(Location - new Coordinates(0, 1), ApproachDirection.Above, BlockingManager.BlockedObjectType.MovingGround) ??
                BlockingManager.Get(horizontalBlockade.DefaultLocation - new Coordinates(0, 1), ApproachDirection.Above, BlockingManager.BlockedObjectType.MovingGround);
            if (blockade != null)
            {
                BlockBelow = blockade;
                return false;
            }
            return true;
        }
        else
        {
            BlockingManager.Blockade blockade = BlockingManager.Get(Location - new Coordinates(0, 1), ApproachDirection.Above, BlockingManager.BlockedObjectType.MovingGround) ??
                BlockingManager.Get(horizontalBlockade.DefaultLocation - new Coordinates(0, 1), ApproachDirection.Above, BlockingManager.BlockedObjectType.MovingGround);
            if (blockade != null)
            {
                BlockBelow = blockade;
                return false;
            }
            return true;
        }
    }

    public bool IsBeingPushed
    {
        get;
        private set;
    }

    /// <summary>
    /// True only when the player is on the same row, not walking, and exactly one column away on
    /// the side the push goes: with the block at x 3 pushed left, a player at x 2 qualifies and a
    /// player at x 1 does not.
    /// </summary>
    public bool PusherShouldSquashPlayer(Orientation dir)
    {
        bool player_on_same_altitude = Location.y == Player.instance.Location.y;
        bool has_left_clearance = dir == Orientation.Left && Player.instance.Location.x < Location.x && !(Location.x - 1 > Player.instance.Location.x);
        bool has_right_clearance = dir == Orientation.Right && Player.instance.Location.x > Location.x && !(Location.x + 1 < Player.instance.Location.x);

        switch (dir)
        {
            case Orientation.Left:
                return player_on_same_altitude && !Player.instance.IsWalking && has_left_clearance;
            case Orientation.Right:
                return player_on_same_altitude && !Player.instance.IsWalking && has_right_clearance;
            default:
                return false;
        }
    }

    /// <summary>
    /// Every ground of the shared graphics starts the same horizontal step, so the whole shape
    /// moves together, and each one is cast to MovingGround. Speed is the pusher's horizontal speed
    /// times 1.5, or, for an enemy, times 7 when the player would be squashed and times 2.5
    /// otherwise: a speed of 2 gives 3, 14 or 5. FixedUpdate clears IsBeingPushed when each step
    /// ends.
    /// </summary>
    public void StartPushing(Orientation moveDirection, IShieldedCharacter character)
    {
        IsBeingPushed = true;
        Direction moveDir = (moveDirection == Orientation.Left ? Direction.Left : Direction.Right);
        foreach (Ground g in myGraphics.Grounds)
        {
            MovingGround mg;
            mg = g as MovingGround;
            //We want to allow the possibility the player will lose while being squashed by an enemy
            float player_squashed = 1.5f;
            if (character is Enemy)
            {
                player_squashed = PusherShouldSquashPlayer(moveDirection) ? 7f : 2.5f;
            }

            mg.StartMove(moveDir, character.ShieldComponent.Character.horizontalSpeed * player_squashed);
            mg.IsBeingPushed = true;
        }

        if (this is FallingGround)
        {
            GameAudio.Instance.PlayBrickSlide();
        }
        else if (this is RollingGround)
        {
            GameAudio.Instance.PlayConcreteRoll();
        }
    }

    /// <summary>
    /// Refuses in several cases: the block is already pushed, the push value equals the current
    /// horizontal step, the block is moving vertically, the target column leaves the range 0 to 5,
    /// or any ground of the shape would enter a cell blocked for pushed ground from that side. The
    /// target column lies one step past the horizontal blockade cell, so a block in the middle of a
    /// step is judged from where it is heading.
    /// </summary>
    public bool IsPushable(Orientation moveDirection)
    {
        int pushDirection = ((int)moveDirection);

        if (!IsBeingPushed && pushDirection != horizontalDirection)
        {
            if (pushDirection == horizontalDirection)
            {
                return true;
            }

            int x = horizontalBlockade.DefaultLocation.x + pushDirection;
            if (IsMovingVerticaly)
            {
                return false;
            }

            if (x < 0 || x > 5)
            {
                return false;
            }

            foreach (Ground g in myGraphics.Grounds)
            {
                Coordinates pushC = new Coordinates(x, g.Location.y);
                if (BlockingManager.IsBlocked(pushC, moveDirection == Orientation.Left ? ApproachDirection.Left : ApproachDirection.Right, BlockingManager.BlockedObjectType.PushedGround))
                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }

    private void UpdateBlockades()
    {
        horizontalBlockade.UpdateLocation();
        verticalBlockade.UpdateLocation();
        diagonalBlockade.UpdateLocation();
    }

    /// <summary>
    /// Vertical reports the target row in the current column, horizontal the target column in the
    /// current row, and diagonal the full target: a block at (2, 4) heading to (3, 3) reports (2,
    /// 3), (3, 4) and (3, 3).
    /// </summary>
    public Coordinates BlockadeLocation(BlockingManager.DelegateBlockade blockade)
    {
        if (blockade == verticalBlockade)
        {
            return new Coordinates(Location.x, moveTarget.y);
        }
        else if (blockade == horizontalBlockade)
        {
            return new Coordinates(moveTarget.x, Location.y);
        }
        else
        {
            return moveTarget;
        }
    }

    public float BlockadeY(BlockingManager.DelegateBlockade blockade)
    {
        return transform.position.y;
    }

    /// <summary>
    /// The block's own blockade blocks unless a vertical step is underway and the block has not yet
    /// reached the vertical target cell. Each delegate blockade blocks only while its axis is
    /// moving, or for the diagonal one only while both axes are moving. Any other blockade throws
    /// ArgumentException.
    /// </summary>
    public bool IsBlocked(BlockingManager.Blockade blockade, ApproachDirection approachDirection, BlockingManager.BlockedObjectType type)
    {
        if (blockade == Blockade)
        {
            return !IsMovingVerticaly || Location == verticalBlockade.DefaultLocation;
        }
        else if (blockade == verticalBlockade)
        {
            return IsMovingVerticaly;
        }
        else if (blockade == horizontalBlockade)
        {
            return IsMovingHorizontaly;
        }
        else if (blockade == diagonalBlockade)
        {
            return IsMovingHorizontaly && IsMovingVerticaly;
        }

        throw new System.ArgumentException();
    }

    public bool IsStable(BlockingManager.DelegateBlockade blockade)
    {
        return false;
    }
}
