/*
 * Reads stored stars per level, sums them over all levels or one area, and decides from those sums
 * and saved progress whether a map area is unlocked.
 */
using System;

public class Stars : Grade
{

    public class LevelStarsSupplier {

        public int this[int index] {
            get {
                string starsString = CognitoWrapper.GetLevelStars(index).ToString();
				return starsString == null ? 0 : int.Parse (starsString);
            }
        }
    }

    public static readonly LevelStarsSupplier Level = new LevelStarsSupplier();

    public static int? _total = null;
    /// <summary>
    /// Recomputed on every read from levels 1 up to WORLD_END_LEVEL minus one.
    /// </summary>
    public static int Total {
        get {
            CalculateTotal();
            return (int)_total;
        }
    }

    private static void CalculateTotal()
    {
        int total = 0;
        for (int i = 1; i < Map.WORLD_END_LEVEL; i++)
        {
            total += Level[i];
        }

        _total = total;
    }

    public static int ForArea(Area.Type area)
    {
        int count = 0;
        foreach (var levelIndex in Area.AllLevelsOf(area))
        {
            // Area level numbers are shifted down by one for lookup: area level 5 reads Level[4].
            count += Level[levelIndex - 1];
        }

        return count;
    }

    public static bool IsAreaUnlocked(Area.Type area)
    {

        // These three areas are always open; others need enough total stars, a score of at least 0
        // on the required level, and a saved unlock.
        if (area == Area.Type.Egypt || area == Area.Type.Halloween || area == Area.Type.Christmas)
            return true;

        return Total >= Area.Info.RequiredStars[area] &&
                CognitoWrapper.GetLevelScore(Area.Info.RequiredLevel[area]) >= 0 &&
                    CognitoWrapper.WasAreaUnlocked(area);
    }

    public static new int GetForLevel(int level)
    {
        return GetForLevel(level, returnMethod: CognitoWrapper.GetLevelStars);
    }

}
