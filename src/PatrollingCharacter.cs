/*
 * Moves a grid character left and right at horizontalSpeed scaled by the animator's "speed" value.
 * In FixedUpdate, ShouldMove gates motion. CanMove then chooses free patrolling, which turns
 * around at the grid edge or at blocked neighbours, or sliding toward Location's position when
 * something else drives the character. When the character may not move, it eases back to its cell
 * if ShouldReposition is true. Facing is shown by mirroring the animator's local X scale. In the
 * Champa area, standing on moving ground that sits on a bridge also starts the character's
 * CharacterOnBridge children following that bridge.
 */
using UnityEngine;

public class PatrollingCharacter : Character
{
    public float horizontalSpeed;

    /// <summary>
    /// When true, CanMove returns false, so FixedUpdate only slides toward Location instead of
    /// patrolling.
    /// </summary>
    internal bool externalMoveControllerConstraint;

    Vector3 mainAnimDefaultScale;
    Vector3 mainAnimInverseScale;

    bool toLeft;
    bool opositeDirection;

    [Header("Patrolling Character")]
    public Orientation defaultDirectionOfAnimator = Orientation.Right;

    internal override void Start()
    {
        // Captures the default and mirrored scales before base.Start, so mainAnimator must already
        // be assigned here.
        mainAnimDefaultScale = mainAnimInverseScale = mainAnimator.transform.localScale;
        mainAnimInverseScale.x = -mainAnimInverseScale.x;
        base.Start();
        UpdateMainAnimatorOrientation();
    }

    internal bool ToLeft
    {
        get { return toLeft; }
        set
        {
            if (toLeft != value)
            {
                toLeft = value;
                UpdateMainAnimatorOrientation();
            }
        }
    }

    internal bool IsMovingInOpositeDirection
    {
        get { return opositeDirection; }
        set
        {
            if (opositeDirection != value)
            {
                opositeDirection = value;
                UpdateMainAnimatorOrientation();
            }
        }
    }

    /// <summary>
    /// Example with the default direction Right: toRight is false, so ToLeft false keeps the
    /// default scale and ToLeft true mirrors it. A Left default reverses this, and the
    /// opposite-direction flag flips the result once more.
    /// </summary>
    void UpdateMainAnimatorOrientation()
    {
        bool toRight = defaultDirectionOfAnimator == Orientation.Left;
        bool shoudBeOriginal = (ToLeft == toRight);

        if (IsMovingInOpositeDirection)
            shoudBeOriginal = !shoudBeOriginal;

        if (shoudBeOriginal)
            mainAnimator.transform.localScale = mainAnimDefaultScale;
        else
            mainAnimator.transform.localScale = mainAnimInverseScale;
    }

    /// <summary>
    /// Example: horizontalSpeed 2 with an animator speed of 0.5 moves 1 unit per second.
    /// </summary>
    private float HorizontalSpeedAnimator
    {
        get { return horizontalSpeed * mainAnimator.GetFloat("speed"); }
    }
    internal override void FixedUpdate()
    {
        IsWalking = false;

        if (ShouldMove)
        {
            if (CanMove)
            {
                IsWalking = true;

                var oldpos = transform.position;

                oldpos.x += (ToLeft ? -1 : 1) * HorizontalSpeedAnimator * Time.deltaTime;

                transform.position = oldpos;

                //CORNER CASES
                if (ToLeft)
                {
                    // At column 0 facing left, the character turns around only after x goes below
                    // 0.
                    if (Location.x == 0)
                    {
                        if (oldpos.x < 0) ToLeft = !ToLeft;
                    }
                    else if ((int)oldpos.x != Mathf.RoundToInt(oldpos.x))
                    {
                        if (!CanMoveLeft)
                            ToLeft = !ToLeft;
                    }
                }
                else if ((int)oldpos.x == Mathf.RoundToInt(oldpos.x))
                {
                    if (!CanMoveRight)
                        ToLeft = !ToLeft;
                }
                //----------ENDCORNERCASES
            }
            else // character is following an external move controller
            {
                var oldpos = transform.position;
                var newpos = Location.ToPos().x;

                if (!Mathf.Approximately(oldpos.x, newpos))
                {
                    ToLeft = oldpos.x > newpos;
                    IsWalking = true;
                    // Moves toward the target without passing it, facing the direction of travel.
                    oldpos.x = Mathf.MoveTowards(oldpos.x, Location.ToPos().x, HorizontalSpeedAnimator * Time.deltaTime);
                    transform.position = oldpos;
                }
            }

            CheckBlockBridgeFollower();
        }
        else if (ShouldReposition) Reposition();

        // Base update runs after this class's movement, including when nothing moved.
        base.FixedUpdate();
    }

    internal virtual bool IsWalking { get; set; }

    internal virtual bool CanMoveRight => !BlockingManager.IsBlocked(Location + new Coordinates(1, 0), ApproachDirection.Left, BlockedObjectType);

    /// <summary>
    /// Column 0 always counts as blocked on the left.
    /// </summary>
    internal virtual bool CanMoveLeft => (Location.x > 0) && !BlockingManager.IsBlocked(Location - new Coordinates(1, 0), ApproachDirection.Right, BlockedObjectType);

    protected virtual BlockingManager.BlockedObjectType BlockedObjectType => BlockingManager.BlockedObjectType.Character;

    public MovingGround MovingGroundToLeft { get; private set; }

    public MovingGround MovingGroundToRight { get; private set; }

    /// <summary>
    /// Caches the neighbouring MovingGround blocks after the base refresh. A neighbour that isn't
    /// moving ground is stored as null.
    /// </summary>
    protected override void GetSurroundingFields()
    {
        base.GetSurroundingFields();

        MovingGroundToLeft = this.SurroundingFields.left as MovingGround;
        MovingGroundToRight = this.SurroundingFields.right as MovingGround;
    }

