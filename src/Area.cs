/*
 * Maps each area type to a span of level numbers and answers lookup, progress and unlock questions
 * about areas. InitializeLevelRanges builds that map once, on the first read of LevelRanges, from
 * the keys of Info.RequiredLevel. The lookup helpers such as LevelRange, FirstLevelOf,
 * FromLevelNumber and NextFromType search that map. The requirement checks combine Info's star and
 * level tables with progress read from CognitoWrapper and Stars. The Unlocked event and most Group
 * arrays are created on first use and then shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public static class Area {
    public static class Group {
        /// <summary>
        /// Enum.GetValues returns members sorted by numeric value, so ZoneEnd, Halloween and
        /// Christmas (9 to 11) sit between Vikings and Jurassic; the array is built once and
        /// reused.
        /// </summary>
        public static Type[] All => _all = _all ?? Enum.GetValues(typeof(Type)).Cast<Type>().ToArray();
        /// <summary>
        /// Drops Halloween, Christmas and ZoneEnd but keeps None, then sorts by numeric value;
        /// cached after the first read.
        /// </summary>
        public static Type[] Regular => _regular = _regular ?? All.Where(a => !IsSpecial(a) && !Exceptions.Contains(a)).ToArray().OrderBy(a => (int)a).ToArray();
        /// <summary>
        /// Like Regular but keeps the special areas, so only ZoneEnd is dropped.
        /// </summary>
        public static Type[] Playable => _playable = _playable ?? All.Where(a => !Exceptions.Contains(a)).ToArray().OrderBy(a => (int)a).ToArray();
        /// <summary>
        /// Unlike the cached groups, Special and Exceptions build a new array on every read, and
        /// IsSpecial reads Special on each call.
        /// </summary>
        public static Type[] Special => new[] { Type.Christmas, Type.Halloween };
        public static Type[] Exceptions => new[] { Type.ZoneEnd };
    }

    /// <summary>
    /// Width of each regular area's level span. InitializeLevelRanges reads it only when the map is
    /// first built, so changing it later leaves the cached ranges as they were.
    /// </summary>
    public static int LEVEL_RANGE = 20;
    public static int SPECIAL_LEVEL_RANGE = 10;

    /// <summary>
    /// Keyed by area, each value is a two-element array holding the first and last level, both
    /// inclusive; callers read it through Min() and Max().
    /// </summary>
    public static Dictionary<Type, int[]> LevelRanges {
        get {
            _levelRanges = _levelRanges ?? InitializeLevelRanges();
            return _levelRanges;
        }
    }

    /// <summary>
    /// FirstOrDefault yields a default pair for an area with no entry, such as None, ZoneEnd or
    /// Crete, so the result is null; the helpers below call Min() or Max() on it, so they need an
    /// area that has a range.
    /// </summary>
    public static int[] LevelRange(Type area) {
        return LevelRanges.FirstOrDefault(a => a.Key == area).Value;
    }

    /// <summary>
    /// Collects levels in descending order, spanning from the lowest area's start toward the
    /// highest area's end, so areas lying between the given ones are covered too.
    /// </summary>
    public static int[] AllLevelsOf(params Type[] areas) {
        var l = new List<int>();
        var start = FirstLevelOf(areas);
        var end = LastLevelOf(areas);
        var a = Mathf.Min(start, end);
        var b = Mathf.Max(start, end);

        for (var i = b; i > a; i--) {
            l.Add(i);
        }

        return l.ToArray();
    }

    public static int FirstLevelOf(params Type[] areas) {
        // Picks the area whose range starts lowest and returns that start: for Templars and Egypt
        // it returns 1. An empty array falls to Type.None, which has no range.
        return LevelRange(areas.OrderBy(a => LevelRange(a).Min()).FirstOrDefault()).Min();
    }

    public static int LastLevelOf(params Type[] areas) {
        // Mirror of FirstLevelOf: for Egypt and China it returns 60, the last level of China.
        return LevelRange(areas.OrderByDescending(a => LevelRange(a).Max()).FirstOrDefault()).Max();
    }

    /// <summary>
    /// True if the level lies in any listed area's range, bounds included. Areas with no range are
    /// ignored, and an empty list gives false. Level 20 with Egypt gives true; level 21 gives
    /// false.
    /// </summary>
    public static bool IsInLevelRangeOf(int level, params Type[] areas) {
        var isInRange = false;

        foreach (var range in LevelRanges.Where(i => areas.Contains(i.Key))) {
            // The flag is overwritten for each range, so the loop has to stop on the first hit to
            // keep a true result.
            isInRange = level >= range.Value.Min() && level <= range.Value.Max();

            if (isInRange) {
                break;
            }
        }

        return isInRange;
    }

    /// <summary>
    /// Finds the area whose first level is one past this area's last: Egypt ends at 20, so
    /// Templars, starting at 21, is next. Special areas and areas with no range give None. RapaNui
    /// ends at 320 and nothing starts at 321, so it also gives None, which is the default key.
    /// </summary>
    public static Type NextFromType(Type area) {
        if (!IsSpecial(area)) {
            int[] range;
            var gotRange = LevelRanges.TryGetValue(area, out range);

            if (range != null) {
                return LevelRanges.FirstOrDefault(r => r.Value.Min() == range.Max() + 1).Key;
            }
        }

        return Type.None;
    }

    public static Type FromLevelNumber(int level) {
        // No range contains 0 because Egypt starts at 1, so level 0 is mapped to Egypt explicitly.
        // Level -25 falls in Halloween's -30..-21. Levels outside every range, like 341, give
        // None.
        return level == 0 ? Type.Egypt : LevelRanges.FirstOrDefault(a => a.Value.Min() <= level && a.Value.Max() >= level).Key;
    }

    /// <summary>
    /// Level 15 gives Egypt, then Templars. Level 320 gives RapaNui, which has no successor, so
    /// RapaNui itself is returned. Level -35 lies in Christmas, whose last level -31 is followed by
    /// Halloween's first level -30.
    /// </summary>
    public static Type NextFromLevelNumber(int level) {
        var current = FromLevelNumber(level);

        if (current != Type.None) {
            var currentRange = LevelRanges[current];
            var next = LevelRanges.FirstOrDefault(n => n.Value.Min() == currentRange.Max() + 1).Key;

            if (next != Type.None) {
                return next;
            }
        }

        return current;
    }

    public static Type GetEnum(string name) {
        // Enum.Parse here is case-sensitive and throws ArgumentException for an unknown name; a
        // numeric string parses to that value even if no member has it.
        return (Type)Enum.Parse(typeof(Type), name);
    }

    /// <summary>
    /// Extension method: only four areas get a name that differs from their enum name.
    /// </summary>
    public static string DisplayName(this Type area) {
        switch (area) {
            case Type.Pompeii:
                return "Rome";
            case Type.Goldmine:
                return "Wild West";
            case Type.IceAge:
                return "Ice Age";
            case Type.RapaNui:
                return "Rapa Nui";
            default:
                return area.ToString();
        }
    }

    public class LevelRangeItem {
        public int First { get; set; }
        public int Last { get; set; }
    }

    public static class Info {
        /// <summary>
        /// Runs before the first use of Info, for instance when LevelRanges is first built and
        /// reads RequiredLevel.
        /// </summary>
        static Info() {
            // Compared with the player's total stars, or for Halloween and Christmas with the
            // stars earned in that area alone (see WasStarRequirementMet). An area missing here,
            // such as Crete, makes that lookup throw.
            RequiredStars = new Dictionary<Type, int> {
                { Type.Halloween, 20 },
                { Type.Christmas, 0 },
                { Type.Egypt, 0 },
                { Type.Templars, 40 },
                { Type.China, 90 },
                { Type.Aztec, 140 },
                { Type.Pompeii, 190 },
                { Type.Champa, 240 },
                { Type.Goldmine, 290 },
                { Type.Vikings, 340 },
                { Type.Jurassic, 390 },
                { Type.IceAge, 440 },
                { Type.Atlantis, 490 },
                { Type.Tortuga, 540 },
                { Type.Africa, 590 },
                { Type.Babylon, 640 },
                { Type.Celtic, 690 },
                { Type.RapaNui, 730 },
            };
            // Besides feeding WasLevelRequirementMet, this key set decides which areas get a
            // regular level range. InitializeLevelRanges gives each key other than the two special
            // areas a slot in enum order, so Crete, absent here, gets none.
            RequiredLevel = new Dictionary<Type, int> {
                { Type.Christmas, -11 },
                { Type.Halloween, -21 },
                { Type.Egypt, 0 },
                { Type.Templars, 20 },
                { Type.China, 40 },
                { Type.Aztec, 60 },
                { Type.Pompeii, 80 },
                { Type.Champa, 100 },
                { Type.Goldmine, 120 },
                { Type.Vikings, 140 },
                { Type.Jurassic, 160 },
                { Type.IceAge, 180 },
                { Type.Atlantis, 200 },
                { Type.Tortuga, 220 },
                { Type.Africa, 240 },
                { Type.Babylon, 260 },
                { Type.Celtic, 280 },
                { Type.RapaNui, 300 }
            };
            // Christmas and Crete carry the placeholder name.
            StatueNames = new Dictionary<Type, string> {
                { Type.Halloween, "Enchanted Pumpkin" },
                { Type.Christmas, PLACEHOLDER_STATUE_NAME },
                { Type.Egypt, "Luxor's Ankh" },
                { Type.Templars, "Lionheart's Shield" },
                { Type.China, "Han Dynasty Vase" },
                { Type.Aztec, "Montezuma's Mask" },
                { Type.Pompeii, "Mars' Helm" },
                { Type.Champa, "Shiva of Indrapura" },
                { Type.Goldmine, "War Totem" },
                { Type.Vikings, "Mjolnir's Head" },
                { Type.Jurassic, "T-Rex Skull" },
                { Type.IceAge, "Altamira Painting" },
                { Type.Atlantis, "Triton's Horse" },
                { Type.Tortuga, "Blackbeard's Cane" },
                { Type.Africa, "Onzi Warrior's Mask" },
                { Type.Babylon, "Nebuchadnezzar's Tablet" },
                { Type.Celtic, "Cranus' Magic Harp" },
                { Type.RapaNui, "Paro Moai" },
                { Type.Crete, PLACEHOLDER_STATUE_NAME }
            };
            // Every listed level falls inside its area's range: Egypt's 5 to 17 lie within 1..20,
            // and Halloween's -29 to -22 lie within -30..-21. Champa's last entry reuses
            // GOLD_BARS_FOR_UNLOCKING, 112, which lies in 101..120. Christmas and Crete list none.
            TrophyLevels = new Dictionary<Type, int[]> {
                { Type.Halloween, new[] { -29, -25, -22 } },
                { Type.Christmas, new int[] { } },
                { Type.Egypt, new[] { 5, 8, 10, 14, 17 } },
                { Type.Templars, new[] { 24, 27, 30, 35, 37 } },
                { Type.China, new[] { 43, 46, 50, 54, 55 } },
                { Type.Aztec, new[] { 61, 66, 70, 71, 79 } },
                { Type.Pompeii, new[] { 83, 87, 91, 96, 100 } },
                { Type.Champa, new[] { 102, 104, 105, 109, GOLD_BARS_FOR_UNLOCKING } },
                { Type.Goldmine, new[] { 121, 127, 128, 136, 137 } },
                { Type.Vikings, new[] { 143, 148, 152, 158, 160 } },
                { Type.Jurassic, new[] { 164, 168, 173, 176, 180 } },
                { Type.IceAge, new[] { 183, 185, 188, 194, 200 } },
                { Type.Atlantis, new[] { 204, 208, 215, 218, 220 } },
                { Type.Tortuga, new[] { 222, 225, 230, 233, 238 } },
                { Type.Africa, new[] { 244, 245, 251, 255, 258 } },
                { Type.Babylon, new[] { 262, 265, 273, 276, 280 } },
                { Type.Celtic, new[] { 283, 287, 291, 294, 298 } },
                { Type.RapaNui, new[] { 302, 304, 312, 318, 320, } },
                { Type.Crete, new int[] { } },
            };
        }

        const string PLACEHOLDER_STATUE_NAME = "--------------------";

        public static Dictionary<Type, int> RequiredStars { get; set; }
        /// <summary>
        /// The tables are publicly settable, but LevelRanges reads the RequiredLevel keys only
        /// once, so replacing the table afterwards does not change the cached ranges.
        /// </summary>
        public static Dictionary<Type, int> RequiredLevel { get; set; }
        public static Dictionary<Type, int[]> TrophyLevels { get; set; }
        public static Dictionary<Type, string> StatueNames { get; set; }
    }

    public const int GOLD_BARS_FOR_UNLOCKING = 112;

    public class UnlockingEvent : UnityEvent<Type> { }

    /// <summary>
    /// Created on first read and then shared by every caller; Gate.Activate raises it with the area
    /// just unlocked.
    /// </summary>
    public static UnlockingEvent Unlocked {
        get {
            _unlocked = _unlocked ?? new UnlockingEvent();
            return _unlocked;
        }
    }

    public static bool WasUnlocked(this Type area) {
        return CognitoWrapper.WasAreaUnlocked(area);
    }

    /// <summary>
    /// Special areas count only the stars earned in that area, and others count the player's total:
    /// China needs 90 total stars, while Halloween needs 20 stars from Halloween itself.
    /// </summary>
    public static bool WasStarRequirementMet(this Type area) {
        var current = IsSpecial(area) ? Stars.ForArea(area) : Stars.Total;

        return current >= Info.RequiredStars[area];
    }

    /// <summary>
    /// Looks up the area's required level and treats a score of zero or more for that level as met;
    /// an area absent from RequiredLevel, such as Crete, throws.
    /// </summary>
    public static bool WasLevelRequirementMet(this Type area) {
        return CognitoWrapper.GetLevelScore(Info.RequiredLevel[area]) >= 0;
    }

    /// <summary>
    /// An area counts as passed once its last level is passed; for Egypt that is level 20.
    /// </summary>
    public static bool WasPassed(this Type area) {
        var levelToPass = LastLevelOf(area);

        return CognitoWrapper.HasLevelBeenPassed(levelToPass);
    }

    /// <summary>
    /// Besides passing the last level, this needs either the next area's gate in the scene or the
    /// active area's zone exit to report its requirement met. A missing gate or exit counts as not
    /// met.
    /// </summary>
    public static bool WasSuccessfullyPassed(this Type area) {
        var levelToPass = LastLevelOf(area);
        var gateWasPassed = MapArea.NextInScene != null && MapArea.NextInScene.areaGate.IsRequirementMet;

        if (area == Type.Celtic) {
            Debug.Log("Can Unlock Next Gate: " + gateWasPassed);
        }

        var zoneExitWasPassed = MapArea.Active != null && MapArea.Active.zoneExit != null && MapArea.Active.zoneExit.IsRequirementMet;

        return CognitoWrapper.HasLevelBeenPassed(levelToPass) && (gateWasPassed || zoneExitWasPassed);
    }

    /// <summary>
    /// True only while a zone is active and this area is the last one in its list.
    /// </summary>
    public static bool IsZoneEnd(this Type area) {
        return Zone.Active != null && Zone.Active.areas.LastOrDefault() == area;
    }

    public static bool IsWorldEnd(this Type area) {
        return LevelRange(area).Max() == Map.WORLD_END_LEVEL;
    }

    /// <summary>
    /// An area counts as reached once the level just before its first level has been passed:
    /// Templars checks level 20, and Egypt checks level 0.
    /// </summary>
    public static bool HasBeenReached(this Type area) {
        return CognitoWrapper.HasLevelBeenPassed(LevelRange(area).Min() - 1);
    }

    public static bool IsSpecial(this Type area) {
        return Group.Special.Contains(area);
    }

    private static Dictionary<Type, int[]> InitializeLevelRanges() {
        // The special areas get fixed negative spans, each 10 levels wide, and Christmas ends at
        // -31, just before Halloween starts at -30.
        var levelRanges = new Dictionary<Type, int[]> {
            { Type.Halloween, new[] { -30, -21 } },
            { Type.Christmas, new[] { -40, -31 } }
        };

        // The sort uses enum values, not RequiredLevel values, so Jurassic (12) follows Vikings
        // (8); 9 to 11 are either not keys or are already taken.
        var others = Info.RequiredLevel.Keys.Where(a => !levelRanges.Keys.Contains(a)).OrderBy(i => (int)i).ToArray();

        for (var i = 0; i < others.Length; i++) {
            // Slot i covers 20i+1 to 20i+20: Egypt (i=0) gets 1..20, Templars 21..40, and RapaNui
            // (i=15) 301..320. Adding a key with a lower enum value shifts the levels of every
            // later area.
            levelRanges.Add(others[i], new[] { LEVEL_RANGE * i + 1, LEVEL_RANGE * i + LEVEL_RANGE });
        }

        return levelRanges;
    }

    /// <summary>
    /// Numeric values are not in declaration order, and Aztec, Champa and Vikings take 4, 6 and 8
    /// implicitly. These values set the sort order in Group and in InitializeLevelRanges, so
    /// renumbering a member moves its level range.
    /// </summary>
    public enum Type {
        ZoneEnd = 9,
        Halloween = 10,
        Christmas = 11,
        None = 0,
        Egypt = 1,
        Templars = 2,
        China = 3,
        Aztec,
        Pompeii = 5,
        Champa,
        Goldmine = 7,
        Vikings,
        Jurassic = 12,
        IceAge = 13,
        Atlantis = 14,
        Tortuga = 15,
        Africa = 16,
        Babylon = 17,
        Celtic = 18,
        RapaNui = 19,
        Crete = 20,
    }

    private static Dictionary<Type, int[]> _levelRanges;
    private static string _currentScene;
    private static UnlockingEvent _unlocked;

    private static Type[] _all;
    private static Type[] _regular;
    private static Type[] _playable;
}
