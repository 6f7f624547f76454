/*
 * Asset for one zone, loaded from Resources. Populate makes one StatueInitializer per area that is
 * unlocked or special, adds each to Cycle.Instance.itemCount, and sizes the statues array.
 * InitializeItem later creates the statue for one slot. DisplayName is looked up once and cached.
 */
using System.Collections.Generic;
using UnityEngine;
using Gamelogic.Extensions;
using System;

namespace TrophyRoom
{
    /// <summary>
    /// DESCRIPTION: Handles the required assets for populating a zone.
    /// </summary>
    public class ZoneInitializer : ScriptableObject
    {
        public MapZone mapZone;
        public Sprite background;

        List<StatueInitializer> statueInitializers;
        private string _displayName = string.Empty;
        internal Statue[] statues;

        internal string DisplayName
        {
            get
            {
                // An empty lookup result is not cached, so it is looked up again on the next read.
                if (string.IsNullOrEmpty(this._displayName))
                {
                    _displayName = Zone.DisplayName(this.mapZone.type);
                }

                return _displayName;
            }
        }

        // flags if all ZoneInitializer scriptable objects have been created
        internal static bool isInitialized = false;

        /// <summary>
        /// Both the initializer list and the statues array are indexed by the slot, so Populate
        /// must run first.
        /// </summary>
        public RectTransform InitializeItem(RectTransform rect, int index)
        {
            Statue statue = this.statueInitializers[index].Create(rect);
            this.statues[index] = statue;
            return rect;
        }

        public void Populate(ref int focusIndex)
        {
            this.statueInitializers = new List<StatueInitializer>();
            Area.Type activeArea = Area.FromLevelNumber(this.mapZone.Info.info.level);

            for (int i = 0; i < this.mapZone.areas.Length; i++)
            {
                if (Area.WasUnlocked(this.mapZone.areas[i]) || Area.IsSpecial(this.mapZone.areas[i]))
                {
                    this.statueInitializers.Add(StatueInitializer.GetFromAsset(this.mapZone.type, this.mapZone.areas[i]));

                    // focusIndex is written only when the active area is among the included areas.
                    // Otherwise the caller's value stays.
                    if (this.mapZone.areas[i] == activeArea)
                        focusIndex = i;

                    Cycle.Instance.itemCount++;
                }
            }

            // Sized after the loop from the count held on Cycle, so every slot InitializeItem
            // fills already exists.
            this.statues = new Statue[Cycle.Instance.itemCount];
        }

        public static ZoneInitializer GetFromAsset(Zone.Type zone)
        {
            // Path: TrophyRoom/Zones/ followed by the zone name.
            return (ZoneInitializer)Resources.Load("TrophyRoom/Zones/" + zone.ToString());
        }
    }
}
