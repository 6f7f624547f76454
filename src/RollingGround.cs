/*
 * A ground block that, when a fall ends, rolls one cell at a time to the left or right. It tries
 * the direction it last rolled first and keeps chaining rolls until it should start falling or the
 * next cell is blocked. Start builds a separate graphics object under the level's special-ground
 * container. It links that object's animator and optional bridge follower back to this block,
 * places the graphics and sets up a state machine. Update ticks the machine each frame, and its
 * states read the base class's movement flags to drive the "rolling" animator float, the bounce
 * trigger, the hit effects and the sounds.
 */
using System.Collections.Generic;
using Gamelogic.Extensions;
using UnityEngine;

public class RollingGround : MovingGround
{
    public enum State { Static, Falling, Rolling, FallRoll, Pushed}
    public float rollingSpeed;
    
    internal Animator anim;
    internal Transform graphicsTransform;
    
    private bool _hasMoved;
    private AudioSource _audioSource;
    internal RollingGroundOnBridge onBridge;
    /// <summary>
    /// Set on entering Pushed and cleared on leaving FallRoll; while it is set, landing skips the
    /// bounce animation.
    /// </summary>
    private bool HasBeenPushed;

    private StateMachine<State> stateMachine = new StateMachine<State>();
    /// <summary>
    /// Starts true, so the first roll after a fall tries left first; each roll that starts
    /// overwrites it.
    /// </summary>
    private bool previouslyRolledLeft = true;

    public override GroundType Type
    {
        get { return GroundType.Rolling; }
    }

    internal override void Start()
    {
        base.Start();
        GameObject graphics = new GameObject("Rolling Ground Graphic", typeof(SpecialGroundGraphics));
        graphics.GetComponent<SpecialGroundGraphics>().Initialize(Prefab, this, new List<Ground>(), true);
        
        // Passing true keeps the graphics object's world position when it is re-parented.
        graphics.transform.SetParent(Level.Instance.specialGround, true);
        anim = graphics.GetComponentInChildren<Animator>();
        onBridge = graphics.GetComponentInChildren<RollingGroundOnBridge>();
        if (onBridge != null)
        {
            onBridge.rolling = this;
        }
        _audioSource = GetComponent<AudioSource>();
        // Start needs an Animator somewhere under the graphics object, because LocationChanged and
        // every state dereference it through anim or graphicsTransform.
        graphicsTransform = anim.transform;
        // Must come after graphicsTransform is assigned, since LocationChanged writes to it.
        LocationChanged();
        SetUpStates();
    }

    void Update()
    {
        stateMachine.Update();
    }

    protected override void LocationChanged()
    {
        // Only the depth comes from the location's layer; x and y are zeroed relative to the
        // animator's parent.
        graphicsTransform.localPosition = new Vector3(0, 0, Location.LayerZValue);
        SetLayerOrders(Location, true);
    }

    bool LandedOnBridge
    {
        get
        {
            return GroundBelow != null && GroundBelow.Type == GroundType.SuspendedBridge;
        }
    }
    void GroundHitEffects()
    {
        if (!HasBeenPushed && !LandedOnBridge && !SquashedPlayerOnBridge && !IsBeingPushed) anim.SetTrigger("bounce");
        GameObject effect = Instantiate(GameReferences.Instance.groundEndFallEffect);
        Vector3 effectPos = transform.position;
        // The dust effect sits half a unit below the block's centre and is destroyed after 2
        // seconds.
        effectPos.y -= 0.5f;
        effect.transform.position = effectPos;
        Destroy(effect, 2);
    }

    /// <summary>
    /// Tries the last rolled direction first, then the other one; if both are refused, the block
    /// stays where it landed. Example: last roll was right and the right cell is blocked, so it
    /// rolls left and previouslyRolledLeft becomes true.
    /// </summary>
    protected override void FallEnd()
    {
        if (previouslyRolledLeft)
        {
            if (!RollLeftIfPossible())
                RollRightIfPossible();
        }
        else
        {
            if (!RollRightIfPossible())
                RollLeftIfPossible();
        }
    }

