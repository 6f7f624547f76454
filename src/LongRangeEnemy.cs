/*
 * An enemy that patrols, idles and shoots at the player. Initialize spawns the first long-range
 * prefab as a child, sets facing from the model, turns the model 180° about Y and builds the
 * shooting component from the prefab's ProjectilePrefab. Start then builds a three-state machine
 * that FixedUpdate steps after the base movement. ShouldMove stops base walking during Shooting.
 */
using Gamelogic.Extensions;
using Model;
using UnityEngine;
    
public class LongRangeEnemy : Enemy, IShootingCharacter
{
    private enum States { Patrolling, Shooting, Idle }
    private StateMachine<States> sMachine = new StateMachine<States>();
    private bool isWaiting;

    public LongRangeEnemy() { }

    public override void Initialize(Model.Object myModel)
    {
        base.Initialize(myModel);

		var prefabs = Level.Instance.graphicsSet.enemies.longRange;
		var prefab = prefabs[0];
        var g = Instantiate(prefab, transform.position, Quaternion.identity, transform);
        mainAnimator = g.GetComponentInChildren<Animator>();
        // A model value of 1 means facing left; any other value means right.
        ToLeft = (myModel as Model.LongRangeEnemy).toLeft == 1;
        g.transform.localPosition = LocalPosition2DFromPrefab(prefab);
        g.transform.localScale = prefab.transform.localScale;
        var euler = g.transform.rotation.eulerAngles;
        euler = new Vector3(euler.x, euler.y + 180, euler.z);
        g.transform.rotation = Quaternion.Euler(euler);
        ProjectilePrefab projectilePrefab = g.GetComponent<ProjectilePrefab>();
        ShootingComponent = new ShootingCharacterComponent(this, projectilePrefab);
    }

    internal override void Start()
    {
        base.Start();
        SetUpMainStateMachine();
    }

    public ShootingCharacterComponent ShootingComponent { get; private set; }

    internal override void FixedUpdate()
    {
        base.FixedUpdate();
        sMachine.Update();
    }

    void SetUpMainStateMachine()
    {
        sMachine.AddState(States.Patrolling, () =>
        {
            mainAnimator.SetBool("walking", true);
        }, () =>
        {
            if (ShootingComponent.CanShootPlayer())
                sMachine.CurrentState = States.Shooting;
            else if (!IsWalking)
            {
                sMachine.CurrentState = States.Idle;
            }
        }, () => { });

        // Captured by the Shooting lambdas. It makes the state first wait for IsShooting to turn
        // true, then wait for it to turn false, so the state doesn't exit before the shot has
        // begun.
        bool didCreateProjectile = false;

        sMachine.AddState(States.Shooting, () =>
        {
            mainAnimator.SetBool("walking", false);
            mainAnimator.SetTrigger("shoot");
            didCreateProjectile = false;
        }, () =>
        {
            if (!didCreateProjectile)
                didCreateProjectile = ShootingComponent.IsShooting;
            else if (!ShootingComponent.IsShooting)
            {
                // After a shot, a started game goes to Idle. Otherwise the enemy goes back to
                // Patrolling.
                if (GameManager.instance.DidGameStart)
                    sMachine.CurrentState = States.Idle;
                else
                    sMachine.CurrentState = States.Patrolling;
            }
        }, () => { });

        sMachine.AddState(States.Idle, () =>
        {
            mainAnimator.SetBool("walking", false);
        }, () =>
        {
            // Idle stays put until the game starts.
            if (!GameManager.instance.DidGameStart)
                return;

            if (IsWalking)
                sMachine.CurrentState = States.Patrolling;
            else if (Location.y == Player.instance.Location.y && ShootingComponent.CanShootPlayer())
            {
                ToLeft = Player.instance.transform.position.x < transform.position.x;
                sMachine.CurrentState = States.Shooting;
            }
        });

        sMachine.CurrentState = States.Idle;
    }

    internal override bool ShouldMove => sMachine.CurrentState != States.Shooting && base.ShouldMove;
}
