/*
 * Holds a level that XmlSerializer reads from XML: ground tiles, objects, images, quests, hints
 * and prefabs, with each array's element names mapped to concrete subtypes. The size and altitude
 * properties are computed lazily. Each getter checks its -1 sentinel and, on first read, calls
 * SetProperties. That one pass over ground and objects fills width, height, deepest ground, player
 * altitude, surface altitude and MaxScore together.
 */
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace Model
{
    public class Level
    {
        /// <summary>
        /// Score for each coin; SetProperties adds this once per Coin object into MaxScore.
        /// </summary>
        public const int COIN_VALUE = 100;
        public const int SCARAB_VALUE = 200;
        public const int CHEST_VALUE = 300;
        /// <summary>
        /// Each XmlArrayItem tells XmlSerializer which Ground subtype to create for an element name
        /// inside Grounds, so the runtime type of each entry comes from its tag.
        /// </summary>
        [XmlArray("Grounds")]
        [XmlArrayItem("Regular", typeof(Ground))]
        [XmlArrayItem("Undestructable", typeof(UndestructableGround))]
        [XmlArrayItem("Falling", typeof(FallingGround))]
        [XmlArrayItem("GasSkull", typeof(GasTrapGround))]
        [XmlArrayItem("Cracked", typeof(CrackedGround))]
        [XmlArrayItem("FireTrap", typeof(FireTrapGround))]
        [XmlArrayItem("Rolling", typeof(RollingGround))]
        [XmlArrayItem("Loophole", typeof(LoopholeGround))]
        [XmlArrayItem("SuspendedBridge", typeof(SuspendedBridgeGround))]
        [XmlArrayItem("Projectile", typeof(ProjectileTrapGround))]
        [XmlArrayItem("Dynamite", typeof(DynamiteGround))]
        [XmlArrayItem("ThorsHammer", typeof(ThorsHammerGround))]
        [XmlArrayItem("CipherToggle", typeof(CipherToggleGround))]
        [XmlArrayItem("CipherGate", typeof(CipherGateGround))]
        [XmlArrayItem("PunchTrigger", typeof(PunchTriggerGround))]
        [XmlArrayItem("FluidOutflowTrigger", typeof(FluidOutflowTriggerGround))]
        public Ground[] ground;
        /// <summary>
        /// Same name-to-subtype mapping for objects; SetProperties later picks out Player and Coin
        /// entries by their runtime type.
        /// </summary>
        [XmlArray("Objects")]
        [XmlArrayItem("PatrollingEnemy", typeof(PatrollingEnemy))]
        [XmlArrayItem("Coin", typeof(Coin))]
        [XmlArrayItem("EndGameGate", typeof(EndGameGate))]
        [XmlArrayItem("Player", typeof(Player))]
        [XmlArrayItem("Scarab", typeof(Scarab))]
        [XmlArrayItem("Hearth", typeof(Hearth))]
        [XmlArrayItem("Chest", typeof(Chest))]
        [XmlArrayItem("Ladder", typeof(Ladder))]
        [XmlArrayItem("Teleport", typeof(Teleport))]
        [XmlArrayItem("LevelInLevelGate", typeof(LevelInLevelGate))]
        [XmlArrayItem("Fire", typeof(Fire))]
        [XmlArrayItem("Fireworks", typeof(Fireworks))]
        [XmlArrayItem("LongRangeEnemy", typeof(LongRangeEnemy))]
        [XmlArrayItem("PushingEnemy", typeof(PushingEnemy))]
        [XmlArrayItem("PushingShield", typeof(PushingShield))]
        [XmlArrayItem("StunEnemy", typeof(StunEnemy))]
        [XmlArrayItem("PickUpHammer", typeof(PickUpHammer))]
        [XmlArrayItem("Dynamite", typeof(Dynamite))]
        [XmlArrayItem("Detonator", typeof(Detonator))]
        [XmlArrayItem("Collectible", typeof(Collectible))]
        [XmlArrayItem("Rope", typeof(Rope))]
        [XmlArrayItem("RopePickup", typeof(RopePickup))]
        [XmlArrayItem("FluidInflow", typeof(FluidInflow))]
        public Object[] objects;
        [XmlArray("FrontImages")]
        public MiscImage[] frontImages;
        [XmlArray("StaticImages")]
        public MiscImage[] staticImages;
        [XmlArray("Quests")]
        [XmlArrayItem("CollectChests", typeof(CollectChestsQuest))]
        [XmlArrayItem("DisableTraps", typeof(DisableTrapsQuest))]
        [XmlArrayItem("KillEnemies", typeof(KillEnemiesQuest))]
        public Quest[] quests;
        [XmlArray("Hint")]
        public TimedHints[] hint;
        [XmlArray("HintLC")]
        public TimedHints[] hintLC;
        /// <summary>
        /// Starts as an empty array, so a level whose XML has no Prefabs element still holds an
        /// array rather than null.
        /// </summary>
        [XmlArray("Prefabs")]
        public MiscPrefab[] prefabs = new MiscPrefab[0];

        /// <summary>
        /// Filled by SetProperties, so it keeps its default or assigned value until one of the lazy
        /// size or altitude getters has run.
        /// </summary>
        public int MaxScore { set; get; }
        public class TimedHints
        {
            public Coordinates Coordinates { set; get; }
            public float ElapsedTime { set; get; }
            /// <summary>
            /// Parameterless constructor that XmlSerializer needs to create the object before it
            /// sets the properties.
            /// </summary>
            public TimedHints() { }
            public TimedHints(Coordinates coordinates, float elapsedTime)
            {
                this.Coordinates = coordinates;
                this.ElapsedTime = elapsedTime;
            }
        }
        /// <summary>
        /// -1 means not yet computed; SetProperties always writes at least 1, so a real width never
        /// matches the sentinel.
        /// </summary>
        private int width = -1;
        /// <summary>
        /// Biggest x coordinate plus one
        /// </summary>
        public int Width
        {
            get
            {
                if (width == -1)
                    SetProperties();
                return width;
            }
        }
        private int height = -1;
        /// <summary>
        /// Biggest y coordinate plus one
        /// </summary>
        public int Height
        {
            get
            {
                if (height == -1)
                    SetProperties();
                return height;
            }
        }
        private int deepestGround = -1;
        public int DeepestGroundAltitude
        {
            get
            {
                if (deepestGround == -1)
                    SetProperties();
                return deepestGround;
            }
        }
        private int surfaceAltitude = -1;
        private int playerAltitude = -1;
        /// <summary>
        /// Lower of the player's y and the deepest ground y; for example, a player at 3 and deepest
        /// ground at 0 gives 0. The check is on playerAltitude, which stays -1 when no Player
        /// object exists, so SetProperties runs again on each read in that case.
        /// </summary>
        public int DeepestGroundOrPlayerAltitude
        {
            get
            {
                if (playerAltitude == -1)
                    SetProperties();
                return Mathf.Min(playerAltitude, deepestGround);
            }
        }
        public int SurfaceAltitude
        {
            get
            {
                if (surfaceAltitude == -1)
                    SetProperties();
                return surfaceAltitude;
            }
        }
        /// <summary>
        /// Example: grounds at (0,0), (4,2) and (2,7) give width 5, height 8, deepestGround 0 and
        /// surfaceAltitude 7. Starting width and height at 1 keeps both at least 1. With no ground
        /// at all, deepestGround stays 1000.
        /// </summary>
        private void SetProperties()
        {
            deepestGround = 1000;
            width = 1;
            height = 1;
            foreach (var item in ground)
            {
                if (item.location.y >= height)
                    height = item.location.y + 1;
                if (item.location.x >= width)
                    width = item.location.x + 1;
                if (item.location.y < deepestGround)
                    deepestGround = item.location.y;
            }
            // Only Coin objects add to MaxScore; Scarab and Chest values are not counted here.
            // Twelve coins give 12 × 100 = 1200. MaxScore is reset first, so the sum counts only
            // the coins.
            this.MaxScore = 0;
            // If several Player objects are present, the y of the last one in the array is kept.
            foreach (var item in objects)
            {
                if (item is Player)
                    playerAltitude = item.location.y;
                else if (item is Coin)
                    this.MaxScore += COIN_VALUE;
            }
            // The topmost ground row, since height is the highest y plus one.
            surfaceAltitude = height - 1;
        }
    }
}