    #region states
    /// <summary>
    /// Each state gets an entry action and a per-frame check that picks the next state; Falling,
    /// Rolling and FallRoll also get an exit action.
    /// </summary>
    void SetUpStates()
    {
        stateMachine.AddState(State.Static, () => {
            anim.SetFloat("rolling", 0);
        }, () => {
            // The order sets priority: falling wins over being pushed, which wins over plain
            // horizontal movement.
            if (IsFalling) stateMachine.CurrentState = State.Falling;
            else if (IsBeingPushed) stateMachine.CurrentState = State.Pushed;
            else if (IsMovingHorizontaly) stateMachine.CurrentState = State.Rolling;
        });
        stateMachine.AddState(State.Falling, () => {
            _hasMoved = true;
        }, () => {
            if (!IsMovingVerticaly)
            {
                GroundHitEffects();
                // Landing while still moving sideways goes to Pushed or Rolling; otherwise the
                // block settles as Static.
                stateMachine.CurrentState = IsMovingHorizontaly ? (IsBeingPushed ? State.Pushed : State.Rolling) : State.Static;
            }
            else if (IsMovingHorizontaly)
            {
                stateMachine.CurrentState = State.FallRoll;
            }
        }, () => {
            // The landing thud plays on leaving Falling, and only when there is ground directly
            // below.
            if(HasGroundDirectlyBelow) GameAudio.Instance.PlayStoneFallSound();
        });
        stateMachine.AddState(State.Rolling, () => {
            PlayRollingStoneSound();
            anim.SetFloat("rolling", IsMovingInDirection(Direction.Right) ? rollingSpeed : -rollingSpeed);
        }, () => {
            if (IsFalling) stateMachine.CurrentState = State.FallRoll;
            if (IsMovingHorizontaly)
            {
                if (IsBeingPushed) stateMachine.CurrentState = State.Pushed;
                return;
            }
            stateMachine.CurrentState = State.Static;
        }, () => {
            StopRollingStoneSound();
            if(HasGroundDirectlyBelow) GameAudio.Instance.PlayStoneFallSound();
        });
        stateMachine.AddState(State.FallRoll, () => {
            anim.SetFloat("rolling", IsMovingInDirection(Direction.Right) ? rollingSpeed : -rollingSpeed);
        }, () => {
            if (!IsMovingHorizontaly) stateMachine.CurrentState = State.Falling;
            else if(!IsFalling)
            {
                stateMachine.CurrentState = State.Rolling;
                GroundHitEffects();
            }
        }, () => {
            HasBeenPushed = false;
        });
        stateMachine.AddState(State.Pushed, () => {
            // A pushed block spins at 70% of rollingSpeed, with the sign taken from its direction
            // of travel.
            anim.SetFloat("rolling", IsMovingInDirection(Direction.Right) ? rollingSpeed * 0.7f : -rollingSpeed * 0.7f);
            HasBeenPushed = true;
        }, () => {
            if (IsFalling) stateMachine.CurrentState = State.FallRoll;
            else if (!IsMovingHorizontaly) stateMachine.CurrentState = State.Falling;
        });
        stateMachine.CurrentState = State.Static;
    }

    /// <summary>
    /// Pushed movement does not count as rolling; the bridge follower reads this when deciding
    /// whether to break the bridge.
    /// </summary>
    internal bool IsRolling
    {
        get
        {
            return IsMovingHorizontaly && !IsBeingPushed;
        }
    }

    bool ShouldRollOnBridge
    {
        get
        {
            // With no bridge follower attached, rolling is always allowed.
            if(onBridge != null && !onBridge.continueRolling)
                return false;
            return true;
        }
    }

    bool SquashedPlayerOnBridge
    {
        get
        {
            return Player.instance.WasSquashedOnBridgeBy(this);
        }
    }

    bool RollLeftIfPossible()
    {
        // Refuses to roll when the block below is not stable, the bridge follower has stopped
        // rolling, or this block squashed the player on a bridge.
        if (!BlockBelow.IsStable || !ShouldRollOnBridge || SquashedPlayerOnBridge) return false;
        // Column 0 is the left edge, so a block there never rolls left.
        if (Location.x > 0)
        {
            Coordinates roll = new Coordinates(Location.x - 1, Location.y);
            if (!BlockingManager.IsBlocked(roll, ApproachDirection.Right, BlockingManager.BlockedObjectType.MovingGround))
            {
                // On arrival, unless it should start falling, it tries the same direction again,
                // so rolling continues cell by cell until refused; the overshoot value is ignored.
                StartMove(Direction.Left, rollingSpeed, 0, (ground, overshoot) =>
                {
                    if (!ShouldStartFalling())
                        RollLeftIfPossible();
                });
                previouslyRolledLeft = true;
                return true;
            }
        }
        return false;
    }

    bool RollRightIfPossible()
    {
        if (!BlockBelow.IsStable || !ShouldRollOnBridge || SquashedPlayerOnBridge) return false;
        Coordinates roll = new Coordinates(Location.x + 1, Location.y);
        if (!BlockingManager.IsBlocked(roll, ApproachDirection.Left, BlockingManager.BlockedObjectType.MovingGround))
        {
            // Mirrors the left roll: it keeps chaining rightward moves until it falls or is
            // refused.
            StartMove(Direction.Right, rollingSpeed, 0, (ground, overshoot) =>
            {
                if(!ShouldStartFalling())
                    RollRightIfPossible();
            });
            previouslyRolledLeft = false;
            return true;
        }
        return false;
    }
    #endregion
    #region Sound Effects

    void PlayRollingStoneSound()
    {
        
        // Plays the clip set on this object's own AudioSource; Rolling's exit action stops it.
        _audioSource.Play();
    }

    void StopRollingStoneSound()
    {
        _audioSource.Stop();
    }

    #endregion
}
