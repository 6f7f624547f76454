/// <summary>
/// Trap whose gas reaches leftRange cells to its left and rightRange cells to its right.
/// </summary>
public class GasTrapGround : TrapGround
{
    internal int leftRange;
    internal int rightRange;

    public override void Initialize(Coordinates c, Model.Ground myModel)
    {
        base.Initialize(c, myModel);
        Model.GasTrapGround model = myModel as Model.GasTrapGround;
        leftRange = model.leftRange;
        rightRange = model.rightRange;
    }
}
