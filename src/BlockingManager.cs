/*
 * Keeps a per-cell grid of blocking objects so movement code can ask whether a cell is blocked for
 * a given approach direction and kind of mover. The grid is created lazily from the level model's
 * size on first access to Instance. Each Blockade files itself into the list of the cell it
 * reports through Location. It moves itself when UpdateLocation is called, and leaves the grid on
 * Stop. Dependants registered on a blockade are told through Changed whenever it moves or stops.
 * Get returns the first blockade in a cell that blocks; indexes outside the grid's columns count
 * as the shared border blockade.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class BlockingManager : MonoBehaviour
{
    private static BlockingManager _ins;

    /// <summary>
    /// Indexed [x, y]; each cell holds the blockades currently filed under that coordinate, in the
    /// order they were added.
    /// </summary>
    LinkedList<Blockade>[,] allBlocks;

    /// <summary>
    /// Builds the grid on first use, so Level.Instance and its model must already exist. With a
    /// model Width of 8 the columns run 0..8, and column 8 is filled with GAME_BORDER on every row.
    /// There are Height + 10 rows.
    /// </summary>
    public static BlockingManager Instance
    {
        get
        {
            if(_ins == null)
            {
                GameObject g = new GameObject("Moving Ground Manager");
                _ins = g.AddComponent<BlockingManager>();

                _ins.allBlocks = new LinkedList<Blockade>[Level.Instance.model.Width+1, Level.Instance.model.Height + 10];
                for(int x = 0; x< Level.Instance.model.Width + 1; x++)
                {
                    for(int y = 0; y<Level.Instance.model.Height + 10; y++)
                    {
                        _ins.allBlocks[x, y] = new LinkedList<Blockade>();
                    }
                }
                for (int y = 0; y < Level.Instance.model.Height + 10; y++)
                {
                    _ins.allBlocks[Level.Instance.model.Width, y].AddFirst(GAME_BORDER);
                }
                // Parenting under the level's special ground object ties the manager's lifetime to
                // the level; OnDestroy then clears the static so the next access rebuilds the grid
                // for the new level.
                g.transform.parent = Level.Instance.specialGround;
            }
            return _ins;
        }
    }
    public void OnDestroy()
    {
        _ins = null;
    }

    /// <summary>
    /// A single shared blockade that never calls CreateNode. It only appears in the border column
    /// and as Get's result for out-of-range x, and the default IsBlocked makes it block everything.
    /// </summary>
    static SimpleBlockade GAME_BORDER = new SimpleBlockade();
    public enum BlockedObjectType
    {
        MovingGround = 1,
        PushedGround = 2,

        Character = 3,
        ShieldedCharacter = 4,
        Projectile = 5
    }
    public static bool IsBlocked(Coordinates c, ApproachDirection approachDir, BlockedObjectType objectType)
    {
        return Get(c, approachDir, objectType) != null;
    }
    /// <summary>
    /// Walks the cell's list from the front and returns the first blockade whose IsBlocked answers
    /// true for this direction and mover type, so earlier-added blockades take precedence. It
    /// returns null when nothing in the cell blocks. Only x is range-checked here: x = -1 or x =
    /// Width + 1 yields GAME_BORDER without touching the grid.
    /// </summary>
    public static Blockade Get(Coordinates c, ApproachDirection approachDir, BlockedObjectType objectType)
    {
        if (c.x >= Instance.allBlocks.GetLength(0) || c.x < 0)
            return GAME_BORDER;

        for (var it = Instance.allBlocks[c.x,c.y].First; it != null; it = it.Next)
        {
            if (it.Value.IsBlocked(approachDir, objectType))
                return it.Value;
        }
        return null;
    }
    private void Update()
    {
        
    }

    public abstract class Blockade
    {
        /// <summary>
        /// Implemented by anything that must react when a blockade moves or leaves the grid.
        /// </summary>
        public interface IBlockadeDependant
        {
            void BlockadeChanged(Blockade blockade);
        }

        List<IBlockadeDependant> toNotify;

        public void NotifyOnChange(IBlockadeDependant dependant)
        {
            toNotify = toNotify ?? new List<IBlockadeDependant>();
            toNotify.Add(dependant);
        }
        public void StopNotifyOnChange(IBlockadeDependant dependant)
        {
            toNotify.Remove(dependant);
        }
        /// <summary>
        /// Iterates by index so that the list is read at its current length on each step while
        /// dependants are being notified.
        /// </summary>
        public void Changed()
        {
            if (toNotify != null)
            {
                for(int i = 0; i<toNotify.Count; i++)
                {
                    toNotify[i].BlockadeChanged(this);
                }
            }
        }

        protected abstract Coordinates Location { get; }
        public abstract float Y { get; }
        public abstract bool IsStable { get; }

        /// <summary>
        /// Node of this blockade inside its current cell list; its List becomes null once removed,
        /// which IsActive relies on.
        /// </summary>
        LinkedListNode<Blockade> _node;


        public virtual bool IsBlocked(ApproachDirection approachDirection, BlockedObjectType objectType)
        {
            return true;
        }
        /// <summary>
        /// Requires the blockade to still be in a cell list, because it unlinks the node through
        /// _node.List. It then appends the node to the cell for the current Location, records that
        /// cell as DefaultLocation, and notifies dependants.
        /// </summary>
        public virtual void UpdateLocation()
        {
            _node.List.Remove(_node);
            Instance.allBlocks[Location.x, Location.y].AddLast(_node);
            DefaultLocation = Location;
            Changed();
        }
        public Coordinates DefaultLocation
        {
            get;
            protected set;
        }
        /// <summary>
        /// Subclass constructors call this only after setting the fields their Location reads,
        /// since it immediately files the node into the cell Location reports.
        /// </summary>
        protected void CreateNode()
        {
            _node = Instance.allBlocks[Location.x, Location.y].AddLast(this);
            DefaultLocation = Location;
        }
        /// <summary>
        /// Unlinks the blockade from the grid so Get no longer sees it, then notifies dependants;
        /// IsActive becomes false.
        /// </summary>
        public void Stop()
        {
            _node.List.Remove(_node);
            Changed();
        }
        public bool IsActive
        {
            get
            {
                return _node.List != null;
            }
        }
    }
    public class SimpleBlockade : Blockade
    {
        public SimpleBlockade()
        {

        }

        public override bool IsStable
        {
            get
            {
                return false;
            }
        }
        public override float Y
        {
            get
            {
                return 0;
            }
        }

        protected override Coordinates Location
        {
            get
            {
                return new Coordinates();
            }
        }
    }
    /// <summary>
    /// Blockade backing a ground tile. Plain ground always blocks and is always stable. When the
    /// ground is a MovingGround, blocking is decided by that object and stability means it is not
    /// currently moving.
    /// </summary>
    public class GroundBlockade : Blockade
    {
        Ground ground;
        MovingGround moving;
        public GroundBlockade(Ground g)
        {
            ground = g;
            moving = g as MovingGround;
            CreateNode();
        }

        protected override Coordinates Location
        {
            get
            {
                return ground.Location;
            }
        }
        public override float Y
        {
            get
            {
                return ground.transform.position.y;
            }
        }
        public override bool IsBlocked(ApproachDirection approachDirection, BlockedObjectType objectType)
        {
            if(moving != null)
                return moving.IsBlocked(this, approachDirection, objectType);
            return true;
        }
        public override bool IsStable
        {
            get
            {
                if (moving != null)
                    return !moving.IsMoving;
                return true;
            }
        }
    }

    /// <summary>
    /// Blockade whose position, height, stability and blocking rule are all supplied by an external
    /// IDelegate. This lets arbitrary objects occupy grid cells without subclassing.
    /// </summary>
    public class DelegateBlockade : Blockade
    {
        public interface IDelegate
        {
            bool IsBlocked(Blockade blockade, ApproachDirection approachDirection, BlockedObjectType objectType);

            Coordinates BlockadeLocation(DelegateBlockade blockade);
            float BlockadeY(DelegateBlockade blockade);
            bool IsStable(DelegateBlockade blockade);
        }
        IDelegate dlgt;
        public DelegateBlockade(IDelegate dlgt)
        {
            this.dlgt = dlgt;
            CreateNode();
        }

        public override bool IsBlocked(ApproachDirection approachDirection, BlockedObjectType objectType)
        {
            return dlgt.IsBlocked(this, approachDirection, objectType);
        }

        protected override Coordinates Location
        {
            get
            {
                return dlgt.BlockadeLocation(this);
            }
        }

        public override float Y
        {
            get
            {
                return dlgt.BlockadeY(this);
            }
        }

        public override bool IsStable
        {
            get
            {
                return dlgt.IsStable(this);
            }
        }
    }
}
