/*
 * Base component for a tile of ground at a grid coordinate. Initialize stores the coordinate and
 * registers a blocking entry for it with the blocking manager. Digging goes through DigAttempt,
 * which checks game-state gates before handing off to Level.DigOut. OnDig then tears down the
 * graphics, removes the blockade from the grid, and destroys any chained objects. Neighbouring
 * ground is read through the node field's previous and next entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Ground : MonoBehaviour
{
    protected Coordinates _location;
    public Coordinates Location
    { get { return _location; } }
    public SpecialGroundGraphics myGraphics;
    internal SpriteRenderer[] renderers;
    protected BlockingManager.Blockade Blockade { get; private set; }
    internal LinkedListNode<Ground> node;
    List<GameObject> chainedObjects;

    internal virtual GameObject Prefab
    {
        // LINQ First throws when the graphics set has no prefab entry for this Type.
        get { return Level.Instance.graphicsSet.groundPrefabs.First(x => x.type == Type).prefab; }
    }

    public virtual GroundType Type { get { return GroundType.Regular; } }
    public virtual void Initialize(Coordinates c, Model.Ground myModel)
    {
        _location = c;
        // The location must be set before CreateBlockade, because a GroundBlockade reads Location
        // as soon as it is constructed.
        Blockade = CreateBlockade();
    }

    public virtual bool IsDigable { get { return true; } }
    public bool HasBeenDugOut { get { return node.List == null; } }
    /// <summary>
    /// Outside the level creator, any dig is refused while the UI is fading in. A LevelElement
    /// initiator bypasses the remaining checks. Otherwise the tile must be diggable and either the
    /// tutorial and hint system both allow it, or the level creator is active.
    /// </summary>
    public bool DigAttempt(DigInitiator initiator = DigInitiator.Player)
    {
        if (!LevelCreator.isCreating)
        {
            if (UIManager.Instance.isFadingIn)
                return false;
        }

        if(initiator == DigInitiator.LevelElement || (this.IsDigable && ((CutsceneGameTutorial.CanDig(this) && HintSystem.Instance.CanDig(this)) || LevelCreator.isCreating)))
        {
            Level.DigOut(this, initiator);
            return true;
        }
        return false;
    }
    protected virtual BlockingManager.Blockade CreateBlockade()
    {
        return new BlockingManager.GroundBlockade(this);
    }

    internal virtual void SpecialImageSet(SpecialGroundGraphics specialGround)
    {
        myGraphics = specialGround;
        renderers = myGraphics.gameObject.GetComponentsInChildren<SpriteRenderer>();
        SetLayerOrders(Location);
    }

    /// <summary>
    /// Higher rows and columns draw later: (2, 3) gives 10 * 3 + 60 * 3 = 210.
    /// </summary>
    internal static int CalculateSortingLayerOrder(Coordinates c)
    {
        return 10 * (c.x + 1) + 60 * c.y;
    }

    /// <summary>
    /// Gives renderers consecutive orders starting at the cell's base. With setZ, z uses the
    /// already incremented order under integer division: base 210 gives 211 / 100 = 2, so z = -52,
    /// then -51.9 for the next renderer.
    /// </summary>
    internal void SetLayerOrders(Coordinates c, bool setZ = false)
    {
        float extra = 0;
        int baseOrder = CalculateSortingLayerOrder(c);

        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].sortingOrder = baseOrder++;

            if (setZ)
            {
                Vector3 p = renderers[i].gameObject.transform.position;
                renderers[i].gameObject.transform.position = new Vector3(p.x, p.y, -baseOrder / 100 - 50 + extra);
                extra += 0.1f;
            }
        }
    }
    internal void OnDig()
    {
        if (myGraphics != null)
            myGraphics.DestroyAllGround();

        Blockade.Stop();

        if (chainedObjects != null)
        {
            for (int i = 0; i < chainedObjects.Count; i++)
            {
                Destroy(chainedObjects[i]);
            }
        }
    }
    public virtual void Approached(ApproachDirection direction, Character c)
    {

    }

    #region Physical Position
    /// <summary>
    /// Next in the node's list is treated as the ground above. This is true only when that ground
    /// sits exactly one row higher, whereas GroundAbove returns it even across a gap.
    /// </summary>
    public bool HasGroundDirectlyAbove
    {
        get { return node.Next != null && node.Next.Value.Location.y == Location.y + 1; }
    }
    public Ground GroundAbove
    {
        get
        {
            if (node.Next != null)
            {
                return node.Next.Value;
            }
            else
            {
                return null;
            }
        }
    }

    public bool HasGroundDirectlyBelow
    {
        get { return node.Previous != null && node.Previous.Value.Location.y == Location.y - 1; }
    }

    public Ground GroundBelow
    {
        get
        {
            if (node.Previous != null)
            {
                return node.Previous.Value;
            }
            else
            {
                return null;
            }
        }
    }

    #endregion

    /// <summary>
    /// Objects registered here are destroyed together with this ground in OnDig.
    /// </summary>
    public void ChainObject(GameObject g)
    {
        if (chainedObjects == null)
            chainedObjects = new List<GameObject>();

        chainedObjects.Add(g);
    }
}
