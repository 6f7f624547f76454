/*
 * Groups adjacent bridge tiles in one row into a shared bridge and breaks that bridge when a
 * falling block lands on one of its tiles. In Start, the first tile without a group collects its
 * bridge neighbours to the left and right into a list ordered left to right and gives every member
 * the same Group. The leftmost tile then spawns the bridge object and stores it in the group.
 * Every tile listens for level changes; a falling moving ground arriving directly above any tile
 * adds weight and starts a short tension coroutine that ends in Break, after which the tiles are
 * dug out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SuspendedBridgeGround : UndestructableGround {

    [Serializable]
    internal class Group
    {
        public SuspendedBridgeObject bridge;
        public LinkedList<SuspendedBridgeGround> grounds = new LinkedList<SuspendedBridgeGround>();
    }
    internal Group group;

    /// <summary>
    /// Linear position of the tile in the shared list, or -1 when the tile is not in it.
    /// </summary>
    internal int Index(SuspendedBridgeGround ground)
    {
        int index = 0;
        foreach (SuspendedBridgeGround g in group.grounds)
        {
            if (g == ground) return index;
            index++;
        }
        return -1;
    }
    internal SuspendedBridgeGround FromIndex(int index)
    {
        int i = 0;
        foreach (SuspendedBridgeGround g in group.grounds)
        {
            if (i == index) return g;
            i++;
        }
        return group.grounds.First.Value; //returns the first ground if err
    }
    internal int IndexFromLocation(Coordinates c)
    {
        // Uses the first tile in the same column; LINQ's First throws InvalidOperationException
        // when no tile matches.
        return Index(group.grounds.First(g => g.Location.x == c.x));
    }

    public override GroundType Type { get { return GroundType.SuspendedBridge; } }
    // Use this for initialization
    void Start()
    {
        if (group == null)
        {
            group = new Group();
            group.grounds.AddFirst(this);
            Coordinates start = Location;
            start.x--;
            SuspendedBridgeGround left = Level.Ground(start) as SuspendedBridgeGround;
            while (left != null)
            {
                this.group.grounds.AddFirst(left);
                left.group = group;
                if (start.x == 0) break;
                start.x--;
                left = Level.Ground(start) as SuspendedBridgeGround;
            }
            start = Location;
            start.x++;
            SuspendedBridgeGround right = Level.Ground(start) as SuspendedBridgeGround;
            while (right != null)
            {
                this.group.grounds.AddLast(right);
                right.group = group;
                start.x++;
                right = Level.Ground(start) as SuspendedBridgeGround;
            }

        }
        if (group.grounds.First.Value == this)
        {
            // The prefab is picked by bridge length, so a three-tile bridge uses entry 2.
            GameObject child = Instantiate(Level.Instance.graphicsSet.suspendedBridges[group.grounds.Count - 1], Level.Instance.specialGround);
            child.transform.position = transform.position;

            group.bridge = child.GetComponent<SuspendedBridgeObject>();
            group.bridge.ground = this;

            //Assess the type of terrain based on neighbouring tile's types
            Ground left = Level.Ground(new Coordinates(Location.x - 1, Location.y + 1)), right = Level.Ground(new Coordinates(Location.x + group.grounds.Count, Location.y + 1));
            //The last or next ground might be a solid ground, delete the anchor to avoid conflicts
            if ((left != null && left.Type == GroundType.Undestructable) || Location.x - 1 < 0) group.bridge.anchorStart.SetActive(false);
            // Each anchor is dropped when the cell one row up beyond that end holds undestructable
            // ground or lies outside columns 0 to 5: three tiles starting at x 3 lose the end
            // anchor, since 3 + 3 is 6.
            if ((right != null && right.Type == GroundType.Undestructable) || Location.x + group.grounds.Count > 5) group.bridge.anchorEnd.SetActive(false);

            //To respect the right painter algorithm, we have to respect order of the sprites constituting the bridge
            SkinnedMeshRenderer mesh = child.GetComponentsInChildren<SkinnedMeshRenderer>(true).First(r => r.sortingLayerName.Equals("Falling Ground Layer"));
            mesh.sortingOrder = Ground.CalculateSortingLayerOrder(Location) + 1;

        }
        Level.Hole(Location);
        Level.Instance.OnLevelChange.AddListener(OnLevelChange);
    }

    void OnLevelChange(Ground g, DigInitiator initiator)
    {
        // Reacts only to changes reported for the ground directly above this tile. The IsBreaking
        // check keeps a bridge that is already breaking from gaining weight, subscribing
        // DigOutBridgeTiles again or starting a second coroutine.
        if (HasGroundDirectlyAbove && GroundAbove == g)
        {
            //Tension the bridge/ bribge collapse
            MovingGround mg = g as MovingGround;
            if (mg != null && mg.IsFalling && !group.bridge.IsBreaking)
            {
                group.bridge.stackWeight++;
                group.bridge.brokenTile = Index(this);
                group.bridge.OnBreak += DigOutBridgeTiles;
                TriggerBreak();
            }
        }
    }

    /// <summary>
    /// SetupBreak runs at once, and Break runs after tensionTime seconds of frames, or sooner once
    /// stackWeight passes 5, which is checked once per frame.
    /// </summary>
    internal IEnumerator BridgeTension(float tensionTime)
    {
        float timer = 0;
        group.bridge.SetupBreak();
        while (timer < tensionTime)
        {
            if (group.bridge.stackWeight > 5)
            {
                break;
            }
            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        group.bridge.Break();
    }
    internal void TriggerBreak()
    {
        this.StartCoroutine(BridgeTension(.3f));
    }

    internal void DigOutBridgeTiles()
    {
        // Every tile is dug out, then the shared list is set to null for all tiles that share the
        // group.
        for (var node = group.grounds.First; node != null; node = node.Next) Level.DigOut(node.Value, DigInitiator.Player);
        group.grounds = null;
    }
}
