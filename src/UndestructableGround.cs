/*
 * Ground that reports the Undestructable type and can never be dug, because IsDigable always
 * returns false.
 */
using UnityEngine;

public class UndestructableGround : Ground {

    public override GroundType Type
    {
        get { return GroundType.Undestructable; }
    }

    public override bool IsDigable
    {
        get { return false; }
    }
}
