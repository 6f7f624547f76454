using UnityEngine;

/// <summary>
/// Block that falls whenever nothing holds it up and can be pushed, but never rolls. Stacked
/// falling blocks share one SpecialGroundGraphics placed by ObjectsPlacer, which follows the bottom
/// block of the stack.
/// </summary>
public class FallingGround : MovingGround
{
    internal FallingGroundOnBridge onBridge;

    public override GroundType Type
    {
        get { return GroundType.Falling; }
    }

    /// <summary>
    /// The bottom block carries the stack's graphics, so it alone sorts them and plays the landing
    /// effects.
    /// </summary>
    bool IsBottomOfStack
    {
        get { return myGraphics != null && myGraphics.groundToFollow == transform; }
    }

    internal override void SpecialImageSet(SpecialGroundGraphics specialGround)
    {
        base.SpecialImageSet(specialGround);

        // Every block of the stack knows the bridge follower; it follows the bottom block.
        onBridge = specialGround.GetComponentInChildren<FallingGroundOnBridge>();
        if (onBridge != null && IsBottomOfStack)
        {
            onBridge.falling = this;
        }
    }

    protected override void LocationChanged()
    {
        if (IsBottomOfStack)
        {
            SetLayerOrders(Location, true);
        }
    }

    protected override void FallEnd()
    {
        if (!IsBottomOfStack)
            return;

        GameAudio.Instance.PlayStoneFallSound();
        GameObject effect = Instantiate(GameReferences.Instance.groundEndFallEffect);
        Vector3 effectPos = transform.position;
        effectPos.y -= 0.5f;
        effect.transform.position = effectPos;
        Destroy(effect, 2);
    }
}
