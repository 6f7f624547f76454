/// <summary>
/// Enemy that only walks its patrol; its model is part of its own prefab.
/// </summary>
public class PatrollingEnemy : Enemy
{
    private bool startingLeft;
    private bool isIdle = true;

    public override void Initialize(Model.Object myModel)
    {
        base.Initialize(myModel);

        // Only 1 means left. It is applied in Start, once the animator's scale has been taken.
        startingLeft = (myModel as Model.PatrollingEnemy).toLeft == 1;
    }

    internal override void Start()
    {
        base.Start();
        ToLeft = startingLeft;
    }

    internal override void FixedUpdate()
    {
        base.FixedUpdate();

        // The walking bool is only written when walking starts or stops.
        if (isIdle == IsWalking)
        {
            mainAnimator.SetBool("walking", IsWalking);
            isIdle = !IsWalking;
        }
    }
}
