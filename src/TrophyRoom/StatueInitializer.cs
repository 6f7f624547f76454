/*
 * Asset for one zone and area, loaded from Resources. GetFromAsset stamps the area onto the asset.
 * Create instantiates the prefab under a scroll point, copies the area, point and colours onto the
 * Statue, and only then calls Setup, which needs them.
 */
using UnityEngine;
using Gamelogic.Extensions;
using System;

namespace TrophyRoom
{
    /// <summary>
    /// DESCRIPTION: Handles the required assets for making a statue.
    /// </summary>
    public class StatueInitializer : ScriptableObject
    {
        public GameObject prefab;
        internal Area.Type area;
        public Statue.ColorSettings backgroundColors;
        
        private Statue statue;

        public Statue Create(RectTransform parent)
        {
            this.statue = MonoBehaviour.Instantiate(this.prefab, parent: parent).GetComponent<Statue>();
            this.statue.area = this.area;
            this.statue.parentPoint = parent;
            this.statue.backgroundColors = this.backgroundColors;
            statue.Setup();
            
            return this.statue;
        }

        public static StatueInitializer GetFromAsset(Zone.Type zone, Area.Type area)
        {
            // Path pattern: TrophyRoom/Statues/, then the zone name, a slash and the area name.
            StatueInitializer initializer = (StatueInitializer)Resources.Load("TrophyRoom/Statues/" + zone.ToString() + "/" + area.ToString());
            initializer.area = area;
            return initializer;
        }
    }
}
