/*
 * A ground reporting the ThorsHammer type; it inherits being undiggable from UndestructableGround.
 */
using UnityEngine;

public class ThorHammerGround : UndestructableGround {

    public override GroundType Type
    {
        get { return GroundType.ThorsHammer; }
    }
}
