/*
 * Groups ladder and rope tiles into vertical runs so climbing characters can move along a whole
 * run as one unit. The first Start call runs a static setup for every ladder in the scene. It
 * sorts them by height, gives each a singleton group and the spawn-column run it belongs to, and
 * marks uncovered tiles visible, which merges visible vertical neighbours. Each level change
 * recomputes visibility, so groups merge or split and attached climbers are moved or detached.
 * Rope adds a hooking step: its run stays inactive until a character carrying a rope item enters
 * the top tile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Accessory;
using Model;
using UnityEngine;

public class Ladder : ActiveObject, IAreaEffect
{
    #region LadderGroup memebers

    public enum ClimbDirection
    {
        Up,
        Down,
        Left,
        Right,
        None
    }

    public enum ClimbTypes
    {
        None,
        Ladder,
        Rope
    }

    /// <summary>
    /// Shared by every ladder in the same run and replaced whenever runs merge or split; it stays
    /// null until the static setup assigns it.
    /// </summary>
    internal LadderGroup group;
    #endregion

    /// <summary>
    /// The run of consecutive spawn coordinates in this tile's column. It is fixed at setup, unlike
    /// group, which follows visibility.
    /// </summary>
    internal List<Coordinates> baseGroup;
    internal Coordinates coordinates;
    private bool _isVisible;
    /// <summary>
    /// Every Ladder and Rope in the scene, sorted by height once during setup.
    /// </summary>
    protected static Ladder[] allLadders;
    /// <summary>
    /// Collected once at setup from patrolling characters that implement IClimbingCharacter. Merges
    /// and splits only consider these characters.
    /// </summary>
    private static ClimbingCharacterComponent[] allClimbers;

    /// <summary>
    /// Characters that entered this tile's area and are waiting for Update to attach them to the
    /// group.
    /// </summary>
    protected List<ClimbingCharacterComponent> climbers = new List<ClimbingCharacterComponent>();

    #region LadderGroup Class
    public class LadderGroup
    {
        internal List<Ladder> group;
        private Ladder bottom;
        private Ladder top;

        public LadderGroup(Ladder starting)
        {
            group = new List<Ladder>();
            group.Add(starting);
            bottom = top = starting;
        }

        /// <summary>
        /// Merges two groups' ladder lists without removing duplicates. On equal heights both
        /// bottom and top come from b.
        /// </summary>
        public LadderGroup(LadderGroup a, LadderGroup b)
        {
            group = new List<Ladder>();
            group.AddRange(a.group);
            group.AddRange(b.group);
            if (a.bottom.coordinates.y < b.bottom.coordinates.y)
                bottom = a.bottom;
            else
                bottom = b.bottom;
            if (a.top.coordinates.y > b.top.coordinates.y)
                top = a.top;
            else
                top = b.top;
        }

        internal Ladder Bottom
        {
            get
            {
                return bottom;
            }
        }
        internal Ladder Top
        {
            get
            {
                return top;
            }
        }

        /// <summary>
        /// Widens the bottom and top bounds when the new ladder lies beyond them.
        /// </summary>
        public void Add(Ladder l)
        {
            group.Add(l);
            if (l.coordinates.y < bottom.coordinates.y)
                bottom = l;
            if (l.coordinates.y > top.coordinates.y)
                top = l;
        }


    }
    #endregion

    internal virtual ClimbTypes ClimbType { get { return ClimbTypes.Ladder; } }

    #region Area Relevant
    /// <summary>
    /// Attaching is deferred: the character is only queued here and handled in Update.
    /// </summary>
    public virtual void OnAreaEnter(Character c)
    {
            IClimbingCharacter character = c as IClimbingCharacter;
            if (character != null)
                climbers.Add(character.ClimbingComponent);
    }

    /// <summary>
    /// Drops a still-queued entry and detaches the character only when its climbing component is
    /// flagged as leaving.
    /// </summary>
    public virtual void OnAreaExit(Character c)
    {
        IClimbingCharacter character = c as IClimbingCharacter;
        if (character != null)
        {
            climbers.Remove(character.ClimbingComponent);
            if (character.ClimbingComponent.isLeavingLadder)
                character.ClimbingComponent.LeaveLadder();
        }
    }
    #endregion

    #region Update
    /// <summary>
    /// Only groups with more than one ladder attach anyone, so on a lone tile entries stay queued
    /// until the group grows or the character exits. Entering at the group's bottom tile climbs up;
    /// any other tile climbs down. A character attached to a different group is detached first and
    /// then attached here.
    /// </summary>
    protected virtual void Update()
    {
        if (group.group.Count > 1)
        {
            while (climbers.Count > 0)
            {
                ClimbingCharacterComponent c = climbers[0];
                if (!c.IsOnLadder)
                {
                    if (group.Bottom == this)
                        c.EnterLadder(group, ClimbDirection.Up);
                    else
                        c.EnterLadder(group, ClimbDirection.Down);
                }
                else
                {
                    if (c.LadderGroup != group)
                    {
                        c.LeaveLadder();
                        if (group.Bottom == this)
                            c.EnterLadder(group, ClimbDirection.Up);
                        else
                            c.EnterLadder(group, ClimbDirection.Down);
                    }
                }
                climbers.RemoveAt(0);
            }

        }
    }
    #endregion

    #region Set Up
    /// <summary>
    /// The first ladder to start finds group null and runs the static setup for all ladders, which
    /// assigns every group, so later Start calls skip it.
    /// </summary>
    protected virtual void Start()
    {
        if (group == null)
            SetUp();
        GetComponent<SpriteRenderer>().sprite = this.GraphicsSprite;
    }

    private static void SetUp()
    {
        Level.Instance.OnLevelChange.AddListener(LevelChanged);

        allLadders = FindObjectsOfType<Ladder>();

        allClimbers = FindClimbers();

        // The comparison truncates the height difference to int, so ladders less than one unit
        // apart compare as equal.
        Array.Sort(allLadders, delegate (Ladder a, Ladder b)
        {
            return (int)(a.transform.position.y - b.transform.position.y);
        });

        List<List<Coordinates>> baseGroups = GetBaseGroups();

        for (int i = 0; i < allLadders.Length; i++)
        {
            allLadders[i].coordinates = new Coordinates(allLadders[i].transform.position);
            allLadders[i].group = new LadderGroup(allLadders[i]);
            // Every ladder needs a matching Ladder or Rope spawn entry, since First throws when no
            // base group contains its coordinates.
            allLadders[i].baseGroup = baseGroups.First(l => { return l.Contains(allLadders[i].coordinates); });
        }

        // Visibility is set in a second pass because the setter looks up neighbours and merges
        // their groups, which needs every ladder's coordinates and group in place. Covered tiles
        // stay hidden, since _isVisible starts false.
        for (int i = 0; i < allLadders.Length; i++)
        {
            if (Level.Ground(allLadders[i].coordinates) == null)
                allLadders[i].IsVisible = true;
        }
    }

    /// <summary>
    /// Linear scan by exact coordinates; returns null when no ladder is there.
    /// </summary>
    protected static Ladder GetLadder(Coordinates c)
    {
        for (int i = 0; i < allLadders.Length; i++)
        {
            if (allLadders[i].coordinates == c)
                return allLadders[i];
        }
        return null;
    }

    private static ClimbingCharacterComponent[] FindClimbers()
    {
        List<PatrollingCharacter> pcs = FindObjectsOfType<PatrollingCharacter>().ToList();
        return
            pcs.Where(pc => pc is IClimbingCharacter)
            .Select(c => // Converting them all into climb components.
                       (c as IClimbingCharacter).ClimbingComponent
            ).ToArray();
    }

    #endregion

    #region IVisible Members
    /// <summary>
    /// Assigning the current value does nothing. Becoming visible merges this tile with visible
    /// tiles directly above and below. Becoming hidden splits its group at this tile.
    /// </summary>
    internal bool IsVisible
    {
        get
        { return _isVisible; }
        set
        {
            if (value != _isVisible)
            {
                _isVisible = value;
                if (_isVisible)
                {
                    Ladder top = GetLadder(coordinates + new Coordinates(0, 1));
                    Ladder bottom = GetLadder(coordinates - new Coordinates(0, 1));
                    if (top != null && top.IsVisible)
                        CombineGroup(this, top);
                    if (bottom != null && bottom.IsVisible)
                        CombineGroup(this, bottom);
                }
                else
                {
                    SeparateGroup(group, this);
                }
            }
        }
    }
    #endregion

    #region Level Changes

    /// <summary>
    /// Runs after every level change. Only tiles whose covered state flipped trigger a merge or
    /// split through the setter.
    /// </summary>
    private static void LevelChanged(Ground g, DigInitiator initiator)
    {
        for (int i = 0; i < allLadders.Length; i++)
        {
            allLadders[i].IsVisible = (Level.Ground(allLadders[i].coordinates) == null);
        }
    }

    /// <summary>
    /// Climbers are collected before the ladders are reassigned, because the loop below overwrites
    /// a.group and b.group. Example: a at y=3 in group {3}, b in group {4,5}; the new group spans
    /// bottom 3 to top 5.
    /// </summary>
    private static void CombineGroup(Ladder a, Ladder b)
    {
        List<ClimbingCharacterComponent> climbers = new List<ClimbingCharacterComponent>();
        foreach (ClimbingCharacterComponent c in allClimbers)
        {
            if (c.LadderGroup == a.group || c.LadderGroup == b.group)
            {
                climbers.Add(c);
            }
        }
        LadderGroup newGroup = new LadderGroup(a.group, b.group);
        foreach (Ladder l in newGroup.group)
        {
            l.group = newGroup;
        }
        foreach (ClimbingCharacterComponent c in climbers)
        {
            c.ladderGroupTouple.first = newGroup;
        }
    }

    /// <summary>
    /// Ladders strictly below the separating tile form one group and those strictly above form
    /// another. The separating tile gets a singleton group of its own.
    /// </summary>
    private static void SeparateGroup(LadderGroup group, Ladder toSeparateBy)
    {
        List<Ladder> aLadders = new List<Ladder>();
        List<Ladder> bLadders = new List<Ladder>();
        foreach (Ladder ladder in group.group)
        {
            if (ladder.coordinates.y < toSeparateBy.coordinates.y)
                aLadders.Add(ladder);

            if (ladder.coordinates.y > toSeparateBy.coordinates.y)
                bLadders.Add(ladder);
        }
        List<ClimbingCharacterComponent> climbers = new List<ClimbingCharacterComponent>();
        foreach (ClimbingCharacterComponent c in allClimbers)
        {
            if (c.LadderGroup == group)
            {
                climbers.Add(c);
            }
        }

        // The separating tile is in neither list, so it must get its own group here.
        toSeparateBy.group = new LadderGroup(toSeparateBy);

        LadderGroup aGroup = null;
        LadderGroup bGroup = null;

        foreach (Ladder l in aLadders)
        {
            if (aGroup == null)
                aGroup = new LadderGroup(l);
            else
                aGroup.Add(l);
            l.group = aGroup;
        }
        foreach (Ladder l in bLadders)
        {
            if (bGroup == null)
                bGroup = new LadderGroup(l);
            else
                bGroup.Add(l);
            l.group = bGroup;
        }

        // Example: a group from y=2 to y=6 split at 4 gives {2,3} and {5,6}. A climber at y=4, or
        // on a side left empty, leaves the ladder.
        foreach (ClimbingCharacterComponent c in climbers)
        {
            if (c.Character.Location.y < toSeparateBy.coordinates.y && aGroup != null)
                c.ladderGroupTouple.first = aGroup;
            else if (c.Character.Location.y > toSeparateBy.coordinates.y && bGroup != null)
                c.ladderGroupTouple.first = bGroup;
            else
                c.LeaveLadder();
        }
    }
    #endregion

    #region Setting Up
    /// <summary>
    /// Groups Ladder and Rope spawn locations by column, sorts each column by y and starts a new
    /// run wherever the gap exceeds one. Example: y values 1,2,3,6,7 give {1,2,3} and {6,7}. Each
    /// previous entry is added before the gap test, and the last entry is added on the final step.
    /// </summary>
    private static List<List<Coordinates>> GetBaseGroups(bool debug = false)
    {
        List<List<Coordinates>> toReturn = new List<List<Coordinates>>();
        List<Coordinates> ladderCoordinates = Level.Instance.model.objects.Where(o => o.Type == SpawnableObjectType.Ladder || o.Type == SpawnableObjectType.Rope).Select(t => t.location).ToList();
        var grouped = ladderCoordinates.GroupBy(bc => bc.x).ToArray();
        for (int i = 0; i < grouped.Count(); i++)
        {
            List<Coordinates> column = grouped[i].OrderBy(c => c.y).ToList();
            List<List<Coordinates>> groups = new List<List<Coordinates>>() { new List<Coordinates>() };
            // A single-entry column skips the loop, which would add nothing, and goes straight
            // into the first run.
            if (column.Count() > 1)
            {
                for (int j = 1; j < column.Count; j++)
                {
                    Coordinates previous = column[j - 1];
                    Coordinates current = column[j];
                    groups[groups.Count - 1].Add(previous);
                    if (current.y - previous.y > 1)
                        groups.Add(new List<Coordinates>());
                    if (j == column.Count - 1)
                        groups[groups.Count - 1].Add(current);
                }
            }
            else
            {
                groups[0].Add(column[0]);
            }
            toReturn.AddRange(groups);
        }

        // Logs each run's coordinates and the total count.
        if (debug)
        {
            for (int g = 0; g < toReturn.Count; g++)
            {
                string s = string.Format("Group {0}:", g);
                foreach (Coordinates c in toReturn[g])
                {
                    s += string.Format(" {0} ", c);
                }
                Debug.Log(s);
            }
            Debug.Log(string.Format("There are {0} base groups.", toReturn.Count));
        }

        return toReturn;
    }
    #endregion
}

public class Rope : Ladder
{
    private SpriteRenderer pin;
    private RopeGraphicsHandler graphicsHandler;
    List<Character> hangers = new List<Character>();
    /// <summary>
    /// Set only on the top tile of the base run. The run must hold only Rope tiles, because
    /// Cast&lt;Rope&gt; throws on any other type.
    /// </summary>
    internal List<Rope> ropeGroup;

    private bool _isInteractable;

    public Material ropeLine;
    internal override ClimbTypes ClimbType { get { return ClimbTypes.Rope; } }
    /// <summary>
    /// The base Start runs first so that groups and base runs exist. The top rope gets a collider a
    /// quarter of its height, lowered by 0.4 units, plus the pin and line graphics.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        IsInteractable = false;
        if (baseGroup.Max(lc => lc.y) == coordinates.y)
        {
            ropeGroup = Ladder.allLadders.Where(r => baseGroup.Contains(r.coordinates)).Cast<Rope>().ToList();
            BoxCollider2D collider = GetComponent<BoxCollider2D>();
            collider.size = new Vector2(collider.size.x, collider.size.y * 0.25f);
            collider.offset = new Vector2(collider.offset.x, collider.offset.y - 0.4f);
            CreateGraphics();
        }
        // Every rope subscribes, but HandleHangers acts only on a group's top tile.
        Level.Instance.OnLevelChange.AddListener(HandleHangers);
    }

    public override void OnAreaEnter(Character c)
    {

        // A character on a top rope that has ground directly below is remembered, so it can be
        // replayed when that ground changes.
        if (this.group.Top == this && Level.Ground(coordinates - new Coordinates(0, 1)) != null && c is IClimbingCharacter && !hangers.Contains(c))
            hangers.Add(c);
        Ladder ladder = GetLadder(this.coordinates - new Coordinates(0, 1));

        // A group's top tile does nothing more unless a visible ladder lies directly below it.
        if(this.group.Top == this)
        {
            if(ladder == null || !ladder.IsVisible)
            {
                return;
            }
        }

        IOwner owner = c as IOwner;
        if (c is IClimbingCharacter)
        {
            if (IsInteractable)
                base.OnAreaEnter(c);
            else
            {
                // Hooking consumes one rope item from the carried count, makes every rope in the
                // run interactable and swaps the pin sprite. In the level creator the ropes are
                // shown at once; otherwise the line handler is activated and initialised with this
                // rope and the character.
                if (!IsInteractable && (this.group.Top == this) && (CanClimberHook(c)))
                {

                    (owner.Carrying.Item as ICountable).DecreaseCount();
                    ropeGroup.ForEach(r =>
                    {
                        r.IsInteractable = true;
                    });
                    pin.sprite = GetSpriteByType(SpawnableObjectType.RopePinHooked);
                    if (!LevelCreator.isCreating)
                    {
                        graphicsHandler.gameObject.SetActive(true);
                        graphicsHandler.Initialize(this, c);
                    }
                    else
                    {
                        ropeGroup.ForEach(r =>
                       {
                           r.OnRopeCentered();
                       });
                    }
                    base.OnAreaEnter(c);
                }
            }
        }
    }

    public override void OnAreaExit(Character c)
    {
        if (hangers.Contains(c))
            hangers.Remove(c);
        base.OnAreaExit(c);
    }


    /// <summary>
    /// True only for an IOwner carrying a rope accessory. This also keeps the IOwner cast above
    /// from being null.
    /// </summary>
    public bool CanClimberHook(Character c)
    {
        if (!(c is IOwner)) return false;
        if (!(c as IOwner).Carrying.ItemIs(Accessory.Type.Rope)) return false;
        return true;
    }


    /// <summary>
    /// Enabling turns the collider on but leaves the sprite alone; OnRopeCentered shows it.
    /// Disabling keeps the collider only on the base run's top tile and hides the sprite.
    /// </summary>
    internal bool IsInteractable
    {
        get
        {
            return _isInteractable;
        }
        set
        {
            _isInteractable = value;
            if (_isInteractable)
            {
                GetComponent<BoxCollider2D>().enabled = true;
            }
            else
            {
                GetComponent<BoxCollider2D>().enabled = baseGroup.Max(lc => lc.y) == coordinates.y;
                GetComponent<SpriteRenderer>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Adds a pin and an inactive line-renderer child, both 0.6 units above the tile. The pin draws
    /// in front of the player only when the cell above is UndestructableGround.
    /// </summary>
    private void CreateGraphics()
    {
        Vector3 pIVot = new Vector3(0f, 0.6f, 0f);
        Transform p = new GameObject("Pin").transform;
        p.SetParent(this.transform);
        p.localPosition = pIVot;
        pin = p.gameObject.AddComponent<SpriteRenderer>();
        pin.sprite = GetSpriteByType(SpawnableObjectType.RopePin);
        Ground ground = Level.Ground(this.coordinates + new Coordinates(0, 1));
        if (ground != null && ground is UndestructableGround)
        {
            pin.sortingOrder = 10;
            pin.sortingLayerName = "Player";
        }
        else
        {
            pin.sortingOrder = 0;
            pin.sortingLayerName = "Behind Player";
        }

        Transform g = new GameObject("Graphic Handler").transform;
        g.SetParent(this.transform);
        g.transform.localPosition = pIVot;
        LineRenderer lr = g.gameObject.AddComponent<LineRenderer>();
        lr.material = ropeLine;
        lr.sortingOrder = -3;
        lr.sortingLayerName = "Behind Player";
        graphicsHandler = g.gameObject.AddComponent<RopeGraphicsHandler>();
        g.gameObject.SetActive(false);
    }

    /// <summary>
    /// The lowest rope of the base run gets the bottom sprite, and every rope becomes visible.
    /// </summary>
    internal void OnRopeCentered()
    {
        SpriteRenderer sp = GetComponent<SpriteRenderer>();
        if (this.baseGroup.Min(lc => lc.y) == this.coordinates.y)
        {
            sp.sprite = GetSpriteByType(SpawnableObjectType.RopeBottom);
        }
        sp.enabled = true;
    }

    /// <summary>
    /// When the ground cell directly below this top rope changes, each remembered character is
    /// replayed through OnAreaEnter. The loop runs backwards because entries are removed as it
    /// goes.
    /// </summary>
    private void HandleHangers(Ground g, DigInitiator initiator)
    {
        if (this.group.Top == this && g.Location == (coordinates - new Coordinates(0, 1)) && hangers.Count > 0)
        {
            for (int i = hangers.Count - 1; i >= 0; i--)
            {
                OnAreaEnter(hangers[i]);
                hangers.Remove(hangers[i]);
            }
        }
    }

}
