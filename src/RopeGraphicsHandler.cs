/*
 * Animates a rope being thrown and unrolled, drawing it with a LineRenderer through a linked list
 * of point transforms. Initialize stores the rope top and the climber, takes the lowest y and the
 * centre x from the first base-group coordinate, and starts a two-state machine that Update
 * drives. In "hooking", a spinning rope-pickup sprite flies to just below this object while a
 * two-point line follows it. On arrival the sprite is destroyed and "unraveling" begins. There a
 * spiral of points is built, then turned and lowered each frame while its last child is detached
 * and pulled toward the centre axis. Once the spiral passes the bottom, the rope objects are
 * notified and this object destroys itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Gamelogic.Extensions;

public class RopeGraphicsHandler : MonoBehaviour {

    private LineRenderer line;
    private LinkedList<Transform> points;
    private Rope top;
    private Character climber;
    private float bottom, centerAxis;
    private Transform bundle, spiral;
    private Vector2 bundleTarget;
    /// <summary>
    /// Distance the spiral drops on each unraveling frame.
    /// </summary>
    private float endPointOffsetY = 0.5f;
    private StateMachine<string> sm = new StateMachine<string>();

    private void Awake()
    {
        line = GetComponent<LineRenderer>();
        // Repeat wrap lets texture coordinates past 0..1 tile along the line.
        line.material.mainTexture.wrapMode = TextureWrapMode.Repeat;
        points = new LinkedList<Transform>();
    }

    internal void Initialize(Rope top, Character climber)
    {
        this.top = top;
        this.climber = climber;
        bundleTarget = new Vector2(transform.position.x, transform.position.y - 0.5f);
        // Unraveling stops once the spiral reaches 0.25 below the first base tile.
        bottom = top.baseGroup[0].ToPos().y - 0.25f;
        centerAxis = top.baseGroup[0].ToPos().x;
        SetupStates();
    }

    /// <summary>
    /// Writes node positions to line indexes starting at i, skipping any index not below the point
    /// count. With 3 points and i = 1, the first two nodes go to indexes 1 and 2.
    /// </summary>
    private void SetLinePositions(int i)
    {
        var node = points.First;
        while (node != null)
        {
            if (i < points.Count)
                line.SetPosition(i, node.Value.position);
            node = node.Next;
            ++i;
        }
    }

    private Transform CreatePoint(Transform parent, Vector3 position, float offsetY = 0f)
    {
        Transform point = new GameObject().transform;
        point.position = new Vector3(position.x, position.y + offsetY, position.z);
        // Keeps the world position when reparenting.
        point.SetParent(parent, true);
        return point;
    }

    private void CreateThrowingBundle()
    {
        bundle = new GameObject("RopeThrowingBundle").transform;
        bundle.SetParent(transform);
        bundle.position = new Vector2(climber.transform.position.x, top.coordinates.ToPos().y);
        bundle.localScale = Vector3.one * .6f;
        var spriteRenderer = bundle.gameObject.AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = ActiveObject.GetSpriteByType(SpawnableObjectType.RopePickup);
        spriteRenderer.sortingOrder = -2;
        spriteRenderer.sortingLayerName = "Behind Player";
    }

    private void CreateSpiral()
    {
        spiral = new GameObject("Spiral").transform;
        spiral.position = bundleTarget;
        spiral.SetParent(transform, true);

        // The point just above this pivot moves outward along a spiral as the pivot is scaled and
        // rotated, and it is sampled on each pass.
        Transform offset = CreatePoint(transform, transform.position);
        Transform offsetted = CreatePoint(transform, transform.position, 0.02f);
        offsetted.SetParent(offset);

        // Four points per base tile minus one; for example, 3 tiles give 11 points.
        int length = top.baseGroup.Count * 4 - 1;
        for (int i = 0; i < length; ++i)
        {
            // AddFirst puts the last-created, outermost point at the head of the list.
            points.AddFirst(CreatePoint(spiral, offsetted.position));
            points.First.Value.name += i;
            offset.localScale += Vector3.one* .3f;
            // The turn shrinks each pass, from length degrees down to 1.
            offset.Rotate(transform.forward, length - i);
        }
        Destroy(offset.gameObject);

        line.positionCount = length;
    }

    private void Update()
    {
        sm.Update();
    }

    private void SetupStates()
    {
        // HOOKING INTO THE BLOCK STATE
        sm.AddState("hooking", 
        () => // on state enter
        {
            (climber as Accessory.IOwner).Carrying.Toggle(false);
            CreateThrowingBundle();
            points.AddLast(CreatePoint(bundle, bundle.position));
            points.AddLast(CreatePoint(transform, transform.position));
            line.positionCount = 2;
            SetLinePositions(0);
        }, 
        () => // on state update
        {
            bundle.Rotate(bundle.forward, 60f);

            // Moves at 10 units per second toward the target.
            bundle.position = Vector2.MoveTowards(bundle.position, bundleTarget, Time.deltaTime * 10);
            SetLinePositions(0);
            if (Vector2.Distance(bundle.position, bundleTarget) < 0.05f)
            {
                sm.CurrentState = "unraveling";
            }
        }, 
        () => // on state exit
        {
            Destroy(bundle.gameObject);
            // Cleared so the spiral builds its list from empty.
            points.Clear();
        });

        // UNRAVELING THE ROPE STATE
        List<Transform> toCenter = new List<Transform>();
        sm.AddState("unraveling", 
        () => // on state enter
        {
            CreateSpiral();
            // The head point is anchored at this object, matching line index 0.
            points.First.Value.SetParent(transform, true);
            points.First.Value.localPosition = Vector3.zero;
            line.SetPosition(0, transform.position);
            SetLinePositions(1);
        }, 
        () => // on state update
        {
            if (spiral.position.y > bottom)
            {
                var angle = spiral.eulerAngles;
                // Spin per frame grows with rope length; 3 tiles give 6 degrees.
                angle.z += 2f * top.baseGroup.Count;
                spiral.eulerAngles = angle;
                var pos = spiral.localPosition;
                pos.y -= endPointOffsetY;
                spiral.localPosition = pos;

                // Each frame releases the spiral's last child so it can be straightened toward the
                // axis.
                Transform toCenterTransform = spiral.GetChild(spiral.childCount - 1);
                toCenterTransform.SetParent(transform, true);
                toCenter.Add(toCenterTransform);
            }
            else
            {
                (climber as Accessory.IOwner).Carrying.Toggle(true);
                // Snaps all detached points onto the axis before the rope objects are notified.
                toCenter.ForEach(t => t.position = new Vector3(centerAxis, t.position.y));
                top.ropeGroup.ForEach(r => r.OnRopeCentered());
                // Destroy takes effect after this frame's updates, so the loop below still runs
                // once.
                Destroy(gameObject);
            }

            foreach (Transform t in toCenter)
            {
                // Speed is tile count divided by 4 units per second; 4 tiles give 1.
                t.position = Vector2.MoveTowards(t.position, new Vector2(centerAxis, t.position.y), Time.deltaTime * top.baseGroup.Count / 4);
            }

            SetLinePositions(1);
        });

        // The machine starts in hooking.
        sm.CurrentState = "hooking";
    }
}
