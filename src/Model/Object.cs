/*
 * Models the placeable objects of a level: each subclass of the abstract Object reports its kind
 * through Type, and ObjectFromType builds a fresh instance from a SpawnableObjectType. Objects
 * with settings implement Inspectable as ground tiles do, with labels from TextBoxNames, string
 * reads and writes through TextBoxValues (kept out of XML), and InspectingStarted and
 * InspectingStopped around editing. Fireworks and Dynamite use those hooks to create an overlay
 * GameObject when inspection starts and destroy it when it stops, holding it in a private field in
 * between.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// Abstract, so only subclasses are instantiated; the protected parameterless constructor
    /// serves them and XmlSerializer.
    /// </summary>
    public abstract class Object
    {
        public Coordinates location;

        protected Object()
        {
        }

        /// <summary>
        /// None is only the fallback: every concrete subclass here overrides it, and ObjectFromType
        /// has no case for None.
        /// </summary>
        public virtual SpawnableObjectType Type => SpawnableObjectType.None;

        /// <summary>
        /// Each case returns the subclass whose Type names that case, so ObjectFromType(obj.Type)
        /// yields a fresh object of the same class with default settings. The one name mismatch is
        /// LevelEnd, which builds EndGameGate. None, or any value without a case, throws
        /// ArgumentOutOfRangeException, so a new object kind needs both a subclass and a case here.
        /// </summary>
        public static Object ObjectFromType(SpawnableObjectType type)
        {
            switch (type)
            {
                case SpawnableObjectType.PatrollingEnemy:
                    return new PatrollingEnemy();
                case SpawnableObjectType.Coin:
                    return new Coin();
                case SpawnableObjectType.LevelEnd:
                    return new EndGameGate();
                case SpawnableObjectType.Player:
                    return new Player();
                case SpawnableObjectType.Scarab:
                    return new Scarab();
                case SpawnableObjectType.Collectible:
                    return new Collectible();
                case SpawnableObjectType.Hearth:
                    return new Hearth();
                case SpawnableObjectType.Chest:
                    return new Chest();
                case SpawnableObjectType.Ladder:
                    return new Ladder();
                case SpawnableObjectType.Teleport:
                    return new Teleport();
                case SpawnableObjectType.LevelInLevelGate:
                    return new LevelInLevelGate();
				case SpawnableObjectType.Fire:
					return new Fire();
                case SpawnableObjectType.Fireworks:
					return new Fireworks();
                case SpawnableObjectType.LongRangeEnemy:
                    return new LongRangeEnemy();
                case SpawnableObjectType.PushingEnemy:
                    return new PushingEnemy();
                case SpawnableObjectType.PushingShield:
                    return new PushingShield();
                case SpawnableObjectType.StunEnemy:
                    return new StunEnemy();
                case SpawnableObjectType.PickUpHammer:
                    return new PickUpHammer();
                case SpawnableObjectType.Dynamite:
                    return new Dynamite();
                case SpawnableObjectType.Detonator:
                    return new Detonator();
                case SpawnableObjectType.WalkingPet:
                    return new WalkingPet();
                case SpawnableObjectType.Rope:
                    return new Rope();
                case SpawnableObjectType.RopePickup:
                    return new RopePickup();
                case SpawnableObjectType.FluidInflow:
                    return new FluidInflow();
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(type));
            }
        }
    }

    /// <summary>
    /// Coin and the plain classes down to RopePickup carry nothing beyond location; they differ
    /// only in the kind Type returns.
    /// </summary>
    public class Coin : Object
    {
        public Coin()
        {
        }

        public override SpawnableObjectType Type => SpawnableObjectType.Coin;
    }

    public class EndGameGate : Object
    {
        public EndGameGate()
        {
        }

        public override SpawnableObjectType Type => SpawnableObjectType.LevelEnd;
    }

    public class Scarab : Object
    {
        public Scarab()
        {
        }

        public override SpawnableObjectType Type => SpawnableObjectType.Scarab;
    }

    public class Hearth : Object
    {
        public Hearth()
        {
        }

        public override SpawnableObjectType Type => SpawnableObjectType.Hearth;
    }

    public class Chest : Object
    {
        public Chest()
        {
        }

        public override SpawnableObjectType Type => SpawnableObjectType.Chest;
    }

    public class Ladder : Object
    {
        public Ladder()
        {
        }

        public override SpawnableObjectType Type => SpawnableObjectType.Ladder;
    }

    public class Fire : Object
    {
        public Fire()
        {
        }

        public override SpawnableObjectType Type => SpawnableObjectType.Fire;
    }

    public class PushingShield : Object
    {
        public PushingShield()
        {
        }

        public override SpawnableObjectType Type => SpawnableObjectType.PushingShield;
    }

    public class PickUpHammer : Object
    {
        public PickUpHammer()
        {
        }

        public override SpawnableObjectType Type => SpawnableObjectType.PickUpHammer;
    }

    public class WalkingPet : Object
    {
        public WalkingPet()
        {
        }

        public override SpawnableObjectType Type => SpawnableObjectType.WalkingPet;
    }

    public class Rope : Object
    {
        public Rope()
        {
        }

        public override SpawnableObjectType Type => SpawnableObjectType.Rope;
    }

    public class RopePickup : Object
    {
        public RopePickup()
        {
        }

        public override SpawnableObjectType Type => SpawnableObjectType.RopePickup;
    }

    public class Collectible : Object, Inspectable
    {
        /// <summary>
        /// Style index edited through the single Style box.
        /// </summary>
        public int style;

        public Collectible()
        {
        }

        public string[] TextBoxNames => new string[] { "Style: " };

        [XmlIgnoreAttribute]
        public string[] TextBoxValues
        {
            get => new string[] { style.ToString() };
            // Needs at least one string; a failed parse sets style to 0.
            set
            {
                int.TryParse(value[0], out style);
            }
        }

        public override SpawnableObjectType Type => SpawnableObjectType.Collectible;

        public void InspectingStarted()
        {

        }

        public void InspectingStopped()
        {

        }
    }

    public class PatrollingEnemy : Object, Inspectable
    {
        public int style;
        /// <summary>
        /// Kept exactly as parsed, with no 0/1 clamp, so "2" stays 2 and "abc" becomes 0.
        /// </summary>
        public int toLeft;

        public PatrollingEnemy()
        {
        }

        public string[] TextBoxNames => new string[] { "Style: ", "ToLeft: " };

        [XmlIgnoreAttribute]
        public string[] TextBoxValues
        {
            get => new string[] { style.ToString(), toLeft.ToString() };
            set
            {
                int.TryParse(value[0], out style);
                // Expects two strings; each failed parse zeroes only its own field, so "3" and "x"
                // give style 3 and toLeft 0.
                int.TryParse(value[1], out toLeft);
            }
        }

        public override SpawnableObjectType Type => SpawnableObjectType.PatrollingEnemy;

        public void InspectingStarted()
        {

        }

        public void InspectingStopped()
        {

        }
    }

    public class Player : Object, Inspectable
    {
        /// <summary>
        /// Single integer setting; the setter stores any parsed value, including negatives.
        /// </summary>
        public int toRight;

        public Player()
        {
        }

        public string[] TextBoxNames => new string[] { "ToRight: " };

        [XmlIgnoreAttribute]
        public string[] TextBoxValues
        {
            get => new string[] { toRight.ToString() };
            set
            {
                int.TryParse(value[0], out toRight);
            }
        }

        public override SpawnableObjectType Type => SpawnableObjectType.Player;

        public void InspectingStarted()
        {

        }

        public void InspectingStopped()
        {

        }
    }

    public class FluidInflow : Object, Inspectable
    {
        public int speed;

        public FluidInflow()
        {
        }

        public string[] TextBoxNames => new string[] { "Speed: " };

        [XmlIgnoreAttribute]
        public string[] TextBoxValues
        {
            get => new string[] { speed.ToString() };
            set
            {
                // Any integer, negative included, is accepted; unparseable text gives speed 0.
                int.TryParse(value[0], out speed);
            }
        }

        public override SpawnableObjectType Type => SpawnableObjectType.FluidInflow;

        public void InspectingStarted()
        {

        }

        public void InspectingStopped()
        {

        }
    }

    /// <summary>
    /// Same two settings and parsing as PatrollingEnemy; PushingEnemy and StunEnemy repeat this
    /// layout exactly.
    /// </summary>
    public class LongRangeEnemy : Object, Inspectable
    {
        public int style;
        public int toLeft;

        public LongRangeEnemy()
        {
        }

        public string[] TextBoxNames => new string[] { "Style: ", "ToLeft: " };

        [XmlIgnoreAttribute]
        public string[] TextBoxValues
        {
            get => new string[] { style.ToString(), toLeft.ToString() };
            set
            {
                int.TryParse(value[0], out style);
                int.TryParse(value[1], out toLeft);
            }
        }

        public override SpawnableObjectType Type => SpawnableObjectType.LongRangeEnemy;

        public void InspectingStarted()
        {

        }

        public void InspectingStopped()
        {

        }
    }

    public class PushingEnemy : Object, Inspectable
    {
        public int style;
        public int toLeft;

        public PushingEnemy()
        {
        }

        public string[] TextBoxNames => new string[] { "Style: ", "ToLeft: " };

        [XmlIgnoreAttribute]
        public string[] TextBoxValues
        {
            get => new string[] { style.ToString(), toLeft.ToString() };
            set
            {
                int.TryParse(value[0], out style);
                int.TryParse(value[1], out toLeft);
            }
        }

        public override SpawnableObjectType Type => SpawnableObjectType.PushingEnemy;

        public void InspectingStarted()
        {

        }

        public void InspectingStopped()
        {

        }
    }

    public class StunEnemy : Object, Inspectable
    {
        public int style;
        public int toLeft;

        public StunEnemy()
        {
        }

        public string[] TextBoxNames => new string[] { "Style: ", "ToLeft: " };

        [XmlIgnoreAttribute]
        public string[] TextBoxValues
        {
            get => new string[] { style.ToString(), toLeft.ToString() };
            set
            {
                int.TryParse(value[0], out style);
                int.TryParse(value[1], out toLeft);
            }
        }

        public override SpawnableObjectType Type => SpawnableObjectType.StunEnemy;

        public void InspectingStarted()
        {

        }

        public void InspectingStopped()
        {

        }
    }

    public class Teleport : Object, Inspectable
    {
        /// <summary>
        /// Target cell, entered through the first two boxes, with teleportStyle in the third.
        /// </summary>
        public Coordinates teleportToPos;
        public int teleportStyle;

        public Teleport()
        {
        }

        public override SpawnableObjectType Type => SpawnableObjectType.Teleport;

        public string[] TextBoxNames => new string[] { "Teleport X:", "Teleport Y:", "Style" };

        [XmlIgnoreAttribute]
        public string[] TextBoxValues
        {
            // Concatenating with string.Empty formats each int just as ToString would, so x = 4
            // gives "4".
            get => new string[] { string.Empty + teleportToPos.x, string.Empty + teleportToPos.y, string.Empty + teleportStyle };
            set
            {
                // Requires three strings; each failed parse zeroes only its own field, so "7",
                // "x", "2" sets the target to (7, 0) and the style to 2.
                int.TryParse(value[0], out teleportToPos.x);
                int.TryParse(value[1], out teleportToPos.y);
                int.TryParse(value[2], out teleportStyle);
            }
        }

        public void InspectingStarted()
        {

        }

        public void InspectingStopped()
        {

        }
    }

    public class LevelInLevelGate : Object, Inspectable
    {
        public int levelToLoad;
        
        public LevelInLevelGate()
        {
        }

        public string[] TextBoxNames => new string[] { "Level To Enter:" };

        [XmlIgnoreAttribute]
        public string[] TextBoxValues
        {
            get => new string[] { levelToLoad.ToString() };
            set
            {
                // A failed parse sets levelToLoad to 0.
                int.TryParse(value[0], out levelToLoad);
            }
        }
        
        public override SpawnableObjectType Type => SpawnableObjectType.LevelInLevelGate;

        public void InspectingStarted()
        {

        }

        public void InspectingStopped()
        {

        }
    }

	public class Fireworks : Object, Inspectable
	{
		/// <summary>
		/// Kept as the raw text of the box; it is null until set or read from XML.
		/// </summary>
		public string fusePath;
        /// <summary>
        /// Private, so XmlSerializer skips it; it holds the overlay only while inspection is
        /// active.
        /// </summary>
        private FireworksCreateDraw fuseDrawing;
		
		public Fireworks()
		{
		}

		public override SpawnableObjectType Type => SpawnableObjectType.Fireworks;

		public string[] TextBoxNames => new string[] { "Fuse Path:" };

		[XmlIgnoreAttribute]
		public string[] TextBoxValues
		{
			get => new string[] { fusePath };
			set
			{
				// Stored with no parsing or checks, so an empty box stores an empty string.
				fusePath = value[0];
			}
		}

		public void InspectingStarted()
		{
            // Each call creates a new overlay GameObject with a FireworksCreateDraw component,
            // passes it this model through Init, and overwrites fuseDrawing. InspectingStopped
            // removes only the overlay held in that field, so each start needs a matching stop.
            GameObject fuseOverlay = new GameObject("Fireworks Drawing");
            fuseDrawing = fuseOverlay.AddComponent<FireworksCreateDraw>();
            fuseDrawing.Init(this);
		}

		public void InspectingStopped()
		{
            // The null check makes a stop without a start, or a repeated stop, do nothing;
            // clearing the field afterwards is what lets a second stop fall through the check.
            // Destroy removes the whole overlay GameObject, not only the component, and Unity
            // carries it out at the end of the frame.
            if (fuseDrawing != null)
            {
                UnityEngine.Object.Destroy(fuseDrawing.gameObject);
                fuseDrawing = null;
            }
		}

		/// <summary>
		/// Fireworks and Dynamite expose this label.
		/// </summary>
		public string ButtonText => "Draw";
	}

	public class Detonator : Object, Inspectable
	{
		/// <summary>
		/// Cell entered through the two Dynamite boxes; the setter writes its x and y directly.
		/// </summary>
		public Coordinates dynamitePos;

		public Detonator()
		{
		}

		public override SpawnableObjectType Type => SpawnableObjectType.Detonator;

		public string[] TextBoxNames => new string[] { "Dynamite X:", "Dynamite Y:" };

		[XmlIgnoreAttribute]
		public string[] TextBoxValues
		{
			get => new string[] { string.Empty + dynamitePos.x, string.Empty + dynamitePos.y };
			set
			{
				// Expects two strings; a failed parse sets only that coordinate to 0.
				int.TryParse(value[0], out dynamitePos.x);
				int.TryParse(value[1], out dynamitePos.y);
			}
		}

		public void InspectingStarted()
		{

		}

		public void InspectingStopped()
		{

		}
	}

    public class Dynamite : Object, Inspectable
    {
        /// <summary>
        /// Blast range as an integer; the setter keeps any parsed value, and unparseable text gives
        /// 0.
        /// </summary>
        public int range;
        /// <summary>
        /// Private, so it is not serialized; it is non-null only between InspectingStarted and
        /// InspectingStopped.
        /// </summary>
        private DynamiteCreateDraw dynamiteRangeDraw;

        public Dynamite()
        {
        }

        public override SpawnableObjectType Type => SpawnableObjectType.Dynamite;

        public string[] TextBoxNames => new string[] { "Range:" };

        [XmlIgnoreAttribute]
        public string[] TextBoxValues
        {
            get => new string[] { string.Empty + range };
            set
            {
                int.TryParse(value[0], out range);
            }
        }

        public void InspectingStarted()
        {
            // Same lifecycle as Fireworks: a new overlay with a DynamiteCreateDraw component,
            // given this model through Init, replaces the reference on each call.
            GameObject rangeOverlay = new GameObject("Dynamite Range Overlay");
            dynamiteRangeDraw = rangeOverlay.AddComponent<DynamiteCreateDraw>();
            dynamiteRangeDraw.Init(this);
        }

        public void InspectingStopped()
        {
            // A null field means no overlay is live, so the stop does nothing; otherwise the
            // overlay's GameObject is destroyed and the reference is cleared.
            if (dynamiteRangeDraw != null)
            {
                UnityEngine.Object.Destroy(dynamiteRangeDraw.gameObject);
                dynamiteRangeDraw = null;
            }
        }

        public string ButtonText => "Draw";
    }
}
