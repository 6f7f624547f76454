/*
 * Makes an object ride the sag of a suspended bridge as its container moves across it. Each frame
 * it takes the two bridge points that bracket the container's x and sets its own y by
 * interpolating between their heights plus an offset, keeping z fixed. `StartFollowing` needs
 * `bridge` and `direction` set first. It skips points already passed, subscribes to the bridge's
 * `OnBreak`, and copies its settings to every follower under the same parent. Following ends at
 * the last point, on break, or on interruption, restoring the rest pose and unsubscribing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SuspendedBridgeFollow : MonoBehaviour
{
    public Transform container;
    public float leaveSpeed;
    Vector3 defaultPos;
    Quaternion defaultRot;

    internal bool IsFollowing = false;
    internal SuspendedBridgeObject bridge;
    DirectionalIndex index;
    internal Direction direction;
    public float offsetY;
    internal float activeYOffset;

    internal float DefaultZ { get; set; }
    internal bool IsInitialized;

    /// <summary>
    /// Stores z and the local position as the rest pose that `DisableFollowing` restores, then
    /// disables the component until something re-enables it.
    /// </summary>
    internal virtual void InitializeFollower()
    {
        DefaultZ = transform.position.z;
        defaultPos = transform.localPosition;

        IsInitialized = true;
        enabled = false;
    }
    void Start()
    {
        InitializeFollower();
    }

    internal void StartFollowing(float stackYOffset = 0.0f)
    {
        IsFollowing = true;
        bridge.SwaySpeedUp(2.0f);
        index = new DirectionalIndex(bridge.transformPoints.Length, direction);

        // Advances past points the container has already crossed, so following that starts
        // mid-bridge uses the right segment.
        while (HasPassedNextPoint)
        {
            index.Iterate();
        }
        bridge.OnBreak += EndFollowing;
        
        // Added to every point's height by `NextPoint` and `PrevPoint`.
        activeYOffset = offsetY + stackYOffset;
        PropagateVariables();
        isLeaving = false;
    }

    internal void ChangeFollowingDirection()
    {
        // `direction` must already be updated, since the index is rebuilt from it.
        index = new DirectionalIndex(bridge.transformPoints.Length, direction);
        SetDefaultZ();

        while (HasPassedNextPoint)
        {
            index.Iterate();
        }
    }

    void PropagateVariables()
    {
        if (transform.parent != null)
        {
            // Includes inactive children and this component itself.
            var followers = transform.parent.GetComponentsInChildren<SuspendedBridgeFollow>(true);
            foreach (var follower in followers)
            {
                follower.bridge = bridge;
                follower.direction = direction;
                follower.offsetY = offsetY;
            }
        }
    }

    internal virtual void Update()
    {
        if (IsFollowing && !WasInterrupted)
        {
            if (HasPassedNextPoint)
            {
                index.Iterate();
                if (index.HasReachedMax)
                {
                    EndFollowing();
                    return;
                }
            }


            var pos = (Vector2)transform.position;
            // The container's fraction along the current segment, e.g. prev x 0, next x 2,
            // container x 1.5 gives about 0.75. The 0.001 avoids division by zero when two points
            // share an x, and `Vector2.Lerp` clamps the result to 0–1.
            float lerp = (container.position.x - PrevPoint.x) / (NextPoint.x - PrevPoint.x + 0.001f);

            transform.position = Vector2.Lerp(new Vector2(pos.x, PrevPoint.y), new Vector2(pos.x, NextPoint.y), lerp);
            SetDefaultZ();
        }
    }

    bool WasInterrupted => bridge == null || !gameObject.activeInHierarchy || (bridge != null && bridge.IsBroken) || container == null;
    
    internal void EndFollowing()
    {
        DisableFollowing();
    }

    IEnumerator LeaveBridge(float leaveSpeed)
    {
        // Eases back toward the rest pose. If interrupted it leaves the loop early but still snaps
        // to rest and disables itself.
        while (transform.localPosition.y < defaultPos.y)
        {
            if (WasInterrupted)
            {
                break;
            }
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, defaultPos, Time.deltaTime * leaveSpeed);
            SetDefaultZ();
            yield return new WaitForEndOfFrame();
        }
        transform.localPosition = defaultPos;
        enabled = false;
    }

    internal bool isLeaving = false;
    internal void DisableFollowing()
    {
        isLeaving = false;
        IsFollowing = false;
        transform.localPosition = defaultPos;
        if (bridge != null)
        {
            bridge.SwaySlowDown(2f);
            bridge.OnBreak -= EndFollowing;
            bridge = null;
        }

        SetDefaultZ();
        enabled = false;
    }

    void SetDefaultZ()
    {
        var pos = transform.position;
        transform.position = new Vector3(pos.x, pos.y, DefaultZ);
    }

    /// <summary>
    /// Returns false for any direction other than `Left` or `Right`, so such a follower never
    /// advances.
    /// </summary>
    bool HasPassedNextPoint
    {
        get
        {
            switch (direction)
            {
                case Direction.Right:
                    return NextPoint.x < container.position.x;
                case Direction.Left:
                    return NextPoint.x > container.position.x;
            }

            return false;
        }
    }

    Vector3 NextPoint
    {
        get
        {
            var v = bridge.transformPoints[index.Value].position;
            return new Vector3(v.x, v.y + activeYOffset, v.z);
        }
    }

    Vector3 PrevPoint
    {
        get
        {
            var v = bridge.transformPoints[index.Previous].position;
            return new Vector3(v.x, v.y + activeYOffset, v.z);
        }
    }

    /// <summary>
    /// Unsubscribes so a living bridge does not call `EndFollowing` on a destroyed component.
    /// </summary>
    internal virtual void OnDestroy()
    {
        if (bridge != null)
        {
            bridge.OnBreak -= EndFollowing;
        }
    }
}
