/*
 * Lets a RollingGround's graphics follow a suspended bridge; RollingGround.Start links the two
 * through the rolling field. Each frame after initialization, it starts following once a bridge is
 * set and the block has ground directly below, taking the block's current direction. While it is
 * following and a moving block sits on top, it raises the bridge's stackWeight. If the block is
 * not rolling and the weight exceeds 1, it breaks the bridge at this block's tile. RollingGround
 * reads continueRolling before each roll, and ResetSettings, subscribed to the bridge's break
 * event, can set it back to true.
 */
using UnityEngine;

public class RollingGroundOnBridge : SuspendedBridgeFollow
{
    internal RollingGround rolling;
    Direction _direction;
    internal bool continueRolling = true;
    private int blockHeight = 1;

    internal override void InitializeFollower()
    {
        // Prefers the transform of the nearest SpecialGroundGraphics ancestor as container and
        // falls back to the direct parent.
        if (container == null)
        {
            SpecialGroundGraphics graph = GetComponentInParent<SpecialGroundGraphics>();
            if(graph != null)
                container = graph.transform;
            else
                container = transform.parent;
        }
        
        base.InitializeFollower();
    }

    void OnEnable()
    {
        // Subscribes only if a bridge is already assigned when the component is enabled.
        if (bridge != null)
            bridge.OnBreak += ResetSettings;
    }

    internal override void Update()
    {
        if(!IsInitialized || rolling == null)
            return;

        if (!IsFollowing && bridge != null && rolling.HasGroundDirectlyBelow)
        {
            direction = rolling.IsMovingInDirection(Direction.Left) ? Direction.Left : Direction.Right;
            StartFollowing(0);
        }

        if (IsFollowing && rolling.HasGroundDirectlyAbove && rolling.GroundAbove is MovingGround)
        {
            // The increment runs on every frame this condition holds, not once per stacked block.
            bridge.stackWeight++;
            if (!rolling.IsRolling && bridge.stackWeight > 1 && !bridge.IsBreaking)
            {
                bridge.brokenTile = bridge.ground.IndexFromLocation(rolling.Location);
                // The dig-out handler is attached to OnBreak before the break is triggered.
                bridge.OnBreak += bridge.ground.DigOutBridgeTiles;
                bridge.ground.TriggerBreak();
            }
        }
        base.Update();
    }

    bool LandedOnBridge
    {
        get
        {
            return rolling.GroundBelow != null && rolling.GroundBelow.Type == GroundType.SuspendedBridge;
        }
    }

    /// <summary>
    /// If the block directly below is a rolling or falling block that is following a bridge, this
    /// adopts that same bridge, so stacked blocks share it.
    /// </summary>
    bool LandedOnBridgeFollower()
    {

        MovingGround ground = rolling.HasGroundDirectlyBelow ? rolling.GroundBelow as MovingGround : null;
        if (ground is RollingGround)
        {
            RollingGround roller = ground as RollingGround;
            if (roller.onBridge != null && roller.onBridge.IsFollowing && roller.onBridge.bridge != null)
            {
                bridge = roller.onBridge.bridge;
                return true;
            }
        }
        else if (ground is FallingGround)
        {
            FallingGround falling = ground as FallingGround;
            if (falling.onBridge != null && falling.onBridge.IsFollowing && falling.onBridge.bridge != null)
            {
                bridge = falling.onBridge.bridge;
                return true;
            }
        }

        return false;
    }

    void ResetSettings()
    {
        // Rolling resumes only if this block did not squash the player on the bridge, and not if
        // the player is dead with this block recorded as the cause.
        if (!Player.instance.WasSquashedOnBridgeBy(rolling))
        {
            if (!Player.instance.IsDead || Player.instance.rollingGround != rolling)
            {
                continueRolling = true;
            }
        }
    }
}
