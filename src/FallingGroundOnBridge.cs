/*
 * Lets a falling ground ride a suspended bridge as a follower. Once a bridge is assigned and the
 * falling ground has ground directly below, it starts following to the left if the ground is
 * moving left and to the right otherwise. While following, it adds weight to that bridge for
 * moving grounds stacked on top of it. InitializeFollower fills in a missing container before the
 * base follower initializes. Update does nothing until the base reports initialization and falling
 * is assigned.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class FallingGroundOnBridge : SuspendedBridgeFollow
{
    internal FallingGround falling;
    public int blockHeight = 1;
    MovingGround countedGroundAbove;

    /// <summary>
    /// Uses the transform of the nearest SpecialGroundGraphics on this object or a parent as the
    /// container, falling back to the direct parent; a container that is already set is kept.
    /// </summary>
    internal override void InitializeFollower()
    {
        if (container == null)
        {
            SpecialGroundGraphics graphics = GetComponentInParent<SpecialGroundGraphics>();
            if (graphics != null)
            {
                container = graphics.transform;
            }
            else
            {
                container = transform.parent;
            }
        }
        base.InitializeFollower();
    }

    void OnEnable()
    {
        if (bridge != null)
        {
            falling.onBridge.bridge.OnBreak += ResetSettings;
        }
    }

    internal override void Update()
    {
        if (!IsInitialized || falling == null)
        {
            return;
        }

        if (!IsFollowing && bridge != null)
        {
            if (falling.HasGroundDirectlyBelow)
            {
                // Any case other than a leftward move, including no horizontal move at all, picks
                // Right.
                direction = falling.IsMovingInDirection(Direction.Left) ? Direction.Left : Direction.Right;
                StartFollowing(0f);
            }
        }
        else if (IsFollowing)
        {
            // Only the last counted ground is remembered, so the same block sitting above for many
            // frames adds one, while a different block arriving above adds another.
            if (falling.HasGroundDirectlyAbove && falling.GroundAbove is MovingGround above && above != countedGroundAbove)
            {
                // A moving ground sitting on top adds to the bridge's weight once per block.
                countedGroundAbove = above;
                bridge.stackWeight++;
            }
        }

        base.Update();
    }

    bool LandedOnBridge
    {
        get { return falling.GroundBelow != null && falling.GroundBelow.Type == GroundType.SuspendedBridge; }
    }

    bool LandedOnBridgeFollower()
    {
        //The falling GOB doesn't HAVE to belong to a pre-established bridge. Falling GOB can resolve its own 
        //problem on its own, if the condition is met.
        MovingGround ground = (falling.HasGroundDirectlyBelow ? falling.GroundBelow as MovingGround : null);
        if (ground is RollingGround)
        {
            RollingGround roll = ground as RollingGround;
            if (roll.onBridge != null && roll.onBridge.IsFollowing && roll.onBridge.bridge != null)
            {
                bridge = roll.onBridge.bridge;
                return true;
            }
        }
        else if (ground is FallingGround)
        {
            FallingGround fall = ground as FallingGround;
            if (fall.onBridge != null && fall.onBridge.IsFollowing && fall.onBridge.bridge != null)
            {
                bridge = fall.onBridge.bridge;
                return true;
            }
        }

        return false;
    }

    #region GOB End Sequence
    internal void ResetSettings()
    {

    }
    #endregion
}
