/*
 * An enemy that patrols, stops to fire at the player when it can, then chases the player while the
 * player is stunned. Initialize spawns the stun graphic from the level's graphics set as a child,
 * turns it 180 degrees about y, takes its animator and builds a shooting component from the prefab
 * on it. Start builds a four-state machine that begins in Idle, and Update ticks it every frame.
 * The movement overrides read the current state to freeze the enemy while shooting and to limit
 * chasing to the player's side.
 */
#pragma warning disable 649 // Suppress warnings for missing [Serialized] fields

using Gamelogic.Extensions;

public class StunEnemy : Enemy, IShootingCharacter {
    private enum States { Patrolling, Shooting, Idle, Chasing }
    
    private StateMachine<States> sMachine = new StateMachine<States>();

    public override void Initialize(Model.Object myModel) {
        base.Initialize(myModel);

        var enemies = Level.Instance.graphicsSet.enemies;
        var enemyPrefab = enemies.stun;
        var instance = Instantiate(enemyPrefab, transform.position, UnityEngine.Quaternion.identity, transform);
        mainAnimator = instance.GetComponentInChildren<UnityEngine.Animator>();
        // The model stores the facing as an int: 1 means left, any other value means right.
        ToLeft = (myModel as Model.StunEnemy).toLeft == 1;
        instance.transform.localPosition = LocalPosition2DFromPrefab(enemyPrefab);
        instance.transform.localScale = enemyPrefab.transform.localScale;
        var rotation = instance.transform.rotation.eulerAngles;
        rotation = new UnityEngine.Vector3(rotation.x, rotation.y + 180.0f, rotation.z);
        instance.transform.rotation = UnityEngine.Quaternion.Euler(rotation);
        var projectilePrefab = instance.GetComponent<ProjectilePrefab>();
        ShootingComponent = new ShootingCharacterComponent(this, projectilePrefab);
    }

    internal override void Start() {
        base.Start();
        SetUpStateMachine();
    }

    public ShootingCharacterComponent ShootingComponent { get; private set; }

    private void Update() {
        sMachine.Update();
    }

    private bool IsShooting { get {
        return sMachine.CurrentState == States.Shooting;
    } }

    private bool IsChasing { get {
        return sMachine.CurrentState == States.Chasing;
    } }

    internal override bool ShouldMove { get {
        // While Shooting the enemy never moves, whatever the base class allows.
        return !IsShooting && base.ShouldMove;
    } }

    internal override bool CanMoveLeft { get {
        // When chasing, movement is allowed only toward the player: with the player at x 2 and the
        // enemy at x 5, left is allowed and right is not.
        if (IsChasing) {
            return Player.instance.transform.position.x < transform.position.x && base.CanMoveLeft;
        }
        return base.CanMoveLeft;
    } }

    internal override bool CanMoveRight { get {
        if (IsChasing) {
            return Player.instance.transform.position.x > transform.position.x && base.CanMoveRight;
        }
        return base.CanMoveRight;
    } }

    private void SetUpStateMachine() {
        sMachine.AddState(States.Patrolling, 
            onEnter: () => {
                mainAnimator.SetBool("walking", true);
            }, 
            onUpdate: () => {
                // A stunned player is not shot again; a patroller that stops walking drops to
                // Idle.
                if (ShootingComponent.CanShootPlayer() && !Player.instance.IsStunned) {
                    sMachine.CurrentState = States.Shooting;
                }
                else if (!IsWalking){
                    sMachine.CurrentState = States.Idle;
                }
            },
            onExit: () => {
                
            }
        );
        // Shared by Shooting's callbacks and reset on each entry, so the state first waits for the
        // shot to begin and only then for it to end. Without this the state could leave before the
        // projectile exists, since IsShooting starts false.
        bool didCreateProjectile = false;
        sMachine.AddState(States.Shooting, 
            onEnter: () => {
                mainAnimator.SetBool("walking", false);
                mainAnimator.SetTrigger("shoot");
                didCreateProjectile = false;
            },
            onUpdate: () => {
                if (!didCreateProjectile) {
                    didCreateProjectile = ShootingComponent.IsShooting;
                }
                else if (!ShootingComponent.IsShooting) {
                    // After the shot, a stunned player is chased; otherwise patrolling resumes.
                    if (Player.instance.IsStunned) {
                        sMachine.CurrentState = States.Chasing;
                    }
                    else {
                        sMachine.CurrentState = States.Patrolling;
                    }
                }
            }
        );
        sMachine.AddState(States.Idle, 
            onEnter: () => {
                mainAnimator.SetBool("walking", false);
            },
            onUpdate: () => {
                // Idle does nothing until the game has started.
                if (!GameManager.instance.DidGameStart) { return; }
                if (IsWalking) {
                    sMachine.CurrentState = States.Patrolling;
                }
                else if (Location.y == Player.instance.Location.y && ShootingComponent.CheckLineOfSight() && !Player.instance.IsStunned) {
                    ToLeft = Player.instance.transform.position.x < transform.position.x;
                    sMachine.CurrentState = States.Shooting;
                }
            }
        );
        sMachine.AddState(States.Chasing, 
            onEnter: () => {
                
            },
            onUpdate: () => {
                // The walking animation follows actual movement each frame; chasing ends with the
                // stun (to Idle) or when blocked (to Patrolling).
                mainAnimator.SetBool("walking", IsWalking);
                if (!Player.instance.IsStunned) {
                    sMachine.CurrentState = States.Idle;
                }
                else if (!CanMove) {
                    sMachine.CurrentState = States.Patrolling;
                }
            }
        );

        // Set only after all four states are added, so the machine starts in Idle.
        sMachine.CurrentState = States.Idle;
    }
}
