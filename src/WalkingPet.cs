/*
 * Drives a pet that walks after a leader character by combining a pathfinding component and a
 * climbing component with the base patrolling movement. Awake creates the climbing component.
 * Start shifts the graphics down, creates the pathfinder, places the pet at a location found from
 * the leader and builds the state machine, and FixedUpdate updates both components before the base
 * step. The overridden movement and grounding properties let either component veto or widen the
 * base answers. The states switch the walking animation and the balloons, and a fall of more than
 * two rows also slows vertical speed.
 */
using Gamelogic.Extensions;
using UnityEngine;

public class WalkingPet : PatrollingCharacter, IClimbingCharacter, IPathfinderCharacter {
    public ClimbingCharacterComponent.Settings climbingSettings;
    public PathfinderCharacterComponent.Settings pathFinderSettings;

    public static WalkingPet instance;
    internal PatrollingCharacter leader;
    public Animator balloons;
    bool wasOnLeadersSpot;
    float onSpotYOffset = 0.1f;

    internal StateMachine<States> sMachine = new StateMachine<States>();

    public ClimbingCharacterComponent ClimbingComponent { get; private set; }
    public PathfinderCharacterComponent PathfinderComponent { get; private set; }

    void Awake() {
        instance = this;
        ClimbingComponent = new PathfinderClimbingCharacterComponent(this, climbingSettings);
    }

    internal override void Start() {
        base.Start();

        Vector3 graphicsOffset = mainAnimator.transform.localPosition;
        graphicsOffset.y -= onSpotYOffset;
        mainAnimator.transform.localPosition = graphicsOffset;

        // leader is read here and in collisions, so it must be assigned before Start runs.
        PathfinderComponent = new PathfinderCharacterComponent(this, pathFinderSettings, leader);
        Location = PathfinderComponent.FindTargetLocation(leader.Location, true, true, false);
        PathfinderComponent.Start();

        SetUpMainStateMachine();
    }

    internal override void FixedUpdate() {
        PathfinderComponent.Update();
        ClimbingComponent.Update();
        base.FixedUpdate();
    }

    void Update() {
        sMachine.Update();
    }

    public void OnTriggerEnter2D(Collider2D collision) {
        // Area effects are ignored on entry until the game has started, while exits are always
        // forwarded.
        if (!GameManager.instance.DidGameStart) return;

        if (collision.CompareTag("Area Effect")) collision.GetComponent<IAreaEffect>().OnAreaEnter(this);
    }

    public void OnTriggerExit2D(Collider2D coll) {
        if (coll.CompareTag("Area Effect")) coll.GetComponent<IAreaEffect>().OnAreaExit(this);
    }

    public void OnCollisionEnter2D(Collision2D collision) {
        if (collision.collider.CompareTag("Ground")) {
            MovingGround g = collision.collider.GetComponent<MovingGround>();
            RollingGround rg = g as RollingGround;
            int col = g.Location.y;
            // Searches for a target again when the ground moves upward with the contact point
            // above the pet's position, or whenever the ground reports it is moving.
            if ((g.VerticalSpeed > 0 && collision.contacts[0].point.y > transform.position.y) || g.IsMoving) {
                PathfinderComponent.FindTargetLocation(leader.Location, true, false, false);
            }
        }

        if (!GameManager.instance.DidGameStart) return;
    }

    bool IsFallingFromGreaterHeight { get; set; }

    public override bool ShouldSpeedUp {
        get {
            if (IsFallingFromGreaterHeight) return false;
            else return base.ShouldSpeedUp;
        }
    }

