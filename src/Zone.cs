/*
 * Describes the map's zones: the Type enum, per-zone Info with its areas, level range and star
 * totals, the level last selected in each zone, and groupings such as regular, special and
 * playable zones. Selected levels, the zone to return to and the loaded zone are read and written
 * through CognitoWrapper, so each setter here persists at once. Active holds the Info for the zone
 * currently shown. Groups computed from stored state are cached on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Zone
{
	public const Type DEFAULT = Type.Zone1;

    public enum Type
    {
        None = 0,
        Zone1 = 1,
        Zone2 = 2,
        Zone3 = 3,
        Halloween = -1,
		Christmas = -2,
    }

    /// <summary>
    /// Serializable so it can be filled in the Unity inspector: one link from a gate to its target
    /// zone, plus the area that must be unlocked.
    /// </summary>
    [Serializable]
    public class Connection
    {
        [Tooltip("Zone this gate leads to")]
        public Zone.Type zone;
        [Tooltip("Area required to be unlocked to open this gate")]
        public Area.Type requiredArea;
    }

    public class Info
    {
        public Zone.Type type;
        public Area.Type[] areas;
        public StoredInfo info;

        public Area.Type FirstArea { get; private set; }
        public Area.Type LastArea { get; private set; }
        public int[] Levels { get; private set; }

        /// <summary>
        /// Area.Type.None marks the cache as unset.
        /// </summary>
        Area.Type _lastUnlockedArea;
        /// <summary>
        /// Computed on first read as the last area, in zone order, that Area.WasUnlocked accepts,
        /// or FirstArea when none is. The value is kept for the life of this Info, so later unlocks
        /// don't change it.
        /// </summary>
        public Area.Type LastUnlockedArea
        {
            get
            {
                if(_lastUnlockedArea == Area.Type.None)
                {
                    _lastUnlockedArea = areas.Where(Area.WasUnlocked).LastOrDefault();
                    if(_lastUnlockedArea == Area.Type.None)
                    {
                        _lastUnlockedArea = FirstArea;
                    }
                }
                return _lastUnlockedArea;
            }
        }

        /// <summary>
        /// LastArea maps to ZoneEnd; any other area maps to the following area in the array. An
        /// area not in the array gives index -1 + 1 = 0, so the first area is returned.
        /// </summary>
        public Area.Type NextArea(Area.Type area)
        {
            if(area == LastArea)
            {
                return Area.Type.ZoneEnd;
            }

            return areas[areas.ToList().IndexOf(area) + 1];
        }

        public int FirstLevel { get; private set; }
        public int LastLevel { get; private set; }

        public Info(Zone.Type type, Area.Type[] areas)
        {
            this.type = type;
            this.areas = areas;
            info = GetStoredInfo(type);

            Levels = Area.AllLevelsOf(areas);
            FirstArea = areas.FirstOrDefault();
            LastArea = areas.LastOrDefault();
            FirstLevel = Area.FirstLevelOf(areas);
            LastLevel = Area.LastLevelOf(areas);

            // Each level adds the stars of the level before it, and the last level also adds its
            // own, so levels 1 to 3 sum the stars for 0, 1, 2 and 3. That makes Levels.Length + 1
            // lookups, matching StarsMaximum: 3 levels give a maximum of 12.
            foreach (int l in Levels)
            {
                StarsCurrent += CognitoWrapper.GetLevelStars(l - 1);

                if (l == LastLevel)
                {
                    StarsCurrent += CognitoWrapper.GetLevelStars(LastLevel);
                }
            }

            StarsMaximum = (Levels.Length + 1) * 3;
        }

        public int SelectedLevel
        {
            get { return info.level; }
            // Writes to storage first, then updates the local copy so later reads don't go back to
            // storage.
            set 
            { 
                SetStoredInfo(type, value); 
                info.level = value; 
            }
        }

        public bool HasBeenPassed { get { return CognitoWrapper.HasLevelBeenPassed(LastLevel); } }
        /// <summary>
        /// Since SelectedLevel reads info.level, this is true when the stored level is 0 and the
        /// zone's first level is not 0.
        /// </summary>
        public bool FirstTimeEntering { get { return SelectedLevel != FirstLevel && info.level == 0; } }
        public int StarsCurrent { get; private set; }
        public int StarsMaximum { get; private set; }
    }

    public class StoredInfo
    {
        public Zone.Type type;
        public int level;
    }

    public static Info Active { get; set; }

    public static class Prefs
    {
        [Serializable]
        public class Cognito
        {
            public Zone.Type returnTo = Zone.Type.Zone1;
            public Zone.Type loaded = Zone.Type.Zone1;
            public Dictionary<Zone.Type, int> currentLevels = new Dictionary<Zone.Type, int>();
        }

        public static int DefaultLevel
        {
            get 
            {
                // Any result of 0 or less becomes 0.
                int lastPlayedMap = CognitoWrapper.GetLastLevelPassed();
                return lastPlayedMap > 0 ? lastPlayedMap : 0;
            }
        }

        public static KeyValuePair<Zone.Type, int> DefaultKey
        {
            get { return new KeyValuePair<Zone.Type, int>(Type.Zone1, DefaultLevel); }
        }
    }

    public static Type ReturnTo
    {
		get { return CognitoWrapper.ZoneGetToReturnTo(); }
		set { CognitoWrapper.ZoneSetToReturnTo(value); }
    }

    public static Type Loaded
    {
		get { return CognitoWrapper.ZoneGetLoaded(); }
		set { CognitoWrapper.ZoneSetLoaded(value); }
    }

    /// <summary>
    /// Enum.Parse is case-sensitive here and throws ArgumentException for a name that is not a
    /// member.
    /// </summary>
    public static Zone.Type GetEnum(string name)
    {
        return (Zone.Type)Enum.Parse(typeof(Zone.Type), name);
    }

    public static Zone.Type GetByName(string name)
    {
        return (Zone.Type)Enum.Parse(typeof(Zone.Type), name);
    }

    public static StoredInfo GetStoredInfo(Zone.Type zoneToGet)
    {
        KeyValuePair<Zone.Type, int> storedInfo = CognitoWrapper.ZoneGetCurrentLevel(zoneToGet);
        return new StoredInfo { type = storedInfo.Key, level = storedInfo.Value };
    }

    public static void SetStoredInfo(Zone.Type zoneToSet, int level = 0)
    {
		CognitoWrapper.ZoneSetCurrentLevel(zoneToSet, level);
    }

    /// <summary>
    /// Only Halloween gets the shared label "Special"; Christmas and None fall back to their enum
    /// names.
    /// </summary>
    public static string DisplayName(this Zone.Type zone)
    {
        string name;
        switch(zone)
        {
            case Zone.Type.Zone1: 
                name = "Zone 1";
                break;
            case Zone.Type.Zone2: 
                name = "Zone 2";
                break;
            case Zone.Type.Zone3: 
                name = "Zone 3";
                break;
            case Zone.Type.Halloween: 
                name = "Special";
                break;
            default: 
                name = zone.ToString(); 
                break;
        }
        return name;
    }

    /// <summary>
    /// A zone counts as visited when the stored info read back for it carries that same zone type.
    /// </summary>
    public static bool HasBeenVisited(this Zone.Type type)
    {
        return GetStoredInfo(type).type == type;
    }

    public static bool IsSpecial(this Zone.Type type)
    {
        return Group.Special.Contains(type);
    }

    public static class Group
    {
        public static Zone.Type[] All
        {
            get
            {
                // Enum.GetValues is called once and the array is reused; with the positive values
                // listed first, Regular comes out as Zone1, Zone2, Zone3.
                _all = _all ?? Enum.GetValues(typeof(Zone.Type)).Cast<Zone.Type>().ToArray();
                return _all;
            }
        }

        public static Zone.Type[] Regular
        {
            get 
            { 
                _regular = _regular ?? All.Where(z => !Special.Contains(z) && !Exceptions.Contains(z)).ToArray(); 
                return _regular;
            }
        }

        /// <summary>
        /// Regular zones with at most one special zone placed first: Halloween when visited,
        /// otherwise Christmas when visited. The result is cached on first access, so a special
        /// zone visited later in the session is not added.
        /// </summary>
        public static Zone.Type[] Playable
        {
            get 
            { 
                if(_playable == null)
                {
                    List<Zone.Type> playable = Regular.ToList();
					if(Zone.HasBeenVisited(Zone.Type.Halloween))
                    {
                        playable.Insert(0, Zone.Type.Halloween);
                    }
					else if(Zone.HasBeenVisited(Zone.Type.Christmas))
						{
							playable.Insert(0, Zone.Type.Christmas);
						}
                    _playable = playable.ToArray();
                }
                return _playable;
            }
        }

		/// <summary>
		/// Both properties build a new array on each call.
		/// </summary>
		public static Zone.Type[] Special { get { return new Zone.Type[] { Zone.Type.Christmas, Zone.Type.Halloween }; } }
        public static Zone.Type[] Exceptions { get { return new Zone.Type[] { Type.None }; } }

        private static Zone.Type[] _all;
        private static Zone.Type[] _regular;
        private static Zone.Type[] _playable;

        /// <summary>
        /// Returns None for the group's first zone or for a zone not in the group.
        /// </summary>
        public static Zone.Type GetPreviousInGroup(Zone.Type current, Zone.Type[] zoneGroup)
        {
            List<Zone.Type> zones = zoneGroup.ToList();
            int currentIndex = zones.IndexOf(current);
            return currentIndex > 0 ? zones[currentIndex - 1] : Zone.Type.None;
        }

        /// <summary>
        /// Returns None for the last zone or an empty group. A zone not in the group gives index
        /// -1, so the group's first zone is returned; for example, Halloween in Regular gives
        /// Zone1.
        /// </summary>
        public static Zone.Type GetNextInGroup(Zone.Type current, Zone.Type[] zoneGroup)
        {
            List<Zone.Type> zones = zoneGroup.ToList();
            int currentIndex = zones.IndexOf(current);
			return currentIndex < zones.Count - 1 ? zones[currentIndex + 1] : Zone.Type.None;
        }
    }
}
