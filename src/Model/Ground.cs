/*
 * Models the ground tiles of a level as a base class with one subclass per GroundType, each
 * reporting its kind through the overridden Type property. GroundFromType builds the matching
 * subclass from a GroundType value, so a tile can be recreated from its Type alone. Tiles that
 * carry settings implement Inspectable: the editor gets labels from TextBoxNames, reads and writes
 * the settings as strings through TextBoxValues, and brackets editing with InspectingStarted and
 * InspectingStopped. TextBoxValues is marked XmlIgnore, so for XML the settings travel only
 * through the public fields.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Model
{
    public class Ground
    {
        /// <summary>
        /// Grid cell the tile occupies; every subclass inherits it rather than declaring its own.
        /// </summary>
        public Coordinates location;

        /// <summary>
        /// Public parameterless constructor, which XmlSerializer needs to rebuild a tile from XML;
        /// each subclass declares one as well.
        /// </summary>
        public Ground()
        {
        }

        /// <summary>
        /// Plain tiles report Regular; each subclass overrides this with its own kind, and that
        /// value is the key GroundFromType switches on.
        /// </summary>
        public virtual GroundType Type => GroundType.Regular;

        /// <summary>
        /// Each case returns the subclass whose Type names that same case, so
        /// GroundFromType(tile.Type) yields a fresh tile of the same class with default fields. For
        /// example, GroundType.Cracked returns a new CrackedGround whose location and settings are
        /// unset. Any value without a case throws ArgumentOutOfRangeException, so adding a ground
        /// kind needs both a subclass and a case here.
        /// </summary>
        public static Ground GroundFromType(GroundType type)
        {
            switch (type)
            {
                case GroundType.Regular:
                    return new Ground();
                case GroundType.Undestructable:
                    return new UndestructableGround();
                case GroundType.Falling:
                    return new FallingGround();
                case GroundType.GasTrap:
                    return new GasTrapGround();
                case GroundType.Cracked:
                    return new CrackedGround();
                case GroundType.FireTrap:
                    return new FireTrapGround();
                case GroundType.Rolling:
                    return new RollingGround();
                case GroundType.Loophole:
                    return new LoopholeGround();
                case GroundType.SuspendedBridge:
                    return new SuspendedBridgeGround();
                case GroundType.ProjectileTrap:
                    return new ProjectileTrapGround();
                case GroundType.Dynamite:
                    return new DynamiteGround();
                case GroundType.ThorsHammer:
                    return new ThorsHammerGround();
                case GroundType.CipherToggle:
                    return new CipherToggleGround();
                case GroundType.CipherGate:
                    return new CipherGateGround();
                case GroundType.PunchTrigger:
                    return new PunchTriggerGround();
                case GroundType.FluidOutflowTrigger:
                    return new FluidOutflowTriggerGround();
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(type));
            }
        }
    }

    /// <summary>
    /// This class and the plain subclasses down to RollingGround add no fields and no editor
    /// settings; they differ from Ground only in the kind Type returns.
    /// </summary>
    public class UndestructableGround : Ground
    {
        public UndestructableGround()
        {
        }

        public override GroundType Type => GroundType.Undestructable;
    }

    public class FallingGround : Ground
    {
        public FallingGround()
        {
        }

        public override GroundType Type => GroundType.Falling;
    }

    public class CrackedGround : Ground
    {
        public CrackedGround()
        {
        }

        public override GroundType Type => GroundType.Cracked;
    }

    public class LoopholeGround : Ground
    {
        public LoopholeGround()
        {
        }

        public override GroundType Type => GroundType.Loophole;
    }

    public class SuspendedBridgeGround : Ground
    {
        public SuspendedBridgeGround()
        {
        }

        public override GroundType Type => GroundType.SuspendedBridge;
    }

    public class DynamiteGround : Ground
    {
        public DynamiteGround()
        {
        }

        public override GroundType Type => GroundType.Dynamite;
    }

    public class ThorsHammerGround : Ground
    {
        public ThorsHammerGround()
        {
        }

        public override GroundType Type => GroundType.ThorsHammer;
    }

    public class RollingGround : Ground
    {
        public RollingGround()
        {
        }

        public override GroundType Type => GroundType.Rolling;
    }

    /// <summary>
    /// Holds two flags, left and right, which the TextBoxValues setter keeps at 0 or 1.
    /// </summary>
    public class ProjectileTrapGround : Ground, Inspectable
    {
        public int left;
        public int right;

        public ProjectileTrapGround()
        {
        }

        public string[] TextBoxNames => new string[] { "Left", "Right" };

        /// <summary>
        /// Excluded from XML; the same data is serialized through the left and right fields.
        /// </summary>
        [XmlIgnore]
        public string[] TextBoxValues
        {
            get => new string[] { left.ToString(), right.ToString() };
            // Expects at least two strings; a shorter array throws IndexOutOfRangeException. Text
            // that fails to parse sets the field to 0, as int.TryParse does on failure.
            set
            {
                int.TryParse(value[0], out left);
                int.TryParse(value[1], out right);
                // Collapses any nonzero number to 1: "5" or "-2" becomes 1, while "0", "" or "abc"
                // ends up 0.
                left = left == 0 ? 0 : 1;
                right = right == 0 ? 0 : 1;
            }
        }

        public override GroundType Type => GroundType.ProjectileTrap;

        /// <summary>
        /// Both hooks do nothing for this tile; the editor can still call them in the usual order.
        /// </summary>
        public void InspectingStarted()
        {
        }

        public void InspectingStopped()
        {
        }
    }

    /// <summary>
    /// Holds two integer ranges edited through the Left Range and Right Range boxes.
    /// </summary>
    public class GasTrapGround : Ground, Inspectable
    {
        public int leftRange;
        public int rightRange;

        public GasTrapGround()
        {
        }

        public string[] TextBoxNames => new string[] { "Left Range", "Right Range" };

        [XmlIgnoreAttribute]
        public string[] TextBoxValues
        {
            get => new string[] { leftRange.ToString(), rightRange.ToString() };
            // Unlike the trap flags, ranges are kept as parsed with no clamp, so "-3" stays -3 and
            // "12" stays 12; unparseable text yields 0.
            set
            {
                int.TryParse(value[0], out leftRange);
                int.TryParse(value[1], out rightRange);
            }
        }

        public override GroundType Type => GroundType.GasTrap;

        public void InspectingStarted()
        {

        }

        public void InspectingStopped()
        {

        }
    }

    public class FireTrapGround : Ground, Inspectable
    {
        /// <summary>
        /// Cell edited through the Fire X Pos and Fire Y Pos boxes; the setter writes its x and y
        /// directly.
        /// </summary>
        public Coordinates fireLocation;

        public FireTrapGround()
        {
        }

        public override GroundType Type => GroundType.FireTrap;

        public string[] TextBoxNames => new string[] { "Fire X Pos", "Fire Y Pos" };

        [XmlIgnoreAttribute]
        public string[] TextBoxValues
        {
            get => new string[] { fireLocation.x.ToString(), fireLocation.y.ToString() };
            set
            {
                // Parses straight into fireLocation's fields; a failed parse sets that one
                // coordinate to 0 and leaves the other as parsed.
                int.TryParse(value[0], out fireLocation.x);
                int.TryParse(value[1], out fireLocation.y);
            }
        }

        public void InspectingStarted()
        {

        }

        public void InspectingStopped()
        {

        }
    }

    public class CipherToggleGround : Ground, Inspectable
    {
        public int sequenceID;
        public int order;
        
        // Used to keep track of where we are inspecting when checking for update of the text in stopping inspecting.
        Coordinates inspectingCoor;

        public CipherToggleGround()
        {
        }

        public string[] TextBoxNames => new string[] { "Sequence", "Order" };

        [XmlIgnoreAttribute]
        public string[] TextBoxValues
        {
            get => new string[] { sequenceID.ToString(), order.ToString() };
            set
            {
                int.TryParse(value[0], out sequenceID);
                int.TryParse(value[1], out order);
            }
        }

        public override GroundType Type => GroundType.CipherToggle;

        public void InspectingStarted()
        {
            // Records the cell under the mouse when inspection begins; InspectingStopped relies on
            // it, so calling stop without a prior start looks up an unset cell.
            inspectingCoor = MouseCoordinates.Get;
        }

        public void InspectingStopped()
        {
            // Looks up the editor placeholder at the recorded cell in
            // LevelCreator.instance.groundMatrix, indexed [x][y], and copies its model's second
            // text box value into the child TextMesh label. For a CipherToggleGround that second
            // value is order, so after typing 3 into Order the label shows "3". An empty cell
            // (null) skips the update.
            LevelCreationPlaceholder creationPH = LevelCreator.instance.groundMatrix[inspectingCoor.x][inspectingCoor.y];
            if (creationPH != null)
            {
                creationPH.GetComponentInChildren<TextMesh>().text = creationPH.model.TextBoxValues[1];
            }
        }
    }

    public class CipherGateGround : Ground, Inspectable
    {
        public int sequenceID;

        public CipherGateGround()
        {
        }

        public string[] TextBoxNames => new string[] { "Sequence ID" };

        [XmlIgnoreAttribute]
        public string[] TextBoxValues
        {
            get => new string[] { sequenceID.ToString() };
            set
            {
                // Single box; a failed parse sets sequenceID to 0.
                int.TryParse(value[0], out sequenceID);
            }
        }

        public override GroundType Type => GroundType.CipherGate;

        public void InspectingStarted()
        {
        }

        public void InspectingStopped()
        {

        }
    }

    public class PunchTriggerGround : Ground, Inspectable
    {
        public int left;
        public int right;

        public PunchTriggerGround()
        {
        }

        public string[] TextBoxNames => new string[] { "Left", "Right" };

        [XmlIgnoreAttribute]
        public string[] TextBoxValues
        {
            get => new string[] { left.ToString(), right.ToString() };
            set
            {
                int.TryParse(value[0], out left);
                int.TryParse(value[1], out right);
                // Same 0/1 clamp as ProjectileTrapGround: "2" becomes 1 and "0" stays 0.
                left = left == 0 ? 0 : 1;
                right = right == 0 ? 0 : 1;
            }
        }

        public override GroundType Type => GroundType.PunchTrigger;

        public void InspectingStarted()
        {
        }

        public void InspectingStopped()
        {
        }
    }

    public class FluidOutflowTriggerGround : Ground, Inspectable
    {
        public int time;

        public FluidOutflowTriggerGround()
        {
        }

        public string[] TextBoxNames => new string[] { "Time" };

        [XmlIgnoreAttribute]
        public string[] TextBoxValues
        {
            get => new string[] { time.ToString() };
            set
            {
                // Integers only; "1.5" fails to parse and leaves time at 0.
                int.TryParse(value[0], out time);
            }
        }

        public override GroundType Type => GroundType.FluidOutflowTrigger;

        public void InspectingStarted()
        {
        }

        public void InspectingStopped()
        {
        }
    }
}