    /// <summary>
    /// This getter also turns the character around when the block on its facing side is being
    /// pushed. It returns true while either side is free, and the corner cases in FixedUpdate
    /// handle the blocked side.
    /// </summary>
    internal virtual bool CanMove
    {
        get
        {
            if (GameTutorialManager.IsInTutorial || externalMoveControllerConstraint) return false;
            if (ToLeft)
            {
                if (MovingGroundToLeft != null && MovingGroundToLeft.IsBeingPushed)
                    ToLeft = !ToLeft;
            }
            else
            {
                if (MovingGroundToRight != null && MovingGroundToRight.IsBeingPushed)
                    ToLeft = !ToLeft;
            }
            return CanMoveLeft || CanMoveRight;
        }
    }

    internal virtual bool ShouldMove
    {
        get
        {
            // Long frames (deltaTime over 0.2 s) skip movement so one step can't jump far.
            if (IsDead || !GameManager.instance.DidGameStart || Time.deltaTime > 0.2f) return false;

            return IsGrounded && (BlockBelow == null || BlockBelow.IsStable);
        }
    }

    internal virtual bool ShouldReposition
    {
        get { return (!IsGrounded) || (BlockBelow != null && !BlockBelow.IsStable); }
    }

    /// <summary>
    /// Uses horizontalSpeed without the animator factor. IsWalking is true only while grounded and
    /// still short of the cell's centre in the facing direction.
    /// </summary>
    internal virtual void Reposition()
    {
        Vector3 newPos = transform.position;
        IsWalking = IsGrounded && (ToLeft ? newPos.x > Location.ToPos().x : newPos.x < Location.ToPos().x);
        newPos.x = Mathf.MoveTowards(newPos.x, Location.ToPos().x, horizontalSpeed * Time.deltaTime);
        transform.position = newPos;
    }

    internal bool IsOnBridge
    {
        get
        {
            // Includes inactive children and counts only enabled components.
            var attachedBridgesInChildren = GetComponentsInChildren<CharacterOnBridge>(true);

            foreach (var attachedBridge in attachedBridgesInChildren)
            {
                if (attachedBridge.enabled)
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Acts only in the Champa area when the ground below is MovingGround with an enabled onBridge.
    /// A rolling block uses a fixed offset of 0.9, while a falling block uses 0.9 × blockHeight
    /// (for example 2 gives 1.8).
    /// </summary>
    internal void CheckBlockBridgeFollower()
    {
        if (Level.Instance.graphicsSet.area != Area.Type.Champa)
            return;

        var currentGround = SurroundingFields.below;

        if (currentGround == null || !(currentGround is MovingGround)) return;

        if (currentGround is RollingGround)
        {
            var rollingBlock = currentGround as RollingGround;

            if (rollingBlock.onBridge != null && rollingBlock.onBridge.enabled)
            {
                SetBridgeComponentsProperties(rollingBlock.onBridge.bridge, 0.9f);
                ToggleAllBridgeComponents(true);
                StartAllBridgeComponentsFollowing(0.9f);
            }
        }
        else if (currentGround is FallingGround)
        {
            var fallingBlock = currentGround as FallingGround;
            if (fallingBlock.onBridge != null && fallingBlock.onBridge.enabled)
            {
                float stackPosY = fallingBlock.onBridge.blockHeight * 0.9f;
                SetBridgeComponentsProperties(fallingBlock.onBridge.bridge, stackPosY);
                ToggleAllBridgeComponents(true);
                StartAllBridgeComponentsFollowing(stackPosY);
            }
        }
    }

    internal void SetBridgeComponentsProperties(SuspendedBridgeObject bridge, float stackYOffset = 0)
    {
        var attachedBridgesInChildren = GetComponentsInChildren<CharacterOnBridge>(true);
        foreach (var attachedBridge in attachedBridgesInChildren)
        {
            attachedBridge.bridge = bridge;
            // Each component's offset is its own offsetY plus the stack offset. Example: 0.1 + 0.9
            // = 1.0.
            attachedBridge.activeYOffset = attachedBridge.offsetY + stackYOffset;
        }
    }

    internal void ToggleAllBridgeComponents(bool enable)
    {
        var attachedBridgesInChildren = GetComponentsInChildren<CharacterOnBridge>(true);

        foreach (var attachedBridge in attachedBridgesInChildren)
        {
            if (attachedBridge.enabled != enable)
                attachedBridge.enabled = enable;
        }
    }

    internal void StartAllBridgeComponentsFollowing(float stackYOffset = 0)
    {
        var attachedBridgesInChildren = GetComponentsInChildren<CharacterOnBridge>(true);

        foreach (var attachedBridge in attachedBridgesInChildren)
        {
            // Only enabled, initialized components that aren't already following are started, so
            // calling this every FixedUpdate doesn't restart them.
            if (attachedBridge.enabled && attachedBridge.IsInitialized && attachedBridge.IsFollowing == false)
            {
                attachedBridge.StartFollowing(stackYOffset);
            }
        }
    }

    internal void StopAllBridgeComponentsFollowing()
    {
        var attachedBridgesInChildren = GetComponentsInChildren<CharacterOnBridge>(true);

        foreach (var attachedBridge in attachedBridgesInChildren)
        {
            // Mirrors the start check, ending only components that are currently following.
            if (attachedBridge.enabled && attachedBridge.IsInitialized && attachedBridge.IsFollowing == true)
            {
                attachedBridge.EndFollowing();
            }
        }
    }
}
