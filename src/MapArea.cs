using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Area of a map.
/// An area has buttons, gates, etc. Can be locked/unlocked
/// </summary>
public class MapArea : MonoBehaviour
{
    [HideInInspector]
    public Area.Type area;

    public Hotspots hotspots;

    public Transform buttonsParent;

    internal ZoneGate zoneEntrance;

    internal AreaGate areaGate;

    internal ZoneGate zoneExit;

    internal PortalGate specialPortal;

    internal List<MapLevelButton> buttons = new List<MapLevelButton>();

    internal int[] levelRange;

    public void Initialize()
    {
        // Passing true includes inactive gates, so the special portal is still found while hidden.
        var gates = GetComponentsInChildren<Gate>(true).ToList();
        levelRange = Area.LevelRange(area);
        // Only the first gate of each kind is kept. A missing kind stays null.
        zoneEntrance = gates.FirstOrDefault(g => g is ZoneGate && (g as ZoneGate).Type == PortalGate.Types.ZoneEntrance) as ZoneGate;
        zoneExit = gates.FirstOrDefault(g => g is ZoneGate && (g as ZoneGate).Type == PortalGate.Types.ZoneExit) as ZoneGate;
        areaGate = gates.FirstOrDefault(g => g is AreaGate) as AreaGate;
        specialPortal = gates.FirstOrDefault(g => g is PortalGate && (g as PortalGate).Type == PortalGate.Types.Simple) as PortalGate;
        if (specialPortal != null)
            specialPortal.gameObject.SetActive(CutsceneHalloweenIntro.RequirementMet);
        gates.ForEach(g => g.Initialize(area));
        gates.ForEach(g => g.SetUnlockState());
        for (var i = 0; i < buttonsParent.childCount; i++)
        {
            var button = buttonsParent.GetChild(i).GetComponent<MapLevelButton>();
            // A button's level is its child index plus the area's lowest level. For example, the
            // third child of an area starting at 11 gets 13, so child order sets the level
            // numbers.
            button.Initialize(area, i + levelRange.Min());
            buttons.Add(button);
        }
        // First throws unless the buttons cover both ends of the level range.
        FirstLevelButton = buttons.First(b => b.level == levelRange.Min());
        LastLevelButton = buttons.First(b => b.level == levelRange.Max());
        Route = new MapRoute(this);
        // The area holding the selected level becomes active, or the zone's first area on first
        // entry. If several match, the last one initialized wins. Only the active area's route is
        // initialized.
        if (Area.IsInLevelRangeOf(Zone.Active.SelectedLevel, area) || (Zone.Active.FirstTimeEntering && Zone.Active.FirstArea == area))
        {
            Active = this;
            Route.Initialize();
        }
    }

    /// <summary>
    /// A route which level button player is passing.
    /// </summary>
    public MapRoute Route { get; private set; }

    /// <summary>
    /// The first level button of an area. Where player starts at a level.
    /// </summary>
    public MapLevelButton FirstLevelButton { get; private set; }

    /// <summary>
    /// The last level button of an area. Which takes to the boss.
    /// </summary>
    public MapLevelButton LastLevelButton { get; private set; }

    public bool IsUnlocked
    {
        get { return Area.WasUnlocked(area); }
    }

    /// <summary>
    /// The active area of this map.
    /// </summary>
    public static MapArea Active { get; set; }

    /// <summary>
    /// Returns for an area the relative MapArea in the scene if active, otherwise returns null
    /// </summary>
    /// <param name="area"></param>
    public static MapArea GetInScene(Area.Type area)
    {
        // Returns null when the area is not in the scene. Callers that dereference the result rely
        // on it being present.
        return AllInScene.FirstOrDefault(m => m.area == area);
    }

    /// <summary>
    /// Returns the next area in the scene
    /// </summary>
    public static MapArea NextInScene
    {
        get
        {
            // Needs Active to be set.
            return GetInScene(Zone.Active.NextArea(Active.area));
        }
    }

    private static MapArea[] _allInScene;

    /// <summary>
    /// All map areas in the scene
    /// </summary>
    public static MapArea[] AllInScene
    {
        // This searches the scene on every read and returns only active MapAreas.
        get { return FindObjectsOfType<MapArea>(); }
        set { _allInScene = value; }
    }

    [System.Serializable]
    public struct Hotspots
    {
        public Transform maxCameraY;        // Camera should not scroll above this point.
        public Transform lockGateHotspots;  // A point on the map where the effect of the lock gate should play (when the user completes a set of levels.)
    }
}
