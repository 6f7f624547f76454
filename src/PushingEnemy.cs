/*
 * Enemy that carries a shield and pushes ground. Initialize builds its visual model from the
 * level's graphics set and creates the shield component, which FixedUpdate ticks each physics
 * step. The shield's pushing state changes how the enemy repositions and whether it may move, and
 * death stops the shield's blocking.
 */
using UnityEngine;
using Model;

public class PushingEnemy : Enemy, IShieldedCharacter
{
    public ShieldedCharacterComponent ShieldComponent { get; set; }

    public bool ShouldShield { get { return true; } }

    public override void Initialize(Model.Object myModel)
    {
        base.Initialize(myModel);
        var pushingPrefabs = Level.Instance.graphicsSet.enemies.pushing;

        // Always uses the first pushing prefab, instantiated as a child at this object's position.
        GameObject enemyPrefab = pushingPrefabs[0];
        GameObject enemyModel = Instantiate(enemyPrefab, transform.position, Quaternion.identity, transform);
        mainAnimator = enemyModel.GetComponent<Animator>();

        // The model field is an integer, and only the value 1 means facing left.
        this.ToLeft = (myModel as Model.PushingEnemy).toLeft == 1 ? true : false;
        
        enemyModel.transform.localPosition = LocalPosition2DFromPrefab(enemyPrefab);
        enemyModel.transform.localScale = enemyPrefab.transform.localScale;

        // Adds 180 degrees about Y to turn the model to face the other way.
        var newRotation = enemyModel.transform.rotation.eulerAngles;
        newRotation = new Vector3(newRotation.x, newRotation.y + 180, newRotation.z);
        enemyModel.transform.rotation = Quaternion.Euler(newRotation);

        // Created last, because FixedUpdate and the movement checks read it.
        ShieldComponent = new ShieldedCharacterComponent(this);
    }

    /// <summary>
    /// Mirrors the last value sent to the "walking" parameter, inverted.
    /// </summary>
    bool isIdle = true;

    internal override void FixedUpdate()
    {
        base.FixedUpdate();
        ShieldComponent.Update();

        // Equal values mean the animator is out of date. Example: isIdle is true and IsWalking
        // becomes true, so "walking" is set true and isIdle becomes false, and the next steps skip
        // the call until walking stops.
        if (isIdle == IsWalking)
        {
            mainAnimator.SetBool("walking", IsWalking);
            isIdle = !IsWalking;
        }

    }

    internal override void OnDeath(DeathType type)
    {
        base.OnDeath(type);

        ShieldComponent.StopBlockForever();
    }

    override protected BlockingManager.BlockedObjectType BlockedObjectType { get { return BlockingManager.BlockedObjectType.ShieldedCharacter; } }

    /// <summary>
    /// While pushing, the enemy stays behind the ground it pushes instead of using the base
    /// placement.
    /// </summary>
    internal override void Reposition()
    {
        if (ShieldComponent.IsPushing)
            ShieldComponent.PositionBehindPushedGround();
        else
            base.Reposition();
    }

    /// <summary>
    /// Right movement is allowed when pushing while facing right, when the moving ground on the
    /// right is pushable rightward, or when the right field is empty.
    /// </summary>
    internal override bool CanMoveRight {
        get {
            if (!ToLeft && ShieldComponent.IsPushing)
                return true;
            if (MovingGroundToRight != null && MovingGroundToRight.IsPushable(Orientation.Right))
                return true;
            return SurroundingFields.right == null;
        }
    }

    internal override bool CanMoveLeft
    {
        get {
            if (ToLeft && ShieldComponent.IsPushing)
                return true;
            if (MovingGroundToLeft != null && MovingGroundToLeft.IsPushable(Orientation.Left))
                return true;
            return SurroundingFields.left == null;
        }
    }

    /// <summary>
    /// True when either side allows movement.
    /// </summary>
    internal override bool CanMove { get { return CanMoveLeft || CanMoveRight; } }
        
}
