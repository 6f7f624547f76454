/*
 * Holds loading-screen tip texts, each tied to a range of levels.
 */
using UnityEngine;

public class LoadingScreenTips : ScriptableObject
{
    [System.Serializable]
    public class TipsByLevel
    {
        public string tipText;
        public int startingLevel;
        public int endLevel;

        /// <summary>
        /// Zero means open-ended, so endLevel 0 yields Map.WORLD_END_LEVEL.
        /// </summary>
        public int EndLevel { get { return endLevel != 0 ? endLevel : Map.WORLD_END_LEVEL; } }
    }

    public TipsByLevel[] tips;
}