    internal enum States { Idle, Walking, Falling, Climbing, NonExisting }
    void SetUpMainStateMachine() {
        sMachine.AddState(States.Walking,
            () => {
                mainAnimator.SetBool("walking", true);
            },
            () => {
                // When walking stops, a ladder takes priority over falling, and falling over
                // idling.
                if (!IsWalking) {
                    if (ClimbingComponent.IsOnLadder) sMachine.CurrentState = States.Climbing;
                    else if (!IsGrounded) sMachine.CurrentState = States.Falling;
                    else sMachine.CurrentState = States.Idle;
                }
            });

        sMachine.AddState(States.Idle,
            () => {
                mainAnimator.SetBool("walking", false);
                // The idle toggle object is switched off on entering Idle and back on when leaving
                // it; when it is unset, nothing is toggled.
                ToggleOnIdle(false);
            },
            () => {
                if (ClimbingComponent.IsOnLadder) sMachine.CurrentState = States.Climbing;
                else if (!IsGrounded) sMachine.CurrentState = States.Falling;
                else if (IsWalking) sMachine.CurrentState = States.Walking;
            },
            () => {
                ToggleOnIdle(true);
            });

        // These locals are captured by the Falling and Climbing closures, so their values carry
        // across state changes.
        bool jumpedOnLadder = false;
        float defaultVerticalMultiplier = 0.8f;
        sMachine.AddState(States.Falling,
            () => {
                jumpedOnLadder = false;
                // FallHeight counts rows down to the next support, so only a drop of three rows or
                // more raises the balloons and sets the 0.3 vertical multiplier.
                if (FallHeight > 2) {
                    ToggleBalloons(true);
                    VerticalSpeedMultiplier = 0.3f;
                    IsFallingFromGreaterHeight = true;
                } else {
                    VerticalSpeedMultiplier = defaultVerticalMultiplier;
                }
            },
            () => {
                // The multiplier shrinks by 0.5 per second until it is at or below 0.05; starting
                // from 0.3, that takes about half a second.
                if (IsFallingFromGreaterHeight && VerticalSpeedMultiplier > 0.05f) 
                    VerticalSpeedMultiplier -= Time.deltaTime * 0.5f;
                if (ClimbingComponent.IsOnLadder) {
                    // Only a short fall onto a ladder is flagged, and that makes Climbing's entry
                    // skip the balloons and go straight to Walking.
                    jumpedOnLadder = !IsFallingFromGreaterHeight;
                    sMachine.CurrentState = States.Climbing;
                }
                else if (IsGrounded) {
                    if (ClimbingComponent.IsOnLadder) sMachine.CurrentState = IsWalking ? States.Walking : States.Climbing;
                    else sMachine.CurrentState = IsWalking ? States.Walking : States.Idle;
                }
            },
            () => {
                // Balloons stay up only when the pet is on a ladder and not walking at exit, so
                // they carry on into Climbing. The multiplier and long-fall flag are reset either
                // way.
                if (!ClimbingComponent.IsOnLadder || (ClimbingComponent.IsOnLadder && IsWalking)) ToggleBalloons(false);
                VerticalSpeedMultiplier = defaultVerticalMultiplier;
                IsFallingFromGreaterHeight = false;
            });

        sMachine.AddState(States.Climbing,
            () => {
                mainAnimator.SetBool("walking", false);
                // ToggleBalloons(true) also activates the balloons object, whereas turning them
                // off only clears the animator flags and leaves it active.
                if (!jumpedOnLadder) ToggleBalloons(true);
                else {
                    jumpedOnLadder = false;
                    sMachine.CurrentState = States.Walking;
                }
            },
            () => {
                if (IsWalking) sMachine.CurrentState = States.Walking;
                else if (!ClimbingComponent.IsOnLadder) sMachine.CurrentState = States.Idle;
            },
            () => {
                ToggleBalloons(false);
                // The walking animation is set even when the next state is Idle, whose entry
                // clears it again.
                mainAnimator.SetBool("walking", true);
            }
            );

        sMachine.AddState(States.NonExisting);



        sMachine.CurrentState = States.Walking;
    }

    internal override bool ShouldMove { 
        get {
            if (ClimbingComponent.IsOnLadder) return false;
            else return base.ShouldMove;
        }
    }

    internal override bool CanMoveRight {
        get {
            if (!PathfinderComponent.CanMoveRight) return false;
            else return base.CanMoveRight;
        }
    }

    internal override bool CanMoveLeft {
        get {
            if (!PathfinderComponent.CanMoveLeft) return false;
            else return base.CanMoveLeft;
        }
    }

    /// <summary>
    /// Walking needs the pathfinder to agree and either the climbing component or the base class to
    /// report walking.
    /// </summary>
    internal override bool IsWalking { get { return PathfinderComponent.IsWalking && (ClimbingComponent.IsWalking || base.IsWalking); } }

    /// <summary>
    /// Any one of the three sources is enough, so a pet on a ladder always counts as grounded.
    /// </summary>
    internal override bool IsGrounded { get { return PathfinderComponent.IsGrounded || ClimbingComponent.IsOnLadder || base.IsGrounded; } }

    internal override float GroundY {
        get {
            // When floating, a location whose ToPos y is 3 with HalfHeight 0.4 gives a ground y of
            // 2.9.
            if (ClimbingComponent.IsOnLadder) return transform.position.y;
            else if (PathfinderIsFloating) return Location.ToPos().y - .5f + HalfHeight;
            return base.GroundY;
        }
    }

    internal bool PathfinderIsFloating { get {
        // PathfinderComponent is null until Start creates it, so this check lets GroundY be read
        // before then.
        return PathfinderComponent != null && PathfinderComponent.IsFloating;
        } }

    public bool ShouldStartClimbing {
        get {
            return PathfinderComponent.ShouldStartClimbing;
            }
    }

    public bool ShouldStartFollowingPath {
        get {
            return true;
            }
    }

    void ToggleBalloons(bool enable) {
        if (enable) balloons.gameObject.SetActive(true);
        balloons.SetBool("enabled", enable);
        mainAnimator.SetBool("climbing", enable);
    }

    int FallHeight {
        get {
            int height = 0;
            Coordinates location = Location;
            Ground g = Level.Ground(location);
            
            // Scans rows below Location one at a time until a row has ground, is ladder ground or
            // is row 0. At row 5 with ground on row 3 this gives 2, and with nothing below it
            // gives 5.
            while (true) {
                height++;
                int nextRow = Location.y - height;
                location = new Coordinates(Location.x, nextRow);
                g = Level.Ground(location);
                if (g != null || (g == null && Level.IsLadderGround(location)) || nextRow == 0) break;
            }
            return height;
        }
    }

    internal bool IsMovingVertically {
        get {
            // PetBalloons reads this to decide when its balloons inflate and deflate.
            return (sMachine.CurrentState == States.Falling || sMachine.CurrentState == States.Climbing);
        }
    }

    Ladder.ClimbTypes _climbType;
    public Ladder.ClimbTypes ClimbType {
        get {
            return _climbType;
        }
        set {
            _climbType = value;
        }
    }

    internal PetObject toToggleInIdle;
    void ToggleOnIdle(bool enable) {
        if (toToggleInIdle != null)
            toToggleInIdle.Toggle(enable);
    }
}
