using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Map singleton.
/// </summary>
public static class Map
{
    private static List<MapArea> mapAreas;

    private static Zone.Info zoneToReturnTo;

    /// <summary>
    /// Last level's id.
    /// Usually it's the number of last level in the game.
    /// Sometimes it's smaller, because the game ends with regular level, not with boss.
    /// </summary>
    public static int WORLD_END_LEVEL
    {
        get
        {
            // Returns the highest last level over all area ranges. For example, ranges ending at
            // 10, 25 and 40 give 40. It throws if Area.LevelRanges is empty.
            return (from a in Area.LevelRanges where a.Value.Max() == Area.LevelRanges.Select(ma => ma.Value.Max()).ToArray().Max() select a.Value.Max()).First();
        }
    }

    public static void ForceUpdateInfo()
    {
        foreach (var ptz in Zone.Group.Regular)
        {
            // Zones whose stored info has a different type are skipped.
            if (Zone.GetStoredInfo(ptz).type == ptz)
            {
                var mapzone = MapZone.GetFromAsset(ptz);
                var passedLevels = mapzone.Info.Levels.Where(CognitoWrapper.HasLevelBeenPassed);
                // The selection only moves forward, to the highest passed level above the stored
                // level.
                if (passedLevels.Any() && passedLevels.Max() > mapzone.Info.info.level)
                    mapzone.Info.SelectedLevel = passedLevels.Max();
            }
        }
    }

    /// <summary>
    /// Gets the last zone player played
    /// </summary>
    public static Zone.Type GetLastZone()
    {
        var ptzs = MapZone.GetGroupFromAssets(Zone.Group.Regular);
        var level = 0;
        var lastZone = Zone.Type.Zone1;
        foreach (var ptz in ptzs)
        {
            var info = Zone.GetStoredInfo(ptz.type);
            // With >= a later zone in group order wins a tie. Zone1 is returned when no stored
            // info matches.
            if (info.type == ptz.type && info.level >= level)
            {
                level = info.level;
                lastZone = info.type;
            }
        }
        return lastZone;
    }

    /// <summary>
    /// Set up the current map
    /// </summary>
    public static void Populate()
    {
        var mapZone = MapZone.GetFromAsset(Zone.Loaded);
        // Zone.Active must be set before populating, because MapArea.Initialize reads its
        // SelectedLevel and FirstArea.
        Zone.Active = mapZone.Info;
        mapAreas = mapZone.Populate(ApplicationManager.Instance.mapZoneResource.areaItems);
        Zone.Loaded = mapZone.type;
        Initialize();
    }

    /// <summary>
    /// Initialization
    /// </summary>
    public static void Initialize()
    {
        mapAreas.ForEach(ma => ma.Initialize());
        MonoBehaviour.FindObjectOfType<MapAnimator>().Initialize();
    }

    /// <summary>
    /// Starts travelling process.
    /// Mostly it's loading a new map.
    /// </summary>
    public static void TravelTo(Zone.Type zone)
    {
        // ReturnTo has to take the value of Loaded before Loaded is overwritten.
        Zone.ReturnTo = Zone.Loaded;
        Zone.Loaded = zone;
        var shouldShowTravelLog = false;
        if (!Zone.HasBeenVisited(zone))
        {
            shouldShowTravelLog = (zone == Zone.Type.Zone2);
            Zone.SetStoredInfo(zone, 0);
        }
        // These are cleared so the next scene rebuilds them instead of holding objects from the
        // unloaded map.
        Zone.Active = null;
        MapArea.Active = null;
        Gate.Active = null;
        mapAreas = null;
        // A special zone has a map scene of its own.
        if (!shouldShowTravelLog)
            SceneLoader.Load(zone == Zone.Type.Halloween ? Strings.Scenes.HALLOWEEN_MAP : zone == Zone.Type.Christmas ? Strings.Scenes.XMAS_MAP : Strings.Scenes.MAP, true);
        else
            SceneLoader.Load("TravelLog", true);
    }

    /// <summary>
    /// One of the previous zone, the one we came here from
    /// </summary>
    public static Zone.Info ZoneToReturnTo
    {
        get
        {
            // Cached, and read again once Zone.ReturnTo names another zone.
            if (zoneToReturnTo == null || zoneToReturnTo.type != Zone.ReturnTo)
            {
                var mapZone = MapZone.GetFromAsset(Zone.ReturnTo);
                zoneToReturnTo = mapZone.Info;
            }
            return zoneToReturnTo;
        }
    }

    /// <summary>
    /// Is the last area of a zone reached.
    /// </summary>
    public static bool ReachedEdgeOfTheWorld
    {
        get
        {
            return Zone.Active != null && Area.IsWorldEnd(Zone.Active.LastArea) && Area.HasBeenReached(Zone.Active.LastArea);
        }
    }
}
